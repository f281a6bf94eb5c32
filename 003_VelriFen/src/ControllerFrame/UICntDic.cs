/*
 * Builds a named store of configuration entries from text values of the form "Type,content" and
 * parses each into a typed value such as a table, a number list, a string list or an object
 * created by reflection. A second pass resolves "[name]" references between entries and into
 * outside sources. Loading goes through LoadStaticData or LoadStaticDataFromDir, which call
 * ParseEntry for each key. ParseUICntsDeeper runs once all entries are in, so a reference can
 * reach an entry that was loaded later or from another file. References are looked up in this
 * store, then the global config objects, the DbBase reference store and the Spring context.
 * OverWrite, the copy methods, Merge and ClearCtrlHashtables combine or trim whole stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB;
using Spring.Context;
using Spring.Context.Support;
using Spring.Objects.Factory;
using System.Reflection;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// Holds entries keyed by name. Parsing and reference resolution change the entries in place,
    /// so parsed values are shared with any caller that already read them.
    /// </summary>
    public class UICntDic
    {
        /// <summary>
        /// Keyed by entry name; a later entry with the same name replaces the earlier one (see
        /// ParseEntry).
        /// </summary>
        public Dictionary<string, UICntEle> UICnts = new Dictionary<string,UICntEle>();
        public bool Contains(string key)
        {
            return UICnts.ContainsKey(key);

        }
        /// <summary>
        /// Returns the parsed value of the entry, or null when the name is absent, so an absent
        /// name and a stored null both read as null.
        /// </summary>
        public object this[string key] { get { if (UICnts.ContainsKey(key)) return UICnts[key].cnt; else return null; } }
        /// <summary>
        /// Last place GetRefObject looks; when null, names that only the Spring context could
        /// supply resolve to null.
        /// </summary>
        protected Spring.Context.IApplicationContext cxt = null;
        /// <summary>
        /// context, from the Spring.NET
        /// </summary>
        public Spring.Context.IApplicationContext Cxt
        {
            get { return cxt; }
            set { cxt = value; }
        }

        /// <summary>
        /// Reads ConfigFileManager.Current on every access, so a change of the current config is
        /// seen at once.
        /// </summary>
        public IConfigBase CfgObjs
        {
            get
            {
                return ConfigFileManager.Current;
            }
        }

        protected DbBase uiRefs = null;
        public DbBase UIRefs
        {
            get { return uiRefs; }
            set { uiRefs = value; }
        }
        /// <summary>
        /// Tries the reference store first and then the config objects; obj is written only when
        /// true is returned.
        /// </summary>
        public bool ContainsObjInUIRefs(string str, ref object obj)
        {
            if (uiRefs != null && uiRefs[str] != null)
            {
                obj = uiRefs[str];
                return true;
            }
            else if (CfgObjs != null && CfgObjs[str] != null)
            {
                obj = CfgObjs[str];
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// A missing directory returns at once, without loading or resolving references.
        /// </summary>
        public void LoadStaticDataFromDir(String dirPath, bool bEncrypt, bool bParseRef = true)
        {
            if (!Directory.Exists(dirPath))
                return;

            string[] fileEntries = Directory.GetFiles(dirPath, "*.dat", SearchOption.AllDirectories);
            foreach (string filepath in fileEntries)
            {
                SimpleCfgFile cfgFile = new SimpleCfgFile();
                cfgFile.Open(filepath, bEncrypt);
                // Each file is parsed without resolving references, and files are taken in the
                // order GetFiles returns them, so a name that appears in two files keeps the value
                // from the later file.
                LoadStaticData(cfgFile,false);
            }
            // References are resolved once after every file is loaded, so an entry in one file may
            // refer to an entry in another.
            if(bParseRef)
                ParseUICntsDeeper();
        }
        /// <summary>
        /// Loads the folder into a separate store, then applies it on top of this one. Existing
        /// "Cnt" tables are updated key by key, and other entries are replaced. New names are
        /// added. Entries are shared with the temporary store, not copied. References are
        /// resolved in this store, so new entries may refer to entries only this store holds.
        /// </summary>
        public void OverWrite(String dirPath, bool bEncrypt, bool bParseRef = true)
        {
            UICntDic tmpDic = new UICntDic();
            tmpDic.LoadStaticDataFromDir(dirPath, bEncrypt, false);
            // Each loaded name is either merged into the existing entry through UICntEle.OverWrite
            // or added as the same object the temporary store holds.
            IEnumerator it = tmpDic.UICnts.Keys.GetEnumerator();
            while (it.MoveNext())
            {
                if (UICnts.ContainsKey(it.Current.ToString()))
                    UICnts[it.Current.ToString()].OverWrite(tmpDic.UICnts[it.Current.ToString()]);
                else
                    UICnts.Add(it.Current.ToString(), tmpDic.UICnts[it.Current.ToString()]);
            }
            if (bParseRef)
                ParseUICntsDeeper();
        }

        /// <summary>
        /// A null file is ignored; bParseRef false lets callers load several files before a single
        /// resolution pass.
        /// </summary>
        public void LoadStaticData(SimpleCfgFile sOp, bool bParseRef = true)
        {
            if (sOp == null)
                return;
        
            IEnumerator it = sOp.Keys.GetEnumerator();
            while (it.MoveNext())
            {
                string cur = it.Current.ToString();
                // ParseEntry parses the raw text; the key becomes the entry name.
                ParseEntry(cur,sOp.GetValue(cur));
            }

            if (bParseRef)
                ParseUICntsDeeper();
        }

        /// <summary>
        /// Accepts either "[name]" or a bare name; the brackets are stripped only when IsRef
        /// accepts the text. Lookup order is this store's entries, the config objects, the
        /// reference store (through ContainsObjInUIRefs), then the Spring context; the first match
        /// wins, and an empty name or no match gives null.
        /// </summary>
        public object GetRefObject(string refStr)
        {
            string idx = "";
            if (IsRef(refStr))
            {
                // "[abc]" gives "abc".
                idx = refStr.Substring(1, refStr.Length - 2);
            }
            else
                idx = refStr;

            if (idx != null && idx != "")
            {
                object obj = null;
                if (UICnts.ContainsKey(idx))
                    return UICnts[idx].cnt;
                else if (CfgObjs != null && CfgObjs[idx] != null)
                {
                    return CfgObjs[idx];
                }
                else if (ContainsObjInUIRefs(idx, ref obj))
                {
                    return obj;
                }
                else if (cxt != null && cxt.ContainsObject(idx))
                    return cxt[idx];
            }
            return null;
        }
        /// <summary>
        /// True only for text that starts with '[' and ends with ']' and has no other bracket
        /// inside: "[a]" is true, "[[a]]" and "a" are false, and "[]" is true but names nothing.
        /// </summary>
        public bool IsRef(string str)
        {
            if (str != null && str != "" && str.Length > 1 && str[0] == '[' && str[str.Length - 1] == ']' && !str.Substring(1, str.Length - 2).Contains("[") && !str.Substring(1, str.Length - 2).Contains("]"))
                return true;
            return false;
        }
        /// <summary>
        /// Turns recognised text values of a "Cnt" table into lists or objects. New values are
        /// gathered in tmpDic and written back after the loop, because changing a Hashtable while
        /// its Keys are enumerated makes the enumerator throw. Keys whose suffix is not recognised
        /// and whose value is not a reference keep their text.
        /// </summary>
        public void ResolveHashtableRef(Hashtable htTmp)
        {
            Dictionary<object, object> tmpDic = new Dictionary<object, object>();
            IEnumerator it = htTmp.Keys.GetEnumerator();
            while (it.MoveNext())
            {
                string key = it.Current.ToString();
                // A value resolved before (a list or an object) is no text to read again.
                if (!(htTmp[it.Current] is string))
                    continue;
                string str = htTmp[it.Current].ToString();
                // Only the part after the first dot picks the conversion: "Tool.Controllers" is
                // treated as "Controllers", while the full key stays the table key.
                int idx = key.IndexOf(".");
                if (idx >= 0)
                    key = key.Substring(idx + 1);


                // Each "@" item is either a reference or a name for CCommon.ReflectionObj; items
                // that do not give a ControllerBase are dropped, so the list can be shorter than
                // the text.
                if (key == "Controllers")
                { // a List<ControllerBase>
                    List<string> toolLs = CCommon.StrSplitToList(str, "@");
                    List<ControllerBase> ctrlLs = new List<ControllerBase>();
                    object objTmp = null;
                    foreach (string str2 in toolLs)
                    {
                        if (IsRef(str2))
                            objTmp = GetRefObject(str2);
                        else
                            objTmp = CCommon.ReflectionObj(str2);
                        if (objTmp != null && objTmp is ControllerBase)
                            ctrlLs.Add(objTmp as ControllerBase);
                    }
                    tmpDic.Add(it.Current, ctrlLs);
                }
                else if (key == "RefObjects" || key == "CfgRefObjects")
                { // a List<object>
                    object objTmp = null;
                    // A doubled bracket such as "[[list]]" is reduced to "[list]", resolved, and
                    // the resolved object's text is then split as if it had been written here; an
                    // unresolved name gives an empty string.
                    if (str.Contains("[["))
                    {
                        objTmp = GetRefObject(str.Replace("[[", "[").Replace("]]", "]"));
                        str = objTmp == null ? "" : objTmp.ToString();
                    }
                    // Empty items are kept and become null entries, so each object keeps the
                    // position it had in the text.
                    List<string> toolLs = CCommon.StrSplitToList(str, "@", StringSplitOptions.None);
                    List<object> oLs = new List<object>();
                    foreach (string str2 in toolLs)
                    {
                        // Example: "[a]@@Some.Type" gives three items: the object named a, null,
                        // and a new Some.Type.
                        if (str2 == "")
                            objTmp = null;
                        else if (IsRef(str2))
                            objTmp = GetRefObject(str2);
                        else
                            objTmp = CCommon.ReflectionObj(str2);
                        oLs.Add(objTmp);
                    }
                    tmpDic.Add(it.Current, oLs);
                }
                else if (key == "Addrs" || key == "ExAddrs" || key == "ItFilterAddrs")
                { // a List<MemAddress>
                    // Same doubled-bracket expansion as above. A plain item is parsed by the
                    // MemAddress constructor; a referenced item must implement IToMemAddr to give
                    // an address.
                    object objTmp = null;
                    if (str.Contains("[["))
                    {
                        objTmp = GetRefObject(str.Replace("[[", "[").Replace("]]", "]"));
                        str = objTmp == null ? "" : objTmp.ToString();
                    }
                    List<string> addrLs = CCommon.StrSplitToList(str, "@");
                    List<MemAddress> mAddrLs = new List<MemAddress>();
                    MemAddress memA = null;
                    foreach (string str2 in addrLs)
                    {
                        if (IsRef(str2))
                        {
                            objTmp = GetRefObject(str2);
                            if (objTmp is IToMemAddr)
                                memA = (objTmp as IToMemAddr).ToMemAddr();
                        }
                        else
                            memA = new MemAddress(str2);
                        if (memA != null)
                            mAddrLs.Add(memA);
                    }

                    tmpDic.Add(it.Current, mAddrLs);
                }
                else if (IsRef(str))
                {
                    // A single reference replaces the text with the resolved object, which may be
                    // null. A resolved List<double> under ValueRanges is converted the same way as
                    // written-out ranges.
                    object obj = GetRefObject(str);
                    if (key == "ValueRanges" && obj is List<double>)
                    {
                        obj = CCommon.doubleLs2doublePairs(obj as List<double>);
                    }
                    tmpDic.Add(it.Current, obj);
                }
                else if (key == "Exps" || key == "ViewFmts" ||key=="SaveExps" || key == "IfFmt" || key == "ItFilterExps" || key == "ItVisibleLs")
                { // should be a List of string separated by @
                    // These keys hold plain string lists with "@" as the separator; no item is
                    // resolved.
                    tmpDic.Add(it.Current, CCommon.StrSplitToList(str, "@"));
                }
                else if (key == "ValueRanges")
                {// it will be a list in the form of (1,10,20,30)
                    // Text such as "1,10,20,30" is split on commas, turned into doubles and then
                    // passed to doubleLs2doublePairs.
                    tmpDic.Add(it.Current, CCommon.doubleLs2doublePairs(CCommon.StrList2DoubleLs(CCommon.StrSplitToList(str, ","))));
                }
                else if (key == "ValueLs")
                {
                    // Comma-separated text becomes a list built by StrList2ULongLs.
                    tmpDic.Add(it.Current, CCommon.StrList2ULongLs(CCommon.StrSplitToList(str, ",")));
                }

            }
            // Writing back after the scan keeps the Hashtable enumerator valid.
            IEnumerator itT = tmpDic.Keys.GetEnumerator();
            while (itT.MoveNext())
            {
                htTmp[itT.Current] = tmpDic[itT.Current];
            }

        }

        /// <summary>
        /// Assigns the property pairs gathered by ParseEntry for an "Object" entry to the object it
        /// created. Without a created object nothing happens. Keys that name no public property of
        /// the object's runtime type are skipped.
        /// </summary>
        public void ResolveObjectHashtableRef(UICntEle ele, Hashtable htTmp)
        {
            if (ele.cnt == null)
                return;
            Type t = ele.cnt.GetType();
            IEnumerator it = htTmp.Keys.GetEnumerator();
            while (it.MoveNext())
            {
                string key = it.Current.ToString();
                PropertyInfo pty = t.GetProperty(key);// only works for the porperty of the object, not fields,not subitem
                if (pty != null)
                {
                    string str = htTmp[it.Current].ToString();
                    // Of string and value-type properties, only string and bool are handled. A
                    // bool whose text does not parse is left unchanged. For other properties the
                    // object must be exactly the property type; a subclass is not assigned.
                    if (pty.PropertyType.IsValueType || pty.PropertyType == typeof(string))
                    {
                        if (pty.PropertyType == typeof(string))
                        {
                            pty.SetValue(ele.cnt, str, null);
                        }
                        else if (pty.PropertyType == typeof(bool))
                        {
                             bool b = false;
                             if (bool.TryParse(str,out b))
                                 pty.SetValue(ele.cnt, b, null);
                        }
                    }
                    else
                    {
                        // An empty text leaves the property unchanged.
                        if (str != null && str != "")
                        {
                            if (IsRef(str))
                            {
                                object obj = GetRefObject(str);
                                // A reference resolved to null or to another type leaves the
                                // property unchanged.
                                if (obj != null && obj.GetType() == pty.PropertyType)
                                    pty.SetValue(ele.cnt, obj, null);
                            }
                            else
                            {
                                object obj = CCommon.ReflectionObj(str);
                                if (obj != null && obj.GetType() == pty.PropertyType)
                                    pty.SetValue(ele.cnt, obj, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Second pass over all entries; call it after every source is loaded. "Object" entries get
        /// their properties set again on each run. "LsObject" entries change from a string list to
        /// an object list, so a later run skips them.
        /// </summary>
        public void ParseUICntsDeeper()
        {
            IEnumerator it = UICnts.Values.GetEnumerator();
            while (it.MoveNext())
            {
                UICntEle uleT = (UICntEle)it.Current;
                // "Cnt" tables are resolved in place; a second run reads only the values that are
                // still text.
                if (uleT.type == "Cnt")
                {

                    Hashtable htT = (Hashtable)uleT.cnt;
                    ResolveHashtableRef(htT);
                }
                else if (uleT.type == "Object")
                {
                    Hashtable htT = (Hashtable)uleT.tmp;
                    ResolveObjectHashtableRef(uleT, htT);
                }
                else if (uleT.type == "LsObject")
                {
                    List<object> oLs = new List<object>();
                    // Already converted lists are no List<string>, so the cast gives null and the
                    // entry is left alone.
                    List<string> toolLs = uleT.cnt as List<string>;
                    if (toolLs == null)
                        continue;
                    foreach (string str2 in toolLs)
                    {
                        object objTmp = null;
                        if (str2 == "")
                            objTmp = null;
                        else if (IsRef(str2))
                            objTmp = GetRefObject(str2);
                        else
                            objTmp = CCommon.ReflectionObj(str2);
                        oLs.Add(objTmp);
                    }
                    uleT.cnt = oLs;
                }

            }
        }
        /// <summary>
        /// Parses one raw value into an entry and stores it, replacing an entry with the same name.
        /// The type tag is the text before the first comma: "LsDouble,1,2.5" gives type "LsDouble"
        /// and content "1,2.5". Text with no comma becomes a "noType" entry holding the whole
        /// string.
        /// </summary>
        protected void ParseEntry(string name, string strCnt)
        {
            UICntEle uleT = new UICntEle();
            uleT.name = name;
            // Only the first comma splits type from content, so the content may contain commas.
            int idxT = strCnt.IndexOf(",");
            if (idxT < 0)
            {
                uleT.type = "noType";
                uleT.cnt = strCnt;
                if (UICnts.ContainsKey(name))
                    UICnts[name] = uleT;
                else
                    UICnts.Add(name, uleT);
                return;

            }
            else
            {
                // no need to pre resolve the referred item

                uleT.type = strCnt.Substring(0, idxT);
                // For an unknown type tag no case matches, so cnt stays null, but the entry is
                // still stored with that tag.
                strCnt = strCnt.Substring(idxT + 1, strCnt.Length - idxT - 1);
                string sm = "";
                switch (uleT.type)
                {
                    case "Cnt":
                        // The marker stands in for an escaped separator during the split and is
                        // turned back into the plain character afterwards.
                        sm = new StringBuilder().Append(
                            new char[] { 
                            (char)0x02, 
                            (char)0x03, 
                            (char)0x05,
                            (char)0x06}).ToString();
                        // "a=1#b=x\#y" becomes the table a to "1" and b to "x#y". Items with no
                        // "=" or with "=" first are dropped, and a repeated key keeps its last
                        // value. Values stay text until ResolveHashtableRef runs.
                        strCnt = strCnt.Replace("\\#", sm);
                        List<string> strLs = CCommon.StrSplitToList(strCnt, "#");
                        Hashtable htT = new Hashtable();
                        for (int i = 0; i < strLs.Count; i++)
                        {
                            strLs[i] = strLs[i].Replace(sm, "#");
                            idxT = strLs[i].IndexOf("=");
                            if (idxT > 0)
                            {
                                htT[strLs[i].Substring(0, idxT)] = strLs[i].Substring(idxT + 1, strLs[i].Length - idxT - 1);
                            }
                        }
                        uleT.cnt = htT;
                        //need lazy load

                        break;
                    case "LsDouble":
                        uleT.cnt = CCommon.StrList2DoubleLs(CCommon.StrSplitToList(strCnt, ","));
                        break;
                    case "LsUlong":
                        uleT.cnt = CCommon.StrList2ULongLs(CCommon.StrSplitToList(strCnt, ","));
                        break;
                    case "LsUshort":
                        uleT.cnt = CCommon.ulongLs2ushortLs(CCommon.StrList2ULongLs(CCommon.StrSplitToList(strCnt, ",")));
                        break;
                    case "LsString":
                        sm = new StringBuilder().Append(
                            new char[] { 
                            (char)0x02, 
                            (char)0x03, 
                            (char)0x05,
                            (char)0x06}).ToString();
                        strCnt = strCnt.Replace("\\@", sm);
                        List<string> strLs2 = CCommon.StrSplitToList(strCnt, "@", StringSplitOptions.None);//also we need the empty item
                        for (int i = 0; i < strLs2.Count; i++)
                        {
                            strLs2[i] = strLs2[i].Replace(sm, "@");
                        }
                        uleT.cnt = strLs2;
                        break;
                    case "String":
                        uleT.cnt = strCnt;
                        break;
                    case "Object":
                        //need lazy load
                        sm = new StringBuilder().Append(
                            new char[] { 
                            (char)0x02, 
                            (char)0x03, 
                            (char)0x05,
                            (char)0x06}).ToString();
                        // Same escape handling as the "LsString" case, but the items are
                        // "name=value" pairs kept in tmp for ResolveObjectHashtableRef.
                        strCnt = strCnt.Replace("\\@", sm);
                        List<string> strLs3 = CCommon.StrSplitToList(strCnt, "@");
                        Hashtable htT2 = new Hashtable();
                        for (int i = 0; i < strLs3.Count; i++)
                        {
                            strLs3[i] = strLs3[i].Replace(sm, "@");
                            idxT = strLs3[i].IndexOf("=");
                            if (idxT > 0)
                            {
                                htT2[strLs3[i].Substring(0, idxT)] = strLs3[i].Substring(idxT + 1, strLs3[i].Length - idxT - 1);
                            }
                        }
                        uleT.tmp = htT2;
                        // "Type=Some.Class" names the class to create; it is removed from the
                        // pairs so it is not later treated as a property. Without it, cnt stays
                        // null and no property is ever set.
                        if (htT2.Contains("Type"))
                        {
                            sm = htT2["Type"].ToString();
                            htT2.Remove("Type");
                            uleT.cnt = CCommon.ReflectionObj(sm);
                        }

                        break;
                    case "LsLsUshort":
                        List<string> strLs4 = CCommon.StrSplitToList(strCnt, "@");
                        List<List<ushort>> usts = new List<List<ushort>>();
                        foreach (string str in strLs4)
                        {
                            usts.Add(CCommon.ulongLs2ushortLs(CCommon.StrList2ULongLs(CCommon.StrSplitToList(str, ","))));
                        }
                        uleT.cnt = usts;
                        break;
                    case "LsLsLong":
                        List<string> strLs5 = CCommon.StrSplitToList(strCnt, "@");
                        List<List<Int64>> lts = new List<List<Int64>>();
                        foreach (string str in strLs5)
                        {
                            lts.Add(CCommon.StrList2LongLs(CCommon.StrSplitToList(str, ",")));
                        }
                        uleT.cnt = lts;
                        break;
                    // Kept as text here; ParseUICntsDeeper turns each item into an object once all
                    // names can be looked up.
                    case "LsObject": // a list of objects
                        List<string> objLs = CCommon.StrSplitToList(strCnt, "@");
                        uleT.cnt = objLs;

                        break;
                    default: break;
                }
                // Any exception from storing the entry is ignored, so the entry is not stored.
                try
                {
                    if (UICnts.ContainsKey(name))
                        UICnts[name] = uleT;
                    else
                        UICnts.Add(name, uleT);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// NOTE :only copy the cnt part,not the tmp part
        /// </summary>
        /// <returns></returns>
        public UICntDic MakeACopy()
        {
            // Each entry is copied with UICntEle.MakeACopy; only "Cnt" tables get a new Hashtable,
            // other parsed values are shared. The reference store and Spring context are shared,
            // not copied.
            UICntDic toRt = new UICntDic();
            toRt.UICnts.Clear();
            IEnumerator it = UICnts.Keys.GetEnumerator();
            while(it.MoveNext())
            {
                string key = it.Current.ToString();
                toRt.UICnts.Add(key, UICnts[key].MakeACopy());
            }
            toRt.UIRefs = this.UIRefs;
            toRt.Cxt = this.Cxt;
            return toRt;
        }

        /// <summary>
        /// Same as MakeACopy, but "Cnt" entries are left out of the copy.
        /// </summary>
        public UICntDic MakeACopyOtherThanCtrlCnt()
        {
            UICntDic toRt = new UICntDic();
            toRt.UICnts.Clear();
            IEnumerator it = UICnts.Keys.GetEnumerator();
            while (it.MoveNext())
            {
                string key = it.Current.ToString();
                if (UICnts[key].type != "Cnt")
                    toRt.UICnts.Add(key, UICnts[key].MakeACopy());
            }
            toRt.UIRefs = this.UIRefs;
            toRt.Cxt = this.Cxt;
            return toRt;
        }
        public void ClearCtrlHashtables()
        {
            // Keys are collected first and removed afterwards, because removing from a Dictionary
            // while its keys are enumerated throws.
            List<string> keyToRemove = new List<string>();
            IEnumerator it = UICnts.Keys.GetEnumerator();
            while (it.MoveNext())
            {
                string key = it.Current.ToString();
                if (UICnts[key].type == "Cnt")
                    keyToRemove.Add(key);
            }
            foreach (string key in keyToRemove)
                UICnts.Remove(key);
        }

        /// <summary>
        /// Builds a new store holding both inputs' entries; on a duplicate name dic1's entry wins,
        /// since it is added first. The entry objects are shared with the inputs, not copied.
        /// </summary>
        public static UICntDic Merge(UICntDic dic1, UICntDic dic2)
        {
            UICntDic toRt = new UICntDic();
            IEnumerator it = dic1.UICnts.Keys.GetEnumerator();
            while (it.MoveNext())
            {
                string key = it.Current.ToString();
                if (!toRt.UICnts.ContainsKey(key))
                    toRt.UICnts.Add(key, dic1.UICnts[key]);
            }
            it = dic2.UICnts.Keys.GetEnumerator();
            while (it.MoveNext())
            {
                string key = it.Current.ToString();
                if (!toRt.UICnts.ContainsKey(key))
                    toRt.UICnts.Add(key, dic2.UICnts[key]);
            }

            if (ReferenceEquals(dic2.UIRefs, dic1.UIRefs))
            {
                toRt.UIRefs = dic2.UIRefs;
            }
            else
            {
                // When the reference stores differ, dic2's store is used and changed in place with
                // dic1's content, so dic2 sees the change too. With only one store, that one is used.
                toRt.UIRefs = dic2.UIRefs ?? dic1.UIRefs;
                if (dic1.UIRefs != null && dic2.UIRefs != null)
                    toRt.UIRefs.OverWriteJustCnt(dic1.UIRefs);
            }

            return toRt;
        }
        
    }

    /// <summary>
    /// Three process-wide slots for stores; the setters only replace the stored reference, so every
    /// reader sees the same instance.
    /// </summary>
    public class UICntDicRef
    {
        protected static UICntDic dic = null;
        public static UICntDic Dic
        {
            get { return UICntDicRef.dic; }
            set { UICntDicRef.dic = value; }
        }

        protected static UICntDic dic2 = null;
        public static UICntDic Dic2
        {
            get { return UICntDicRef.dic2; }
            set { UICntDicRef.dic2 = value; }
        }

        protected static UICntDic dic3 = null;
        public static UICntDic Dic3
        {
            get { return UICntDicRef.dic3; }
            set { UICntDicRef.dic3 = value; }
        }
    }
    /// <summary>
    /// One parsed entry. type is the tag from ParseEntry, such as "Cnt", "Object", "LsObject" or
    /// "noType", and decides how cnt is read and resolved.
    /// </summary>
    public class UICntEle
    {
        public string name = "";
        public string type = "";
        /// <summary>
        /// The parsed value; its runtime type follows the type tag, such as a Hashtable for "Cnt"
        /// or a List&lt;string&gt; for "LsString".
        /// </summary>
        public object cnt = null;
        /// <summary>
        /// Set for "Object" entries to the table of property pairs applied by
        /// ResolveObjectHashtableRef.
        /// </summary>
        public object tmp = null;

        /// <summary>
        /// Copies the fields; a "Cnt" table gets a new Hashtable with the same keys and values, so
        /// adding or replacing a key in the copy does not affect the original. Other values, and
        /// tmp, are shared.
        /// </summary>
        public UICntEle MakeACopy()
        {
            UICntEle ueTmp = new UICntEle();
            ueTmp.name = this.name;
            ueTmp.type = this.type;
            ueTmp.tmp = this.tmp;
            ueTmp.cnt = this.cnt;
            if (type == "Cnt" && cnt is Hashtable)
            {
                Hashtable htTmp = new Hashtable();
                Hashtable htTmp2 = (Hashtable)cnt;
                IEnumerator it = htTmp2.Keys.GetEnumerator();
                while (it.MoveNext())
                    htTmp[it.Current] = htTmp2[it.Current];
                ueTmp.cnt = htTmp;
            }
            return ueTmp;
        }
        
        /// <summary>
        /// Takes on the other entry's name, type and tmp. Because type is assigned first, the test
        /// below checks that the incoming entry is "Cnt" and both values are Hashtables; then
        /// incoming keys are merged into the existing table and keys it lacks are kept. Otherwise
        /// cnt is replaced by the incoming value.
        /// </summary>
        public void OverWrite(UICntEle ele)
        {
            name = ele.name;
            type = ele.type;
            tmp = ele.tmp;
            if (type == "Cnt" && ele.type == "Cnt" && ele.cnt is Hashtable && cnt is Hashtable) // copy key by key
            {
                Hashtable htTmp = cnt as Hashtable;
                Hashtable htTmp2 = ele.cnt as Hashtable;
                IEnumerator it = htTmp2.Keys.GetEnumerator();
                while (it.MoveNext())
                    htTmp[it.Current] = htTmp2[it.Current];
            }
            else
                cnt = ele.cnt;
        }
    }
}
