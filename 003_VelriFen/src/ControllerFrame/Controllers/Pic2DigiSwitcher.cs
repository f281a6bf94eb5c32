/*
 * Switches a UCPictureBox between two images based on a memory value: 0 shows ImgNormal and any
 * other value shows ImgSpecial. The image is set once when the control is added, and again
 * whenever the base class calls the MemChangedControl override.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Core;
using VelriFen.WorkFlow;
using VelriFen.UCs;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 将某参数映射为0/1的状态转换效果的功能。
    /// 配置KEY为:
    /// {"Pic2DigiSwitcher"}
    /// </summary>
    public class Pic2DigiSwitcher : MemChangedCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (ctrl is UCPictureBox)
            {
                // Only the first value from the parsed addresses is used; an empty list leaves the
                // current image in place.
                List<ulong> values = UIElePsr.GetAddrsValue(ctrlDic, Mems);
                if (values.Count > 0)
                {
                    UCPictureBox pb = ctrl as UCPictureBox;
                    // For example, 0 selects ImgNormal, while 1 or 255 both select ImgSpecial.
                    if (values[0] == 0)
                        pb.BackgroundImage = pb.ImgNormal;
                    else
                        pb.BackgroundImage = pb.ImgSpecial;
                }
            }
        }
    }
}
