/*
 * Wraps one ToolTip shared by many controls and remembers which controls were given text, so every
 * tip can be removed at once.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.CtrlRelCls
{
    public class ToolTipContainer
    {
        protected Dictionary<Control, string> dicToolTipStr = new Dictionary<Control, string>();    
        protected ToolTip t = new ToolTip();

        public ToolTipContainer()
        {
            // AutoPopDelay is in milliseconds, so 30000 keeps a tip visible for 30 seconds.
            t.AutoPopDelay = 30000;	// 控件自动隐藏显示
            t.InitialDelay = 100;	// 控件延时100毫秒显示
            t.ShowAlways = true;	// 即使控件没有激活也显示
        }

        public void AddToolTip(Control ctrl, string tooltipStr)
        {
            t.SetToolTip(ctrl, tooltipStr);
            // The indexer overwrites any earlier entry, so each control is recorded once with its
            // latest text.
            dicToolTipStr[ctrl] = tooltipStr;
        }
        /// <summary>
        /// 清除所有Tooltip
        /// </summary>
        public void ClearAllToolTip()
        {
            foreach (Control ctrl in dicToolTipStr.Keys)
            {
                // Setting null text removes the control's tip. The dictionary is cleared only
                // after the loop, because changing it while enumerating Keys would throw.
                t.SetToolTip(ctrl, null);
            }
            dicToolTipStr.Clear();
        }        
    }
}
