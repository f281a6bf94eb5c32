/*
 * Gives controls and ToolStripItems a translated tooltip taken from the ctrlDic key "ToolTip". All
 * controls share one ToolTip instance, which Initial sets up. AddUIEle applies the text once at
 * registration, and the MemChangedControl override lets the base class apply it again.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using System.Linq;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Core;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 为控件增加提示功能。
    /// 提示信息由"ToolTip"指向。
    /// 可以带通配符。
    /// 101214
    /// </summary>
    public class ToolTipCon : MemChangedCon
    {
        /// <summary>
        /// Shared by all registered controls; SetToolTip stores a separate text for each control.
        /// </summary>
        protected ToolTip t = new ToolTip();
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }

        /// <summary>
        /// AutoPopDelay 30000 keeps a tip up for 30 seconds, InitialDelay 100 shows it after 0.1
        /// second, and ShowAlways shows tips even when the form is not active.
        /// </summary>
        public override void Initial()
        {
            t.AutoPopDelay = 30000;
            t.InitialDelay = 100;
            t.ShowAlways = true;
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (ctrlDic.Contains("ToolTip"))
            {
                // A ToolStripItem is not a Control, so it gets the text through its own
                // ToolTipText property.
                if (ctrl is Control)
                    t.SetToolTip(ctrl as Control, env.StrRes.GetString(ctrlDic["ToolTip"].ToString()));
                else if (ctrl is ToolStripItem)
                    (ctrl as ToolStripItem).ToolTipText = env.StrRes.GetString(ctrlDic["ToolTip"].ToString());
            }
        }
    }
}
