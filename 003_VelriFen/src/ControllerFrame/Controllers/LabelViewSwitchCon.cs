/*
 * Picks one of several display texts for a control, tool-strip item or tree node by finding which
 * configured range the first expression value falls in. The text is set on registration and again
 * through MemChangedCon's message handling, which also covers LanguageChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using AppCommonClassLibrary;
using VelriFen.ControllerFrame.Interface;

namespace VelriFen.ControllerFrame.Controllers
{
    public class LabelViewSwitchCon:MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }
        /// <summary>
        /// 值变了，根据值变的情况，设置控件
        /// </summary>
        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            List<double> memValues = UIElePsr.GetExpsValue(ctrlDic, Mems);
            List<string> nameList = UIElePsr.ParseViewFmts(ctrlDic, Mems);

            // "ValueRanges" is read as a Dictionary<double,double>. The memory values, the ranges
            // and the names must all be non-empty before anything changes.
            Dictionary<double, double> valueRanges = ctrlDic["ValueRanges"] as Dictionary<double, double>;
            if (memValues.Count > 0 && valueRanges.Count > 0 && nameList.Count > 0)
            {
                // The returned index selects the name at the same position; a negative index or
                // one past the name list leaves the text unchanged. For example, index 1 with
                // names [Off, On] shows "On".
                int index = Globals.CCommon.IndexOfDoubleRanges(memValues[0], valueRanges);
                if (index >= 0 && index < nameList.Count)
                {
                    if (ctrl is Control)
                    {
                        Control c = ctrl as Control;
                        c.Text = nameList[index];
                    }
                    else if (ctrl is ToolStripMenuItem)
                    {
                        ToolStripMenuItem c = ctrl as ToolStripMenuItem;
                        c.Text = nameList[index];
                    }
                    else if (ctrl is ToolStripItem)
                    {
                        ToolStripItem c = ctrl as ToolStripItem;
                        c.Text = nameList[index];
                    }
                    else if (ctrl is TreeNode)
                    {
                        // TreeNode is neither a Control nor a ToolStripItem, so it needs its own
                        // branch.
                        TreeNode c = ctrl as TreeNode;
                        c.Text = nameList[index];
                    }
                }
            }
        }

    }
}
