/*
 * Base form that takes the shared objects from the environment's model when it loads, but only
 * outside the designer, and stays in the environment's message broadcaster list until it closes.
 * As refreshable controls are added, it makes containers take focus when clicked and text boxes
 * select all their text on entry. Its scroll bar helpers keep an ordered row of UCScrollbar3lbl
 * bars a minimum gap apart, either pushing neighbours or pulling back the moved bar. Its
 * ViewAndSave helpers format a bar's labels from its integer Value and then save the bar through
 * UIFuncs, so they need OnLoad to have set UIFuncs and CtrlMemOp first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.Frms;
using LControllerCommonCls.WorkFlow;
using VelriFen.WorkFlow;
using LControllerCommonCls.CusClsRef;
using VelriFen.ModbusBase.TransRel;
using VelriFen.Real_Mem_Ctrl;
using System.Linq;
using VelriFen.UCs;

namespace LControllerCommonCls.Frms
{
    public class FrmBaseLocal : FrmBaseMemCtrl
    {
        private System.ComponentModel.IContainer components = null;
        //环境
        protected CWorkEnvironment env = CRefEnvironment.GetEnvironment();
        //公用函数封装类
        protected FrmUCFuncs UIFuncs = null;
        //传输方式类
        protected IMPTIBase MPTI = null;
        //IOC容器
        protected Spring.Context.IApplicationContext cxt = null;

        public FrmBaseLocal()
        {
            InitializeComponent();
            // The designer also runs this constructor, so the shared resources are only taken at
            // run time.
            if (!this.DesignMode)
            {
                bOpenCulture = true;
                res = env.res;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmBaseLocal));
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(359, 245);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmBaseLocal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FrmBaseLocal";
            this.ResumeLayout(false);
        }

        //显示数据存储
        public override CommonControlMem Mems
        {
            set
            {
            }
            // The setter discards any value, so outside the designer each FrmBaseLocal reads the
            // one store held by the environment's model.
            get
            {
                if (!this.DesignMode)
                    return env.model.Mems;
                else
                    return null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!this.DesignMode)
            {
                //因为设计模式下基类构造函数仍然会指向base_mem，因此不得不用此条件跳过。
                CtrlMemOp = env.model.CtrlMemOp;//描述一个memory到ui的过程
                CtrlMemOp.res = res;
                tabMan = env.model.tabMan;//获得界面切换控制器
                UIFuncs = env.model.UIFuncs;//获得界面公共函数封装类
                MPTI = env.model.MPTI;//获得读写通道类
                cxt = env.cxt;
                // Joins the engine's messages, so a form waiting for a reply gets it.
                env.frmMsgBroadcastor.MsgBroadcastors.Add(this);
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Undoes the registration made in OnLoad, so a closed form no longer receives
            // broadcast messages.
            env.frmMsgBroadcastor.MsgBroadcastors.Remove(this);
            base.OnFormClosed(e);
        }

        protected override void AddRefreshControlOrOther(Control ctrl)
        {
            base.AddRefreshControlOrOther(ctrl);
            // When a container is clicked, focus moves to it and away from the control being
            // edited.
            if(ctrl is Panel || ctrl is TabPage || ctrl is GroupBox)
            {
                ctrl.Click += new EventHandler(ctrl_Click);
            }
            else if(ctrl is TextBox)
            {
                ctrl.Enter += new EventHandler(ctrl_Enter);
            }
        }

        void ctrl_Enter(object sender, EventArgs e)
        {
            // This cast holds because the handler is attached only to TextBox controls.
            TextBox tb = (TextBox)sender;
            tb.SelectAll();
        }

        void ctrl_Click(object sender, EventArgs e)
        {
            Control tb = (Control)sender;
            tb.Focus();
        }


        //只获取小于当下控件的前面的那些可见的滚动条块
        protected List<UCScrollbar3lbl> GetPreSBarUtilVisible(UCScrollbar3lbl[] sbars,UCScrollbar3lbl cSbar)
        {
            // Walks forward until it reaches cSbar and clears the list at each visible or flashing
            // bar. The result therefore starts at the nearest such bar before cSbar and holds the
            // hidden bars after it. If there is none, it holds every bar before cSbar. E.g. with A
            // visible, B hidden and cSbar C, the result is [A, B].
            List<UCScrollbar3lbl> ret = new List<UCScrollbar3lbl>();
            for (int i = 0; i < sbars.Length; i++)
            {
                // If cSbar is not in the array, the whole array is walked.
                if (sbars[i] == cSbar)
                    break;
                //目前来说filter控制器，控制的变量是不会影响该控制器的，因此该算法能用。
                //quit22控制器的控制变量能影响前面的quit21,因此需要在下面使用bPreCmdValid
                if (sbars[i].Visible||sbars[i].bInflash)
                    ret.Clear();
                ret.Add(sbars[i]);
            }
            return ret;
        }
        //只获取大于当下控件的后面的那些可见的滚动条块
        protected List<UCScrollbar3lbl> GetNextSBarUtilVisible(UCScrollbar3lbl[] sbars, UCScrollbar3lbl cSbar)
        {
            // Mirrors the method above but walks backward using Insert(0, ...), so the list stays
            // in array order and its last item is the nearest visible or flashing bar after cSbar.
            List<UCScrollbar3lbl> ret = new List<UCScrollbar3lbl>();
            for (int i = sbars.Length-1; i >=0; i--)
            {
                if (sbars[i] == cSbar)
                    break;
                if (sbars[i].Visible || sbars[i].bInflash)
                    ret.Clear();
                ret.Insert(0, sbars[i]);
            }
            return ret;
        }
        //使得滚动条之间符合这样一种逻辑；1，联动；2，互不挤压.
        protected void ScrollBarResponseEachOther(UCScrollbar3lbl tr,UCScrollbar3lbl[] order,int nextDis=1,bool bNextAutoFix=true)
        {
            // Does nothing while values are being pushed from memory to the controls, so a refresh
            // does not move other bars.
            if (CtrlMemOp.bMem2Ctrl) return;
            //左边情况
            List<UCScrollbar3lbl> left = GetPreSBarUtilVisible(order, tr);
            if (left.Count>0)
            {
                // Each hidden bar between the two needs its own gap. E.g. nextDis 1, left [A=10
                // visible, B hidden], tr 11: 11-10 < 2, so A flashes and tr becomes 12.
                if ((left[0].Visible||left[0].bInflash) && tr.Value - left[0].Value < nextDis*left.Count)
                {
                    left[0].FlashScrollBar();
                    tr.Value = left[0].Value + nextDis * left.Count;
                }
                else
                {
                    // Otherwise only the adjacent bar is moved, pushed down to leave one gap below
                    // tr.
                    if (tr.Value - left[left.Count - 1].Value < nextDis)
                    {
                        left[left.Count - 1].Value = tr.Value - nextDis;
                    }
                }
            }
            List<UCScrollbar3lbl> right = GetNextSBarUtilVisible(order, tr);
            if (right.Count >0)
            {
                UCScrollbar3lbl ucLastR = right[right.Count - 1];
                // Same test as on the left, but the nearest visible or flashing bar is the last
                // item here.
                if ((ucLastR.Visible ||ucLastR.bInflash)&& ucLastR.Value - tr.Value < right.Count * nextDis)
                {
                    ucLastR.FlashScrollBar();
                    // If that bar is the last one in order and bNextAutoFix is set, the adjacent
                    // right bar is moved up instead of pulling tr back.
                    if (ucLastR == order[order.Length - 1] && bNextAutoFix)
                        right[0].Value = tr.Value + nextDis;
                    else
                        tr.Value = ucLastR.Value - nextDis * right.Count;
                }
                else
                {
                        // With no blocking visible bar, the adjacent right bar is pushed up to
                        // keep the gap.
                        if (right[0].Value - tr.Value < nextDis)
                        {
                            right[0].Value = tr.Value + nextDis;
                        }
                }
            }
        }
        //port37文件中，ucscroolbar3lbl用于显示油压，温度范围，频率，油标容量的操作共用性封装
        protected void OilPaScrollBarViewAndSave(UCScrollbar3lbl sbar,bool bBroadCast=false)
        {
            // E.g. Value 300 shows 300 on label 3, 3.00 on label 1 and 43.5 on label 2
            // (300/100*14.5).
            sbar.Lbl3Name = sbar.Value.ToString() + " " + sbar.Lbl3UnitName;
            sbar.Lbl1Name = (sbar.Value / 100.0).ToString("0.00") + " " + sbar.Lbl1UnitName;
            sbar.Lbl2Name = (sbar.Value / 100.0 * 14.5).ToString("0.0") + " " + sbar.Lbl2UnitName;      
            UIFuncs.TrySaveControlDataToFlashMemEach(sbar,bBroadCast);
        }
        protected void TempScrollBarViewAndSave(UCScrollbar3lbl sbar, bool bBroadCast = false)
        {
            sbar.Lbl1Name =sbar.Value.ToString() + " " + sbar.Lbl1UnitName;
            // Applies the Celsius-to-Fahrenheit formula, and the int cast truncates, so 21 gives
            // 69 rather than 69.8.
            sbar.Lbl2Name = ((int)(sbar.Value*1.8+32)).ToString() + " " + sbar.Lbl2UnitName;
            UIFuncs.TrySaveControlDataToFlashMemEach(sbar, bBroadCast);
        }
        protected void FuelScrollBarViewAndSave(UCScrollbar3lbl sbar, bool bBroadCast = false)
        {
            sbar.Lbl2Name = sbar.Value.ToString() + sbar.Lbl2UnitName;
             UIFuncs.TrySaveControlDataToFlashMemEach(sbar, bBroadCast);
        }
        protected void HzScrollBarViewAndSave(UCScrollbar3lbl sbar, bool bBroadCast = false)
        {
            // Value holds tenths, so 505 shows as 50.5.
            sbar.Lbl1Name = (sbar.Value / 10.0).ToString("0.0") + sbar.Lbl1UnitName;
            UIFuncs.TrySaveControlDataToFlashMemEach(sbar, bBroadCast);
        }
        //oip1122hs文件中，ucscroolbar3lbl用于显示"纯数值"的操作共用性封装
        protected void GenelralScrollBarViewAndSave(UCScrollbar3lbl sbar, double dividedby = 1.0,string fmtStr="0.", bool bBroadCast = false)
        {
            // With the defaults the value is shown unscaled and rounded to a whole number by the
            // "0." format. E.g. dividedby 10 with "0.0" turns 123 into 12.3.
            sbar.Lbl1Name = (sbar.Value / dividedby).ToString(fmtStr) + sbar.Lbl1UnitName;
            UIFuncs.TrySaveControlDataToFlashMemEach(sbar, bBroadCast);
        }

        protected void GeneralControlEventHandler(object sender, EventArgs e)
        {
            try
            {
                // An exception from the save is only logged and does not leave the control's
                // event.
                UIFuncs.TrySaveControlDataToFlashMemEach((Control)sender);
            }
            catch (System.Exception ex)
            {
                env.logFile.WriteLogWithCurTime("GeneralControlEventHandler:"+ex.Message);
            }
        }
      


        //界面间通讯函数
        public override void MsgHandlerBody(CMsg msg)
        {
            base.MsgHandlerBody(msg);
        }

    }
}
