using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using CommManager.CusCls;
using CommManager.CusCls.General;
using PeldeZa.CusClass;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;

namespace CommManager.Controllers
{
    /// <summary>
    /// The data centre's DTUs: a list box shows the DTUs the server reports after the DCC logon (the dispatcher's
    /// table) with their state, and choosing one watches it and makes it the DTU the link sends through
    /// (IDCCSetCurDTU); a label shows the DCC link's state text (DCCUserDataChannel.openError).
    /// </summary>
    public class DCCDTUCon : ControllerBase
    {
        protected LinkModel linkModel = null;
        public virtual LinkModel LinkModel
        {
            get
            {
                if (linkModel == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
                return linkModel;
            }
            set { linkModel = value; }
        }

        protected DCCUserDataChannel DCCChannel
        {
            get { return LinkModel.DCCChannel as DCCUserDataChannel; }
        }

        /// <summary>One row of the list: the DTU's id, name and state.</summary>
        protected class DTUItem
        {
            public string ID;
            public string Text;
            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>Set while the list is refilled, so that its selection events choose nothing.</summary>
        private bool bBinding = false;

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is ListBox)
                (ctrl as ListBox).SelectedIndexChanged += new EventHandler(lstDTU_SelectedIndexChanged);
            ShowDCC();
        }

        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is ListBox)
                (ctrl as ListBox).SelectedIndexChanged -= new EventHandler(lstDTU_SelectedIndexChanged);
        }

        private void lstDTU_SelectedIndexChanged(object sender, EventArgs e)
        {
            DTUItem item = (sender as ListBox).SelectedItem as DTUItem;
            if (bBinding || item == null || item.ID == DCCChannel.curMonitorDTUID)
                return;
            // Watched, the server passes the DTU's user data to this client both ways.
            DCCChannel.dispather.AddMonitorDTU(item.ID);
            DCCChannel.curMonitorDTUID = item.ID;
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.logonDCCOK:
                    // The status of every DTU the server has ("0").
                    DCCChannel.dispather.SendDCMonitorDTUInfo("0");
                    ShowDCC();
                    break;
                case EMsgType.addDTU_fromDCC:
                case EMsgType.UIDTUModified:
                case EMsgType.delDTU_fromDCC:
                case EMsgType.CurMonitorDTU:
                case EMsgType.异断连接DCC:
                case EMsgType.断开与DCC的连接:
                    ShowDCC();
                    break;
                default:
                    base.MsgHandlerBody(msg);
                    break;
            }
        }

        /// <summary>Fills the list boxes from the dispatcher's table, the current DTU selected, and the labels with the link's state.</summary>
        protected void ShowDCC()
        {
            List<DTUItem> items = new List<DTUItem>();
            lock (DCCChannel.dispather.dtuList)
            {
                foreach (DTUInfoForDC dtu in DCCChannel.dispather.dtuList.Values)
                {
                    DTUItem item = new DTUItem();
                    item.ID = dtu.ID;
                    item.Text = dtu.ID + "  " + dtu.Alias + "  " + StrRes.GetString(dtu.BIsOnline ? "在线" : "离线");
                    items.Add(item);
                }
            }
            items.Sort((a, b) => string.Compare(a.ID, b.ID, StringComparison.Ordinal));
            foreach (object ctrl in ctrlDics.Keys)
            {
                if (ctrl is ListBox)
                {
                    ListBox lst = ctrl as ListBox;
                    bBinding = true;
                    lst.BeginUpdate();
                    lst.Items.Clear();
                    foreach (DTUItem item in items)
                    {
                        lst.Items.Add(item);
                        if (item.ID == DCCChannel.curMonitorDTUID)
                            lst.SelectedItem = item;
                    }
                    lst.EndUpdate();
                    bBinding = false;
                }
                else if (ctrl is Label)
                    (ctrl as Label).Text = StrRes.GetString(DCCChannel.openError);
            }
        }
    }
}
