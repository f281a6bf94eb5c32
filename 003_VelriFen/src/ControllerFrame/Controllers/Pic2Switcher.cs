/*
 * Shows a two-state picture. A UCPictureBox gets ImgSpecial as its background when its first
 * address holds 1, and ImgNormal otherwise. GetTextFromCtrlDic returns matching "On" or "Off" text
 * from the string resources. The picture refreshes on registration and through MemChangedCon's
 * message handling.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Interface;
using VelriFen.UCs;

namespace VelriFen.ControllerFrame.Controllers
{
    public class Pic2Switcher : MemChangedCon, IGetTextFromHashTable
    {
        public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }
        protected override void MemChangedControl(Object ctrl, System.Collections.Hashtable ctrlDic)
        {
            // Other element types are ignored, and with no memory value the background is left
            // unchanged.
            if (ctrl is UCPictureBox)
            {
                List<ulong> memValues = UIElePsr.GetAddrsValue(ctrlDic, Mems);
                if (memValues.Count > 0)
                {
                    UCPictureBox picCtrl = ctrl as UCPictureBox;
                    // Only exactly 1 counts as special; 0, 2 or any other value selects ImgNormal.
                    if (memValues[0] == 1)
                        picCtrl.BackgroundImage = picCtrl.ImgSpecial;
                    else
                        picCtrl.BackgroundImage = picCtrl.ImgNormal;
                }
            }
        }


        #region IGetTextFromHashTable 成员

        /// <summary>
        /// Returns the localized "On" for 1, "Off" for any other value, and an empty string when no
        /// value can be read.
        /// </summary>
        public string GetTextFromCtrlDic(System.Collections.Hashtable ctrlDic)
        {
            List<ulong> memValues = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if (memValues.Count > 0)
            {
                if (memValues[0] == 1)
                    return env.StrRes.GetString("On");
                else
                    return env.StrRes.GetString("Off");
            }
            else
                return "";
        }

        #endregion
    }
}
