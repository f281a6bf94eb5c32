/*
 * Binds a RadioButton to the first address of its element. Any value above zero checks it and zero
 * unchecks it. A user change writes 1 or 0 directly, then calls SendMemChangeMsgDependFlag. Only
 * MemChanged messages are handled.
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
    public class RadioBtnCon : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);         
            MemChangedControl(ctrl, ctrlDic);
            (ctrl as RadioButton).CheckedChanged += new EventHandler(RadioBtnCon_CheckedChanged);
        }
        public override void RemoveUIEle(Object ctrl)
        {
            base.RemoveUIEle(ctrl);
            (ctrl as RadioButton).CheckedChanged -= new EventHandler(RadioBtnCon_CheckedChanged);
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.MemChanged:
                    base.MsgHandlerBody(msg);
                    break;
            }
        }
        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            List<ulong> memValues = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if (memValues != null && memValues.Count > 0)
            {
                RadioButton radioBtn = (RadioButton)ctrl;
                // For example, a value of 2 checks the button. A null or empty value list leaves
                // it as it is.
                radioBtn.Checked = memValues[0] > 0 ? true : false;
            }
        }
        /// <summary>
        /// Runs both when the button is checked and when it is unchecked. So when another button in
        /// its group is selected, this button's address is written to 0.
        /// </summary>
        protected virtual void RadioBtnCon_CheckedChanged(Object sender, EventArgs e)
        {
            if (bLoading) return;
            RadioButton ctrl = (RadioButton)sender;
            if (ctrlDics.ContainsKey(ctrl))
            {
                Hashtable hash = ctrlDics[ctrl];
                List<MemAddress> addrs = UIElePsr.ParseAddrs(hash);
                // Only the first parsed address is written; an element with no addresses writes
                // nothing and sends no message.
                if (addrs != null && addrs.Count > 0)
                {
                    Mems.SetAlignmentOrBitLenValue(addrs[0], (ulong)(ctrl.Checked ? 1 : 0)); //值直接赋值
                    SendMemChangeMsgDependFlag(hash);
                }
            }
        }
    }
}
