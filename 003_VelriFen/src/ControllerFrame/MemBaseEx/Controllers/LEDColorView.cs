/*
 * Shows the first address value as an LED state. For a ColorSwitcher, the value becomes its
 * ColorIndex. For a UCPictureBox, the value chooses between its normal and special images. The
 * view is refreshed at registration and on each MemChanged message. Other message types and other
 * control types are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;
using VelriFen.UCs;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class LEDColorView : MemChangedCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }
        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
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
            if (ctrlDic.Contains("CntName") && ctrlDic["CntName"].ToString() == "LEDColor3显示")
                {
                    
                }
            // When no value is returned, the control keeps its current look.
            List<ulong> vAddrs = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if (vAddrs.Count > 0)
            {
                // The cast to ushort keeps only the low 16 bits, so 0x10003 becomes color index 3.
                if (ctrl is ColorSwitcher)
                {
                    (ctrl as ColorSwitcher).ColorIndex = (ushort)vAddrs[0];
                }
                else if (ctrl is UCPictureBox)
                {
                    UCPictureBox vPic = ctrl as UCPictureBox;
                    // Any nonzero value, not just 1, selects ImgSpecial.
                    if (vAddrs[0] == 0)
                        vPic.BackgroundImage = vPic.ImgNormal;
                    else
                        vPic.BackgroundImage = vPic.ImgSpecial;
                }
            }
        }

    }
}
