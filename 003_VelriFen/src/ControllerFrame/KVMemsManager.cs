/*
 * Holds named models in one outer dictionary keyed by model id; each model maps string keys to
 * objects. SetValue creates a model on its first write and overwrites existing keys. The getters
 * never create anything and fall back to null, an alternate string, NaN or zero when the model or
 * key is absent. The typed getters turn the stored value into text with ToString and pass it to
 * the CCommon parsing helpers, so any stored object whose text holds a number can be read back as
 * a number.
 */
#region using
using System.Collections.Generic;
using VelriFen.Globals;
#endregion
namespace VelriFen.ControllerFrame
{
    public class KVMemsManager
    {
        public static string m1Id = "m1Id";
        public static string m2Id = "m2Id";
        public static string m3Id = "m3Id";
        public static string m4Id = "m4Id";
        public static string m5Id = "m5Id";
        public static string m6Id = "m6Id";
        public static string m7Id = "m7Id";
        public static string m8Id = "m8Id";
        public static string m9Id = "m9Id";
        protected Dictionary<string, Dictionary<string, object>> dic = new Dictionary<string, Dictionary<string, object>>();
        public KVMemsManager()
        {
        }
        /// <summary>
        /// A null or empty id gets false before the dictionary is consulted.
        /// </summary>
        public bool ContainsModel(string modelId)
        {
            if (modelId == null || modelId == "")
                return false;
            return dic.ContainsKey(modelId);
        }
        public void RemoveModel(string modelId)
        {
            if (ContainsModel(modelId))
                dic.Remove(modelId);
        }
        public Dictionary<string, object> GetModel(string modelId)
        {
            if (modelId == null || modelId == "")
                return null;
            if (dic.ContainsKey(modelId))
                return dic[modelId];
            return null;
        }
        public bool Contains(string modelId, string key)
        {
            if (!dic.ContainsKey(modelId))
                return false;
            return dic[modelId].ContainsKey(key);
        }
        /// <summary>
        /// Upsert: writing the same key twice keeps only the last value.
        /// </summary>
        public void SetValue(string modelId, string key, object value)
        {
            Dictionary<string, object> model = null;
            if (!dic.TryGetValue(modelId, out model))
            {
                model = new Dictionary<string, object>();
                dic.Add(modelId, model);
            }
            if (model.ContainsKey(key))
                model[key] = value;
            else model.Add(key, value);
        }
        public object GetValue(string modelId, string key)
        {
            if (dic.ContainsKey(modelId) && dic[modelId].ContainsKey(key))
                return dic[modelId][key];
            return null;
        }
        /// <summary>
        /// The as-cast yields null both when the key is missing and when the stored object is not a
        /// T, so callers cannot tell the two cases apart.
        /// </summary>
        public T GetValue<T>(string modelId, string key) where T : class
        {
            object val = null;
            if (dic.ContainsKey(modelId) && dic[modelId].ContainsKey(key))
                val = dic[modelId][key];
            return val as T;
        }
        /// <summary>
        /// alternate is returned only for a missing key or a stored null; any other object comes
        /// back through ToString.
        /// </summary>
        public string GetString(string modelId, string key, string alternate = "")
        {
            object val = null;
            if (dic.ContainsKey(modelId) && dic[modelId].ContainsKey(key))
                val = dic[modelId][key];
            return val == null ? alternate : val.ToString();
        }
        /// <summary>
        /// Starts from NaN and replaces it only when GetFirstDouble reports success, so a missing
        /// key or text with no number gives NaN rather than 0.
        /// </summary>
        public double GetDouble(string modelId, string key)
        {
            object val = null;
            if (dic.ContainsKey(modelId) && dic[modelId].ContainsKey(key))
                val = dic[modelId][key];
            double result = double.NaN;
            double parsed = double.NaN;
            if (CCommon.GetFirstDouble(val == null ? "" : val.ToString(), ref parsed))
                result = parsed;
            return result;
        }
        public int GetInt(string modelId, string key)
        {
            object val = null;
            if (dic.ContainsKey(modelId) && dic[modelId].ContainsKey(key))
                val = dic[modelId][key];
            // The return value of GetFirstInt is not checked: whatever it leaves in result is
            // returned, or 0 if it leaves result untouched.
            int result = 0;
            CCommon.GetFirstInt(val == null ? "" : val.ToString(), ref result);
            return result;
        }
        public ushort GetUshort(string modelId, string key)
        {
            object val = null;
            if (dic.ContainsKey(modelId) && dic[modelId].ContainsKey(key))
                val = dic[modelId][key];
            ushort result = 0;
            CCommon.GetFirstUshort(val == null ? "" : val.ToString(), ref result);
            return result;
        }
    }
}
