/*
 * Builds an event timestamp label from exactly four address values. Each value is converted to a
 * 16-bit word and split into two bytes, giving eight bytes. The first seven fill a localized date
 * and time template. The eighth is looked up in ValueLs to pick an optional suffix from ViewFmts.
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
//  事件日期表示， 将地址中存储的 年-月-日 时:分：秒 转换为文字显示，地址包括4个连续地址。默认格式为xxxx-xx-xx xx:xx:xx。
//  4个连续地址中各字节依次存储的内容： 年, 月, 日, 时, 分, 秒, 最后一个字节按ValueLs对应ViewFmts中的附加文字
    public class LabelViewEventDatetime : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            string vStr = "";
            List<ulong> vAddrs = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            // Any address count other than four gives an empty string.
            if (vAddrs.Count == 4)
            { 
                List<ushort> vVals = vAddrs.ulongLs2ushortLs();
                Byte[] vBVals = new byte[8];
                for (int i = 0; i < vVals.Count; i++)
                {
                    // BitConverter uses the machine's byte order. On a little-endian machine, the
                    // low byte of each word lands first.
                    Array.Copy(BitConverter.GetBytes(vVals[i]), 0, vBVals, i*2, 2);
                }
                // The first two bytes are printed side by side, so 12 and 34 give 1234. No field
                // is zero-padded.
                vStr  = string.Format(StrRes.GetString("{0}{1}-{2}-{3} {4}:{5}:{6}"),vBVals[0],vBVals[1],vBVals[2],vBVals[3],vBVals[4],vBVals[5],vBVals[6]);
                List<string> vFmts = ctrlDic["ViewFmts"] as List<string>;
                List<ulong> vVals1=ctrlDic["ValueLs"] as List<ulong> ;
                // If the eighth byte is not in ValueLs, or its index has no matching format, no
                // suffix is added.
                int iIdx = vVals1.IndexOf(vBVals[7]);
                if (iIdx>=0&&iIdx<vFmts.Count)
                    vStr+=" " +StrRes.GetString(vFmts[iIdx].ToString());
                    
            }
            return vStr;
        }
    }
}
