/*
 * Drives alarm indicator labels and a baud-rate selector on a controller UI. AlarmsIndication
 * listens for memory-change messages and, when any watched alarm address changes, recomputes each
 * indicator label: it asks an IGetAlarmLst for the active alarm codes, writes 1 or 0 into the
 * label's bound memory addresses, and adds or removes the label from a shared flash list. A 500 ms
 * timer then toggles the colours of flashing labels, or holds them steady, depending on
 * communication state and the selected navigation node. BaudrateCon fills a combo box from the
 * link model's baud-rate list and writes the chosen rate back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.MemBaseEx.Interface;
using System.Windows.Forms;
using VelriFen.Globals;
using Spring.Context;
using Spring.Context.Support;
using CommManager.CusCls;
using VelriFen;
using VelriFen.UCs;
using Spring.Objects.Factory;
using System.Drawing;
using CommManager.UCs;

namespace CommManager.Controllers.LXC7xxx
{
    public class AlarmsIndication : ControllerBase
    {
        /// <summary>
        /// Starts the 500 ms flash timer. The 1000 ms refresh timer is hooked up but left disabled,
        /// so a refresh only runs when MsgHandlerBody calls its handler directly.
        /// </summary>
        public override void Initial()
        {
            t.Interval = 500;
            t.Tick += new EventHandler(timer1_Tick);
            t.Enabled = true;

            tForRefresh.Interval = 1000;
            tForRefresh.Tick += new EventHandler(tForRefresh_Tick);
            tForRefresh.Enabled = false;
        }

        ushort refreshAlarmCount = 0;
        ushort curAlarmCount = 0;
        /// <summary>
        /// Only MemChanged messages matter. As soon as one control's alarm-list addresses overlap
        /// the changed ranges, a single refresh recomputes every label, so the loop breaks rather
        /// than refreshing once per matching control.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            EMsgType msgType = msg.MsgType;
            if (msgType == EMsgType.MemChanged)
            {
                List<MemRange> mrs = (List<MemRange>)msg.MsgContent;
                Hashtable dstCtrlDic = null;
                foreach (object key in ctrlDics.Keys)
                {
                    dstCtrlDic = ctrlDics[key];
                    dstCtrlDic = dstCtrlDic["AlarmLstGetDic"] as Hashtable;
                    if (UIElePsr.addrsInMemRanges(dstCtrlDic, mrs))
                    {
                        // This ushort counter wraps to 0 after 65535 increments.
                        refreshAlarmCount++;
                        tForRefresh_Tick(new object(), null);
                        break;
                    }
                }//end foreach key
            }//end if msgType
        }//end MsgHandler

        //刷新报警显示
        System.Windows.Forms.Timer t = new Timer();
        Timer tForRefresh = new Timer();

        /// <summary>
        /// Recomputes alarm state for every indicator label, then sends one combined memory-change
        /// message for all the addresses it wrote.
        /// </summary>
        private void tForRefresh_Tick(object sender, EventArgs e)
        {
            Hashtable ht = null;

            List<MemAddress> mas = new List<MemAddress>();
            foreach (object key in ctrlDics.Keys)
            {
                Label l = null;
                // Keys can be plain Labels or CusToolStripLabels wrapping one; any other control
                // is skipped.
                if (key is Label)
                    l = key as Label;
                else if (key is CusToolStripLabel)
                    l = (key as CusToolStripLabel).Lbl;
                else
                    continue;

                ht = ctrlDics[key];
                // Controls without a ViewAlarmCodes entry are not alarm indicators and are left
                // untouched.
                if (!ht.Contains("ViewAlarmCodes")) continue;
                Hashtable alarmLstGetDic = ht["AlarmLstGetDic"] as Hashtable;
                // Alarm codes come from the first controller listed under "Controllers" in the
                // alarm dictionary. A null or empty result means no alarm.
                List<string> alcs = ((alarmLstGetDic["Controllers"] as List<ControllerBase>)[0] as IGetAlarmLst).GetAlrsFromCtrlDic(alarmLstGetDic);
                bool hasAlarm = alcs != null && alcs.Count > 0 ? true : false;

                List<MemAddress> mses = UIElePsr.ParseAddrs(ht);
                if (mses != null && mses.Count > 0)
                {
                    foreach (MemAddress ma in mses)
                        Mems.SetAlignmentOrBitLenValue(ma, (ulong)(hasAlarm ? 1 : 0));
                    mas.AddRange(mses);
                }
                // ViewAlarmCodes 2 to 5 pick the flash colour pair. Any other value still writes
                // memory but leaves the label's colours alone. With no alarm, the label stops
                // flashing and returns to black on silver.
                if (ht["ViewAlarmCodes"].ToString() == "2")
                {
                    if (hasAlarm)
                    {
                        AddSwitchLabel(l, Color.White, Color.FromArgb(0xff, 0xd8, 0x00));
                    }
                    else
                    {
                        RemoveSwitchLabel(l);
                        l.ForeColor = Color.Black;
                        l.BackColor = Color.Silver;
                    }
                }
                else if (ht["ViewAlarmCodes"].ToString() == "3")
                {
                    if (hasAlarm)
                    {
                        AddSwitchLabel(l, Color.White, Color.Red);
                    }
                    else
                    {
                        RemoveSwitchLabel(l);
                        l.ForeColor = Color.Black;
                        l.BackColor = Color.Silver;
                    }
                }
                else if (ht["ViewAlarmCodes"].ToString() == "4")
                {
                    if (hasAlarm)
                    {
                        AddSwitchLabel(l, Color.White,Color.FromArgb(0xc0, 0x00, 0xc0));
                    }
                    else
                    {
                        RemoveSwitchLabel(l);
                        l.ForeColor = Color.Black;
                        l.BackColor = Color.Silver;
                    }
                }
                else if (ht["ViewAlarmCodes"].ToString() == "5")
                {
                    if (hasAlarm)
                    {
                        AddSwitchLabel(l, Color.White, Color.OrangeRed);
                    }
                    else
                    {
                        RemoveSwitchLabel(l);
                        l.ForeColor = Color.Black;
                        l.BackColor = Color.Silver;
                    }
                }
            }

            // The message is sent only if at least one address was written, which avoids an empty
            // notification.
            if (mas.Count > 0)
                SendMemChangeMsg(UIElePsr.ConsMmRangeFromMemAddr(mas), null, null, null);
        }

        /// <summary>
        /// Besides the base registration, Label controls get a click handler. CusToolStripLabel
        /// keys get none.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);

            if (ctrl is Label)
                (ctrl as Label).Click += new EventHandler(AlarmsIndication_Click);
        }

        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);

            if (ctrl is Label)
                (ctrl as Label).Click -= new EventHandler(AlarmsIndication_Click);
        }

        /// <summary>
        /// Reassigns the first entry of the tree's multi-selection as its single SelectedNode. It
        /// does nothing when no navigation tree is registered or nothing is selected.
        /// </summary>
        void AlarmsIndication_Click(object sender, EventArgs e)
        {
            TreeViewSwitch treeViewNav = null;
            if (SpringIoc.Cxt.ContainsObject("naviTree") && (SpringIoc.Cxt["naviTree"] is TreeViewSwitch))
                treeViewNav = SpringIoc.Cxt["naviTree"] as TreeViewSwitch;
            if (treeViewNav != null && treeViewNav.SelectedNodes != null && treeViewNav.SelectedNodes.Count > 0)
            {
                ((TreeView)treeViewNav).SelectedNode = (TreeNode)treeViewNav.SelectedNodes[0];
            }
        }

        /// <summary>
        /// Registers a label for flashing under the flash-list lock. A label already in the list
        /// keeps its first colour pair, so a later call with other colours changes nothing until
        /// RemoveSwitchLabel has run.
        /// </summary>
        private void AddSwitchLabel(Label lbl, Color fr, Color bk)
        {
            lock (flashLabs)
            {
                if (!flashLabs.Contains(lbl))
                {
                    flashLabs.Add(lbl);
                    lbl.ForeColor = fr;
                    lbl.BackColor = bk;
                    htFlashColor[lbl] = new Color[] { fr, bk };
                }
            }
        }
        /// <summary>
        /// Drops the label and its saved colours together, so htFlashColor never keeps an entry for
        /// a label that is no longer flashing.
        /// </summary>
        private void RemoveSwitchLabel(Label lbl)
        {
            lock (flashLabs)
            {
                if (flashLabs.Contains(lbl))
                {
                    flashLabs.Remove(lbl);
                    htFlashColor.Remove(lbl);
                }
            }
        }

        /// <summary>
        /// Resolved lazily from the Spring context on first read and cached afterwards. It stays
        /// null while the context lacks a "LinkModel" object. The setter overrides the lookup.
        /// </summary>
        public virtual LinkModel LinkModel
        {
            get
            {
                if (linkModel == null && SpringIoc.Cxt != null)
                    if (SpringIoc.Cxt.ContainsObject("LinkModel"))
                        linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }
        protected LinkModel linkModel = null;

        /// <summary>
        /// Same lazy, cached lookup, for the "IGetAlarmLst" object.
        /// </summary>
        public virtual IGetAlarmLst AlarmLstGetor
        {
            get
            {
                if (alarmLstGetor == null && SpringIoc.Cxt != null)
                    if (SpringIoc.Cxt.ContainsObject("IGetAlarmLst"))
                        alarmLstGetor = SpringIoc.Cxt["IGetAlarmLst"] as IGetAlarmLst;
                return alarmLstGetor;
            }
            set
            {
                alarmLstGetor = value;
            }
        }
        protected IGetAlarmLst alarmLstGetor = null;

        List<Label> flashLabs = new List<Label>();
        /// <summary>
        /// Each value is a two-element array, foreground first, used to restore the label when
        /// flashing is paused.
        /// </summary>
        public Hashtable htFlashColor = new Hashtable();     //保存要闪烁报警的Label的前景色和背景色

        /// <summary>
        /// Runs every 500 ms. Labels toggle colours only while communication is active and, if a
        /// tree node is selected, that node is one of the two named sections or below them, or its
        /// tag sets AlarmFlashs to "1". Otherwise every flashing label is held at its saved
        /// colours.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                TreeViewSwitch treeViewNav = null;
                if (SpringIoc.Cxt.ContainsObject("naviTree") && (SpringIoc.Cxt["naviTree"] is TreeViewSwitch))
                    treeViewNav = SpringIoc.Cxt["naviTree"] as TreeViewSwitch;

                bool bCommState = LinkModel.bIsCommunication;
                // With no selected node, the flash decision rests on communication state alone.
                if (treeViewNav != null && treeViewNav.SelectedNode != null)
                {
                    //校准中修改新增配置都会清除报警，改为：在校准内部修改不用清报警，从其他树节点跳到校准子节点（即其他节点的子节点）会清报警
                    bool bHasAlarm = false;
                    if (treeViewNav.SelectedNode.Tag != null
                        && treeViewNav.SelectedNode.Tag is Hashtable
                        && (treeViewNav.SelectedNode.Tag as Hashtable).Contains("AlarmFlashs"))
                        bHasAlarm = (treeViewNav.SelectedNode.Tag as Hashtable)["AlarmFlashs"].ToString() == "1";
                    bCommState = bCommState && (((treeViewNav.SelectedNode as TreeViewNodeToUC).IsPosterityOf("校准") 
                        || (treeViewNav.SelectedNode as TreeViewNodeToUC).IsPosterityOf("远程控制")
                        || treeViewNav.SelectedNode.Name == "校准" || treeViewNav.SelectedNode.Name == "远程控制") || bHasAlarm);
                }
                // Takes the same lock as Add/RemoveSwitchLabel, so the list is not changed while
                // it is being iterated.
                lock (flashLabs)
                {
                    if (bCommState)
                    {
                        foreach (Label l in this.flashLabs)
                        {
                            CCommon.SwitchLabelForeAndBkColor(l);
                        }
                    }
                    else
                    {
                        foreach (Label l in this.flashLabs)
                        {
                            if (htFlashColor.Contains(l))
                            {
                                Color[] cs = (Color[])htFlashColor[l];
                                l.ForeColor = cs[0];
                                l.BackColor = cs[1];
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                env.LogWraper.WriteLogWithTime("timer1_Tick:" + exc.Message);
            }
        }
    }

    /// <summary>
    /// Binds combo boxes to the communication baud rate held by the link model.
    /// </summary>
    public class BaudrateCon : ControllerBase
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);

            // For a ToolStripComboBox the inner ComboBox is used, so the handler's sender is
            // always a ComboBox.
            if (ctrl is ComboBox || ctrl is ToolStripComboBox)
            {
                ComboBox cmb = null;
                if (ctrl is ComboBox)
                    cmb = ctrl as ComboBox;
                else if (ctrl is ToolStripComboBox)
                    cmb = (ctrl as ToolStripComboBox).ComboBox;
                // DropDownList stops free text, so SelectedItem is always one of the bound
                // entries.
                cmb.DropDownStyle = ComboBoxStyle.DropDownList;
                // Items come from baudRates, with the current baudRate preselected.
                CCommon.BindDDLWithIntArr(cmb, LinkModel.ComParas.baudRates, LinkModel.ComParas.baudRate);

                cmb.SelectedIndexChanged += new EventHandler(cmbBortPort_SelectedIndexChanged);
            }
        }

        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);

            if (ctrl is ComboBox || ctrl is ToolStripComboBox)
            {
                ComboBox cmb = null;
                if (ctrl is ComboBox)
                    cmb = ctrl as ComboBox;
                else if (ctrl is ToolStripComboBox)
                    cmb = (ctrl as ToolStripComboBox).ComboBox;

                // Unhooks the same handler that AddUIEle attached, so a removed combo no longer
                // writes the baud rate.
                cmb.SelectedIndexChanged -= new EventHandler(cmbBortPort_SelectedIndexChanged);
            }
        }

        private void cmbBortPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ComboBox cmb = sender as ComboBox;
                // Bound items are KeyValuePair<int, string>, and the Key is the numeric rate
                // stored back into the link model. A null selection leaves the rate unchanged.
                if (cmb.SelectedItem != null)
                    LinkModel.ComParas.baudRate = ((KeyValuePair<int, string>)cmb.SelectedItem).Key;
            }
            catch (Exception exc)
            {
                env.LogWraper.WriteLogWithTime("cmbBortPort_SelectedIndexChanged:" + exc.Message);
            }
        }

        /// <summary>
        /// Lazily fetched from the Spring context and cached, as in AlarmsIndication.
        /// </summary>
        public virtual LinkModel LinkModel
        {
            set { linkModel = value; }
            get
            {
                if (linkModel == null && SpringIoc.Cxt != null)
                    if (SpringIoc.Cxt.ContainsObject("LinkModel"))
                        linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
                return linkModel;
            }
        }
        protected LinkModel linkModel = null;
    }
}
