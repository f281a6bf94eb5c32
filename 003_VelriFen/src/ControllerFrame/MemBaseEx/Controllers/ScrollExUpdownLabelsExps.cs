/*
 * Supplies expression-based values to ScrollExUpdownLabelBase's spacing walk, which is inherited
 * unchanged. A scroll-bar move is turned into number-box units by evaluating the scroll bar's
 * expression on its Value. A number-box edit is compared with the box's expression read from
 * memory.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using VelriFen.UCs;
namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ScrollExUpdownLabelsExps : ScrollExUpdownLabelBase
    {
        public override double GetOldB(Object sender, SubGroup sg)
        {
            List<double> listValue = UIElePsr.GetExpsValue(ctrlDics[sg.scroll], Mems);
            return listValue !=null&& listValue.Count > 0 ? listValue[0] : double.NaN;
        }
        /// <summary>
        /// C2 is the sender's new value and C the value it is compared against, both in number-box
        /// units; with no expression result the two are equal, so no neighbour is pushed.
        /// </summary>
        public override void GetOldAndNewValue(Object sender, SubGroup sg, ref double C2, ref double C)
        {
            Hashtable ctrlDic = ctrlDics[sender as Control];
            if (sender is ScrollBarEx)
            {
                C = (double)sg.upDown.Value;
                List<double> listValue = UIElePsr.ComputeExpByValues(ctrlDic,
                    new object[] { (double)(sender as ScrollBarEx).Value });
                if (listValue != null && listValue.Count > 0)
                    C2 = listValue[0];
                else
                    C2 = C;

            }
            else if (sender is NumericUpDown)
            {
                C2 = (double)sg.upDown.Value;
                List<double> listValue = UIElePsr.GetExpsValue(ctrlDics[sg.upDown], mems);
                if (listValue != null && listValue.Count > 0)
                    C = listValue[0];
                else
                    C = C2;
            }
        }
        /// <summary>
        /// Converts the slot's value to stored form through the number box's dictionary, then
        /// evaluates the scroll bar's expression on it, so NB is in the same units as the result of
        /// GetOldB.
        /// </summary>
        public override double ComputeNB1fromNC1(Object sender, SubGroup sg)
        {
            Hashtable ctrlDic = ctrlDics[sg.upDown];
            List<double> listValue = UIElePsr.ComputeSaveValues(ctrlDic, Mems, new object[] { sg.value });
            if (listValue != null && listValue.Count > 0)
            {
                listValue = UIElePsr.ComputeExpByValues(ctrlDics[sg.scroll], new object[] { listValue[0] });
                if (listValue != null && listValue.Count > 0)
                    return listValue[0];
            }
                
            return double.NaN;
        }
        /// <summary>
        /// A number-box sender counts only when NB, run back through the box's expression, differs
        /// from C; ScrollBarEx senders always count.
        /// </summary>
        public override bool NeedSendMsg2Sender(Object sender, SubGroup sg, double NB, double C, double B)
        {
            bool bResult = false;
            if (sender is NumericUpDown)
            {
                List<double> listValue = UIElePsr.ComputeExpByValues(ctrlDics[sg.upDown], new object[] { NB });
                if (listValue !=null && listValue.Count > 0 && listValue[0] != C)
                    bResult = true;
                else
                    bResult = false;
            }
            else if (sender is ScrollBarEx)
            {
                bResult = true;
            }
            return bResult;
        }
        public override void SaveChangedValue(Object sender, SubGroup sg)
        {
            Hashtable ctrlDic = ctrlDics[sg.upDown];
            UIElePsr.SaveValues(ctrlDic, Mems, new object[] { sg.value });
        }
    }
}
