/*
 * Keeps a group of scroll-bar/up-down pairs ordered, each at least an Interval away from its
 * neighbours, whenever one pair is edited; up to ten slots are used. CoordinateFlash turns the
 * edit into the pair's new display value. It then walks down or up the group, pushing neighbours
 * or stopping at them according to AutoFixed and the Minimum/Maximum limits. Finally it saves each
 * touched pair to memory and sends MemChanged messages. All of this runs under lock(obj), using
 * the SubGroup entries that AddCtrlMoment fills.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Linq;
using System.Data.SqlServerCe;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using pictureView;
using VelriFen.ControllerFrame.Interface;
using System.Drawing.Imaging;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ScrollExUpdownLabelsPercentCon : ScrollExUpdownLabelsCon
    {
        /// <summary>
        /// Binds an up-down or a ScrollBarEx into its SubGroup and loads it from memory before
        /// subscribing its ValueChanged handler. Any other control is passed to the base.
        /// </summary>
        protected override void AddCtrlMoment(object ctrl, 
            SubGroup sg, Hashtable ctrlDic)
        {
            if (ctrl is NumericUpDown)//UI元素绑定
            {
                sg.upDown = ctrl as NumericUpDown;
                LoadNumericUpdown(sg.upDown, ctrlDic);
                sg.upDown.ValueChanged += new EventHandler(upDown_ValueChanged);
            }
            else if (ctrl is VelriFen.UCs.ScrollBarEx)
            {
                sg.scroll = ctrl as VelriFen.UCs.ScrollBarEx;
                LoadScrollBarEx(sg.scroll, ctrlDic);
                sg.scroll.ValueChanged += new EventHandler(scroll_ValueChanged);
            }
            else
            {
                base.AddCtrlMoment(ctrl, sg, ctrlDic);
            }
        }
        
        protected override void 
            CoordinateFlash(object sender)
        {
            lock (obj)
            {
#region Move，后台存储值计算修改，光滑串上下更新
                Hashtable ctrlDc = ctrlDics[sender as Control] as Hashtable;
                if (ctrlDc == null)
                    return;
                // GroupName selects the group's SubGroup array, and SubGroupNo selects the edited
                // slot, which must be 0–9.
                SubGroup[] subg = htForSubGs[ctrlDc["GroupName"].ToString()] 
                    as SubGroup[];

                if (subg == null) return;
                int sgN = -1;
                int.TryParse(ctrlDc["SubGroupNo"].ToString(), out sgN);
                if (sgN < 0 || sgN >= 10)
                {
                    return;
                }
                double v0 = 0;
                List<double> v = UIElePsr.GetExpsValue(ctrlDics[subg[sgN].scroll], Mems);
                if (v != null && v.Count > 0)
                    v0 = v[0];

                // vDest is the new stored value: a scroll's Value taken directly, or the up-down's
                // number converted by its save expression.
                double vDest = 0;
                if (sender is VelriFen.UCs.ScrollBarEx)
                {//从scroll来触发，直接取得Value数
                    vDest = (sender as VelriFen.UCs.ScrollBarEx).Value;
                }
                else if (sender is NumericUpDown)
                {
                    v = UIElePsr.ComputeSaveValues(ctrlDc, Mems,
                        new object[] { (double)(sender as NumericUpDown).Value });
                    if (v != null && v.Count > 0)
                        vDest = v[0];
                }
                double upDown0 = 0;//上限数
                double up0 = 0;//当前控件上一个值数
                // upDown0 is the current display value from memory. up0 is the new display value,
                // computed from vDest and the second address's current value. Each needs at least
                // two expression values or addresses; otherwise it stays 0.
                v = UIElePsr.GetExpsValue(ctrlDics[subg[sgN].upDown], Mems);
                if (v != null && v.Count > 1)
                {
                    upDown0 = v[0];
                    List<ulong> a1 = UIElePsr.GetAddrsValue(ctrlDics[subg[sgN].upDown], Mems);
                    if (a1.Count > 1)
                    {
                        v = UIElePsr.ComputeExpByValues(ctrlDics[subg[sgN].upDown], new object[] { vDest, a1[1] }
                           );
                        if (v != null && v.Count > 0)
                            up0 = v[0];
                    }
                }
                subg[sgN].value = up0;
                
                // lsg collects the edited pair first, then each neighbour the edit reaches, in
                // walk order.
                List<SubGroup> lsg = new List<SubGroup>();
                bool sgMoved = false;
                lsg.Add(subg[sgN]);
                #region
                // Moving down, the walk checks lower slots starting at sgN-1. For each pair of
                // slots, the Interval is read from the lower one, as in the upward walk.
                if (up0 < upDown0)
                {
                    for (int j = sgN - 1; j >= 0; j--)//串多次上，到小于0，则退出，改active上一个串
                    {
                        double it = 0;
                        if (subg[j] == null)
                        {
                            break;//退出循环
                        }
                        if (double.TryParse(ctrlDics[subg[j].upDown]["Interval"].ToString(), out it)
                            )
                        {
                            // The walk stops as soon as this neighbour already lies Interval or
                            // more below the slot above it. For example, with Interval 5, a
                            // neighbour at 20 and the edited pair at 25 stops the walk.
                            if ((double)subg[j].upDown.Value + it <= subg[j + 1].value)
                            {
                                break;
                            }
                            lsg.Add(subg[j]);
                            string sAutoFixed = ctrlDics[subg[j].upDown]
                                    ["AutoFixed"] as string;
                            // With AutoFixed "1", the neighbour is pushed to one Interval below
                            // the slot above and the walk continues. Once a push crosses Minimum,
                            // that slot and every lower slot are set to Minimum.
                            if (sAutoFixed != null &&
                                sAutoFixed == "1"
                                )
                            {
                                subg[j].value = subg[j + 1].value - it;
                                if (subg[j].value < (double)subg[j].upDown.Minimum)
                                {
                                    subg[j].value = (double)subg[j].upDown.Minimum;
                                    j--;
                                    for (; j >= 0; j--)//设置数士最小
                                    {
                                        lsg.Add(subg[j]);
                                        subg[j].value = (double)subg[j].upDown.Minimum;

                                    }
                                    sgMoved = true;
                                    break;
                                }
                            }
                            else
                            {
                                // Without AutoFixed, the neighbour keeps its value and the walk
                                // stops; the slots above it are then respaced from it below.
                                subg[j].value = (double)subg[j].upDown.Value;
                                sgMoved = true;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (sgMoved && lsg.Count > 1)
                    {
                        // After the reverse, the list runs from the lowest reached slot up to the
                        // edited one, and each next value becomes the previous value plus its
                        // Interval. For example, take Interval 5, a neighbour held at 20, and the
                        // edited pair moved from 30 to 22: the edited pair ends at 25. With
                        // AutoFixed, the neighbour instead becomes 17 and the edited pair keeps
                        // 22; no limit is hit, so this step is skipped.
                        lsg.Reverse();
                        for (int j = 1; j < lsg.Count; j++)
                        {
                            double it = 0;
                            if (double.TryParse(ctrlDics[lsg[j - 1].upDown]["Interval"].ToString(), out it))
                            {
                                lsg[j].value = lsg[j - 1].value + it;
                            }
                        }
                    }
                }
                else if (up0 > upDown0)//,光滑串上升
                {
                    // Moving up mirrors the downward walk, starting at sgN+1 and comparing with
                    // the lower neighbour's new value. It clamps at Maximum and skips empty slots
                    // when filling the rest with Maximum.
                    for (int j = sgN + 1; j < 10; j++)
                    {
                        double it = 0;
                        if (subg[j] == null)
                        {
                            break;//退出循环
                        }
                        if (double.TryParse(ctrlDics[subg[j-1].upDown]["Interval"].ToString(), out it)
                            )
                        {
                            if (subg[j-1].value + it <= (double)subg[j].upDown.Value)
                            {
                                break;
                            }
                            lsg.Add(subg[j]);
                            string sAutoFixed = ctrlDics[subg[j].upDown]
                                    ["AutoFixed"] as string;
                            if (sAutoFixed != null &&
                                sAutoFixed == "1"
                                )
                            {
                                subg[j].value = subg[j - 1].value + it;
                                if (subg[j].value >(double)subg[j].upDown.Maximum)
                                {
                                    subg[j].value = (double)subg[j].upDown.Maximum;
                                    j++;
                                    for (; j < 10; j++)//设置数士最大
                                    {
                                        if (subg[j] != null)
                                        {
                                            lsg.Add(subg[j]);
                                            subg[j].value = (double)subg[j].upDown.Maximum;
                                        }
                                    }
                                    sgMoved = true;
                                    break;
                                }
                            }
                            else
                            {
                                subg[j].value = (double)subg[j].upDown.Value;
                                sgMoved = true;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (sgMoved && lsg.Count > 1)
                    {
                        // Reversed, the list runs from the highest reached slot down, and each
                        // lower value becomes the one above minus its own Interval.
                        lsg.Reverse();//排序
                        for (int j = 1; j < lsg.Count; j++)
                        {
                            double it = 0;
                            if (double.TryParse(ctrlDics[lsg[j].upDown]["Interval"].ToString(), out it))
                            {
                                lsg[j].value = lsg[j - 1].value - it;
                            }
                        }
                    }
                }
                
                #endregion
                //要修改此串，不管值变了没有都要修改 
                bool bfg = true;
                SubGroup sgroup = subg[sgN];
                double sgV = 0;
                // The edited pair's new value is converted back to a stored value. bfg is true
                // only when its integer part differs from the scroll's current value in memory,
                // and false if either conversion gives nothing.
                v = UIElePsr.ComputeSaveValues(ctrlDics[sgroup.upDown],
                    Mems, new object[] { sgroup.value });
                if (v.Count > 0) sgV = v[0];
                else bfg = false;
                v = UIElePsr.GetExpsValue(ctrlDics[sgroup.scroll], Mems); 
                if (v.Count>0)
                    bfg = (int)v[0] != (int)sgV;
                else bfg = false;
                if (bfg)//发生了变化
                {
                    // bdt is always true for a scroll edit. For an up-down edit, it is true only
                    // when the new stored value, read back through the display expression, differs
                    // from the old display value.
                    bool bdt = false;//串是否拉动过
                    //判断是不是存储数值计算修改
                    if (sender is NumericUpDown)
                    {
                        //这里还要做个判断，判断存储数值是否真的修改了
                        List<ulong> a1 =
                            UIElePsr.GetAddrsValue(ctrlDics[sgroup.upDown], Mems);
                        if (a1.Count > 1)
                        {
                            v = UIElePsr.GetExpsValue(ctrlDics[sgroup.upDown], Mems, new object[] { sgV, a1[1] }
                           );
                            if (v.Count > 0)
                                bdt = v[0] != upDown0;
                        }
                    }
                    else if (sender is VelriFen.UCs.ScrollBarEx)
                    {
                        bdt = true;
                    }
                    List<Control> upCtrl = new List<Control>();
                    // Every pair in lsg is saved. Each message passes the sender, or passes null
                    // when bdt holds.
                    foreach (SubGroup s in lsg)//发送消息
                    {
                        UIElePsr.SaveValues(ctrlDics[s.upDown],
                      Mems, new object[] { s.value });
                        if (bdt)
                            SendMemChangeMsg(ctrlDics[s.upDown], null);
                        else
                            SendMemChangeMsg(ctrlDics[s.upDown], sender);
                        if (s != subg[sgN])
                            upCtrl.Add(s.scroll);
                    }
                }
                else if (sgMoved)
                {
                    // If the edited pair's stored value is unchanged but neighbours moved, only a
                    // message for the edited pair is sent, and nothing is saved.
                    SendMemChangeMsg(ctrlDics[sgroup.upDown],
                        null);
                }
#endregion
            }
        }
    }
}
