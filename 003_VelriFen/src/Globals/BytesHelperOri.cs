/*
 * Converts values to and from raw bytes through two type-keyed tables. Converters maps a runtime
 * type to a function that produces its bytes, and ObjConverters maps a requested type to a
 * function that reads one value back from a buffer at a given offset and length. ToBytes and
 * FromBytes are the entry points that use those tables. Array types go through ArrToBytes and
 * ArrFromBytes, which copy the elements' memory directly, and strings go through StrHelper.
 * Nothing is kept between calls, so the caller must track where each value starts in a buffer and
 * how long it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace VelriFen.Globals
{
    public class BytesHelperOri
    {
        /// <summary>
        /// Keyed by exact runtime type, because ToBytes looks up data.GetType(). A type absent
        /// here, such as decimal or a List of anything but byte, yields no bytes. Scalars use
        /// BitConverter, so multi-byte values come out in the machine's byte order. DateTime is
        /// stored as its 8-byte Ticks count, so its Kind is not kept.
        /// </summary>
        private static readonly Dictionary<Type, Func<object, IEnumerable<byte>>> Converters =
            new Dictionary<Type, Func<object, IEnumerable<byte>>>
            {
                //关于BitConnector绝对可用的只有：
                //Int16, Int32, Int64 (and their UInt counterparts)
                //Single, Double
                //Char, String (!)
                //And... that's it. In particular, it offers no support for Decimal, DateTime, or TimeSpan.             
                                                        
            	// bool,简单类型
                { typeof(bool), o => BitConverter.GetBytes((bool)o) },
                { typeof(byte), o => new[] { (byte)o}},
                { typeof(ushort), o => BitConverter.GetBytes((ushort)o) },
                { typeof(uint), o => BitConverter.GetBytes((uint)o) },
                { typeof(ulong), o => BitConverter.GetBytes((ulong)o) },
                { typeof(short), o => BitConverter.GetBytes((short)o) },
                { typeof(int), o => BitConverter.GetBytes((int)o) }, 
                { typeof(long), o => BitConverter.GetBytes((long)o) },
                { typeof(float), o => BitConverter.GetBytes((float)o) },
                { typeof(double), o => BitConverter.GetBytes((double)o) },
                { typeof(DateTime), o => BitConverter.GetBytes(((DateTime)o).Ticks) },

                { typeof(byte[]), ValueArrToBytes<byte> },
                { typeof(List<byte>), ValueArrToBytes<byte> },
                { typeof(ushort[]), ValueArrToBytes<ushort> },
                { typeof(uint[]), ValueArrToBytes<uint> },
                { typeof(ulong[]), ValueArrToBytes<ulong> },
                { typeof(short[]), ValueArrToBytes<short> },
                { typeof(int[]), ValueArrToBytes<int> },
                { typeof(long[]), ValueArrToBytes<long> },
                { typeof(float[]), ValueArrToBytes<float> },
                { typeof(double[]), ValueArrToBytes<double> },
                
                { typeof(string), StringToBytes},
            };

        /// <summary>
        /// Copies the elements' in-memory bytes in one block, so the result length is the element
        /// count times the element size: an int[] of 3 gives 12 bytes. Buffer works on arrays of
        /// primitive elements, which is why every caller here passes a numeric type.
        /// </summary>
        public static byte[] ArrToBytes<T>(T[] array) where T : struct
        {
            if (array == null)
            {
                return null;
            }
            byte[] bytes = new byte[Buffer.ByteLength(array)];
            Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Reverse of ArrToBytes: len is a byte count, and the element count is len divided by the
        /// element size. For example, len 8 with T int gives 2 elements, copied from bytes starting
        /// at startIndex. len must be a whole multiple of the element size for the block copy to
        /// fit the new array.
        /// </summary>
        public static T[] ArrFromBytes<T>(byte[] bytes, int startIndex, int len) where T : struct
        {
            if (bytes == null)
            {
                return null;
            }
            T[] array = new T[len / Marshal.SizeOf(typeof(T))];
            Buffer.BlockCopy(bytes, startIndex, array, 0, len);
            return array;
        }


        /// <summary>
        /// Builds a type through its own FromBytes rather than through the tables; the new()
        /// constraint is what lets it create the empty instance that FromBytes then fills.
        /// </summary>
        protected static T Bytes2Obj<T>(byte[] bytes) where T : ICusSerializable, new()
        {
            var t = new T();
            t.FromBytes(bytes);
            return t;
        }

        /// <summary> //注意字符串必须有长度，否则无法读取</summary>
        /// <param name="o"></param>
        /// <returns></returns>
        protected static List<byte> StringToBytes(object obj)
        {
            var ret = new List<byte>();
            // A null input gives null, while empty text gives the empty list below, so callers can
            // tell the two apart.
            if (obj == null)
                return null;

            if (obj.ToString() == "")
                return ret;

            // The encoding is whatever StrHelper.Str2Arr produces; a null or empty result from it
            // still gives an empty list rather than null.
            byte[] bytes = StrHelper.Str2Arr(obj.ToString());
            if (bytes != null && bytes.Length != 0)
                ret.AddRange(bytes);
            return ret;
        }

        /// <summary> //注意字符串必须有长度，否则无法读取</summary>
        /// <param name="o"></param>
        /// <returns></returns>
        protected static List<byte> ValueArrToBytes<T>(object obj) where T : struct
        {
            var ret = new List<byte>();
            T[] t = null;
            if (obj != null)
            {
                // Accepts either a List<T> or a T[], which is why the byte[] and List<byte>
                // entries in Converters can share ValueArrToBytes<byte>. Any other object leaves t
                // null, and the method returns null.
                if (obj is List<T>)
                    t = (obj as List<T>).ToArray();
                else
                    t = obj as T[];
            }
            else
                return null;

            if (t == null)
                return null;

            // An empty array yields an empty list, not null.
            if (t.Length == 0)
                return ret;

            byte[] bytes = ArrToBytes(t);
            if (bytes != null && bytes.Length != 0)
                ret.AddRange(bytes);
            return ret;
        }

        public static List<byte> ToBytes(object data)
        {
            var list = new List<byte>();
            if (data == null)
                return null;

            Func<object, IEnumerable<byte>> f;
            var type = data.GetType();
            // A null input gives null, but an unknown type gives an empty list, so an empty result
            // does not prove the value itself was empty.
            if (Converters.TryGetValue(type, out f))
                list.AddRange(f(data));

            return list;
        }



        #region FromBytes

        /// <summary>
        /// Each reader takes (buffer, offset, length). For scalars the check is offset + length ≤
        /// buffer size, so length should be the value's byte width: an int at offset 4 with length
        /// 4 needs at least 8 bytes. bool and byte only check that the offset lies inside the
        /// buffer and ignore length. A failed check gives null, except for DateTime, which gives
        /// new DateTime().
        /// </summary>
        private static readonly Dictionary<Type, Func<byte[], int, int, object>> ObjConverters =
           new Dictionary<Type, Func<byte[], int, int, object>>
               {
                	// bool,简单类型
                   { typeof(bool), (x,y,z) => { return ((y < x.Length) ? (object)BitConverter.ToBoolean(x,y) : null); } },
	               { typeof(byte), (x,y,z) => { return ((y < x.Length) ? (object)x[y] : null); } },
	               { typeof(ushort), (x,y,z) => { return ((y + z <= x.Length) ? (object)BitConverter.ToUInt16(x,y) : null); } },
	               { typeof(uint), (x,y,z) => { return ((y + z <= x.Length) ? (object)BitConverter.ToUInt32(x,y) : null); } },
	               { typeof(ulong), (x,y,z) => { return ((y + z <= x.Length) ? (object)BitConverter.ToUInt64(x,y) : null); } },
	               { typeof(short), (x,y,z) => { return ((y + z <= x.Length) ? (object)BitConverter.ToInt16(x,y) : null); } },
	               { typeof(int), (x,y,z) => { return ((y + z <= x.Length) ? (object)BitConverter.ToInt32(x,y) : null); } },
	               { typeof(long), (x,y,z) => { return ((y + z <= x.Length) ? (object)BitConverter.ToInt64(x,y) : null); } },
	               { typeof(float), (x,y,z) => { return ((y + z <= x.Length) ? (object)BitConverter.ToSingle(x,y) : null); } },
	               { typeof(double), (x,y,z) => { return ((y + z <= x.Length) ? (object)BitConverter.ToDouble(x,y) : null); } },
	               { typeof(DateTime), (x,y,z) => { return ((y + z <= x.Length) ? new DateTime(BitConverter.ToInt64(x,y)) : new DateTime()); } },

                   { typeof(byte[]), Bytes2Arr<byte> },
                   { typeof(ushort[]), Bytes2Arr<ushort> },
                   { typeof(uint[]), Bytes2Arr<uint> },
                   { typeof(ulong[]), Bytes2Arr<ulong> },
                   { typeof(short[]), Bytes2Arr<short> },
                   { typeof(int[]), Bytes2Arr<int> },
                   { typeof(long[]), Bytes2Arr<long> },
                   { typeof(float[]), Bytes2Arr<float> },
                   { typeof(double[]), Bytes2Arr<double> },
                   
                   { typeof(string), Bytes2Str },
               };

        /// <summary>
        /// A negative length, or a range running past the buffer, returns null. Otherwise the len
        /// bytes from iCount become a T[] through ArrFromBytes: iCount 2 and len 6 on a 10-byte
        /// buffer give a ushort[3].
        /// </summary>
        protected static object Bytes2Arr<T>(byte[] bytes, int iCount, int len) where T : struct
        {
            if (len < 0)
                return null;

            if (iCount + len > bytes.Length)
                return null;
            else
            {
                return ArrFromBytes<T>(bytes, iCount, len);                
            }
        }

        protected static object Bytes2Str(byte[] bytes, int iCount, int len)
        {
            // A zero length returns an empty string without touching the buffer, which matches
            // StringToBytes writing nothing for empty text. Otherwise the slice is copied out and
            // decoded by StrHelper.Arr2Str.
            if (len < 0)
                return null;
            if (len == 0)
                return "";

            if (iCount + len <= bytes.Length)
            {
                byte[] arr = new byte[len];
                Array.Copy(bytes, iCount, arr, 0, len);
                return StrHelper.Arr2Str(arr);
            }
            else
                return null;
        }

        #endregion

        /// <summary>
        /// Dispatches on the requested type rather than on the bytes, so the caller must know what
        /// was written at iCount. An unsupported type returns null, and so does a reader whose
        /// bounds check fails, so a null result alone does not tell which happened.
        /// </summary>
        public static object FromBytes(Type t, byte[] bytes, int iCount, int len)
        {
            Func<byte[], int, int, object> obj;
            if (ObjConverters.TryGetValue(t, out obj))
                return obj(bytes, iCount, len);
            else
                return null;
        }

    }
}
