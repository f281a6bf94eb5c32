/*
 * Main MDI form base built on FrmMainBase, holding the connection model and a communication state
 * tracer and wiring load, close, key, visibility, timer and toolbar handlers. After the base form
 * finishes loading, LoadCompleted looks up the OpenFileCon object in the Spring container and asks
 * it to load the default LXC version. This makes the last model's settings ready before any
 * controller is chosen.
 */
using System;
using System.Windows.Forms;

using CommManager.CusCls;
using CommManager.CusCls.RelayModbus;
using CommManager.CusCls.SmSModbus;
using CommManager.Controllers;
using CommManager.Frms.LXC7xxx;  

using AppCommonClassLibrary;
using VelriFen.Globals;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.UCs;
using VelriFen.Frms;
using VelriFen.WorkFlow;
using VelriFen;

using VelriFen.ModbusBase.TransRel;
using ToolStripItem = System.Windows.Forms.ToolStripItem;


namespace CommManager.Frms
{
    /// <summary>
    /// 主窗体要包含的功能　cmd20130315
    /// </summary>
    public class FrmMdiMainBase : Frms.Main.FrmMainBase
    { 
        protected override void Dispose(bool disposing)
        {
            // components may be null when the designer created no components, so it is checked
            // before disposing. base.Dispose runs either way.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        { 
        }

        public FrmMdiMainBase() : base() 
        {          
        }

        /// <summary>
        /// Connection mode, virtual so a derived form can supply it.
        /// </summary>
        public virtual LinkModel LinkModel
        {
            set;
            get;
        }

        /// <summary>
        /// 状态跟踪器
        /// </summary>
        public virtual IWork CommStateTracer
        {
            // Tracer of communication state, exposed as IWork and virtual so it can be replaced.
            set;
            get;
        }

        /// <summary>
        /// 主画面初始化
        /// 初始化内容包括，工具栏的当前窗体，右键的联动选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmMdiMain_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Called by the base form once loading finishes: the last model's configuration (AppCfg DefaultLXCVer), so
        /// that it can be edited with no controller attached.
        /// </summary>
        protected override void LoadCompleted()
        {
            // The lookup is guarded so a context without an OpenFileCon skips the call. If the
            // object exists but is not an OpenFileCon, the as cast yields null and the call throws
            // NullReferenceException.
            if (VelriFen.ControllerFrame.SpringIoc.Cxt.ContainsObject("OpenFileCon"))
                (VelriFen.ControllerFrame.SpringIoc.Cxt["OpenFileCon"] as OpenFileCon).LoadDefaultLXCVer();
        }
        
        private void FrmMdiMain_FormClosed(object sender, FormClosedEventArgs e)
        {            
        }

        /// <summary>
        /// 上送事件定时响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer2SyncModuleVer_Tick(object sender, EventArgs e)
        {
        }

        private void FrmMdiMain_VisibleChanged(object sender, EventArgs e)
        {
        }
        private void FrmMdiMain_KeyDown(object sender, KeyEventArgs e)
        {
        }
        private void button1_Click(object sender, EventArgs e)
        {            
        }

        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
        }
        private void FrmMdiMain_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
        private void toolStripDropDownButton1_DropDownOpened(object sender, EventArgs e)
        {
        }
        private void toolStripDropDownButton1_DropDownOpening(object sender, EventArgs e)
        { 
        }
    }
}
