/*
 * Sends preset control values to the device when a bound button, picture box or switcher is
 * clicked. AddUIEle registers each control once and hooks click handling, plus hand-cursor
 * handling for picture boxes that carry "SysCtrlKeyCode". It also indexes picture boxes and
 * switchers by "GroupName" in htRelateHint. A click runs optional validation. SystemControlBtnDo
 * then writes the comma-separated key codes into the parsed addresses, appends "ExAddrs" and sends
 * everything through LinkModelOftenLogic. AfterSendCmd toggles the grouped indicator on success
 * and shows a result message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CommManager.CusCls;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.UCs;
using VelriFen.Frms;

namespace CommManager.Controllers
{
    /// <summary>
    /// Controller that turns a click into a Modbus write of fixed values taken from the control's
    /// dictionary.
    /// </summary>
    public class SystemControlBtn : ControllerBase
    {
        /// <summary>
        /// Maps a GroupName string to its indicator control; a later control with the same name
        /// replaces the earlier one.
        /// </summary>
        public Hashtable htRelateHint = new Hashtable();
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            // A control already registered is skipped, so its handlers are never attached twice.
            if (ctrlDics.ContainsKey(ctrl))
                return;

            base.AddUIEle(ctrl, ctrlDic);

            // Buttons get the click handler whether or not their dictionary has SysCtrlKeyCode.
            if (ctrl is Button)
                (ctrl as Button).Click += new EventHandler(SystemControlBtn_Click);
            else if (ctrl is PictureBox)
            {
                PictureBox usePicBox = ctrl as PictureBox;
                // Only picture boxes whose dictionary has SysCtrlKeyCode react to clicks and
                // cursor movement.
                if (ctrlDic.Contains("SysCtrlKeyCode"))
                {
                    (ctrl as PictureBox).Click += new EventHandler(SystemControlBtn_Click);
                    (ctrl as PictureBox).MouseMove += new MouseEventHandler(SystemControlBtn_MouseMove);
                    (ctrl as PictureBox).MouseLeave += new EventHandler(SystemControlBtn_MouseLeave);
                    (ctrl as PictureBox).MouseDown += new MouseEventHandler(SystemControlBtn_MouseDown);
                }

                if (ctrlDic.Contains("GroupName"))
                    htRelateHint[ctrlDic["GroupName"].ToString()] = ctrl;
            }
            else if (ctrl is ColorSwitcher)
            {
                // Switchers are only indexed for AfterSendCmd; no events are hooked on them.
                if (ctrlDic.Contains("GroupName"))
                    htRelateHint[ctrlDic["GroupName"].ToString()] = ctrl;
            }
        }

        /// <summary>
        /// A left press sets the main form's cursor back to the arrow.
        /// </summary>
        void SystemControlBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if(env.MFrm != null)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        env.MFrm.Cursor = Cursors.Arrow;
                        break;
                    default:
                        break;
                }
            }
        }

        void SystemControlBtn_MouseLeave(object sender, EventArgs e)
        {
            if (env.MFrm != null)
            {
                env.MFrm.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Shows the hand cursor while hovering, and the arrow while the left button is held.
        /// </summary>
        void SystemControlBtn_MouseMove(object sender, MouseEventArgs e)
        {
            if (env.MFrm != null)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        env.MFrm.Cursor = Cursors.Arrow;
                        break;
                    default:
                        env.MFrm.Cursor = Cursors.Hand;
                        break;
                }
            }

        }

        public override void RemoveUIEle(object ctrl)
        {
            // The dictionary is fetched before the base call; a null value is tolerated below.
            Hashtable htCtrlDic = ctrlDics[ctrl];
            base.RemoveUIEle(ctrl);

            if (ctrl is Button)
                (ctrl as Button).Click -= new EventHandler(SystemControlBtn_Click);
            else if (ctrl is PictureBox)
            {
                PictureBox usePicBox = ctrl as PictureBox;
                if (htCtrlDic != null && htCtrlDic.Contains("SysCtrlKeyCode"))
                {
                    (ctrl as PictureBox).Click -= new EventHandler(SystemControlBtn_Click);
                    (ctrl as PictureBox).MouseMove -= new MouseEventHandler(SystemControlBtn_MouseMove);
                    (ctrl as PictureBox).MouseLeave -= new EventHandler(SystemControlBtn_MouseLeave);
                    (ctrl as PictureBox).MouseDown -= new MouseEventHandler(SystemControlBtn_MouseDown);
                }
            }
                
        }

        void SystemControlBtn_Click(object sender, EventArgs e)
        {
            Hashtable ctrlDic = ctrlDics[sender];

            // Validation runs only when the dictionary has "UIVali"; if it fails, nothing is sent.
            if (ctrlDic.Contains("UIVali"))
            {
                if (!this.UIValidateMan.Validate(ctrlDic, false))
                    return;
            }

            // AfterSendCmd receives the send result.
            SystemControlBtnDo(ctrlDics[sender], e, AfterSendCmd);
        }

        protected LinkModel linkModel = null;
        protected LinkModelOftenLogic linkModelOftenLogic = null;

        public virtual LinkModel LinkModel
        {
            get
            {
                if (linkModel == null && VelriFen.ControllerFrame.SpringIoc.Cxt != null
                    && VelriFen.ControllerFrame.SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = VelriFen.ControllerFrame.SpringIoc.Cxt["LinkModel"] as LinkModel;

                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }

        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                if (linkModelOftenLogic == null && VelriFen.ControllerFrame.SpringIoc.Cxt != null
                    && VelriFen.ControllerFrame.SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = VelriFen.ControllerFrame.SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;

                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }
        }

        public virtual void SystemControlBtnDo(Hashtable ctrlDic, EventArgs e, afterProcess afterProcess = null)
        {
            // A LinkModel in the dictionary replaces this controller's LinkModel for this call and
            // for later ones.
            if (ctrlDic.Contains("LinkModel") && ctrlDic["LinkModel"] is LinkModel)
                this.LinkModel = (ctrlDic["LinkModel"] as LinkModel);

           ModbusHostCmd sndCmd = LinkModel.MPTI.ConstructCmd(0x37, 0, 0, true);

           List<MemAddress> usecMemAddrs = UIElePsr.ParseAddrs(ctrlDic); //端子控制所使用的地址域
           // Example: "5,7" becomes [5, 7].
           List<ulong> vals = CCommon.StrList2ULongLs(CCommon.StrSplitToList(ctrlDic["SysCtrlKeyCode"].ToString(), ","));

           List<MemAddress> exAddrs = UIElePsr.CopyLsAddrs(ctrlDic["ExAddrs"] as List<MemAddress>);

            // Defaults to 0x37 unless the dictionary supplies a function code.
            byte funCode = 0x37;
            UIElePsr.TryParseFunCode(ctrlDic, ref funCode);

            if (usecMemAddrs.Count > 0 && vals.Count > 0)
            {
                // The i-th value goes to the i-th parsed address, so with addresses A and B and
                // codes "5,7", A gets 5 and B gets 7.
                for (int i = 0; i < vals.Count; i++)
                {
                    Mems.SetAlignmentOrBitLenValue(usecMemAddrs[i], vals[i]);
                }
            }

            // Extra addresses are added after the values are written, so they are sent without
            // being given key codes.
            if (exAddrs.Count > 0)
                usecMemAddrs.AddRange(exAddrs);

            // Nothing is sent when no addresses remain; ctrlDic is passed along and arrives as
            // para in AfterSendCmd.
            if (usecMemAddrs.Count > 0)
                LinkModelOftenLogic.SendCommonModbusReadWriteCmds(this.LinkModel, usecMemAddrs, afterProcess, true, ctrlDic, funCode, true);
        }
        protected virtual void AfterSendCmd(object para, object retPara)
        {
            // retPara needs at least 3 entries, with the result at [1].
            object[] param = (object[])retPara;
            if (param.Length < 3)
                return;

            EModbusCmdResult result = (EModbusCmdResult)param[1];

            if (result == EModbusCmdResult.OK)
            {
                Hashtable ctrlDic = para as Hashtable;
                if (ctrlDic.Contains("GroupName"))
                {
                    // The indicator for the group is looked up by name: a UCPictureBox is toggled
                    // and a ColorSwitcher is set to index 2; anything else is left alone.
                    object ctrl = htRelateHint[ctrlDic["GroupName"].ToString()];
                    if(ctrl is UCPictureBox)
                    {
                        UCPictureBox pic = ctrl as UCPictureBox;
                        pic.Toggle();
                    }
                    else if (ctrl is ColorSwitcher)
                    {
                        (ctrl as ColorSwitcher).ColorIndex = 0x2;
                    }
                    
                }
               
                // Success message, built from the control's dictionary.
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(true, para as Hashtable);
            }
            else if (result == EModbusCmdResult.Break)
            {
                // A broken connection gets a fixed message and no dictionary.
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "连接已断开。");
            }
            else
            {
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, para as Hashtable, "", "");
            }
        }

    }
}
