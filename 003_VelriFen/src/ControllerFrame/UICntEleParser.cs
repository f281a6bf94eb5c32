/*
 * Resolves the small expression language used by UI controller settings against live device
 * memory. A control's settings arrive as a Hashtable whose keys (Addrs, CfgRefObjects, Exps, Vi,
 * Ena, ViewFmt, IfFmt, SaveExps and others) hold addresses, expression strings and format strings.
 * Tokens such as Addrs[n], Addrs[ni], Exps[n] and Values[n] in those strings are replaced by
 * values read through MemsManager, by expression results or by caller values, and the text is then
 * handed to BoolCalculator or MidfexExpressionCalculator. Exps tokens are expanded before Addrs
 * tokens, because each expression resolves its own Addrs tokens. Other helpers build memory ranges
 * and test whether a control's addresses or model items fall in them, map bits to labels, move
 * strings in and out of memory, and parse Modbus function codes and colours. The only state kept
 * is an optional resource culture and a replaceable BoolCalculator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VelriFen.Globals;

namespace VelriFen.ControllerFrame
{
    public class UICntEleParser
    {
        /// <summary>
        /// When left null, StrRes falls back to the working environment's resources, so format
        /// strings are translated without any setup.
        /// </summary>
        protected CusStrResourceCulture strRes = null;           //与控件操作的资源为
        
        /// <summary>
        /// Evaluates the fully substituted condition strings in ParseViOrEna. It can be swapped
        /// through the property.
        /// </summary>
        protected BoolCalculator boolCalculator = new BoolCalculator();
        
        /// <summary>
        /// Matches expression references such as "Exps[0]". The index selects an entry in the
        /// control's "Exps" list.
        /// </summary>
        protected Regex rExp = new Regex(@"(Exps\[\d+\])");
        /// <summary>
        /// Matches "Addrs[3]" and the signed form "Addrs[3i]". The optional "i" makes
        /// ParseAddrCntString read the value as a signed number of the address's width.
        /// </summary>
        protected Regex rAddr = new Regex(@"(Addrs\[\d+[i]{0,1}\])");
        /// <summary>
        /// Matches "Values[2]", which ParseValueCntString fills from the params values a caller
        /// passes to the save methods.
        /// </summary>
        protected Regex rValue = new Regex(@"(Values\[\d+\])");

        public UICntEleParser()
        {

        }
        public CusStrResourceCulture StrRes
        {
            // Unless one was set, the working environment's: the language the controllers show.
            get { return strRes != null ? strRes : WorkEnvironment.CWorkEnvRef.env.StrRes; }
            set { strRes = value; }
        }
        public BoolCalculator BoolCalculator
        {
            get { return boolCalculator; }
            set { boolCalculator = value; }
        }
        #region viHelper
        //找出ViaOrEna中含Addrs[i],Exps[i]的部分，执行相应的替换操作
        public bool ParseViOrEna(string viOrEna, Hashtable ctrlDic, MemsManager mems,bool bParseFailed)
        {
            // Exps tokens are resolved first. Each expression is computed with its own Addrs
            // tokens already filled, and its numeric result is placed in the condition. Any Addrs
            // tokens written directly in the condition are then filled by the next call.
            string cntStr = ParseExpCntString(viOrEna, ctrlDic["Exps"] as List<string>, ParseAddrs(ctrlDic), mems);
            cntStr = ParseAddrCntString(cntStr,ParseAddrs(ctrlDic), mems);

            // bParseFailed is passed through to the calculator together with the substituted text.
            // If a token could not be resolved, the text still holds it at this point.
            return BoolCalculator.Calculate(cntStr, bParseFailed);
        }
        //找出ViaOrEna中含Addrs[i],Exps[i]的部分，执行相应的替换操作
        public bool ParseVi(Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            // Visibility condition taken from the "Vi" key. ParseEna below does the same for
            // "Ena".
            return ParseViOrEna(ctrlDic["Vi"] as string, ctrlDic, mems, bParseFailed);
        }
        public bool ParseEna(Hashtable ctrlDic, MemsManager mems, bool bParseFailed)
        {
            return ParseViOrEna(ctrlDic["Ena"] as string, ctrlDic, mems, bParseFailed);
        }
        #endregion
        #region AddrHelper
        //从系统对象列表中转化出地址对象列表
        public List<MemAddress> ParseAddrs(List<object> units)
        {
            // Objects that do not implement IToMemAddr are skipped silently. A null list gives an
            // empty result.
            List<MemAddress> ls = new List<MemAddress>();
            if (units != null)
            {
                foreach (object o in units)
                {
                    if(o is IToMemAddr)
                        ls.Add((o as IToMemAddr).ToMemAddr());
                }
            }
            return ls;
        }
        public List<MemAddress> ParseAddrs(Hashtable ctrlDic)
        {
            List<MemAddress> ls=new List<MemAddress >();
            // Explicit addresses come first and converted CfgRefObjects follow them. Addrs[n]
            // indices in the control's strings therefore count across both groups in that order.
            if (ctrlDic.Contains("Addrs"))
            {
                foreach (MemAddress ma in ctrlDic["Addrs"] as List<MemAddress>)
                    ls.Add(ma);
            }
            if (ctrlDic.Contains("CfgRefObjects"))
            {
                List<Object> units = ctrlDic["CfgRefObjects"] as List<Object>;
                foreach (object o in units)
                {
                    if (o is IToMemAddr)
                        ls.Add((o as IToMemAddr).ToMemAddr());
                }
            }
            return ls;
        }
        public List<MemAddress> ParseExAddrsDelay2LsAddrs(Hashtable ctrlDic)
        {
            String key = "";
            // The "ExAddrsDelay" value is not an address list. It is a key into the shared
            // UICntDicRef.Dic table, which holds the object list to convert.
            if (ctrlDic.Contains("ExAddrsDelay"))
                key = ctrlDic["ExAddrsDelay"].ToString();
            List<object> units = (UICntDicRef.Dic[key] as List<object>);
            List<MemAddress> ls = new List<MemAddress>();
            foreach (object o in units)
            {
                // Null entries in the shared list are tolerated and skipped.
                if (o!=null && o is IToMemAddr)
                    ls.Add((o as IToMemAddr).ToMemAddr());
            }
            return ls;
        }
        public List<MemAddress> AddrsObjLs2Addrs(List<object> addrsObjLs)
        {
            List<MemAddress> fc = new List<MemAddress>();
            foreach (Object o in addrsObjLs)
            {
                if (o != null && o is IToMemAddr)
                    fc.Add((o as IToMemAddr).ToMemAddr());
            }
            return fc;
        }
        public List<MemAddress> ParseExAddrsDependingPermission(Hashtable ctrlDic, MemsManager mems,bool bParseFailed)
        {
            // Keeps address i only when condition i of "PermissionFilter" evaluates true.
            // Addresses with no matching condition are dropped. Example: three addresses and
            // filters ["1", "0"] keep at most the first one, depending on how the calculator reads
            // those strings.
            List<MemAddress> lsA = ParseExAddrsDelay2LsAddrs(ctrlDic);
            List<MemAddress> lsMa=new List<MemAddress>();  
            List<String> vis=(ctrlDic["PermissionFilter"] as List<String>);
            for (int i = 0; i < lsA.Count ; i++)
            {
                if (i < vis.Count && ParseViOrEna(vis[i], ctrlDic, mems, bParseFailed))
                {
                    lsMa.Add(lsA[i]);
                }
            }
            return lsMa;
        }
        public string ParseAddrCntStringByValues(string strCntAddr, params object[] values)
        {
            string cntAddr = strCntAddr;

            // Substitutes Addrs[n] with values[n].ToString() instead of memory contents, so
            // expressions can be evaluated against supplied numbers. On the first unusable index
            // it returns the string with only the earlier tokens replaced.
            List<Match> maAddrs = GetMatchs(cntAddr, rAddr);
            if (maAddrs.Count > 0)
            {
                int idx = -1;
                foreach (Match maAddr in maAddrs)
                {
                    if (!GetExpOrAddrOrRefAddrIndex(maAddr.Value, ref idx) || idx>=values.Length)
                        return cntAddr;

                    if (idx >= 0)//大于等于0
                    {
                        // Replace changes every occurrence of the token at once. A repeated match
                        // later in the list finds nothing left and has no effect.
                        cntAddr = cntAddr.Replace(maAddr.Value, values[idx].ToString());
                    }
                    else
                        return cntAddr;
                }
            }
            return cntAddr;
        }
        /// <summary>
        /// Replaces each Addrs[n] token with the current value of address n. Example: with address
        /// 0 holding 0xFFFF in a 2-byte memory, "Addrs[0]&gt;100" becomes "65535&gt;100" and
        /// "Addrs[0i]&gt;100" becomes "-1&gt;100".
        /// </summary>
        public string ParseAddrCntString(string strCntAddr, List<MemAddress> memAddrs, MemsManager mems)
        {//通过最后的映射，将含Addrs[i][i]的工业网络地址替换为寄存器表中的地址
            string cntAddr = strCntAddr;
            
            List<Match> maAddrs = GetMatchs(cntAddr, rAddr);
            if (maAddrs.Count > 0)
            {
                // With no addresses, or if the memory read fails, the string is returned
                // untouched. The caller then sees raw tokens, not zeros.
                if (memAddrs == null || !(memAddrs.Count > 0))
                    return cntAddr;
                List<MemAddress> maLs = memAddrs;
                // Fills addrValue of every address in one call before any substitution, so all
                // tokens in one string come from the same read.
                if (!mems.GetAlignmentOrBitLenValues(maLs))
                    return cntAddr;
                int idx = -1;
                foreach (Match maAddr in maAddrs)
                {
                    if (!GetExpOrAddrOrRefAddrIndex(maAddr.Value, ref idx) || idx >= maLs.Count)
                        return cntAddr;

                    if (idx >= 0)//大于等于0
                    {
                        if (maAddr.Value.Contains("i"))
                        {
                            // The signed width comes from the memory's alignment for single-word
                            // addresses and from Len/8 for bit fields. Every other address type
                            // keeps the default of 2 bytes. The raw bits are then cast to a signed
                            // type of that width, so a width that is not 2, 4 or 8 leaves the
                            // value at 0.
                            long extAddr = 0;
                            int extAlign = 2;
                            if (maLs[idx].AddrType == MemAddress.AddressType.SingleAlignment)
                            {
                                extAlign = mems[maLs[idx].MemName].Align;
                            }
                            else if (maLs[idx].AddrType == MemAddress.AddressType.BitAlignment)
                                extAlign = maLs[idx].Len / 8;
                            if (extAlign == 2)
                                extAddr = (short)maLs[idx].addrValue.u16;
                            else if (extAlign == 4)
                                extAddr = (int)maLs[idx].addrValue.u32;
                            else if (extAlign == 8)
                                extAddr = (long)maLs[idx].addrValue.u64;
                            cntAddr = cntAddr.Replace(maAddr.Value, extAddr.ToString());
                        }
                        else
                            cntAddr = cntAddr.Replace(maAddr.Value, maLs[idx].addrValue.u64.ToString());
                    }
                    else
                        return cntAddr;
                }
            }

            return cntAddr;
        }
        /// <summary>
        /// Returns the given string as it is, without substituting anything.
        /// </summary>
        public string ParseRefAddrCntString(string strCntRefAddr,List<object> addrUnits, MemsManager mems)
        {
            string cntAddr = strCntRefAddr;
            return cntAddr;
        }
        #endregion
        #region ExpHelper
        public string ParseExpCntString(string strCntExp, List<string> expStrs, List<MemAddress> memAddrs,MemsManager mems)
        {//计算表达式为可能带Exps[i]表达式，替换相应的表达式计算结果值
            string cntExp = strCntExp;

            List<Match> maExps = GetMatchs(cntExp, rExp);
            if (maExps.Count > 0)
            {
                if (expStrs == null || !(expStrs.Count>0))
                    return cntExp;
                int idx = -1;
                double expV = 0.0;
                foreach (Match maExp in maExps)
                {
                    // An index out of range, or an expression that fails to compute, stops the
                    // pass and returns the string with only the earlier tokens replaced.
                    if (GetExpOrAddrOrRefAddrIndex(maExp.Value, ref idx) && idx >= 0 &&  idx < expStrs.Count)
                    {
                        if (!ComputeExp(expStrs[idx], memAddrs, mems, ref expV))
                        {
                            return cntExp;
                        }
                        else
                        {
                            // The result is written with double.ToString(), which uses the current
                            // culture. A culture with a decimal comma produces text such as "2,5".
                            cntExp = cntExp.Replace(maExp.Value, expV.ToString());
                        }
                    }
                    else
                        return cntExp;
                }
            }

            return cntExp;
        }


        public string ParseValueCntString(string strCntValue, object[] values)
        {
            string cntValue= strCntValue;

            List<Match> maValues = GetMatchs(cntValue, rValue);
            if (maValues.Count > 0)
            {
                if (values==null || values.Length==0)
                    return cntValue;
                int idx = -1;
                foreach (Match maValue in maValues)
                {
                    if (GetValueIndex(maValue.Value, ref idx) && idx >= 0 && idx < values.Length)
                    {
                        cntValue = cntValue.Replace(maValue.Value,values[idx].ToString());
                    }
                    else
                        return cntValue;
                }
            }

            return cntValue;
        }
        public bool ComputeExp(string expStr,Hashtable ctrlDic, MemsManager mems, ref double expValue)
        {
            // Takes only the "Addrs" list; CfgRefObjects are not included here.
            return ComputeExp(expStr, ctrlDic["Addrs"] as List<MemAddress>, mems, ref expValue);
        }
        public bool ComputeExp(string expStr,List<MemAddress> memAddrs, MemsManager mems, ref double expValue)
        {
            // Any exception from the calculator, including an unresolved token left in the text,
            // is turned into false, and expValue keeps its previous content.
            string cntExp = ParseAddrCntString(expStr, memAddrs, mems);
            try
            {
                expValue = MidfexExpressionCalculator.Calculate(cntExp);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        public List<double> ComputeExpByValues(Hashtable ctrlDic, params object[] values)
        {
            // Expressions that fail are skipped rather than stopping the loop, so a position in
            // the result need not match the same position in "Exps".
            List<double> ls = new List<double>();
            List<String> exprs = ctrlDic["Exps"] as List<String>;
			if(exprs == null)
				return ls;
            foreach (String exp in exprs)
            {
                double v = 0;
                if (ComputeExpByValues(exp, ref v, values)) 
                    ls.Add(v);
            }
            return ls;
        }
        public bool ComputeExpByValues(string expStr, ref double expValue, params object[] values)
        {
            // Only the supplied values are used, so no MemsManager is needed.
            string cntExp = ParseAddrCntStringByValues(expStr, values);
            try
            {
                expValue = MidfexExpressionCalculator.Calculate(cntExp);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        #endregion
        #region ValueHelper
        protected bool GetExpOrAddrOrRefAddrIndex(string s, ref int idx)
        {
            // Strips the bracket and prefix text and every "i", then parses the digits. Example:
            // "Addrs[12i]" gives 12 and "Exps[3]" gives 3. The regexes allow only digits in the
            // brackets, so idx is never negative for a regex match.
            s=s.Replace("Exps[","").Replace("Addrs[","").Replace("RefAddrs[","").Replace("]","").Replace("i","");
            if (int.TryParse(s, out idx))
                return true;
            return false;
        }
        protected bool GetValueIndex(string s, ref int idx)
        {
            // Same approach for "Values[n]" tokens.
            s = s.Replace("Values[", "").Replace("]", "");
            if (int.TryParse(s, out idx))
                return true;
            return false;
        }
        protected List<Match> GetMatchs(string s, Regex r)
        {
            // Collects every match up front, so the caller can change the string while walking the
            // list. A null input gives an empty list.
            List<Match> ls = new List<Match>();
            if (s != null)
            {
                for (Match m = r.Match(s); m.Success; m = m.NextMatch())
                {
                    ls.Add(m);
                }
            }
            return ls;
        }
        #endregion
        #region 视图格式化值函数
        //本方法能实现解析字符串ViewFmt里面的Addrs和Exps，不过没有解决Values[i]解析
        public string ParseViewFmt(string viewFmt, Hashtable ctrlDic, MemsManager mems)
        {//查找取格式化字符串里面的Addrs[i]和Exps{i]
            // Builds a composite format string: each Exps or Addrs token is replaced by the
            // position of its value in the argument array. Example: "T={Exps[0]:F1} P={Addrs[2]}"
            // becomes "T={0:F1} P={1}" with args [exp0, addr2]. If any token fails to resolve to a
            // number, the untranslated original viewFmt is returned.
            if (viewFmt == null) return viewFmt;
            List<Match> maExps = GetMatchs(viewFmt, rExp);
            List<Match> maAddrs = GetMatchs(viewFmt, rAddr);
            List<double> values = new List<double>();
            string fmt = viewFmt;
            // Translation happens before the tokens are replaced. The token text must therefore
            // still appear in the translated string for substitution to find it.
            if(StrRes!=null)
                fmt = StrRes.GetString(fmt);
            foreach(Match ma in maExps)//替换Exps[i]
            {
                double v=0.0;
                // The single token is expanded on its own, and the result must parse as a double
                // to be used as a format argument.
                string cnt=ParseExpCntString(ma.Value, ctrlDic["Exps"] as List<string>, ParseAddrs(ctrlDic), mems);
                if (double.TryParse(cnt, out v))
                {
                    values.Add(v);
                    // Exps values get the first argument positions and Addrs values continue the
                    // count after them.
                    fmt = fmt.Replace(ma.Value, (values.Count-1).ToString());
                }
                else
                    return viewFmt;
            }
            foreach (Match ma in maAddrs)//替换Addrs[i]
            {
                double v = 0.0;
                string cnt = ParseAddrCntString(ma.Value, ParseAddrs(ctrlDic), mems);
                if (double.TryParse(cnt, out v))
                {
                    values.Add(v);
                    fmt = fmt.Replace(ma.Value, (values.Count - 1).ToString());
                }
                else
                    return viewFmt;
            }

            List<object> objs = new List<object>();
            foreach (double d in values)
                objs.Add(d);
            // string.Format throws if the resulting format is malformed, for example an unbalanced
            // brace in the translated text.
            return string.Format(fmt, objs.ToArray());
        }
        public string ParseViewFmt(Hashtable ctrlDic, MemsManager mems)
        {
            return ParseViewFmt(ctrlDic["ViewFmt"] as string, ctrlDic, mems);
        }
        public string ParseIfFmt(List<string> lsTmp, Hashtable ctrlDic, MemsManager mems)
        {
            // The list is read as pairs of condition and format, with an optional trailing
            // default. Example: ["Addrs[0]>5", "High {Addrs[0]}", "Normal"] returns the first
            // format when the condition is true and "Normal" otherwise. Without a trailing default
            // and with no true condition, the result is "".
            if (lsTmp == null || !(lsTmp.Count > 0))
                return "";
            for (int i = 0; i < lsTmp.Count; i += 2)
            {
                if (i + 1 >= lsTmp.Count)
                    return ParseViewFmt(lsTmp[i], ctrlDic, mems);
                // Conditions are evaluated with bParseFailed set to false.
                if (ParseViOrEna(lsTmp[i], ctrlDic, mems, false))
                    return ParseViewFmt(lsTmp[i + 1], ctrlDic, mems);
            }
            return "";
        }
        public string ParseIfFmt(Hashtable ctrlDic, MemsManager mems)
        {
            return ParseIfFmt(ctrlDic["IfFmt"] as List<String>, ctrlDic, mems);
        }
        #endregion

        public object ParseFirstCfgRefObj(Hashtable ctrlDic)
        {
            // Returns the first configured reference object as it is, or null when the key is
            // missing or the list is empty.
            if (ctrlDic.Contains("CfgRefObjects"))
            {
                List<Object> units = ctrlDic["CfgRefObjects"] as List<Object>;
                if(units.Count>0)
                    return units[0];
            }
            return null;
        }
        public String ParseCurViewFmt(Hashtable ctrlDic, MemsManager mems,string noDefault="")
        {
            // Only the first read value is used to choose among "ViewFmts", keyed by "ValueLs".
            // Each format is resolved before the choice is made. When values, keys or formats are
            // missing, the result is noDefault.
            List<UInt64> CurVs = GetAddrsValue(ctrlDic, mems);
            List<UInt64> VsKey = ctrlDic["ValueLs"] as List<UInt64>;
            List<string> ViewFmts = ParseViewFmts(ctrlDic, mems);
            if (CurVs != null && CurVs.Count > 0 && VsKey != null && ViewFmts!=null)
                return CCommon.GetStrByValue(CurVs[0], VsKey, ViewFmts, noDefault);
            else
                return noDefault;
        }
        public List<string> ParseViewFmts(List<string> viewFmts, Hashtable ctrlDic, MemsManager mems)
        {
            // A null list comes back as null. Otherwise each format is resolved in order, and a
            // failed one is kept in its original text.
            if (viewFmts == null)
                return viewFmts;
            List<string> parseFmts = new List<string>();
            foreach (string fmt in viewFmts)
                parseFmts.Add(ParseViewFmt(fmt, ctrlDic, mems));
            return parseFmts;
        }
        public List<string> ParseViewFmts(Hashtable ctrlDic, MemsManager mems)
        {
            return ParseViewFmts(ctrlDic["ViewFmts"] as List<string>, ctrlDic, mems);
        }
        public List<UInt64 > GetAddrsValue(List<MemAddress> addrs, MemsManager mems)
        {
            List<UInt64 > CurVs = new List<UInt64>();
            // A MultiAlignment address adds all of its words, and every other type adds one value.
            // Reads that fail add nothing. Result positions therefore follow words read, not
            // addresses: an address of 3 words followed by a single address gives 4 entries.
            if (addrs == null || !(addrs.Count > 0))
                return CurVs;
            foreach (MemAddress mAddr in addrs)
            {
                if (mAddr.AddrType == MemAddress.AddressType.MultiAlignment)
                {
                    UInt64[] vs = mems.GetAlignmentValues(mAddr);
                    if (vs != null && vs.Length != 0)
                    {
                        CurVs.AddRange(vs);
                    }
                }
                else
                {
                    if (mems.GetAlignmentOrBitLenValue(mAddr))
                    {
                        CurVs.Add(mAddr.addrValue.u64);
                    }
                }
            }
            return CurVs;
        }
        public List<UInt64 > GetAddrsValue(Hashtable ctrlDic, MemsManager mems)
        {
            // Includes CfgRefObjects, in the same order ParseAddrs uses.
            return GetAddrsValue(ParseAddrs(ctrlDic), mems);
        }
        public List<double> GetExpsValue(Hashtable  ctrlDic, MemsManager mems,params object[] values)
        {
            List<double > evs = new List<double>();
            List<String> exprs = (ctrlDic["Exps"] as List<String>);
            if (exprs == null || !(exprs.Count > 0))
                return evs;
            foreach (String exp in exprs)
            {
                double d = 0;
                // Stops at the first expression that fails, so the result holds only the leading
                // expressions that succeeded. The values parameter is not consulted.
                if (ComputeExp(exp, ctrlDic, mems,  ref d))
                    evs.Add(d);
                else
                {
                    break;
                }
            }
            return evs;
        }
        public List<double> GetExpsValue(Hashtable ctrlDic, MemsManager mems)
        {
            List<double> evs = new List<double>();
            List<String> exprs = (ctrlDic["Exps"] as List<String>);
            if (exprs == null || !(exprs.Count > 0))
                return evs;
            foreach (String exp in exprs)
            {
                double d = 0;
                // Same behaviour as the overload above.
                if (ComputeExp(exp, ctrlDic, mems, ref d))
                    evs.Add(d);
                else
                {
                    break;
                }
            }
            return evs;
        }
        
        public List<double > ComputeSaveValues(Hashtable ctrlDic, MemsManager mems,params object[] values)
        {
            // Each "SaveExps" entry has the form "target=expression", split at the first '='. An
            // entry with no '=', or with nothing before it, is skipped. The right side goes
            // through Addrs, then Exps, then Values substitution. Exceptions from the calculator
            // are not caught here.
            List<double> evs = new List<double>();
            List<String> exprs = (ctrlDic["SaveExps"] as List<String>);
            if (exprs == null || !(exprs.Count > 0))
                return evs;
            foreach (String exp in exprs)
            {
                int idx = -1;
                idx=exp.IndexOf("=");
                if (idx > 0)
                {
                    string saveValueExp = exp.Substring(idx+1, exp.Length - idx -1);
                    List<MemAddress> addrs = ctrlDic["Addrs"] as List<MemAddress>;
                    saveValueExp = ParseAddrCntString(saveValueExp,addrs, mems);
                    saveValueExp = ParseExpCntString(saveValueExp, ctrlDic["Exps"] as List<string>, addrs,mems);
                    saveValueExp = ParseValueCntString(saveValueExp, values);
                    double v = 0.0;
                    v = MidfexExpressionCalculator.Calculate(saveValueExp);
                    evs.Add(v);
                }
            }
            return evs;
        }
        public void SaveValues(Hashtable ctrlDic, MemsManager mems,params object[] values)
        {
            // Computes each entry like ComputeSaveValues and writes the result to the target
            // address. Example: "Addrs[1]=Values[0]*10" with values {5} writes 50 to the second
            // address. This method indexes ParseAddrs, which includes CfgRefObjects, while the
            // compute-only variants use "Addrs" alone.
            List<String> exprs = (ctrlDic["SaveExps"] as List<String>);
            if (exprs == null || !(exprs.Count > 0))
                return;
            foreach (String exp in exprs)
            {
                int idx = -1;
                idx=exp.IndexOf("=");
                if (idx > 0)
                {
                    string saveAddrExp =exp.Substring(0, idx);
                    string saveValueExp = exp.Substring(idx+1, exp.Length - idx -1);
                    List<MemAddress> addrs=ParseAddrs(ctrlDic);
                    saveValueExp = ParseAddrCntString(saveValueExp,addrs, mems);
                    saveValueExp = ParseExpCntString(saveValueExp, ctrlDic["Exps"] as List<string>,addrs, mems);
                    saveValueExp = ParseValueCntString(saveValueExp, values);
                    double v = 0.0;
                    v = MidfexExpressionCalculator.Calculate(saveValueExp);
                    // idx held the '=' position until here; it now receives the target index. A
                    // target that does not parse, or is out of range, is computed but not written.
                    if (GetExpOrAddrOrRefAddrIndex(saveAddrExp, ref idx) && idx < addrs.Count && idx >= 0)
                    {
                        // The double is cast to UInt64 before writing, so any fractional part is
                        // dropped.
                        mems.SetAlignmentOrBitLenValue(addrs[idx], (UInt64)v);
                    }
                }
            }
        }
        /// <summary>
        /// The left-hand target is read as in SaveValues, e.g. "Addrs[1]" gives the second address.
        /// </summary>
        public List<MemAddress> ParseSaveAddrs(Hashtable ctrlDic, MemsManager mems)
        {
            List<MemAddress> ls=new List<MemAddress>();
            List<String> exprs = (ctrlDic["SaveExps"] as List<String>);
            if (exprs == null || !(exprs.Count > 0))
                return ls;
            foreach (String exp in exprs)
            {
                int idx = -1;
                idx = exp.IndexOf("=");
                if (idx > 0)
                {
                    // Only the target side is read; the value expression is never computed.
                    string saveAddrExp = exp.Substring(0, idx);
                    List<MemAddress> addrs = ctrlDic["Addrs"] as List<MemAddress>;
                    if (GetExpOrAddrOrRefAddrIndex(saveAddrExp, ref idx) && idx < addrs.Count && idx >= 0)
                    {
                        // Copies are returned, so callers can change them without touching the
                        // control's own address objects.
                        MemAddress ma = addrs[idx].MakeACopy();
                        ls.Add(ma);
                    }
                }
            }
            return ls;
        }
        public Dictionary<MemAddress, double> GetSaveValues(Hashtable ctrlDic, MemsManager mems, params object[] values)
        {
            // Same computation as SaveValues, but pairs are collected instead of written. Keys are
            // the control's own address objects, not copies.
            Dictionary<MemAddress, double> kvs = new Dictionary<MemAddress, double>();
            List<String> exprs = (ctrlDic["SaveExps"] as List<String>);
            if (exprs == null || !(exprs.Count > 0))
                return kvs;
            foreach (String exp in exprs)
            {
                int idx = -1;
                idx = exp.IndexOf("=");
                if (idx > 0)
                {
                    string saveExp = exp.Substring(0, idx);
                    string saveValueExp = exp.Substring(idx + 1, exp.Length - idx - 1);
                    List<MemAddress> addrs = ctrlDic["Addrs"] as List<MemAddress>;
                    saveValueExp = ParseAddrCntString(saveValueExp, addrs, mems);
                    saveValueExp = ParseExpCntString(saveValueExp, ctrlDic["Exps"] as List<string>, addrs, mems);
                    saveValueExp = ParseValueCntString(saveValueExp, values);
                    double v = 0.0;
                    v = MidfexExpressionCalculator.Calculate(saveValueExp);
                    if (GetExpOrAddrOrRefAddrIndex(saveExp, ref idx) && idx < addrs.Count && idx >= 0)
                    {
                        kvs.Add(addrs[idx], v);
                    }
                }
            }
            return kvs;
        }
        public bool addrsInMemRanges(Hashtable ctrlDic, List<MemRange> ranges)
        {
            // Uses ParseAddrs, so CfgRefObjects count as well.
            return addrsInMemRanges(ParseAddrs(ctrlDic), ranges);
        }
        public bool addrsInMemRanges(List<MemAddress> lsA, List<MemRange> ranges)
        {
            // Only each address's start word is tested. An empty or null list gives false.
            if (lsA == null || !(lsA.Count > 0))
                return false;
            foreach (MemAddress ma in lsA)
            {
                if (addrInMemRanges(ma.MemName, ma.Addr, ranges))
                    return true;
            }
            return false;
        }
        public bool MemChanges(Hashtable ctrlDic, MemsManager mems, string oldValueKey="MemOldValues")
        {
            // Old values are read from the given key, "MemOldValues" by default.
            return MemChanges(ctrlDic["Addrs"] as List<MemAddress>, ctrlDic[oldValueKey] as List<UInt64>, mems);
        }
        public bool MemChanges(List<MemAddress> addrs, List<UInt64> oldVs, MemsManager mems)
        {
            bool bChanged=false;
            // No stored old values with at least one address counts as changed, so the first
            // refresh always runs.
            if (addrs != null &&  addrs.Count >0 && oldVs==null)
                return true;
            // Values are compared by position up to the shorter list. New values beyond the stored
            // ones are ignored.
            var newVs=GetAddrsValue(addrs, mems);
            for (int i = 0; i < newVs.Count; i++)
            {
                if (i < oldVs.Count && oldVs[i] != newVs[i])
                {
                    bChanged = true;
                    break;
                }
            }
            return bChanged;
        }
        public bool memInMemRanges(string memName, List<MemRange> ranges)
        {
            // Matches on memory name alone, without looking at any address.
            foreach (MemRange range in ranges)
            {
                if (range.memName == memName)
                {
                    return true;
                }
            }
            return false;
        }
        public bool addrInMemRanges(string memName, int addr, List<MemRange> ranges)
        {
            foreach (MemRange range in ranges)
            {
                if (range.memName == memName)
                {
                    // The address must belong to a range with the same memory name and lie in that
                    // range's intervals.
                    if (CCommon.IntContainsInRanges(addr, range.rangeList))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public List<MemRange> ConsMmRange(string mmName, int addrStart, int addrEnd)
        {
            // Builds a one-entry range list covering addrStart to addrEnd in a single memory.
            MemRange mr = new MemRange();
            mr.memName = mmName;
            mr.rangeList.Add(new KeyValuePair<int, int>(addrStart, addrEnd));
            List<MemRange> ranges = new List<MemRange>();
            ranges.Add(mr);
            return ranges;
        }
        public List<MemRange> ConsMmRangeFromMemAddr(List<MemAddress> addrs)
        {
            List<MemRange> ranges = new List<MemRange>();
            if (addrs != null && addrs.Count > 0)
            {
                foreach (MemAddress ma in addrs)
                {
                    MemRange mr = new MemRange();
                    mr.memName = ma.MemName;
                    // Single addresses cover one word, and multi-word addresses cover Addr to
                    // Addr+Len-1.
                    if (ma.AddrType == MemAddress.AddressType.SingleAlignment)
                        mr.rangeList.Add(new KeyValuePair<int, int>(ma.Addr, ma.Addr));
                    if (ma.AddrType == MemAddress.AddressType.MultiAlignment)
                        mr.rangeList.Add(new KeyValuePair<int, int>(ma.Addr, ma.Addr + ma.Len - 1));
                    if (ma.AddrType == MemAddress.AddressType.BitAlignment)
                    {
                        // Bit fields cover the words from the one holding the first bit to the
                        // word index of (BitAddr+Len)/16. Example: Addr=10, BitAddr=12, Len=8
                        // gives words 10 to 11. An address of any other type still adds an entry,
                        // with an empty range list.
                        mr.rangeList.Add(new KeyValuePair<int, int>(ma.Addr+ma.BitAddr/16, ma.Addr + (ma.Len+ ma.BitAddr) / 16));
                    }
                    ranges.Add(mr);
                }
            }
            return ranges;
        }
        public List<MemRange> ConsMmRangeFromCtrlDic(Hashtable ctrlDic)
        {
            List<MemAddress> addrs = ParseAddrs(ctrlDic);
            return ConsMmRangeFromMemAddr(addrs);
        }
        public Dictionary<string, List<string>> ConsKVMmRange(string modelId, List<string> items)
        {
            // Maps one model id to its item list, in the shape kvmmInRange expects.
            Dictionary<string, List<string>> mr = new Dictionary<string, List<string>>();
            mr.Add(modelId, items);
            return mr;
        }
        public Dictionary<string, List<string>> ConsKVMmRange(Hashtable ctrlDic)
        {
            Dictionary<string, List<string>> mr = new Dictionary<string, List<string>>();
            // Returns an empty dictionary unless both "ModelId" and "MItem" are present.
            if(ctrlDic.Contains("ModelId") && ctrlDic.Contains("MItem"))
                mr.Add(ctrlDic["ModelId"].ToString(),new List<String>(){ctrlDic["MItem"].ToString()});
            return mr;
        }
        public bool kvmmInRange(Hashtable ctrlDic, Dictionary<string, List<string>> mmr)
        {
            if (ctrlDic == null)
                return false;
            string ModelId = "";
            string MItem = "";
            if (ctrlDic.Contains("ModelId") && ctrlDic.Contains("MItem"))
            {
                ModelId = ctrlDic["ModelId"].ToString();
                MItem = ctrlDic["MItem"].ToString();
            }
            // The control's own model item is checked first. The pairs parsed from "MItems" are
            // tried only when it does not match.
            bool again1 = kvmmInRange(ModelId, MItem, mmr);
            if (again1)
                return true;
            List<KeyValuePair<string, string>> kvAddrs = ParseKVAddrs(ctrlDic);
            if (kvAddrs == null || kvAddrs.Count < 0)
                return false;
            foreach (KeyValuePair<string, string> kv in kvAddrs)
                if (kvmmInRange(kv.Key, kv.Value, mmr))
                    return true;
            return false;
        }
        public bool kvmmInRange(string modelId, string item, Dictionary<string, List<string>> mmr)
        {
            // Empty or null ids never match.
            if(modelId!=null && item!=null && modelId!="" && item!="" 
                && mmr != null && mmr.ContainsKey(modelId) && mmr[modelId].Contains(item))
                return true;
            return false;
        }
        public List<MemAddress> CopyLsAddrs(List<MemAddress> addrs)
        {
            List<MemAddress> ret = new List<MemAddress>();
            // Each element is copied with MakeACopy. A null list gives an empty list.
            if (addrs != null)
            {
                foreach (MemAddress ma in addrs)
                    ret.Add(ma.MakeACopy());
            }
            return ret;
        }
        public string GetInteractSub(Hashtable ctrlDic)
        {
            // Returns "" when the key is missing. JustRead and JustWrite compare this value
            // exactly, case included.
            if (ctrlDic.Contains("InteractSub"))
                return ctrlDic["InteractSub"].ToString();
            return "";
        }
        public bool JustRead(Hashtable ctrlDic)
        {
            string sub = GetInteractSub(ctrlDic);
            if (sub == "JustRead")
                return true;
            return false;
        }
        public bool JustWrite(Hashtable ctrlDic)
        {
            string sub = GetInteractSub(ctrlDic);
            if (sub == "JustWrite")
                return true;
            return false;
        }
        public List<string> ParseBitInAddrs2Strs(List<MemAddress> addrs, List<string> strs, MemsManager Mems,bool bBitLow2High=true)
        {
            List<string> ret = new List<string>();
            // idx walks one label per bit over all addresses, and a set bit adds its label.
            // Example: Len=3, value 0b001 and labels [A,B,C] give [A] low-to-high, but [C]
            // high-to-low. The loop stops at an address boundary once all labels are used, or when
            // a read fails.
            int idx = 0;
            foreach (MemAddress ma in addrs)
            {
                if (idx >= strs.Count)
                {
                    break;
                }
                if (ma.AddrType == MemAddress.AddressType.BitAlignment || ma.AddrType == MemAddress.AddressType.SingleAlignment)
                {
                    if (!Mems.GetAlignmentOrBitLenValue(ma))
                    {
                        break;
                    }
                    BitArray ba = new BitArray(BitConverter.GetBytes(ma.addrValue.u64));
                    int lenMax = 0;
                    // Single addresses give Align*8 bits, while bit fields use only their own Len.
                    if (ma.AddrType == MemAddress.AddressType.SingleAlignment)
                    {
                        lenMax = Mems[ma.MemName].Align * 8;
                    }
                    else
                    {
                        lenMax = ma.Len;
                    }
                    if (bBitLow2High)
                    {
                        for (int j = 0; j < lenMax; ++j)
                        {
                            if (ba[j] && idx < strs.Count)
                            {
                                ret.Add(strs[idx]);
                            }
                            ++idx;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < lenMax; ++j)
                        {
                            if (ba[lenMax - j - 1] && idx < strs.Count)
                            {
                                ret.Add(strs[idx]);
                            }
                            ++idx;
                        }
                    }
                }
                else
                {
                    // Other address types contribute Align*8 bits per word read, in word order.
                    ulong[] vs = Mems.GetAlignmentValues(ma);
                    int lenMax = Mems[ma.MemName].Align * 8;
                    for (int i = 0; i < vs.Length; ++i)
                    {
                        BitArray ba = new BitArray(BitConverter.GetBytes(vs[i]));
                        if (bBitLow2High)
                        {
                            for (int j = 0; j < lenMax; ++j)
                            {
                                if (ba[j] && idx < strs.Count)
                                    ret.Add(strs[idx]);
                                ++idx;
                            }
                        }
                        else
                        {
                            for (int j = 0; j < lenMax; ++j)
                            {
                                if (ba[lenMax - j - 1] && idx < strs.Count)
                                    ret.Add(strs[idx]);
                                ++idx;
                            }
                        }
                    }
                }
            }
            return ret;
        }
        public MemAddress Offset2AbsoluteAddr(MemAddress baseAddr, int offsetIndex, List<UInt64> fieldLens)
        {
            // An index past the end, or missing lengths, returns baseAddr itself and not a copy.
            if (fieldLens == null || !(offsetIndex < fieldLens.Count))
                return baseAddr;
            MemAddress ma = baseAddr.MakeACopy();
            // Adds the lengths of all segments before the index. Example: lengths [4,2,6] and
            // index 2 move the address by 6.
            for (int i = 0; i < offsetIndex; i++)
                ma.Addr += (int)fieldLens[i];
            return ma;
        }
        public MemAddress AddrCompute(Hashtable addrDicInfo, MemsManager Mems)
        {
            //段地址对象，需要建立段间的寄存器映射关系
            if (addrDicInfo.Contains("基址地址") && addrDicInfo.Contains("段索引") && addrDicInfo.Contains("段长度列表"))
            {
                // Needs the base address, the segment index expression and the segment length
                // list. The index expression is computed against this dictionary's own "Addrs" and
                // truncated to int. The result is null when a key is missing or the expression
                // fails.
                MemAddress basema = (addrDicInfo["基址地址"] as IToMemAddr).ToMemAddr();
                double idx = 0;
                if (ComputeExp(addrDicInfo["段索引"].ToString(), addrDicInfo, Mems, ref idx))
                    return Offset2AbsoluteAddr(basema, (int)idx, addrDicInfo["段长度列表"] as List<UInt64>);
            }
            return null;
        }
        public bool TryParseFunCode(Hashtable ctrlDic, ref byte funCode)
        {
            if (ctrlDic.Contains("ModbusFucCode"))
            {
                bool ret= false;
                // Text containing "0x" is read as hex and anything else as decimal, so "0x10" and
                // "16" both give 16. Values above 255 fail.
                if (ctrlDic["ModbusFucCode"].ToString().Contains("0x"))
                    ret = byte.TryParse(ctrlDic["ModbusFucCode"].ToString().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out funCode);
                else
                    ret = byte.TryParse(ctrlDic["ModbusFucCode"].ToString(), out funCode);
                return ret;
            }
            return false;
        }
        public List<UInt16> TryParseFunCodes(Hashtable ctrlDic)
        {
            List<UInt16> ret = new List<UInt16>();
            if (ctrlDic.Contains("ModbusFucCodes"))
            {
                // A list of numbers is converted as a whole. A string is split on commas, and
                // entries that do not parse are dropped without an error.
                if (ctrlDic["ModbusFucCodes"] is List<ulong>)
                    return CCommon.ULongLs2UshortLs(ctrlDic["ModbusFucCodes"] as List<ulong>);
                
                List<string> ls = CCommon.StrSplitToList(ctrlDic["ModbusFucCodes"].ToString(),",");
                foreach (string str in ls)
                {
                    UInt16 f = 0;
                    if (str.Contains("0x"))
                    {
                        if (UInt16.TryParse(str.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out f)) ret.Add(f);
                    }
                    else if (UInt16.TryParse(str, out f))
                    {
                        ret.Add(f);
                    }
                }
            }
            return ret;
        }
        public Color ParseColor(string clrKey, Color baseClr, Hashtable ctrlDic, MemsManager Mems)
        {
            Color c = baseClr;
            if (!ctrlDic.Contains(clrKey))
                return c;
            List<String> colors = new List<string>();
            if (ctrlDic[clrKey] is List<String>)
                colors = ctrlDic[clrKey] as List<String>;
            else
            {
                // Accepts a list, or one string joined with '@'. Each entry is
                // "condition,colourName", for example "Addrs[0]==1,Red@Addrs[0]==2,Green". The
                // first true condition with a non-empty name sets the colour, and baseClr remains
                // when none matches.
                colors = CCommon.StrSplitToList(ctrlDic[clrKey].ToString(), "@");
            }
            foreach (String clr in colors)
            {
                List<string> props = CCommon.StrSplitToList(clr, ",");
                // The condition is evaluated in a reduced dictionary holding only Addrs and Exps,
                // so CfgRefObjects addresses are not visible to it. bParseFailed is true here.
                Hashtable d = new Hashtable();
                if (ctrlDic.Contains("Addrs")) d["Addrs"] = ctrlDic["Addrs"];
                if (ctrlDic.Contains("Exps")) d["Exps"] = ctrlDic["Exps"];
                d["Vi"] = props[0];              
                if (ParseVi(d, Mems, true) && props[1] != "")
                {
                    // Color.FromName does not fail on an unknown name; it returns a colour with
                    // all components zero.
                    c = Color.FromName(props[1]);
                    break;
                }
            }
            return c;
        }
        public string ParseIfStr(string keyName,Hashtable ctrlDic, MemsManager mems)
        {
            List<string> sLs = new List<string>();

            if (!ctrlDic.Contains(keyName))
                return "";
            // A plain string with no '@' becomes a one-element list, which ParseIfFmt treats as
            // the default format and resolves directly.
            if (ctrlDic[keyName] is List<String>)
                sLs = ctrlDic[keyName] as List<String>;
            else if (ctrlDic[keyName].ToString().Contains("@"))
                sLs = CCommon.StrSplitToList(ctrlDic[keyName].ToString(), "@");
            else if (ctrlDic[keyName].ToString() != "")
                sLs.Add(ctrlDic[keyName].ToString());
            if (sLs == null || !(sLs.Count > 0))
                return "";
            return ParseIfFmt(sLs, ctrlDic, mems);
        }
        public string ParseStrFromMem(Hashtable ctrlDic, MemsManager mems)
        {
            List<MemAddress> addrs = ParseAddrs(ctrlDic);
            if (addrs.Count>0) 
                return GetStrFromMem(addrs[0], mems);
            return "";
        }
        public string GetStrFromMem(MemAddress addr, MemsManager mems)
        {
            // Each word becomes one character, and the string stops at the first zero word or at
            // the end of the read values.
            var ulVs = mems.GetAlignmentValues(addr);
            if (ulVs != null)
            {
                string strV = "";
                for (int i = 0; i < ulVs.Length; i++)
                {
                    if (ulVs[i] == 0)
                    {
                        break;
                    }
                    strV += ((char)ulVs[i]).ToString();
                }
                return strV;
            }
            return "";
        }
        public void SetStrToMem(string str,Hashtable ctrlDic, MemsManager mems)
        {
            List<MemAddress> addrs = ParseAddrs(ctrlDic);
            if (addrs.Count > 0)
            {
                SetStrToMem(str, addrs[0], mems);
            }
        }
        public void SetStrToMem(string str,MemAddress addr, MemsManager mems)
        {
            List<UInt64> ulVs = new List<ulong>();
            // Writes at most addr.Len characters, one per word. A zero terminator is added only
            // when there is room. Example: Len=4 and "AB" writes [65,66,0], while "ABCD" writes
            // four words with no terminator.
            for (int i = 0; i < str.Length && i < addr.Len; i++)
            {
                ulVs.Add((UInt64)str[i]);
            }
            if (ulVs.Count < addr.Len)
                ulVs.Add((UInt64)0);
            mems.SetAlignmentValues(addr, ulVs.ToArray());
        }
        public List<KeyValuePair<string, string>> ParseKVAddrs(string itemstr)
        {
            // Splits the item string with "." through CCommon and returns the pairs as a list.
            Dictionary<string, string> kvs=CCommon.StrToKVstring(itemstr,".");
            return kvs.ToList();
        }
        public List<KeyValuePair<string, string>> ParseKVAddrs(Hashtable ctrlDic)
        {
            // Returns null, not an empty list, when "MItems" is missing or empty. The Dic variants
            // below do the same.
            if (ctrlDic!=null && ctrlDic.Contains("MItems") && ctrlDic["MItems"].ToString()!="")
                return CCommon.StrToKVstring(ctrlDic["MItems"].ToString(), ".").ToList();
            return null;
        }
        public Dictionary<string, string> ParseKVAddrs2Dic(string itemstr)
        {
            if (itemstr!=null && itemstr!="")
                return CCommon.StrToKVstring(itemstr, ".");
            return null;
        }
        public Dictionary<string, string> ParseKVAddrs2Dic(Hashtable ctrlDic)
        {
            if (ctrlDic != null && ctrlDic.Contains("MItems") && ctrlDic["MItems"].ToString() != "")
                return CCommon.StrToKVstring(ctrlDic["MItems"].ToString(), ".");
            return null;
        }
        public List<string> ParseCondStrs(string itemsName, Hashtable ctrlDic, MemsManager mems)
        {
            if (ctrlDic == null)
                return null;
            // A missing key, or a value that is not a string list, gives null.
            List<string> items = ctrlDic.Contains(itemsName) ? ctrlDic[itemsName] as List<string> : null;
            if (items == null || items.Count < 0)
                return null;
            List<string> strs=new List<string>();
            foreach (string itemExp in items)
            {
                // Items without a comma are kept unconditionally. An item of the form
                // "text,condition" is kept only when the condition is true and the text is not
                // empty. Fields after the second are ignored.
                if (!itemExp.Contains(","))
                    strs.Add(itemExp);
                else
                {
                    var splits = CCommon.StrSplitToList(itemExp, ",");
                    if (splits.Count >= 2 && ParseViOrEna(splits[1], ctrlDic, mems, false) && splits[0] != "")
                        strs.Add(splits[0]);
                }
            }
            return strs;
        }
    }
}
