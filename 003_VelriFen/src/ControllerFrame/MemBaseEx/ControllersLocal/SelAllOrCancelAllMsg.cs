/*
 * Sets or clears every CheckBox directly inside a named GroupBox when a command button is clicked.
 * GroupBoxes register under their "Panel" value in htBtnPanels, and each button's own "Panel"
 * names the group it acts on. The base click handler supplies commandName, which picks one of
 * three actions. The group only has to be registered before the click happens, since the lookup is
 * done then.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using System.Linq;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.Core;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    /// <summary>
    /// 指定Panel(目前格式为GroupBox)中的所有CheckBox的选中状态。
    /// 101214
    /// </summary>
    public class SelAllOrCancelAllMsg : VelriFen.ControllerFrame.Controllers.ControlClickCon
    {
        /// <summary>
        /// Maps a "Panel" name to its GroupBox; a later group with the same name replaces the
        /// earlier one.
        /// </summary>
        Hashtable htBtnPanels = new Hashtable();

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is GroupBox)
            {
                string panelNameFilter = ctrlDic["Panel"] as string;
                if (panelNameFilter != null && panelNameFilter != "")
                    htBtnPanels[panelNameFilter] = ctrl as GroupBox;
            }
        }

        /// <summary>
        /// Only direct children are scanned, so check boxes inside nested containers are not
        /// affected. An unknown name gives an empty list.
        /// </summary>
        List<CheckBox> GetChkBox(object sender)
        {
            List<CheckBox> chkLs = new List<CheckBox>();
            string panelNameFilter = ctrlDics[sender]["Panel"] as string;
            if (panelNameFilter != "" && htBtnPanels.Contains(panelNameFilter))
            {
                GroupBox gb = htBtnPanels[panelNameFilter] as GroupBox;
                foreach (Control c in gb.Controls)
                {
                    if (c is CheckBox)
                        chkLs.Add(c as CheckBox);
                }
            }
            return chkLs;
        }




        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            base.ControlClickCon_Click(sender, e);
            if (commandName == null) return;

            List<CheckBox> chkLs = GetChkBox(sender);
            switch (commandName)
            {
                // Select-all sets Checked on every check box found.
                case "全部选择":
                    foreach (CheckBox c in chkLs)
                        c.Checked = true;
                    break;

                // Cancel-all clears Checked on every check box found.
                case "全部取消":
                    foreach (CheckBox c in chkLs)
                        c.Checked = false;
                    break;

                // Default-select reads each check box's first config reference from its Tag as a
                // MemUnit: a ValueStr of "3" checks the box, "0" clears it, and a non-numeric
                // value or a missing MemUnit leaves the box as it is.
                case "默认选择":
                    foreach (CheckBox chk in chkLs)
                    {
                        MemUnit mu = this.UIElePsr.ParseFirstCfgRefObj(chk.Tag as Hashtable) as MemUnit;
                        if (mu == null) continue;
                        int viewValue = 0;
                        if (int.TryParse(mu.ValueStr, out viewValue))
                            chk.Checked = viewValue > 0;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
