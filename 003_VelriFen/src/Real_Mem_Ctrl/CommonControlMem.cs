/*
 * Keeps named memory spaces backed by byte arrays, plus the metadata that describes their contents
 * and drives control displays, and reads and writes those spaces at unit, byte, 16-bit and bit
 * granularity. LoadStaticData routes each configuration key to a parser for memory definitions,
 * access ranges, per-address content descriptions, control descriptors or named display string
 * lists. Access ranges and address contents are first queued in pending collections and attached
 * only once their memory space exists, so a later load, such as the next file in
 * LoadStaticDataFromDir, can resolve entries an earlier one left pending. Addresses count
 * alignment-sized units, with an optional bit offset and bit length, and content lookups use the
 * key "addr,bitAddr,len" with -1 in the unused parts. The bit accessors copy the covering units
 * into a BitArray, read or change bits there and copy back, and the typed accessors build on them
 * or on the byte accessors.
 */
using System;
using System.Collections.Generic;
using System.Text;

using VelriFen.Globals;
using System.Collections;
using System.IO;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// Shared state is the set of collections declared near the end of the class, and every parser
    /// and accessor below goes through memDic to find a memory space by name.
    /// </summary>
    public class CommonControlMem
    {
        /// <summary>
        /// Returns silently when the directory is missing, and with the default option it also
        /// searches subfolders. Each matched file is parsed into this same object. Because
        /// unresolved access rights and contents stay pending between calls, a file may refer to a
        /// memory space that a file processed earlier or later defines.
        /// </summary>
        public void LoadStaticDataFromDir(string dirPath, bool bEncrypt,SearchOption searchOp = SearchOption.AllDirectories)
        {
            if (!Directory.Exists(dirPath))
                return;
            string[] files = Directory.GetFiles(dirPath, "*.dat", searchOp);
            foreach(string file in files)
            {
                SimpleCfgFile cfgFile = new SimpleCfgFile();
                // bEncrypt is passed straight to SimpleCfgFile.Open for every file, so a folder
                // can't mix the two kinds of file in one call.
                cfgFile.Open(file, bEncrypt);
                LoadStaticData(cfgFile);
            }
        }

        /// <summary>
        /// A null file is ignored. Parsing runs first over all keys, and resolution of pending data
        /// runs afterwards. This order lets a memory space, its access ranges and its contents
        /// appear under keys in any order within one file.
        /// </summary>
        public void LoadStaticData(SimpleCfgFile sOp)
        {
            if (sOp == null)
                return;
            System.Collections.IEnumerator keyE = sOp.Keys.GetEnumerator();
            while (keyE.MoveNext())
            {
                // Only the exact names Mems, AccessRight and CtrlContents, and keys containing
                // _VD, are special. Every other key becomes a named display string list in
                // DispStrs, replacing any list of the same name.
                string key = keyE.Current.ToString();

                //---MemSpace
                if (key == "Mems")
                {
                    ParseMMInfos(sOp.GetValue(key));
                }

                //---AccessRight
                else if (key == "AccessRight")
                {
                    ParseMmAccessRight(sOp.GetValue(key));
                }

                //---PreMemContent
                else if (key.Contains("_VD"))
                {
                    // The memory name is the text before the first _VD. For example, key Main_VD
                    // targets the space Main, and A_VD_x targets A.
                    ParseUImeansOfMm(key.Substring(0, key.IndexOf("_VD")), sOp.GetValue(key));
                }

                //---CtrlCnts
                else if (key == "CtrlContents")
                {
                    ParseCtrlCnts(sOp.GetValue(key));
                }
                else
                {
                    ParseSepDispStrs(key, sOp.GetValue(key));
                }
            }//End While

            //MemSpace.Access
            {
                // Applies queued access ranges to spaces that now exist. Names whose space is
                // still undefined stay queued for a later call.
                List<string> lsMMName = new List<string>();
                foreach(string mmName in tmpAccR.Keys)
                {
                    if(memDic.ContainsKey(mmName))
                    {
                        MemSpace ms = (MemSpace)memDic[mmName];
                        ms.lsReadRange = tmpAccR[mmName][0];
                        ms.lsWriteRange = tmpAccR[mmName][1];
                        ms.lsValidRange = tmpAccR[mmName][2];
                        // The flag arrays are sized in units (memLen), not bytes, so read, write
                        // and valid rights are granted per aligned unit. Applying rights again
                        // replaces the arrays and drops earlier flags.
                        ms.lsRead = new bool[ms.memLen];
                        ms.lsWrite = new bool[ms.memLen];
                        ms.lsValid = new bool[ms.memLen];
                        foreach (KeyValuePair<int, int> ccPair in ms.lsReadRange)
                        {
                            // Ranges are inclusive, and indexes at or past memLen end that range.
                            // For example, with memLen 10 the pair (8,12) marks only units 8 and
                            // 9.
                            for (int i = ccPair.Key; i <= ccPair.Value; i++)
                            {
                                if (i < ms.memLen)
                                {
                                    ms.lsRead[i] = true;
                                }
                                else
                                    break;
                            }
                        }
                        foreach (KeyValuePair<int, int> ccPair in ms.lsWriteRange)
                        {
                            for (int i = ccPair.Key; i <= ccPair.Value; i++)
                            {
                                if (i < ms.memLen)
                                {
                                    ms.lsWrite[i] = true;
                                }
                                else
                                    break;
                            }
                        }
                        foreach (KeyValuePair<int, int> ccPair in ms.lsValidRange)
                        {
                            for (int i = ccPair.Key; i <= ccPair.Value; i++)
                            {
                                if (i < ms.memLen)
                                {
                                    ms.lsValid[i] = true;
                                }
                                else
                                    break;
                            }
                        }
                        lsMMName.Add(mmName);
                    }
                }
                // Matched names are removed after the loop, because removing entries from a
                // Dictionary while enumerating it throws InvalidOperationException.
                foreach(string s in lsMMName)
                    tmpAccR.Remove(s);
            }

            //---create PreMemContent
            {
                // Merges queued address contents into their space's cntDic, keyed by idTag.
                // Entries whose space is missing, or whose content tag is not handled here, remain
                // in tmpPreCnts.
                List<PreMemContent> lsPreCntR = new List<PreMemContent>();
                foreach (PreMemContent preCnt in tmpPreCnts)
                {
                    if (memDic.ContainsKey(preCnt.memName))
                    {
                        MemSpace ms = (MemSpace)memDic[preCnt.memName];
                        if (ms == null)
                            continue;
                        // A missing key yields null here, and that null marks the first
                        // description for this address.
                        PreMemContent cnInner = (PreMemContent)ms.cntDic[preCnt.idTag];
                        // The first description seen for an address becomes the stored entry.
                        // Later ones only copy their own part onto it, so defaults (tag 1),
                        // allowed values (tag 2) and display texts (tag 3) for one address can
                        // come from separate lines.
                        if (preCnt.cntTag == "1" || preCnt.cntTag == "2" || preCnt.cntTag == "3")
                        {
                            if (cnInner == null)
                            {
                                ms.cntDic[preCnt.idTag] = preCnt;
                            }
                            else if (preCnt.cntTag == "1")
                            {
                                // Tags 1 and 3 address a single value and carry scalar fields,
                                // while tag 2 addresses an array of units and carries per-element
                                // lists.
                                if (preCnt.addrTag == "1" || preCnt.addrTag == "3")
                                    cnInner.defaultValue = preCnt.defaultValue;
                                else
                                    cnInner.defaultValues = preCnt.defaultValues;
                            }
                            else if (preCnt.cntTag == "2")
                            {
                                if (preCnt.addrTag == "1" || preCnt.addrTag == "3")
                                    cnInner.possibleValues = preCnt.possibleValues;
                                else
                                    cnInner.possibleValuess = preCnt.possibleValuess;
                            }
                            else//cntTag ==3
                            {
                                cnInner.dispStrs = preCnt.dispStrs;
                            }
                            lsPreCntR.Add(preCnt);
                        }
                        else if (preCnt.cntTag == "4" && preCnt.dispStrs != null && preCnt.dispStrs.Count > 0 && DispStrs.ContainsKey(preCnt.dispStrs[0]))
                        {
                            // Tag 4 names a list in DispStrs, which is held in dispStrs[0]. It is
                            // resolved only when that list is already loaded. Otherwise it waits,
                            // so a later load that defines the list can still resolve it.
                            if (cnInner == null)
                            {
                                ms.cntDic[preCnt.idTag] = preCnt;
                                preCnt.dispStrs = DispStrs[preCnt.dispStrs[0]];
                                // Once resolved, the entry is relabelled as an ordinary
                                // display-text entry (tag 3), so readers don't need to know it
                                // came from a named list.
                                preCnt.cntTag = "3";
                            }
                            else
                            {
                                cnInner.dispStrs = DispStrs[preCnt.dispStrs[0]];
                            }
                            lsPreCntR.Add(preCnt);
                        }
                    }
                }
                // Resolved items leave the queue here, outside the enumeration, for the same
                // reason as the access-rights cleanup above.
                foreach (PreMemContent preCntR in lsPreCntR)
                    tmpPreCnts.Remove(preCntR);
            }
        }

        //=========================(Mems)============================
        protected void ParseMMInfos(string Mems)
        {
            // Format is name,units,alignment entries separated by semicolons. An entry is used
            // only with exactly three fields, a non-empty name, and positive unit count and
            // alignment.
            if (Mems != "")
            {
                List<string> strS = CCommon.StrSplitToList(Mems, ";");
                foreach (string s in strS)
                {
                    List<string> info = CCommon.StrSplitToList(s, ",");
                    if (info.Count == 3)
                    {
                        if (info[0] == "")
                            continue;
                        int memLen = 0;
                        // int.TryParse sets its output to 0 on failure. So unreadable text makes
                        // the entry fail the positive checks, and this includes the align field
                        // despite its initial 1.
                        int.TryParse(info[1], out memLen);
                        int align = 1;
                        int.TryParse(info[2], out align);
                        //---create memSpace
                        if (align > 0 && memLen > 0)
                        {
                            MemSpace ms = new MemSpace();
                            //用地址和长度创建
                            ms.memLen = memLen;
                            ms.alignment = align;
                            ms.name = info[0];
                            // The buffer holds memLen units of align bytes each. For example,
                            // Main,100,2 gives 200 bytes.
                            ms.mem = new Byte[memLen * align];
                            // Redefining a name replaces the whole MemSpace, including any
                            // contents or rights already attached to it.
                            memDic[ms.name] = ms;
                        }
                    }//End If info
                }//End ForEach
            }//End If MM
        }

        //-------------------(VDT)-------------
        protected void ParseUImeansOfMm(string mmName, string sTmp)
        { 
            // Each semicolon entry must have six comma fields: address kind, unit address, bit
            // offset, length, content kind and payload. Entries with an empty address kind or
            // content kind are skipped.
            if (sTmp != null && sTmp != "")
            {
                List<string> eleSs = CCommon.StrSplitToList(sTmp, ";");
                foreach (string s in eleSs)
                {
                    if (s == "")
                        continue;
                    List<string> info = CCommon.StrSplitToList(s, ",", StringSplitOptions.None);

                    if (info.Count != 6)
                        continue;
                    if (info[0] == "")
                        continue;
                    if (info[4] == "")
                        continue;
                    PreMemContent ctan = new PreMemContent();
                    tmpPreCnts.Add(ctan);

                    int addr = -1;
                    int bitAddr = -1;
                    int len = -1;
                    // A number containing 0x is read as hexadecimal after the prefix is removed,
                    // so 0x1A gives 26. Failed parses yield 0, not the initial -1, so only a
                    // literal -1 trips the checks below.
                    if (info[1] != null && info[1].Contains("0x"))
                        int.TryParse(info[1].Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out addr);
                    else
                        int.TryParse(info[1], out addr);
                    
                    if (info[2] != null && info[2].Contains("0x"))
                        int.TryParse(info[2].Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out bitAddr);
                    else
                        int.TryParse(info[2], out bitAddr);

                    if (info[3] != null && info[3].Contains("0x"))
                        int.TryParse(info[3].Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out len);
                    else
                        int.TryParse(info[3], out len);

                    // Address kind 1 needs a unit address. Kind 2, an array, needs an address and
                    // an element count. Kind 3, a bit field, needs an address, a bit offset and a
                    // bit length.
                    if (info[0] == "1" && addr == -1)
                        continue;
                    if (info[0] == "2" && (addr == -1 || len == -1))
                        continue;
                    if (info[0] == "3" && (!(addr != -1 && bitAddr != -1) || len == -1))
                        continue;
                    // Unused parts are forced to -1, so the same location always produces the same
                    // key whatever was written in the ignored fields.
                    if (info[0] == "1")
                    {
                        bitAddr = -1;
                        len = -1;
                    }
                    if (info[0] == "2")
                        bitAddr = -1;
                    //---first analyse
                    string idTag = addr.ToString() + "," + bitAddr.ToString() + "," + len.ToString();
                    // Example: kind 1 with address 0x10 gives "16,-1,-1", and kind 3 at unit 2,
                    // bit 4, length 3 gives "2,4,3". Lookups elsewhere rebuild this exact key.
                    ctan.idTag = idTag;
                    ctan.memName = mmName;
                    ctan.addrTag = info[0];
                    ctan.addr = addr;
                    ctan.bitAddr = bitAddr;
                    ctan.len = len;
                    ctan.cntTag = info[4];
                    if (ctan.cntTag == "3")
                    {
                        // A pair of BEL characters (char 7) stands in for escaped dots during the
                        // split and is turned back into plain dots afterwards. For example,
                        // On.Off\.x gives the texts On and Off.x.
                        string replac = "aa";
                        replac = replac.Replace('a', (char)7);
                        info[5] = info[5].Replace(@"\.", replac);
                        ctan.dispStrs = CCommon.StrSplitToList(info[5], ".", StringSplitOptions.None);
                        for(int i = 0; i < ctan.dispStrs.Count; i++)
                        {
                            ctan.dispStrs[i] = ctan.dispStrs[i].Replace(replac, ".");
                        }
                    }
                    else if (ctan.cntTag == "4")
                    {
                        // For content kind 4 the payload is only the name of a DispStrs list,
                        // which is resolved later in LoadStaticData.
                        ctan.dispStrs.Add(info[5]);
                    }

                    // Scalar locations (kinds 1 and 3) take a single default or a dot-separated
                    // list of allowed values. A default that is not a valid UInt64 leaves the
                    // default unchanged.
                    if (ctan.addrTag == "1" || ctan.addrTag == "3")
                    {
                        if (ctan.cntTag == "1")
                        {
                            UInt64 ud = 0;
                            if (UInt64.TryParse(info[5], out ud))
                                ctan.defaultValue = ud;
                        }
                        else if (ctan.cntTag == "2")
                        {
                            ctan.possibleValues = CCommon.ConvertStrList2ULongList(CCommon.StrSplitToList(info[5], "."));
                        }
                    }
                    else if (ctan.addrTag == "2")
                    {
                        if (ctan.cntTag == "1")
                        {
                            ctan.defaultValues = CCommon.ConvertStrList2ULongList(CCommon.StrSplitToList(info[5], "."));
                        }
                        else if (ctan.cntTag == "2")
                        {
                            // For arrays, dots separate elements and underscores separate allowed
                            // values within an element. For example, 1_2.3_4 gives [[1,2],[3,4]].
                            List<string> strls = CCommon.StrSplitToList(info[5], ".");
                            foreach (string ss in strls)
                            {
                                ctan.possibleValuess.Add(CCommon.ConvertStrList2ULongList(CCommon.StrSplitToList(ss, "_")));
                            }
                        }
                    }
                }//End Foreach s
            }//End eleStr != ""

        }

        //=========================(,AccessRight) ============================
        protected void ParseMmAccessRight(string ModuleAccessMem)
        {
            // Format is name,read,write,valid entries separated by semicolons. Each of the three
            // range lists is parsed by CCommon.StrToIntIntPar with dot as its separator.
            if (ModuleAccessMem != "")
            {
                List<string> keyAll = CCommon.StrSplitToList(ModuleAccessMem, ";");
                foreach (string s in keyAll)
                {
                    // No field count is checked, so every entry needs at least four comma fields,
                    // or the list indexer throws.
                    List<string> Accesses = CCommon.StrSplitToList(s, ",", StringSplitOptions.None);
                    string mmName = Accesses[0];
                    List<List<KeyValuePair<int, int>>> rRWIntIntPairListPairList = new List<List<KeyValuePair<int, int>>>();
                    // Dictionary.Add throws if the same name is still pending from this or an
                    // earlier call. Names already applied were removed from tmpAccR and may appear
                    // again.
                    tmpAccR.Add(mmName, rRWIntIntPairListPairList);
                    // The order of the lists here (read, write, valid) is the order LoadStaticData
                    // reads them back by index 0, 1 and 2.
                    List<KeyValuePair<int, int>> rIntIntPairList = CCommon.StrToIntIntPar(Accesses[1],".");
                    rRWIntIntPairListPairList.Add(rIntIntPairList);
                    rIntIntPairList = CCommon.StrToIntIntPar(Accesses[2], ".");
                    rRWIntIntPairListPairList.Add(rIntIntPairList);
                    rIntIntPairList = CCommon.StrToIntIntPar(Accesses[3], ".");
                    rRWIntIntPairListPairList.Add(rIntIntPairList);
                }
            }//End if Access != ""
        }

        //=========================(控件内容描述子) ============================
        protected void ParseCtrlCnts(string strCtrlCnts)
        {
            // Descriptors are separated by &, and \& keeps a literal ampersand. Each level of
            // parsing unescapes only its own separator, so escapes for inner separators pass
            // through untouched.
            if (strCtrlCnts != null)
            {
                string replac = "aa";
                replac = replac.Replace('a', (char)7);
                strCtrlCnts = strCtrlCnts.Replace(@"\&", replac);
                List<string> lsStr = CCommon.StrSplitToList(strCtrlCnts, "&");
                for (int i = 0; i < lsStr.Count; i++)
                {
                    string ccStr = lsStr[i].Replace(replac, "&");
                    CtrlContent cm = ParseCtrlCnt(ccStr);
                    if (cm != null)
                    {
                        // The two view styles tested here go to the list mmC2mmDic, which accepts
                        // duplicates. All other styles are keyed by control name, and a later
                        // descriptor for the same name replaces an earlier one.
                        if (cm.viewStyle == "联动A" || cm.viewStyle == "联动B")
                        {
                            mmC2mmDic.Add(cm);
                        }
                        else
                            ctrlCnts[cm.CtrlName] = cm;
                    }
                }
            }
        }

        //=========================(显示字符串) ============================
        protected void ParseSepDispStrs(string strKey, string disStrs)
        {
            // Splits on dots, with \. keeping a literal dot, the same escape scheme that content
            // kind 3 uses.
            string replac = "aa";
            replac = replac.Replace('a', (char)7);
            if (disStrs != null)
            {
                disStrs = disStrs.Replace(@"\.", replac);
                List<string> lsDs = CCommon.StrSplitToList(disStrs, ".", StringSplitOptions.None);
                for (int i = 0; i < lsDs.Count; i++)
                {
                    lsDs[i] = lsDs[i].Replace(replac, ".");
                }
                // A list under an existing name replaces the old one. Content entries already
                // resolved from the old list keep the list they were given.
                if (DispStrs.ContainsKey(strKey))
                    DispStrs[strKey] = lsDs;
                else
                    DispStrs.Add(strKey, lsDs);
            }
        }

        /// <summary>
        /// Tests whether a control descriptor was loaded for this name. Linked-style descriptors
        /// are kept in mmC2mmDic and are not found here.
        /// </summary>
        public bool ContainsCtrlCnt(string ctrlName)
        {
            if (ctrlCnts.Contains(ctrlName))
                return true;
            else
                return false;
        }

        /// <summary>
        /// The Hashtable indexer returns null for an unknown name, so callers get null rather than
        /// an exception.
        /// </summary>
        public CtrlContent GetCtrlCnt(string ctrlName)
        {
            return (CtrlContent)ctrlCnts[ctrlName];
        }

        //控件内容
        protected CtrlContent ParseCtrlCnt(string strCtrlCnt)
        {
            // The # separated fields are control name, view style, visibility code, content
            // elements and parameter addresses. At least five fields are required, or indexing
            // throws.
            CtrlContent cc = new CtrlContent();
            string replac = "aa";
            replac = replac.Replace('a', (char)7);
            // \# keeps a literal hash inside a field. The placeholder is restored to # before each
            // field is parsed further.
            strCtrlCnt = strCtrlCnt.Replace(@"\#", replac);
            List<string> lsStr = CCommon.StrSplitToList(strCtrlCnt, "#", StringSplitOptions.None);
            for (int i = 0; i < lsStr.Count; i++)
                lsStr[i] = lsStr[i].Replace(replac, "#");

            cc.CtrlName = lsStr[0];
            cc.viewStyle = lsStr[1];
            cc.visibleCode = lsStr[2];
            cc.cnt = ParseCtrlCntEles(lsStr[3]);

            // Parameter addresses are $ separated and have no escape, unlike the element list in
            // field 3.
            cc.paraValueAddr = ParseExpressionDataAddr(lsStr[4]);
            return cc;
        }

        /// <summary>
        /// Each $ item is parsed as a five-field address. Invalid items are dropped, so the result
        /// can be shorter than the number of items.
        /// </summary>
        protected List<PreMemContent> ParseExpressionDataAddr(string strAddrs)
        {
            List<PreMemContent> resultLs = new List<PreMemContent>();
            List<string> elements = CCommon.StrSplitToList(strAddrs, "$");
            foreach (string s in elements)
            {
                PreMemContent preCtrlCnt = ParseAddrToPreCtrlContent(s);
                if (preCtrlCnt != null)
                    resultLs.Add(preCtrlCnt);
            }
            return resultLs;
        }

        /// <summary>
        /// Elements are separated by $, with \$ as a literal dollar sign. Elements without exactly
        /// four fields are dropped.
        /// </summary>
        protected List<CtrlContentEle> ParseCtrlCntEles(string strCtrlCntEles)
        {
            List<CtrlContentEle> cec = new List<CtrlContentEle>();
            string replac = "aa";
            replac = replac.Replace('a', (char)7);
            strCtrlCntEles = strCtrlCntEles.Replace(@"\$", replac);
            List<string> strs = CCommon.StrSplitToList(strCtrlCntEles, "$");
            foreach (string s in strs)
            {
                CtrlContentEle cce = ParseCtrlCntEle(s.Replace(replac, "$"));
                if (cce != null)
                    cec.Add(cce);
            }
            return cec;
        }

        /// <summary>
        /// The four ; fields are the default format text, the address of a format value, the text
        /// for an out-of-range value, and comma-separated parameter expressions.
        /// </summary>
        protected CtrlContentEle ParseCtrlCntEle(string strCtrlCntEle)
        {
            CtrlContentEle cce = new CtrlContentEle();
            string replac = "aa";
            replac = replac.Replace('a', (char)7);
            strCtrlCntEle = strCtrlCntEle.Replace(@"\;", replac);
            List<string> strs = CCommon.StrSplitToList(strCtrlCntEle, ";", StringSplitOptions.None);
            for(int i = 0; i < strs.Count; i++)
                strs[i] = strs[i].Replace(replac, ";");

            if (strs.Count != 4)
                return null;
            cce.fmtStrDefault = strs[0];
            // An invalid or empty address yields null here rather than dropping the element.
            cce.fmtStrAddr = ParseAddrToPreCtrlContent(strs[1]);
            cce.outOfValueRangeStr = strs[2];
            List<string> paraes = CCommon.StrSplitToList(strs[3], ",");
            for (int i = 0; i < paraes.Count; i++)
                cce.paraExpressions.Add(paraes[i]);

            return cce;
        }

        /// <summary>
        /// Parses memName,kind,addr,bitAddr,len with the same hex and validity rules as content
        /// lines. Unknown kinds and anything other than five fields give null. For example,
        /// Main,3,2,4,3 describes bits 4 to 6 of unit 2. idTag is not set, and lookups rebuild the
        /// key from addr, bitAddr and len.
        /// </summary>
        public PreMemContent ParseAddrToPreCtrlContent(string str)
        {
            PreMemContent pcc = new PreMemContent();
            List<string> strs = CCommon.StrSplitToList(str, ",", StringSplitOptions.None);
            if (strs.Count == 5)
            {
                pcc.memName = strs[0];
                int addr = -1;
                int bitAddr = -1;
                int len = -1;
                int strIndex = 2;
                if (strs[strIndex] != null && strs[strIndex].Contains("0x"))
                    int.TryParse(strs[strIndex].Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out addr);
                else
                    int.TryParse(strs[strIndex], out addr);

                strIndex++;
                if (strs[strIndex] != null && strs[strIndex].Contains("0x"))
                    int.TryParse(strs[strIndex].Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out bitAddr);
                else
                    int.TryParse(strs[strIndex], out bitAddr);

                strIndex++;
                if (strs[strIndex] != null && strs[strIndex].Contains("0x"))
                    int.TryParse(strs[strIndex].Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out len);
                else
                    int.TryParse(strs[strIndex], out len);

                strIndex++;
                pcc.addrTag = strs[1];
                //---不合法地址
                if (pcc.addrTag != "1" && pcc.addrTag != "2" && pcc.addrTag != "3")
                    return null;
                else if (pcc.addrTag == "1" && addr == -1)
                    return null;
                else if (pcc.addrTag == "2" && (addr == -1 || len == -1))
                    return null;
                else if (pcc.addrTag == "3" && (!(addr != -1 && bitAddr != -1) || len == -1))
                    return null;
                else
                {
                    // Normalising the unused parts to -1 makes this key match the one built for
                    // the same location in ParseUImeansOfMm.
                    if (pcc.addrTag == "1")
                    {
                        bitAddr = -1;
                        len = -1;
                    }
                    if (pcc.addrTag == "2")
                        bitAddr = -1;

                    pcc.addr = addr;
                    pcc.bitAddr = bitAddr;
                    pcc.len = len;

                    return pcc;
                }
            }//End If strs.Count == 5
            else
                return null;
        }
        
        /// <summary>
        /// Clears every byte of every space and then writes each stored default. Locations without
        /// a default are left at zero, because defaultValue is written as parsed.
        /// </summary>
        public void RestoreToDefaultValues()
        {
                foreach (MemSpace ms in memDic.Values)
                {
                    for (int i = 0; i < ms.memLen * ms.alignment; i++)
                        ms.mem[i] = 0;
                    System.Collections.IEnumerator cntE = ms.cntDic.Keys.GetEnumerator();
                    while (cntE.MoveNext())
                    {
                        PreMemContent preCnt = (PreMemContent)ms.cntDic[cntE.Current];
                        if (preCnt.addrTag == "1")//--内存类型
                        {
                            // A whole-unit default writes alignment*8 bits. For example, alignment
                            // 2 stores the low 16 bits of defaultValue. Above 8 bytes the request
                            // exceeds the 64 available bits, and SetBitValues ignores it.
                            SetBitLenValue(ms.name, preCnt.addr, 0, ms.alignment * 8, preCnt.defaultValue);
                        }
                        else if (preCnt.addrTag == "2" && preCnt.defaultValues.Count > 0)
                        {
                            // Array defaults go to consecutive units from addr, and writing stops
                            // at whichever is shorter, the element count or the default list.
                            for (int i = 0; i < preCnt.len && i < preCnt.defaultValues.Count; i++)
                            {
                                SetBitLenValue(ms.name, preCnt.addr + i, 0, ms.alignment * 8, preCnt.defaultValues[i]);
                            }
                        }
                        else if (preCnt.addrTag == "3")
                        {
                            // Bit-field defaults write only the low len bits of the value.
                            SetBitLenValue(ms.name, preCnt.addr, preCnt.bitAddr, preCnt.len, preCnt.defaultValue);
                        }
                    }
                }//End MemSpaces.Foreach
        }

        /// <summary>
        /// what selects the flag array: write, valid, or anything else for read. A range fails if
        /// the space is unknown, if it extends past memLen, or if any unit in it lacks the flag.
        /// The flag arrays exist only after access rights for this space were applied in
        /// LoadStaticData.
        /// </summary>
        protected bool CanDo(string what, string mmName, int addr, int len)
        {
            if (!memDic.Contains(mmName))
                return false;
            else
            {
                MemSpace ms = (MemSpace)memDic[mmName];
                if (addr + len > ms.memLen)
                    return false;
                else
                {
                    bool[] arr = ms.lsRead;
                    if (what == "write")
                        arr = ms.lsWrite;
                    if (what == "valid")
                        arr = ms.lsValid;
                    // Flags are per unit, so addr 3 with len 2 checks units 3 and 4. A len of 0
                    // passes once the space exists and the range fits.
                    for (int i = addr; i < addr + len; i++)
                        if (!arr[i])
                            return false;
                    return true;
                }
            }
        }
        public bool CanRead(string mmName, int addr, int len)
        {
            return CanDo("", mmName, addr, len);
        }
        public bool CanRead(string moduleName,string mmName, int addr)
        {
            return CanRead(mmName, addr, 1);
        }
        /// <summary>
        /// Checks write permission for len consecutive units starting at addr.
        /// </summary>
        public bool CanWrite(string mmName, int addr, int len)
        {
            return CanDo("write", mmName, addr, len);
        }
        public bool CanWrite(string mmName, int addr)
        {
            return CanWrite(mmName, addr, 1);
        }
        /// <summary>
        /// Checks the valid flag for len consecutive units, set from the third range list of the
        /// space's access rights.
        /// </summary>
        public bool IsValid(string mmName, int addr, int len)
        {
            return CanDo("valid", mmName, addr, len);
        }
        public bool IsValid(string mmName, int addr)
        {
            return IsValid(mmName, addr, 1);
        }

        /// <summary>
        /// Returns null for an empty name or unknown space, and an empty list when no content is
        /// stored at that key. When no allowed values were configured, the values are the indexes
        /// of the display texts, 0 to count-1.
        /// </summary>
        public List<ulong> GetPossibleVaules(string mmName, int addr, int bitAddr, int len)
        {
            if (mmName == "")
                return null;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return null;

            List<UInt64> ulS = new List<UInt64>();
            // The key must match the normalized form, so callers pass -1 for the parts their
            // address kind doesn't use.
            PreMemContent preCnt = (PreMemContent)ms.cntDic[addr.ToString() + "," + bitAddr.ToString() + "," + len.ToString()];
            if (preCnt != null)
            {
                if (preCnt.possibleValues.Count == 0)
                {
                    for (int i = 0; i < preCnt.dispStrs.Count; i++)
                        ulS.Add((UInt64)i);
                }
                else
                {
                    // The stored list itself is returned, so changing the result changes the
                    // configuration held in the space.
                    ulS = preCnt.possibleValues;
                }
            }
            return ulS;
        }

        /// <summary>
        /// Builds inclusive value ranges in display-text order. With no allowed values, text i
        /// covers value i. With twice as many values as texts, consecutive pairs are ranges, so
        /// [0,9,10,19] with two texts gives (0,9) and (10,19). With equal counts, each value maps
        /// to one text. Any other count gives an empty list.
        /// </summary>
        public List<KeyValuePair<UInt64, UInt64>> GetPossibleVauleRange(PreMemContent preCnt)
        {
            List<KeyValuePair<UInt64, UInt64>> kuuS = new List<KeyValuePair<ulong, ulong>>();
            if (preCnt != null)
            {
                if (preCnt.possibleValues.Count == 0)
                {
                    for (int i = 0; i < preCnt.dispStrs.Count; i++)
                        kuuS.Add(new KeyValuePair<ulong, ulong>((UInt64)i, (UInt64)i));
                }
                else if (preCnt.possibleValues.Count == 2 * preCnt.dispStrs.Count)
                {
                    for (int i = 0; i < preCnt.possibleValues.Count; i += 2)
                    {
                        kuuS.Add(new KeyValuePair<ulong, ulong>(preCnt.possibleValues[i], preCnt.possibleValues[i + 1]));
                    }
                }
                else if (preCnt.possibleValues.Count == preCnt.dispStrs.Count)
                {
                    for (int i = 0; i < preCnt.possibleValues.Count; i++)
                        kuuS.Add(new KeyValuePair<ulong, ulong>(preCnt.possibleValues[i], preCnt.possibleValues[i]));
                }
            }
            return kuuS;
        }

        /// <summary>
        /// Unlike the other lookups, this overload returns an empty list rather than null for an
        /// empty name or unknown space.
        /// </summary>
        public List<KeyValuePair<UInt64, UInt64>> GetPossibleVauleRange(string mmName, int addr, int bitAddr, int len)
        {
            if (mmName == "")
                return new List<KeyValuePair<ulong, ulong>>();
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return new List<KeyValuePair<ulong, ulong>>(); ;

            PreMemContent preCnt = (PreMemContent)ms.cntDic[addr.ToString() + "," + bitAddr.ToString() + "," + len.ToString()];
            return GetPossibleVauleRange(preCnt);
        }

        /// <summary>
        /// Returns the per-element allowed-value lists of an array content (address kind 2), or
        /// null when the name, space or key is not found.
        /// </summary>
        public List<List<UInt64>> GetPossibleVauless(string mmName, int addr, int bitAddr, int len)
        {
            if (mmName == "")
                return null;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return null;

            PreMemContent preCnt = (PreMemContent)ms.cntDic[addr.ToString() + "," + bitAddr.ToString() + "," + len.ToString()];
            if (preCnt != null)
                return preCnt.possibleValuess;
            return null;
        }

        /// <summary>
        /// Returns the stored display text list itself, or null when the name, space or key is not
        /// found.
        /// </summary>
        public List<string> GetPossibleDiplays(string mmName, int addr, int bitAddr, int len)
        {
            if (mmName == "")
                return null;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return null;

            PreMemContent preCnt = (PreMemContent)ms.cntDic[addr.ToString() + "," + bitAddr.ToString() + "," + len.ToString()];
            if (preCnt != null)
                return preCnt.dispStrs;
            return null;
        }

        /// <summary>
        /// Maps an address descriptor, such as one parsed from a control descriptor, to the entry
        /// registered for the same location. preCnt must not be null.
        /// </summary>
        public PreMemContent GetPreMemContent(PreMemContent preCnt)
        {
            if (memDic.Contains(preCnt.memName))
            {
                MemSpace ms = (MemSpace)memDic[preCnt.memName];
                string cntAddr = preCnt.addr.ToString() + "," + preCnt.bitAddr.ToString() + "," + preCnt.len.ToString();
                if (ms.cntDic.Contains(cntAddr))
                {
                    return (PreMemContent)ms.cntDic[cntAddr];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the current value and returns the text of the first range that contains it, or an
        /// empty string on any miss. For example, value 15 with ranges (0,9) and (10,19) yields the
        /// second text. Array locations (kind 2) are not read, so they show an empty string.
        /// </summary>
        public string GetDiplayByValue(PreMemContent preCnt)
        {
            PreMemContent cnt = GetPreMemContent(preCnt);
            if (cnt == null)
                return "";
            UInt64 value = 0;
            bool got = false;
            // A whole-unit value is read as up to 8 bytes of the unit.
            if (cnt.addrTag == "1")
            {
                if (GetAlignmentValue(cnt.memName, cnt.addr, ref value))
                {
                    got = true;
                }
            }
            if (cnt.addrTag == "3")
            {
                if (GetBitLenValue(cnt.memName, cnt.addr, cnt.bitAddr, cnt.len, ref value))
                {
                    // Without an allowed-values list, a bit field value must also index a display
                    // text, because that is how values without a range list map to text.
                    if (cnt.possibleValues.Count > 0 || (int)value < cnt.dispStrs.Count)
                        got = true;
                }
            }
            if (got)
            {
                int index = -1;
                // Ranges may overlap, and the first match in text order wins.
                List<KeyValuePair<UInt64, UInt64>> kuuS = GetPossibleVauleRange(cnt);
                for (int i = 0; i < kuuS.Count; i++)
                {
                    if (value >= kuuS[i].Key && value <= kuuS[i].Value)
                    {
                        index = i;
                        break;
                    }
                }
                if (index >= 0)
                    return cnt.dispStrs[index];
            }

            return "";
        }

        /// <summary>
        /// An empty name or unknown space gives null, while a missing content key gives an empty
        /// string, so callers have to handle both.
        /// </summary>
        public string GetDiplayByValue(string mmName, int addr, int bitAddr, int len)
        {
            if (mmName == "")
                return null;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return null;

            PreMemContent preCnt = (PreMemContent)ms.cntDic[addr.ToString() + "," + bitAddr.ToString() + "," + len.ToString()];
            if (preCnt != null)
                return GetDiplayByValue(preCnt);
            return "";
        }

        #region Set and Get BitValues
        /// <summary>
        /// Bit positions count from the start of the space, at addr*alignment*8 + bitAddr, so
        /// bitAddr may exceed one unit and spill into the units that follow. A range past the end
        /// of the space, or a source slice past bValues, is ignored without error.
        /// </summary>
        public void SetBitValues(string mmName, int addr, int bitAddr, bool[] bValues, int startIndex, int len)
        {
            if (mmName == "")
                return;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return;
            if (addr * ms.alignment * 8 + bitAddr + len > ms.memLen * ms.alignment * 8
                || startIndex + len > bValues.Length)
                return;
            int bitOne = addr * ms.alignment * 8 + bitAddr;
            // Only the whole units that cover the bit range are copied and rewritten, and the
            // bytes outside them are not touched.
            int alignmentBegin = bitOne / (ms.alignment * 8);
            // This rounds the end bit up to a unit boundary. For example, with alignment 2 (16
            // bits), addr 3, bitAddr 5 and len 6, bitOne is 53, the covered units are 3 to 3,
            // bytesLen is 2 and begin is 5.
            int alignmentEnd = (bitOne + len) / (ms.alignment * 8) + ((bitOne + len) % (ms.alignment * 8) == 0 ? 0 : 1);
            int bytesLen = (alignmentEnd - alignmentBegin) * ms.alignment;
            int begin = bitOne;
            // Taking bitOne modulo alignmentBegin units gives the offset inside the first copied
            // unit. With 0 as the first unit, bitOne is already that offset, for example bitOne 14
            // with len 4 spans units 0 and 1 from bit 14.
            if (alignmentBegin != 0)
                begin = bitOne % (alignmentBegin * ms.alignment * 8);
            Byte[] bsS = new Byte[bytesLen];
            Array.Copy(ms.mem, alignmentBegin * ms.alignment, bsS, 0, bytesLen);
            // A BitArray built from bytes numbers bits from the least significant bit of the first
            // byte, so bit i of a unit is bit i of its low byte first.
            System.Collections.BitArray barrS = new BitArray(bsS);
            for (int i = startIndex; i < startIndex + len; i++)
            {
                barrS[begin + i - startIndex] = bValues[i];
            }
            barrS.CopyTo(bsS, 0);
            //---copy back
            Array.Copy(bsS, 0, ms.mem, alignmentBegin * ms.alignment, bytesLen);
        }

        /// <summary>
        /// Writes every element of bValues from the given bit position.
        /// </summary>
        public void SetBitValues(string mmName, int addr, int bitAddr, bool[] bValues)
        { 
            SetBitValues(mmName, addr, bitAddr, bValues, 0, bValues.Length);
        }

        /// <summary>
        /// Uses the same bit addressing and bounds rule as SetBitValues, returning null for an
        /// empty name, an unknown space or a range past the end. The result is a new array of len
        /// flags.
        /// </summary>
        public bool[] GetBitValues(string mmName, int addr, int bitAddr, int len)
        {
            if (mmName == "")
                return null;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return null;
            if (addr * ms.alignment * 8 + bitAddr + len > ms.memLen * ms.alignment * 8)
                return null;
            int bitOne = addr * ms.alignment * 8 + bitAddr;
            int alignmentBegin = bitOne / (ms.alignment * 8);
            int alignmentEnd = (bitOne + len) / (ms.alignment * 8) + ((bitOne + len) % (ms.alignment * 8) == 0 ? 0 : 1);
            int bytesLen = (alignmentEnd - alignmentBegin) * ms.alignment;
            int begin = bitOne;
            if (alignmentBegin != 0)
                begin = bitOne % (alignmentBegin * ms.alignment * 8);
            bool[] bs = new bool[len];
            Byte[] bsS = new Byte[bytesLen];
            Array.Copy(ms.mem, alignmentBegin * ms.alignment, bsS, 0, bytesLen);
            System.Collections.BitArray barrS = new BitArray(bsS);
            for (int i = 0; i < len && begin + i < barrS.Length; i++)
            {
                bs[i] = barrS[begin + i];
            }
            return bs;
        }

        /// <summary>
        /// Writes one bit. The bounds rule of SetBitValues applies, so an out-of-range bit is
        /// silently ignored.
        /// </summary>
        public void SetBitValue(string mmName, int addr, int bitAddr, bool bValue)
        {
            SetBitValues(mmName, addr, bitAddr, new bool[] { bValue }, 0, 1);
        }

        /// <summary>
        /// Returns false, leaving bValue unchanged, when the bit can't be read.
        /// </summary>
        public bool GetBitValue(string mmName, int addr, int bitAddr, ref bool bValue)
        {
            bool[] bs = GetBitValues(mmName, addr, bitAddr, 1);
            if (bs != null && bs.Length > 0)
            {
                bValue = bs[0];
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the single bit at the descriptor's unit and bit offset. Its len is ignored.
        /// </summary>
        public bool GetBitValue(PreMemContent preCnt, ref bool bValue)
        {
            return GetBitValue(preCnt.memName, preCnt.addr, preCnt.bitAddr, ref bValue);
        }

        /// <summary>
        /// BitConverter gives the 64 bits of value in platform byte order, and on a little-endian
        /// platform bit i of the array is bit i of value. Only the low bitLen bits are written, so
        /// value 5 with bitLen 3 stores 1,0,1. A bitLen above 64 exceeds the array and is ignored
        /// by SetBitValues.
        /// </summary>
        public void SetBitLenValue(string mmName, int addr, int bitAddr, int bitLen, UInt64 value)
        {
            System.Collections.BitArray bits = new BitArray(BitConverter.GetBytes(value));
            bool[] bs = new bool[bits.Length];
            bits.CopyTo(bs, 0);
            SetBitValues(mmName, addr, bitAddr, bs, 0, bitLen);
        }

        /// <summary>
        /// Packs the bits into an 8-byte buffer with bit 0 as the lowest bit, so bitLen must be at
        /// most 64. Higher bits come out as zero, and on failure value is left unchanged.
        /// </summary>
        public bool GetBitLenValue(string mmName, int addr, int bitAddr, int bitLen, ref UInt64 value)
        {
            bool[] bs = GetBitValues(mmName, addr, bitAddr, bitLen);
            if (bs != null && bs.Length == bitLen)
            {
                System.Collections.BitArray bits = new BitArray(bs);
                Byte[] bsS = new Byte[8];
                bits.CopyTo(bsS, 0);
                value = BitConverter.ToUInt64(bsS, 0);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Set and Get UshortValues

        /// <summary>
        /// The byte offset is addr*alignment + byteAddr, so byteAddr may run past its unit. A write
        /// past the end of the space or past the source is ignored.
        /// </summary>
        public void SetByteValues(string mmName, int addr, int byteAddr, Byte[] bsValues, int startIndex, int len)
        {
            if (mmName == "")
                return;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return;
            if (startIndex + len > bsValues.Length ||
                addr * ms.alignment + byteAddr + len > ms.memLen * ms.alignment)
                return;
            Array.Copy(bsValues, startIndex, ms.mem, addr * ms.alignment + byteAddr, len);
        }

        public void SetByteValues(string mmName, int addr, int byteAddr, Byte[] bsValues)
        {
            SetByteValues(mmName, addr, byteAddr, bsValues, 0, bsValues.Length);
        }

        /// <summary>
        /// Returns a copy of len bytes, or null when the name is empty, the space is unknown or the
        /// range overruns the buffer.
        /// </summary>
        public Byte[] GetByteValues(string mmName, int addr, int byteAddr, int len)
        {
            if (mmName == "")
                return null;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return null;
            if (addr * ms.alignment + byteAddr + len > ms.memLen * ms.alignment)
                return null;
            Byte[] bsS = new Byte[len];
            Array.Copy(ms.mem, addr * ms.alignment + byteAddr, bsS, 0, len);
            return bsS;
        }

        /// <summary>
        /// Writes one byte. An offset past the end of the space is silently ignored.
        /// </summary>
        public void SetByteValue(string mmName, int addr, int byteAddr, Byte value)
        {
            SetByteValues(mmName, addr, byteAddr, new Byte[] { value }, 0, 1);
        }

        /// <summary>
        /// Returns false, leaving value unchanged, when the byte is out of range.
        /// </summary>
        public bool GetByteValue(string mmName, int addr, int byteAddr, ref Byte value)
        {
            Byte[] bs = GetByteValues(mmName, addr, byteAddr, 1);
            if (bs != null && bs.Length > 0)
            {
                value = bs[0];
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each ushort takes two bytes in platform byte order, packed one after another from the
        /// byte offset regardless of alignment. For example, with alignment 4, two values fill one
        /// unit. An oversized slice, or a write past the end of the space, does nothing.
        /// </summary>
        public void SetUshortValues(string mmName, int addr, int byteAddr, ushort[] usValues, int startIndex, int len)
        {
            if (startIndex + len > usValues.Length)
                return;

            Byte[] sourceBytes = new Byte[2 * len];
            for (int i = 0; i < len; i++)
            {
                Array.Copy(BitConverter.GetBytes(usValues[startIndex + i]), 0, sourceBytes, i * 2, 2);
            }
            SetByteValues(mmName, addr, byteAddr, sourceBytes);
        }

        /// <summary>
        /// Writes all of usValues from the byte offset.
        /// </summary>
        public void SetUshortValues(string mmName, int addr, int byteAddr, ushort[] usValues)
        {
            SetUshortValues(mmName, addr, byteAddr, usValues, 0, usValues.Length);
        }

        /// <summary>
        /// Writes all of usValues from the first byte of unit addr.
        /// </summary>
        public void SetUshortValues(string mmName, int addr, ushort[] usValues)
        {
            SetUshortValues(mmName, addr, 0, usValues, 0, usValues.Length);
        }

        public void SetUshortValue(string mmName, int addr, int byteAddr, ushort usValue)
        {
            SetUshortValues(mmName, addr, byteAddr, new ushort[] { usValue }, 0, 1);
        }

        public void SetUshortValue(string mmName, int addr, ushort usValue)
        {
            SetUshortValues(mmName, addr, 0, new ushort[] { usValue }, 0, 1);
        }

        /// <summary>
        /// An unchecked cast keeps only the low 16 bits, so 0x12345 becomes 0x2345.
        /// </summary>
        public void SetUshortValue(PreMemContent preCnt, UInt64 usValue)
        {
            SetUshortValue(preCnt, (ushort)usValue);
        }
        public void SetUshortValue(PreMemContent preCnt, Byte usValue)
        {
            SetUshortValue(preCnt, (ushort)usValue);
        }
        /// <summary>
        /// Converting a decimal to ushort drops any fraction and throws OverflowException outside 0
        /// to 65535.
        /// </summary>
        public void SetUshortValue(PreMemContent preCnt, decimal usValue)
        {
            SetUshortValue(preCnt, (ushort)usValue);
        }

        /// <summary>
        /// Whole-unit locations get two bytes at the start of the unit. Bit fields get the low len
        /// bits, and a len of 0 or less counts as one bit. Array locations (kind 2) are not
        /// written.
        /// </summary>
        public void SetUshortValue(PreMemContent preCnt, ushort usValue)
        {
            if (preCnt.addrTag == "1")
            {
                SetUshortValue(preCnt.memName, preCnt.addr, usValue);
            }
            else if (preCnt.addrTag == "3")
            {
                SetBitLenValue(preCnt.memName, preCnt.addr, preCnt.bitAddr, (preCnt.len > 0) ? preCnt.len : 1, usValue);
            }
        }

        /// <summary>
        /// Reads len*2 bytes from the byte offset and decodes them pairwise in platform byte order.
        /// Returns null when the range overruns the space.
        /// </summary>
        public ushort[] GetUshortValues(string mmName, int addr, int byteAddr, int len)
        {
            Byte[] bs = GetByteValues(mmName, addr, byteAddr, len * 2);
            if (bs != null && bs.Length % 2 == 0 && bs.Length / 2 == len)
            {
                ushort[] usS = new ushort[len];
                for (int i = 0; i < len; i++)
                {
                    usS[i] = BitConverter.ToUInt16(bs, i * 2);
                }
                return usS;
            }
            return null;
        }

        /// <summary>
        /// 读取地址后16位数据
        /// </summary>
        public ushort[] GetUshortValues(string mmName, int addr, int len)
        { 
            return GetUshortValues(mmName, addr, 0, len);
        }

        /// <summary>
        /// Returns false, leaving value unchanged, when the two bytes are out of range.
        /// </summary>
        public bool GetUshortValue(string mmName, int addr, int byteAddr, ref ushort value)
        {
            ushort[] us = GetUshortValues(mmName, addr, byteAddr, 1);
            if (us != null && us.Length > 0)
            {
                value = us[0];
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool GetUshortValue(string mmName, int addr, ref ushort value)
        {
            if (GetUshortValue(mmName, addr, 0, ref value))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Follows the same rules as the setter: the first two bytes of the unit for kind 1, the
        /// low 16 bits of the bit field for kind 3, and false for any other kind.
        /// </summary>
        public bool GetUshortValue(PreMemContent preCnt, ref ushort value)
        {
            if (preCnt.addrTag == "1")
            {
                if (GetUshortValue(preCnt.memName, preCnt.addr, 0, ref value))
                    return true;
                else
                    return false;
            }
            else if (preCnt.addrTag == "3")
            { 
                UInt64 ud = 0;
                // A len of 0 or less reads a single bit, matching what SetUshortValue writes.
                if (GetBitLenValue(preCnt.memName, preCnt.addr, preCnt.bitAddr, ((preCnt.len > 0) ? preCnt.len : 1), ref ud))
                {
                    value = (ushort)ud;
                    return true;
                }
                return false;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Each value fills one unit, starting at addr. Only the low min(8, alignment) bytes are
        /// written, so with alignment 2 the value 0x12345 stores 0x2345 on a little-endian
        /// platform. Extra bytes of wider units keep their old content, and units past the end are
        /// skipped one by one.
        /// </summary>
        public void SetAlignmentValues(string mmName, int addr, UInt64[] usValues, int startIndex, int len)
        {
            if (mmName == "")
	            return ;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
	            return ;
            if (startIndex + len > usValues.Length)
	            return;
            Byte[] sourceBytes = new Byte[8];
            for (int i = 0; i < len; i++)
            {
                sourceBytes = BitConverter.GetBytes(usValues[startIndex + i]);
                SetByteValues(mmName, addr + (int)i, 0, sourceBytes, 0, sourceBytes.Length > ms.alignment ? ms.alignment : sourceBytes.Length);
            }
        }

        /// <summary>
        /// Writes all of usValues to consecutive units from addr.
        /// </summary>
        public void SetAlignmentValues(string mmName, int addr, UInt64[] usValues)
        {
            SetAlignmentValues(mmName, addr, usValues, 0, usValues.Length);
        }

        /// <summary>
        /// Writes one value into unit addr.
        /// </summary>
        public void SetAlignmentValue(string mmName, int addr, UInt64 usValue)
        {
            SetAlignmentValues(mmName, addr, new UInt64[] { usValue }, 0, 1);
        }

        /// <summary>
        /// Reads len consecutive units as UInt64. Units wider than 8 bytes contribute only their
        /// first 8 bytes, and narrower ones are zero-extended. Returns null when the units overrun
        /// the space.
        /// </summary>
        public UInt64[] GetAlignmentValues(string mmName, int addr, int len)
        {
            if (mmName == "")
                return null;
            MemSpace ms = (MemSpace)memDic[mmName];
            if (ms == null)
                return null;
            if (addr + len > ms.memLen)
                return null;
            UInt64[] usS = new UInt64[len];
            for (int i = 0; i < len; i++)
            {
                // The range check above keeps every unit inside the buffer, so this read returns
                // data.
                Byte[] bsS = GetByteValues(mmName, addr + i, 0, ms.alignment);
                Byte[] bsTmp = new Byte[8];
                if (bsS.Length > 8)
                {
                    Array.Copy(bsS, bsTmp, 8);
                }
                else
                {
                    Array.Copy(bsS, bsTmp, bsS.Length);
                }
                usS[i] = BitConverter.ToUInt64(bsTmp, 0);
            }
            return usS;
        }

        /// <summary>
        /// Returns false, leaving value unchanged, when the unit is out of range.
        /// </summary>
        public bool GetAlignmentValue(string mmName, int addr, ref UInt64 value)
        {
            UInt64[] us = GetAlignmentValues(mmName, addr, 1);
            if (us != null && us.Length > 0)
            {
                value = us[0];
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads a whole unit for kind 1 or the bit field for kind 3. Array locations (kind 2) and
        /// failed reads return false.
        /// </summary>
        public bool GetAlignmentOrBitLenValue(PreMemContent preCnt, ref UInt64 value)
        {
            if (preCnt.addrTag == "1")
            {
                if (GetAlignmentValue(preCnt.memName, preCnt.addr, ref value))
                {
                    return true;
                }
            }
            else if (preCnt.addrTag == "3")
            {
                if (GetBitLenValue(preCnt.memName, preCnt.addr, preCnt.bitAddr, preCnt.len, ref value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Failed reads are skipped rather than marked, so the result can be shorter than the input
        /// and positions may no longer line up with lsPreCnt.
        /// </summary>
        public List<UInt64> GetAlignmentOrBitLenValues(List<PreMemContent> lsPreCnt)
        {
            List<UInt64> ruS = new List<ulong>();
            UInt64 ud = 0;
            foreach (PreMemContent pe in lsPreCnt)
                if (GetAlignmentOrBitLenValue(pe, ref ud))
                    ruS.Add(ud);
            return ruS;
        }
        /// <summary>
        /// Keyed by space name. The Hashtable indexer returns null for unknown names, which the
        /// accessors above rely on before checking ms.
        /// </summary>
        public Hashtable memDic = new Hashtable();//valuse:MemSpace
        //控件内容描述
        private Hashtable ctrlCnts = new Hashtable();//values:CtrlContent
        //联动
        public List<CtrlContent> mmC2mmDic = new List<CtrlContent>();
        /// <summary>
        /// Holds address contents waiting for their memory space, or for a named display list.
        /// tmpAccR below holds access ranges waiting for their space. Both survive between
        /// LoadStaticData calls and are not copied by MakeACoreCopy.
        /// </summary>
        protected List<PreMemContent> tmpPreCnts = new List<PreMemContent>();
        //访问权限
        protected Dictionary<string, List<List<KeyValuePair<int, int>>>> tmpAccR = new
            Dictionary<string, List<List<KeyValuePair<int, int>>>>();
        //显示字符串
        public Dictionary<string, List<string>> DispStrs = new Dictionary<string, List<string>>();
        public CommonControlMem() 
        { 
        }

        /// <summary>
        /// Memory spaces are duplicated through MemSpace.MakeACoreCopy. Control descriptors, linked
        /// descriptors and display lists are added by reference, so the copy shares those objects
        /// with this instance. Pending access rights and contents are not carried over.
        /// </summary>
        public CommonControlMem MakeACoreCopy()
        {            
            CommonControlMem cMem = new CommonControlMem();
            //-------Copy MemSpace
            System.Collections.IEnumerator mmE = memDic.Keys.GetEnumerator();
            while (mmE.MoveNext())
            {
                MemSpace ms = (MemSpace)memDic[mmE.Current];
                cMem.memDic.Add(mmE.Current.ToString(), ms.MakeACoreCopy());
            }

            //--------ControlContent
            mmE = ctrlCnts.Keys.GetEnumerator();
            while (mmE.MoveNext())
            {
                // The copy reuses the same CtrlContent instances under the same keys.
                cMem.ctrlCnts.Add(mmE.Current, ctrlCnts[mmE.Current]);
            }

            foreach (CtrlContent cm in mmC2mmDic)
                cMem.mmC2mmDic.Add(cm);

            //--------DispStrs
            mmE = DispStrs.Keys.GetEnumerator();
            while (mmE.MoveNext())
            {
                // Each name maps to the same List object as here, so editing a list through either
                // instance affects both.
                cMem.DispStrs.Add(mmE.Current.ToString(), DispStrs[mmE.Current.ToString()]);
            }
            return cMem;
        }
    }
}
