/*
 * Turns a count of seconds from the first address into label text. It is shown either as a
 * duration or as a point in time counted from 1970-01-01 00:00:00. Formats given in ViewFmt are
 * first localized through StrRes. Times can also be converted from UTC to local time. With no
 * address value, the text is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
//  日期表示， 将地址中存储的秒数转换成“1970－1－1 0 ：0：0”格式的时间
    public class LabelViewDateTime : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            string vStr = "";
            List<ulong> vAddrs = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if (vAddrs.Count > 0)
            {
                // Example: 90061 s is 1 day (86400). The remainder 3661 gives 1 h, 61 gives 1 min,
                // and 1 s is left.
                TimeSpan vTime = new TimeSpan((int)(vAddrs[0] / 86400), (int)(vAddrs[0] % 86400 / 3600), (int)((vAddrs[0] % 86400) % 3600 / 60), (int)((vAddrs[0] % 86400) % 3600 % 60));
                DateTime vStartTime = new DateTime(1970, 1, 1, 0, 0, 0);
                if (ctrlDic.Contains("IsTimeInterval") && ctrlDic["IsTimeInterval"].ToString() == "1")
                {
                    // Only the presence of the CustomFmtMethold key is passed on as the flag. Its
                    // value is not read.
                    if (ctrlDic.Contains("ViewFmt"))
                        vStr = DerivedNetFrmLib.TimeSpanToString.ToString(vTime, StrRes.GetString(ctrlDic["ViewFmt"].ToString()), ctrlDic.Contains("CustomFmtMethold"));
                    else
                        vStr = vTime.TotalSeconds.ToString("0.");
                }
                else
                {
                    vStartTime += vTime;
                    // Only the presence of IsUTC matters. When it is present, the stored seconds
                    // are treated as UTC and shifted to the local time zone before formatting.
                    if (ctrlDic.Contains("IsUTC"))
                    {
                        vStartTime = TimeZoneInfo.ConvertTimeFromUtc(vStartTime,TimeZoneInfo.Local);
                    }
                    if (ctrlDic.Contains("ViewFmt"))
                        vStr = vStartTime.ToString(StrRes.GetString(ctrlDic["ViewFmt"].ToString()));
                    else
                        vStr = vStartTime.ToString("yyyy-MM-dd H:mm:ss");
                }
            }
            return vStr;
        }
    }
}
