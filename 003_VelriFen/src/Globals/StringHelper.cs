/*
 * Converts values to and from text through two type-keyed tables. dic2str turns a value into a
 * string by its runtime type, and dicFromstr turns a string back into a requested type. ToString
 * and FromString are the entry points. Arrays are joined with StrListToStr on output and split on
 * commas by Str2ValueArr on input. Types without an entry fall back to object.ToString on output
 * and to null on input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace VelriFen.Globals
{
    public class StringHelper
    {
        /// <summary>
        /// bool is written as "1" or "0" so that the dicFromstr reader, which treats anything but
        /// "0" as true, reads it back. Scalar float and double use four decimals in the current
        /// culture, so 3.14159 becomes "3.1416". DateTime drops sub-second parts and uses an
        /// unpadded hour.
        /// </summary>
        protected static Dictionary<Type, Func<object, string>> dic2str = new Dictionary<Type, Func<object, string>>
        {
            {typeof(bool), o => (bool)o ? "1" : "0"},
            {typeof(byte), o => o.ToString()},

            {typeof(short), o => ((short)o).ToString()},
            {typeof(int), o => ((int)o).ToString()},
            {typeof(long), o => ((long)o).ToString()},
            {typeof(ushort), o => ((ushort)o).ToString()},
            {typeof(uint), o => ((uint)o).ToString()},
            {typeof(ulong), o => ((ulong)o).ToString()},
            {typeof(float), o => ((float)o).ToString("0.0000")},
            {typeof(double), o => ((double)o).ToString("0.0000")},

            {typeof(byte[]), ValueArr2Str<byte>},
            {typeof(ushort[]), ValueArr2Str<ushort>},
            {typeof(uint[]), ValueArr2Str<uint>},
            {typeof(ulong[]), ValueArr2Str<ulong>},
            {typeof(short[]), ValueArr2Str<short>},
            {typeof(int[]), ValueArr2Str<int>},
            {typeof(long[]), ValueArr2Str<long>},
            {typeof(float[]), ValueArr2Str<float>},
            {typeof(double[]), ValueArr2Str<double>},

            {typeof(DateTime), o => ((DateTime)o).ToString("yyyy-MM-dd H:mm:ss")},

            {typeof(string), o => o.ToString()}
        };

        public static bool ContainsType(Type t)
        {
            return dic2str.ContainsKey(t);
        }

        protected static string ValueArr2Str<T>(object obj) where T : struct
        {
            // For float and double these type checks take over from T, so array elements always
            // get four decimals in the invariant culture. That keeps '.' as the decimal mark even
            // where the current culture uses ','. Str2ValueArr parses such elements with the same
            // culture.
            if (obj is float[])
                return (obj as float[]).Select(ii => ii.ToString("0.0000", CultureInfo.InvariantCulture)).ToList().StrListToStr();
            else if (obj is double[])
                return (obj as double[]).Select(ii => ii.ToString("0.0000", CultureInfo.InvariantCulture)).ToList().StrListToStr();
            else
                return (obj as T[]).Select(ii => ii.ToString()).ToList().StrListToStr();
        }

        public static List<string> ToString(IEnumerable<object> objs)
        {
            List<string> ret = new List<string>();

            foreach (var ii in objs)
            {
                // Null items are skipped, so the result can be shorter than the input and its
                // indexes need not line up with it.
                if (ii == null)
                    continue;

                Func<object, string> f;
                var type = ii.GetType();

                // Lookup is by exact runtime type; any other type uses its own ToString.
                if (dic2str.TryGetValue(type, out f))
                    ret.Add(f(ii));
                else
                    ret.Add(ii.ToString());
            }

            return ret;
        }

        public static string ToString(object data)
        {
            var res = ToString(new List<object> { data });
            // A null data item is skipped, which leaves the list empty and makes the result "".
            if (res == null || res.Count <= 0)
                return "";
            return res[0];
        }

        /// <summary>
        /// The numeric readers yield 0 when parsing fails, because TryParse writes the default
        /// value on failure. Scalars parse in the current culture. bool is true for any text except
        /// "0", including null.
        /// </summary>
        protected static Dictionary<Type, Func<string, object>> dicFromstr = new Dictionary<Type, Func<string, object>>
        {
            {typeof(bool), o => o != "0" },
            {typeof(byte), o => { byte ret = 0; if (o != null || o != "") byte.TryParse(o, out ret); return ret; }},
            {typeof(short), o => { short ret = 0; if (o != null || o != "") short.TryParse(o, out ret); return ret; }},
            {typeof(int), o => { int ret = 0; if (o != null || o != "") int.TryParse(o, out ret); return ret; }},
            {typeof(long), o => { long ret = 0; if (o != null || o != "") long.TryParse(o, out ret); return ret; }},
            {typeof(ushort), o => { ushort ret = 0; if (o != null || o != "") ushort.TryParse(o, out ret); return ret; }},
            {typeof(uint), o => { uint ret = 0; if (o != null || o != "") uint.TryParse(o, out ret); return ret; }},
            {typeof(ulong), o => { ulong ret = 0; if (o != null || o != "") ulong.TryParse(o, out ret); return ret; }},
            {typeof(float), o => { float ret = 0; if (o != null || o != "") float.TryParse(o, out ret); return ret; }},
            {typeof(double), o => { double ret = 0; if (o != null || o != "") double.TryParse(o, out ret); return ret; }},

            {typeof(byte[]), Str2ValueArr<byte>},
            {typeof(ushort[]),  Str2ValueArr<ushort>},
            {typeof(uint[]),  Str2ValueArr<uint>},
            {typeof(ulong[]),  Str2ValueArr<ulong>},
            {typeof(short[]),  Str2ValueArr<short>},
            {typeof(int[]),  Str2ValueArr<int>},
            {typeof(long[]),  Str2ValueArr<long>},
            {typeof(float[]),  Str2ValueArr<float>},
            {typeof(double[]),  Str2ValueArr<double>},

            {typeof(DateTime), o => { DateTime ret = DateTime.Now; if (o != null || o != "") DateTime.TryParse(o, out ret); return ret; }},
            {typeof(string), o => o}
        };

        /// <summary>
        /// Splits on commas and converts each piece with the scalar reader for T. For float and
        /// double that reader is replaced by an invariant-culture parse through double, narrowed to
        /// float when needed, so "1.5,2.25" becomes {1.5f, 2.25f}. An unparseable piece becomes 0
        /// rather than being dropped, so the array length equals the number of pieces.
        /// </summary>
        protected static object Str2ValueArr<T>(string str) where T : struct
        {
            List<T> ret = new List<T>();
            var strs = str.StrSplitToList(",");
            if (strs == null || strs.Count <= 0)
                return ret.ToArray();
            Func<string, object> trans;
            if (dicFromstr.TryGetValue(typeof(T), out trans))
            {
                if (typeof(T) == typeof(float) || typeof(T) == typeof(double))
                    trans = s => { double d = 0; double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d); return typeof(T) == typeof(float) ? (object)(float)d : (object)d; };
                foreach (var ii in strs)
                    ret.Add((T)trans(ii));
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Returns null for a type without an entry. For string the input comes back as is, so a
        /// null input also returns null.
        /// </summary>
        public static object FromString(Type t, string str)
        {
            Func<string, object> trans;
            if (dicFromstr.TryGetValue(t, out trans))
            {
                return trans(str);
            }
            return null;
        }

    }



}
