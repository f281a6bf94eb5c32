/*
 * Binds a NumericUpDown to memory. LoadNumericUpdown fills it on registration and on MemChanged
 * messages, and a user change is saved through UIElePsr.SaveValues and then announced with
 * SendMemChangeMsgDependFlag. LanguageChanged messages are ignored.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Interface;
using AppCommonClassLibrary;
using VelriFen.Globals;

namespace VelriFen.ControllerFrame.Controllers
{
    public class NumericUpDownCon : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);         
            // The initial load happens before the ValueChanged handler is attached, so it never
            // triggers a save.
            MemChangedControl(ctrl, ctrlDic);
            (ctrl as NumericUpDown).ValueChanged += new EventHandler(NumericUpDownCon_ValueChanged);
        }
        public override void RemoveUIEle(Object ctrl)
        {
            base.RemoveUIEle(ctrl);
            (ctrl as NumericUpDown).ValueChanged -= new EventHandler(NumericUpDownCon_ValueChanged);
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
            LoadNumericUpdown(ctrl, ctrlDic);
        }
        protected virtual void NumericUpDownCon_ValueChanged(Object sender, EventArgs e)
        {
            if (bLoading) return;
            // The decimal Value is converted to double before saving. bLoading keeps changes made
            // by memory updates from being written back.
            double curValue = (double)(sender as NumericUpDown).Value;
            if (ctrlDics.ContainsKey(sender as Control))
            {
                UIElePsr.SaveValues(ctrlDics[sender as Control], Mems, new object[] { curValue });
                // The control itself is passed along with its dictionary when announcing the
                // change.
                SendMemChangeMsgDependFlag(ctrlDics[sender as Control], sender as Control);
            }
        }
    }
}
