/*
 * Builds the list of active alarm messages from memory and shows it in a ListBox or as text. Two
 * tables are read, predefined and custom. Each is a count word followed by 4-bit state codes
 * packed four per address at bit offsets 12, 8, 4 and 0. A code is reported only if it is listed
 * in ViewAlarmCodes, and it then selects which string list supplies the message. The static
 * helpers do the same lookup for one alarm, by ordinal or by alias, through GeneralRefCon
 * addresses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using VelriFen.ControllerFrame.MemBaseEx.Interface;
using VelriFen.Globals;
using System.Data.SqlServerCe;
using VelriFen.ControllerFrame.Interface;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.Controllers;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    public class AlarmsCon : MemChangedCon, IGetAlarmLst, IGetTextFromHashTable
    {
        /// <summary>
        /// The control is filled right after binding, so it shows current alarms without waiting
        /// for a message.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }

        public List<string> GetAlrsFromCtrlDic(Hashtable ctrlDic)
        {
            List<string> lstOrigin = new List<string>();
            List<ulong> he_Alarms = null;
            // ViewAlarmCodes is a comma-separated list of state codes to report; with none, the
            // result is empty.
            if (ctrlDic.Contains("ViewAlarmCodes"))
                he_Alarms = CCommon.StrList2ULongLs
                    (CCommon.StrSplitToList(ctrlDic["ViewAlarmCodes"].ToString(), ","));
            if (he_Alarms == null || he_Alarms.Count <= 0)
                return lstOrigin;
            List<ulong> AlarmCodes = ctrlDic["AlarmCodes"] as List<ulong>;
            List<ulong> AlarmCodesStrIndexs = ctrlDic["AlarmCodesStrIndex"] as List<ulong>;
            List<ulong> AlarmFilterIndexs = ctrlDic["AlarmFilterIndexs"] as List<ulong>;
            List<object> strsIndexss = UICntDicRef.Dic["报警量字符串显示列表列表"] as List<object>;
            // AlarmCodes and AlarmCodesStrIndex must each hold exactly 16 entries, or nothing is
            // reported.
            if (AlarmCodes == null || AlarmCodes.Count != 16 || AlarmCodesStrIndexs == null
                || AlarmCodesStrIndexs.Count != 16)
                return lstOrigin;
            //读取寄存器
            List<MemAddress> add = UIElePsr.ParseAddrs(ctrlDic);
            // Exactly four addresses are needed. The first two give the predefined and custom
            // alarm counts and must be readable.
            if (add.Count != 4)
                return lstOrigin;
            if (!Mems.GetAlignmentOrBitLenValue(add[0]) || !Mems.GetAlignmentOrBitLenValue(add[1]))
                return lstOrigin;
            //计算报警数量
            uint nums = add[0].addrValue.u32;
            uint nums2 = add[1].addrValue.u32;
            MemAddress numAddr = add[0];
            MemAddress numFilterAddr = add[1];
            MemAddress AlarmValues = add[2];
            MemAddress AlarmFilterValues = add[3];
            for (uint i = 0; i < nums; ++i)
            {
                //判断每一位
                MemAddress ta = numAddr.MakeACopy();
                // Code i sits in address Addr+1+i/4 at bit 12-4*(i%4). For example, i=5 reads the
                // 4 bits at offset 8 of Addr+2.
                ta.Addr = (int)(numAddr.Addr + 1 + (uint)(i * 4 / 16));
                ta.BitAddr = (int)(12 - (int)(i * 4 % 16));
                ta.AddrType = MemAddress.AddressType.BitAlignment;
                ta.Len = 4;
                if (!Mems.GetAlignmentOrBitLenValue(ta))
                    continue;
                // The code must be one of ViewAlarmCodes. It is then reused as the index of a
                // string list, and entry i of that list is the message key, localized through
                // StrRes; blank keys are skipped.
                int index2 = he_Alarms.IndexOf(ta.addrValue.u64);
                if (index2 < 0)
                    continue;
                index2 = (int)ta.addrValue.u64;
                if (index2 < strsIndexss.Count && strsIndexss[index2] != null &&
                    strsIndexss[index2] is List<string>)
                {

                    List<string> l0 = strsIndexss[index2] as List<string>;
                    if (l0 != null && i < l0.Count)//是否有主动报警
                    {
                        if (l0[(int)i].Trim() != "")
                            lstOrigin.Add(StrRes.GetString(l0[(int)i].Trim()));
                    }
                }
            }
            // The custom alarms repeat the same decoding, using the second count address and the
            // custom string lists.
            strsIndexss = UICntDicRef.Dic["自定义报警量字符串显示列表列表"] as List<object>;
            for (uint i = 0; i < nums2; ++i)
            {
                //判断每一位
                MemAddress ta = numFilterAddr.MakeACopy();
                ta.Addr = (int)(numFilterAddr.Addr + 1 + (uint)(i * 4 / 16));
                ta.BitAddr = (int)(12 - (int)(i * 4 % 16));
                ta.AddrType = MemAddress.AddressType.BitAlignment;
                ta.Len = 4;
                if (!Mems.GetAlignmentOrBitLenValue(ta))
                    continue;
                int index2 = he_Alarms.IndexOf(ta.addrValue.u64);
                if (index2 < 0)
                    continue;
                index2 = (int)ta.addrValue.u64;
                if (index2 < strsIndexss.Count && strsIndexss[index2] != null &&
                    strsIndexss[index2] is List<string>)
                {

                    List<string> l0 = strsIndexss[index2] as List<string>;
                    if (l0 != null && i < l0.Count)//是否有主动报警
                    {
                        if (l0[(int)i].Trim() != "")
                            lstOrigin.Add(StrRes.GetString(l0[(int)i].Trim()));
                    }
                }
            }
            return lstOrigin;
        }

        public static string GetAlarmStrByAlias(string alarmAlias, string memPostfix)
        {
            // An alias may name a dictionary entry whose value holds the actual "kind,ordinal"
            // text; otherwise the alias itself is parsed. A missing comma, a comma in first
            // position, or a negative ordinal gives an empty string.
            if (UICntDicRef.Dic.Contains(alarmAlias) && UICntDicRef.Dic[alarmAlias] != null)
                alarmAlias = UICntDicRef.Dic[alarmAlias].ToString();
            int pos1 = alarmAlias.IndexOf(",");
            if (pos1 <= 0)
                return "";
            // Only a prefix equal to the predefined marker selects the predefined list; any other
            // prefix selects the custom list.
            bool bPreDefine = alarmAlias.Substring(0, pos1) == "预定义" ? true : false;
            int ordinal = -1;
            int.TryParse(alarmAlias.Substring(pos1 + 1), out ordinal);
            if (ordinal < 0)
                return "";
            return GetAlarmStrByOrdinal(bPreDefine, ordinal, memPostfix);
        }

        public static string GetAlarmStrByOrdinal(bool bPreDefine, int ordinal, string memPostfix = "")
        {
            List<object> strs = null;
            if (bPreDefine)
                strs = UICntDicRef.Dic["报警量字符串显示列表列表"] as List<object>;
            else
                strs = UICntDicRef.Dic["自定义报警量字符串显示列表列表"] as List<object>;
            MemAddress numAddr =null;
            if (bPreDefine)
            {
                // memPostfix picks which named address set holds the count word.
                numAddr= CWorkEnvRef.env.GeneralRefCon.GetAddrFrmUIRef("NamedAlarmNumbers"+ memPostfix);
            }
            else
            {
                numAddr = CWorkEnvRef.env.GeneralRefCon.GetAddrFrmUIRef("UnnamedAlarmNumbers" + memPostfix);
            }
            MemAddress ta = numAddr.MakeACopy();
            // This uses the same nibble layout as GetAlrsFromCtrlDic, but with no ViewAlarmCodes
            // filter: any readable code indexes the string lists.
            ta.Addr = numAddr.Addr + 1 + ordinal * 4 / 16;
            ta.BitAddr = 12 - ordinal * 4 % 16;
            ta.AddrType = MemAddress.AddressType.BitAlignment;
            ta.Len = 4;
            if (!CWorkEnvRef.env.GeneralRefCon.Mems.GetAlignmentOrBitLenValue(ta))
                return "";
            int index2 = (int)ta.addrValue.u64;
            if (index2 < strs.Count && strs[index2] != null&&
                strs[index2] is List<string>)
            {

                List<string> l0 = strs[index2] as List<string>;
                if (l0 != null && ordinal < l0.Count)//是否有主动报警
                {
                    if (l0[ordinal].Trim() != "")
                        return CWorkEnvRef.env.StrRes.GetString(l0[ordinal].Trim());
                }
            }
            return "";
        }

        protected override void MemChangedControl(object ctrl,
            Hashtable ctrlDic)
        {
            if (!(ctrl is ListBox))
                return;
            ListBox lb = ctrl as ListBox;
            List<KeyValuePairItem<string, string>> show
                = new List<KeyValuePairItem<string, string>>();
            List<string> lstOrigin = GetAlrsFromCtrlDic(ctrlDic);
            foreach (string s in lstOrigin)
                show.Add(new KeyValuePairItem<string, string>(s, s));
            // Each message serves as both key and display text, and the current SelectedItem is
            // passed to the binding helper.
            CCommon.BindListBoxWithObjArr(lb, show, lb.SelectedItem);
        }

        public string GetTextFromCtrlDic(Hashtable ctrlDic)
        {
            List<string> lstOrigin = GetAlrsFromCtrlDic(ctrlDic);
            if (lstOrigin == null || lstOrigin.Count <= 0)
                return "";
            // Messages are joined with CRLF; no alarms gives an empty string.
            return CCommon.StrListToStr(lstOrigin, "\r\n");
        }
    }
}
