/*
 * Binds a CusTextBoxDouble to a numeric expression. Memory updates set its Value only when it lies
 * within the box's Min–Max range, and user edits save Value back through UIElePsr.SaveValues. Only
 * MemChanged messages are forwarded to MemChangedCon, so LanguageChanged has no effect here.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using VelriFen.WorkFlow;
using System.Windows.Forms;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Interface;
using VelriFen.UCs;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// CusTextBoxDouble
    /// </summary>
    public class CusTextBoxDoubleCon : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // bLoading brackets the initial load, and the TextChanged handler is attached only
            // afterwards.
            bLoading = true;
            MemChangedControl(ctrl, ctrlDic);
            bLoading = false;
            (ctrl as CusTextBoxDouble).TextChanged += new EventHandler(CusTextBoxDoubleCon_TextChanged);
        }
        public override void RemoveUIEle(Object ctrl)
        {
            base.RemoveUIEle(ctrl);
            (ctrl as CusTextBoxDouble).TextChanged -= new EventHandler(CusTextBoxDoubleCon_TextChanged);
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
            List<double> memValues = UIElePsr.GetExpsValue(ctrlDic, Mems);
            // Only the first expression value is used, and a value outside [Min, Max] is ignored.
            // For example, with Min 0 and Max 10, a value of 12 leaves the box unchanged.
            if (memValues.Count > 0)
            {
                CusTextBoxDouble txtBox = (CusTextBoxDouble)ctrl;
                double cur = memValues[0];

                if (cur >= txtBox.Min && cur <= txtBox.Max)
                {
                    txtBox.Value = cur;
                }
            }
        }
        /// <summary>
        /// Skips programmatic updates and any sender not registered in ctrlDics, then saves the
        /// box's current Value as the single value.
        /// </summary>
        private void CusTextBoxDoubleCon_TextChanged(object sender, EventArgs e)
        {
            if (bLoading) return;
            double curValue = (sender as CusTextBoxDouble).Value;
            if (ctrlDics.ContainsKey(sender as Control))
            {
                UIElePsr.SaveValues(ctrlDics[sender as Control], Mems, new object[] { curValue });
            }
        }

    }
}
