using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.WorkFlow;

namespace VelriFen.Frms
{
    /// <summary>
    /// Dockable form whose controls are bound to controllers. On load the form itself and every
    /// control on it are handed to the environment's binder, which reads each Tag ("Cnt/..." text
    /// or a dictionary), writes the parsed dictionary back into the Tag and adds the control to
    /// its controllers. The form then joins the UI message pipe until it is closed.
    /// </summary>
    public class FrmBaseController : DockContent, IMsgBroadCastor
    {
        protected System.ComponentModel.IContainer components = null;
        protected CWorkEnvironment env = CWorkEnvRef.env;

        /// <summary>
        /// True from the start of OnLoad until the controls are bound and the Load handlers have
        /// run.
        /// </summary>
        public bool bLoading = false;

        /// <summary>
        /// Untranslated title, set by whoever creates the window.
        /// </summary>
        public string TextOri { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            bLoading = true;
            base.OnLoad(e);
            BindControls();
            if (env.UIMsgInPipe != null && !env.UIMsgInPipe.MsgBroadcastors.Contains(this))
                env.UIMsgInPipe.MsgBroadcastors.Add(this);
            bLoading = false;
            LoadCompleted();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (env.UIMsgInPipe != null)
                env.UIMsgInPipe.MsgBroadcastors.Remove(this);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// The list is taken before binding, because binding a DockPanel loads its saved layout
        /// and so adds windows while the walk would still be running.
        /// </summary>
        protected void BindControls()
        {
            UIControllerBinderBase binder = env.UIControllerBinder;
            if (binder == null)
                return;
            List<Control> ctrls = new List<Control>();
            ctrls.Add(this);
            AddControls(this, ctrls);
            foreach (Control ctrl in ctrls)
                binder.GetCtrlDicAndParseController(ctrl);
        }

        /// <summary>
        /// A nested form binds its own controls when it loads, so the walk does not go into it. It
        /// goes into user controls: a page (a settings panel) and the bordered panels on it hold the
        /// bound controls, and nothing else binds them.
        /// </summary>
        protected void AddControls(Control parent, List<Control> ctrls)
        {
            foreach (Control ctrl in parent.Controls)
            {
                ctrls.Add(ctrl);
                if (!(ctrl is Form))
                    AddControls(ctrl, ctrls);
            }
        }

        /// <summary>
        /// The dock layout (DockPanel.config) keeps a window as "FormName@name", which
        /// DockPanelCntsCon reads back to find or make the window of that name.
        /// </summary>
        protected override string GetPersistString()
        {
            return "FormName@" + Name;
        }

        /// <summary>
        /// Runs once the controls are bound and the Load handlers have run.
        /// </summary>
        protected virtual void LoadCompleted()
        {
        }

        public virtual void MsgHandlerBody(CMsg msg)
        {
        }

        /// <summary>
        /// Receiving end for the message pipe: the message is handled on the form's thread.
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
