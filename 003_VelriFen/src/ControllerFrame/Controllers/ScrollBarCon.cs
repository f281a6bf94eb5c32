/*
 * Binds a standard ScrollBar or a ScrollBarEx to memory. LoadScrollBarEx sets it on registration
 * and on MemChanged messages, and a user move saves the value through UIElePsr.SaveValues and
 * announces it with SendMemChangeMsgDependFlag. LanguageChanged is ignored.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using AppCommonClassLibrary;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using VelriFen.UCs;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ScrollBarCon : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);         
            MemChangedControl(ctrl, ctrlDic);
            // The two type checks are separate ifs, so each matching ValueChanged event is wired.
            // RemoveUIEle repeats the same checks to detach the same handlers.
            if (ctrl is ScrollBar)
                (ctrl as ScrollBar).ValueChanged += new EventHandler(ScrollBarCon_ValueChanged);
            if (ctrl is ScrollBarEx)
                (ctrl as ScrollBarEx).ValueChanged += new EventHandler(ScrollBarCon_ValueChanged);
        }
        public override void RemoveUIEle(Object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is ScrollBar)
                (ctrl as ScrollBar).ValueChanged -= new EventHandler(ScrollBarCon_ValueChanged);
            if (ctrl is ScrollBarEx)
                (ctrl as ScrollBarEx).ValueChanged -= new EventHandler(ScrollBarCon_ValueChanged);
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
            LoadScrollBarEx(ctrl, ctrlDic);
        }
        protected virtual void ScrollBarCon_ValueChanged(Object sender, EventArgs e)
        {
            if (bLoading) return;
            // The value is read from whichever scroll-bar type raised the event and converted to
            // double; any other sender leaves it at 0.
            double curValue = 0;
            if (sender is ScrollBar)
                curValue = (sender as ScrollBar).Value;
            else if (sender is ScrollBarEx)
                curValue = (sender as ScrollBarEx).Value;      
            
            // Only registered controls are saved, and the control is passed with its dictionary
            // when the change is announced.
            if (ctrlDics.ContainsKey(sender as Control))
            {
                UIElePsr.SaveValues(ctrlDics[sender as Control], Mems, new object[] { curValue });
                SendMemChangeMsgDependFlag(ctrlDics[sender as Control], sender as Control);
            }
        }

    }
}
