using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.CtrlRelCls;
using VelriFen.Real_Mem_Ctrl;
using VelriFen.WorkFlow;

namespace VelriFen.Frms
{
    /// <summary>
    /// Form whose controls show device memory. On load every control passes through
    /// AddRefreshControlOrOther, those with a memory content or a visibility code are kept in
    /// refreshCtrlContainer and filled from Mems; a MemChanged message refreshes the ones whose
    /// addresses changed.
    /// </summary>
    public class FrmBaseMemCtrl : FrmBase, IMsgBroadCastor
    {
        protected CommonControlMem mems = null;
        protected CtrlAndMemOp CtrlMemOp = new CtrlAndMemOp();
        protected TabCtrlVisibleManager tabMan = null;
        protected List<Control> refreshCtrlContainer = new List<Control>();

        public virtual CommonControlMem Mems
        {
            get { return mems; }
            set { mems = value; }
        }

        /// <summary>
        /// Subclasses set Mems, CtrlMemOp and tabMan before calling this. The controls are filled
        /// before the Load handlers run, so a handler finds refreshCtrlContainer ready.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            AddControls(this);
            if (Mems != null)
            {
                // bMem2Ctrl tells change handlers that the values come from memory, not the user.
                CtrlMemOp.bMem2Ctrl = true;
                foreach (Control ctrl in refreshCtrlContainer)
                {
                    CtrlMemOp.ShowControlEachControledByMem(ctrl, Mems);
                    CtrlMemOp.TryLoadAllViewStyleControlDataEach(ctrl, Mems);
                }
                if (tabMan != null)
                    CtrlMemOp.ShowTabCtrlRefresh(tabMan, Mems);
                LoadSepcialCtrlData(null);
                CtrlMemOp.bMem2Ctrl = false;
            }
            base.OnLoad(e);
        }

        protected void AddControls(Control parent)
        {
            foreach (Control ctrl in parent.Controls)
            {
                AddRefreshControlOrOther(ctrl);
                AddControls(ctrl);
            }
        }

        protected virtual void AddRefreshControlOrOther(Control ctrl)
        {
            if (Mems == null)
                return;
            if (CtrlMemOp.GetCtrlCntObj(ctrl, Mems) != null || !string.IsNullOrEmpty(CtrlMemOp.GetViCode(ctrl, Mems)))
                refreshCtrlContainer.Add(ctrl);
        }

        /// <summary>
        /// For controls the general refresh does not cover. addr is null on load, otherwise the
        /// changed ranges (List of MemRange).
        /// </summary>
        protected virtual void LoadSepcialCtrlData(object addr)
        {
        }

        /// <summary>
        /// MemChanged carries the changed ranges in MsgContent and, in Para, the controls that
        /// caused the change; those are left alone so the value being edited is not reloaded.
        /// </summary>
        public virtual void MsgHandlerBody(CMsg msg)
        {
            if (msg.MsgType != EMsgType.MemChanged)
                return;
            List<MemRange> ranges = msg.MsgContent as List<MemRange>;
            List<Control> keepCtrls = msg.Para as List<Control>;
            CtrlMemOp.bMem2Ctrl = true;
            foreach (Control ctrl in refreshCtrlContainer)
            {
                if (keepCtrls != null && keepCtrls.Contains(ctrl))
                    continue;
                CtrlMemOp.ShowControlRefreshedByMem(ctrl, ranges, Mems);
                CtrlMemOp.TryRefreshDataRelateByMems(ctrl, ranges, Mems);
            }
            if (tabMan != null)
                CtrlMemOp.ShowTabCtrlRefresh(tabMan, Mems);
            LoadSepcialCtrlData(ranges);
            CtrlMemOp.bMem2Ctrl = false;
        }

        /// <summary>
        /// Receiving end for a dispatcher: the message is handled on the form's thread.
        /// </summary>
        public void BroadcastMsg(CMsg msg)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action<CMsg>(MsgHandlerBody), msg);
            else
                MsgHandlerBody(msg);
        }
    }
}
