/*
 * Offers two serialization schemes. SerializeObject and DeserializeObject wrap BinaryFormatter
 * over a MemoryStream. SeriWtag and DeseWtag use a tagged layout built from public fields and
 * read-write properties, skipping any member marked NonSerializedCus. That layout is a 4-byte
 * header length, then a comma-joined "name,length" header encoded by StrHelper.Str2Arr, then each
 * member's bytes from BytesHelperOri.ToBytes in header order. DeseWtag walks the header pairs and
 * slices the data with a running position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;

namespace VelriFen.Globals
{
    /// <summary>
    /// 标记不参与序列化的字段或属性
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class NonSerializedCus : Attribute
    {
    }


    public class SerializationUnit
    {
        public static byte[] SerializeObject(object obj)
        {
            if (obj == null)
                return null;

            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            // Every object in the graph must be serializable, or Serialize throws
            // SerializationException.
            bf.Serialize(ms, obj);
            ms.Position = 0;
            byte[] bytes = new byte[ms.Length];
            ms.Read(bytes, 0, bytes.Length);
            ms.Close();
            return bytes;
        }

        public static object DeserializeObject(byte[] bytes)
        {
            object obj = null;
            if (bytes == null)
                return obj;

            MemoryStream ms = new MemoryStream(bytes);
            ms.Position = 0;
            BinaryFormatter bf = new BinaryFormatter();
            // Throws when the bytes were not written by BinaryFormatter.
            obj = bf.Deserialize(ms);
            ms.Close();
            return obj;
        }

        public static byte[] SeriWtag(object obj, bool bIgnoreNullAndEmpty = true)
        {
            // A null obj throws here, whereas SerializeObject returns null for it.
            Type type = obj.GetType();
            List<byte> bytesList = new List<byte>();
            Dictionary<string, int> dataNameDic = new Dictionary<string, int>();
            #region Field
            // GetFields() with no flags returns public instance and static fields, so static
            // fields are written too.
            FieldInfo[] fis = type.GetFields();
            foreach (var fi in fis)
            {
                var fiAttr = fi.GetCustomAttributes(typeof(NonSerializedCus), false);
                if (fiAttr != null && fiAttr.Length != 0)
                {
                    //存在该特性表示需要被忽略，继续处理下一个
                    continue;
                }

                if (fi.IsPublic)
                {
                    // The header length is -1 for null, 0 for empty, or the byte count otherwise.
                    // With bIgnoreNullAndEmpty true, the default, null and empty members are left
                    // out entirely, and DeseWtag keeps their values from new T(). For example, a
                    // member A whose bytes are 4 long and a null B give the header "A,4,B,-1" when
                    // nulls are kept.
                    List<byte> singleBytes = BytesHelperOri.ToBytes(fi.GetValue(obj));
                    //当字段值为NULL时查看是否需要序列化NULL值
                    if(singleBytes == null && !bIgnoreNullAndEmpty)
                        dataNameDic.Add(fi.Name,-1);
                    //当字段值为空集合时查看是否需要序列化
                    else if(singleBytes != null && singleBytes.Count == 0 && !bIgnoreNullAndEmpty)
                        dataNameDic.Add(fi.Name,0);
                    else if(singleBytes != null && singleBytes.Count > 0)
                    {
                        bytesList.AddRange(singleBytes);
                        dataNameDic.Add(fi.Name,singleBytes.Count);
                    }
                    //需要序列化第一个参数，数据长度用来表示数据是否为null或者empty
                    //带序列化参数为空时，不在考虑
                }
            }
            #endregion
            #region Property
            PropertyInfo[] pis = type.GetProperties();
            foreach (var pi in pis)
            {
                var piAttr = pi.GetCustomAttributes(typeof(NonSerializedCus), false);
                if (piAttr != null && piAttr.Length != 0)
                {
                    continue;
                }
                // Only properties with both a getter and a setter are written. An indexer property
                // would make GetValue with no index throw.
                if (pi.CanRead && pi.CanWrite)
                {
                    List<byte> singleBytes = BytesHelperOri.ToBytes(pi.GetValue(obj, null));
                    //当字段值为NULL时查看是否需要序列化NULL值
                    if (singleBytes == null && !bIgnoreNullAndEmpty)
                        dataNameDic.Add(pi.Name,-1);
                    //当字段值为空集合时查看是否需要序列化
                    else if (singleBytes != null && singleBytes.Count == 0 && !bIgnoreNullAndEmpty)
                        dataNameDic.Add(pi.Name, 0);
                    else if (singleBytes != null && singleBytes.Count > 0)
                    {
                        bytesList.AddRange(singleBytes);
                        dataNameDic.Add(pi.Name, singleBytes.Count);
                    }
                }
            }
            #endregion
            // BitConverter.GetBytes writes the header length in machine byte order, and DeseWtag
            // reads it back the same way.
            if (dataNameDic.Count > 0)
            {
                byte[] strBytes = StrHelper.Str2Arr(
                    CCommon.StrListToStr(dataNameDic.Select((ii)=>ii.Key+","+ii.Value.ToString()).ToList(),","));
                List<byte> result = new List<byte>();
                result.AddRange(BitConverter.GetBytes(strBytes.Length));
                result.AddRange(strBytes);
                result.AddRange(bytesList);
                return result.ToArray();
            }
            else
                return new byte[0];
        }

        /// <summary>
        /// Malformed input does not throw at any of the length checks. Each check returns the
        /// object filled so far.
        /// </summary>
        public static T DeseWtag<T>(byte[] bytes) where T : new()
        {
            T t= new T();
            if (bytes == null)
                return t;

            int pos = 0;
            //使用四字节表明字符串长度，如果总长度都不够长有异常数据。
            if (pos + 4 > bytes.Length)
                return t;
            int strBytesLength = BitConverter.ToInt32(bytes, pos);
            pos += 4;
            //加上字符串队列的长度，如果总长度都不够长有异常数据。
            if (pos + strBytesLength > bytes.Length)
                return t;
            //复制【字符串数据比特数组】
            byte[] dataNameBytes = new byte[strBytesLength];
            Array.Copy(bytes, pos, dataNameBytes, 0, strBytesLength);
            //得到数据名称数组
            string dataStr = StrHelper.Arr2Str(dataNameBytes);
            List<string> dataNameList = CCommon.StrSplitToList(dataStr, ",");
            // An odd count means the header is not made of name/length pairs.
            if (dataNameList.Count % 2 != 0)//下面每次需要处理两个参数，传进来的值要为偶数个
                return t;

            pos += strBytesLength;
            #region Deserialize
            Type ttype = t.GetType();

            for (int i = 0; i < dataNameList.Count; i += 2)
            {
                string name = dataNameList[i];

                int length = 0;
                // Stops when a length is not a number or a positive length runs past the end of
                // the data.
                if (!Int32.TryParse(dataNameList[i + 1], out length)||
                    (length > 0 && pos + length > bytes.Length))
                    return t;


                // A field is tried before a property of the same name. A name that matches neither
                // is skipped, but its bytes are still consumed below so the position stays aligned
                // with the writer.
                FieldInfo fi = ttype.GetField(name);
                if (fi != null)
                {
                    var fiAttr = fi.GetCustomAttributes(typeof(NonSerializedCus), false);
                    if (fi.IsPublic && (fiAttr == null || fiAttr.Length == 0))
                    {
                        object setObj;
                        // -1 restores null; 0 passes a zero-length slice to FromBytes.
                        if (length<0)
                            setObj = null;
                        else
                            setObj = BytesHelperOri.FromBytes(fi.FieldType, bytes, pos, length);
                        fi.SetValue(t, setObj);
                    }
                }
                else
                {
                    PropertyInfo pi = ttype.GetProperty(name);
                    if (pi != null)
                    {
                        var piAttr = pi.GetCustomAttributes(typeof(NonSerializedCus), false);
                        if (pi.CanWrite && (piAttr == null || piAttr.Length == 0))
                        {
                            object setObj;
                            if (length < 0)
                                setObj = null;
                            else
                                setObj = BytesHelperOri.FromBytes(pi.PropertyType, bytes, pos, length);
                            pi.SetValue(t, setObj, null);
                        }
                    }
                }
                // Null (-1) and empty (0) entries carry no data bytes. With header "A,4,B,-1", A
                // reads four bytes and pos advances by 4, then B is set to null and pos stays put.
                if (length > 0)
                    pos += length;
            }
            #endregion
            return t;
        }
    }
}
