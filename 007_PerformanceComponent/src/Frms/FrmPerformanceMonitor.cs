using System;
using System.Data;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.NetWork;
using VelriFen.WorkFlow;
using PerformanceComponent.CusCls;

namespace PerformanceComponent.Frms
{
    /// <summary>
    /// Main window: the client status grid (one row per link, "ip:port") and the event log grid
    /// (one row per received event). It receives what CServerBagDispatcher passes on: link
    /// connect/disconnect and, as PresentationMsg, each event bag, which it marks Finished so the
    /// link's next bag is dispatched.
    /// </summary>
    public class FrmPerformanceMonitor : FrmBaseLocal, IMsgBroadCastor
    {
        protected DataTable dtClientStatus = new ClientStatus().GetDtScheme();
        protected DataTable dtEventLog = new EventLogRecord().GetDtScheme();

        public FrmPerformanceMonitor()
        {
            InitializeComponent();
            dgvClientStatus.DataSource = dtClientStatus;
            dgvEventLog.DataSource = dtEventLog;
        }

        /// <summary>
        /// Called from the network threads; once the window exists the message is handled on the
        /// UI thread.
        /// </summary>
        public void BroadcastMsg(CMsg msg)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action<CMsg>(MsgHandlerBody), msg);
            else
                MsgHandlerBody(msg);
        }

        protected void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.NetServerClientConn:
                case EMsgType.NetServerClientDisconn:
                    {
                        // The link's row is kept by its primary key and updated on each change.
                        ClientStatus cs = new ClientStatus();
                        cs.ID = msg.MsgContent.ToString();
                        cs.bInMonitoring = (msg.MsgType == EMsgType.NetServerClientConn);
                        cs.clientCurTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        DataRow dr = dtClientStatus.Rows.Find(cs.ID);
                        if (dr != null)
                            dr.ItemArray = cs.toDataRow(res).ItemArray;
                        else
                            CCommon.DTAddRow(dtClientStatus, cs.toDataRow(res));
                    }
                    break;
                case EMsgType.PresentationMsg:
                    {
                        // The bag's text is "event type,time" (CusClientBagDispather.WriteEventLog).
                        ProtocalBag bag = (ProtocalBag)msg.MsgContent;
                        string[] cnt = bag.strCnt.Split(',');
                        EventLogRecord record = new EventLogRecord();
                        record.ID = (dtEventLog.Rows.Count + 1).ToString();
                        record.ip = bag.FromWhere.ipEnd.ToString();
                        record.eventType = cnt[0];
                        if (cnt.Length > 1)
                            record.eventTime = cnt[1];
                        CCommon.DTAddRow(dtEventLog, record.toDataRow(res));
                        bag.Finished = true;
                    }
                    break;
            }
        }

        private DataGridView dgvClientStatus;
        private DataGridView dgvEventLog;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.dgvClientStatus = new System.Windows.Forms.DataGridView();
            this.dgvEventLog = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgvClientStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEventLog)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvClientStatus
            // 
            this.dgvClientStatus.AllowUserToAddRows = false;
            this.dgvClientStatus.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvClientStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvClientStatus.Name = "dgvClientStatus";
            this.dgvClientStatus.ReadOnly = true;
            this.dgvClientStatus.Size = new System.Drawing.Size(640, 150);
            // 
            // dgvEventLog
            // 
            this.dgvEventLog.AllowUserToAddRows = false;
            this.dgvEventLog.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvEventLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvEventLog.Name = "dgvEventLog";
            this.dgvEventLog.ReadOnly = true;
            // 
            // FrmPerformanceMonitor
            // 
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.dgvEventLog);
            this.Controls.Add(this.dgvClientStatus);
            this.Name = "FrmPerformanceMonitor";
            this.Text = "性能监视";
            ((System.ComponentModel.ISupportInitialize)(this.dgvClientStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEventLog)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
