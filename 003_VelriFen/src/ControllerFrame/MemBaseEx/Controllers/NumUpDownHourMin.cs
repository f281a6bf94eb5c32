/*
 * Binds a CusNumericUpdown to the first address, which holds a total number of minutes. Value0 is
 * the hours and Value1 the minutes. A change in either part writes Value0 * 60 + Value1 through
 * SaveUlong2Addr0. MemChangedControl splits the stored value back into the two parts. AddUIEle
 * loads the control before subscribing, so the initial load does not trigger a write.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame.Controllers;
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using VelriFen.UCs;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class numUpDownHourMin : MemChangedCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is CusNumericUpdown)
            {
                CusNumericUpdown vNumUpDown = ctrl as CusNumericUpdown;
                MemChangedControl(ctrl, ctrlDic);
                // Both events share one handler, because changing either part changes the total.
                vNumUpDown.Value0Changed += new EventHandler(upDown_Value0Changed);
                vNumUpDown.Value1Changed += new EventHandler(upDown_Value0Changed);
            }
        }
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is CusNumericUpdown)
            {
                CusNumericUpdown vNumUpDown = ctrl as CusNumericUpdown;
                vNumUpDown.Value0Changed -= new EventHandler(upDown_Value0Changed);
                vNumUpDown.Value1Changed -= new EventHandler(upDown_Value0Changed);
            }
        }
        void upDown_Value0Changed(object sender, EventArgs e)
        {
            if (bLoading) return;
            CusNumericUpdown vNum = sender as CusNumericUpdown;
            // Example: 2 hours and 30 minutes store as 2 * 60 + 30 = 150.
            ulong val = (ulong)(vNum.Value0 * 60 + vNum.Value1);
            SaveUlong2Addr0(val, vNum);
        }

        /// <summary>
        /// Only MemChanged messages are forwarded to the base handler.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            switch(msg.MsgType)
            {    
                case EMsgType.MemChanged:
                    base.MsgHandlerBody(msg);
                    break;
                default:
                    break;
            }
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            CusNumericUpdown vNumUpDown = ctrl as CusNumericUpdown;
            List<MemAddress> vAddrs = UIElePsr.ParseAddrs(ctrlDic);
            if (vAddrs.Count > 0 
                && Mems.GetAlignmentOrBitLenValue(vAddrs[0]))
            {
                // Only the low 16 bits are read. 150 gives 2 and 30. The largest value, 65535,
                // gives 1092 hours and 15 minutes, so hours are not capped at 24.
                vNumUpDown.Value0 = vAddrs[0].addrValue.u16 / 60;
                vNumUpDown.Value1 = vAddrs[0].addrValue.u16 % 60;
            }            
        }
    }
}
