/*
 * Turns a millisecond count from the first address into label text. It is shown either as a
 * duration or as a point in time counted from 1970-01-01 00:00:00. The count is split into days,
 * hours, minutes, seconds and milliseconds, then formatted with ViewFmt or a default format. With
 * no address value, the text is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.DerivedNetFrmLib;
using VelriFen.Globals;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
//  [当前界面]时间表示，操作当前址，根据地址中存储的毫秒数把转换成“0：0：0：0”格式的时间信息显示到控件上,此为参考时间，需要用1970年1月1日0：0：0：0再加上该时间才为实际的时间显示！
    public class LabelTspanMs : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            string vStr = "";
            List<ulong> vAddrs = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if (vAddrs.Count>0)
            {
                // Example: 90061001 ms is 1 day (86400000). The remainder 3661001 gives 1 h, 61001
                // gives 1 min, and 1001 gives 1 s and 1 ms.
                TimeSpan vTime = new TimeSpan((int)(vAddrs[0] / 86400000), (int)(vAddrs[0] % 86400000 / 3600000), (int)((vAddrs[0] % 86400000) % 3600000 / 60000), 
                    (int)((vAddrs[0] % 86400000) % 3600000 % 60000 / 1000), (int)((vAddrs[0] % 86400000) % 3600000 % 60000 % 1000));
                DateTime vStartTime = new DateTime(1970, 1, 1, 0, 0, 0);
                // IsTimeInterval must be exactly "1" to show a duration. Any other value, or a
                // missing key, shows a point in time.
                if (ctrlDic.Contains("IsTimeInterval") && ctrlDic["IsTimeInterval"].ToString() == "1")
                {
                    if (ctrlDic.Contains("ViewFmt"))
                        vStr = TimeSpanToString.ToString(vTime, ctrlDic["ViewFmt"].ToString(), false);
                    else
                        vStr = vTime.TotalSeconds.ToString("0.");
                }
                else
                {
                    vStartTime += vTime;
                    if (ctrlDic.Contains("ViewFmt"))
                        vStr = vStartTime.ToString(ctrlDic["ViewFmt"].ToString());
                    else
                        vStr = vStartTime.ToString("yyyy-MM-dd H:mm:ss.ff");
                }
            }
            return vStr;
        }
    }
}
