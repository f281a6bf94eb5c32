/*
 * Shows progress while a configuration write runs. A timer cycles the bar as a busy indicator
 * until a MsgActiveSingleReadBack message arrives; then the bar is filled and the Modbus result is
 * shown in green or red. On success the box closes by itself. On failure it stays open until
 * Cancel, which also sets the data channel's cancel flag before closing.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace LControllerCommonCls.Frms
{
    public partial class FrmWriteProgress : FrmBaseLocal
    {
        public FrmWriteProgress()
        {
            InitializeComponent();

        }
        /// <summary>
        /// 总需修改的项数
        /// </summary>
        public int totalNum = 1;
        /// <summary>
        /// 当前第几项
        /// </summary>
        public int curNum = 0;

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="msg"></param>
        public override void MsgHandlerBody(VelriFen.WorkFlow.CMsg msg)
        {
            base.MsgHandlerBody(msg);
            try
            {

                if (msg.MsgType == VelriFen.WorkFlow.EMsgType.MsgActiveSingleReadBack)
                {
                    timer1.Enabled = false;
                    // Stops the busy cycle and fills the bar, so the end state shows whatever the
                    // timer had reached.
                    progressBar1.Value = progressBar1.Maximum;
                    progressBar1.Refresh();
                    VelriFen.ModbusBase.EModbusCmdResult eres
                        = (VelriFen.ModbusBase.EModbusCmdResult)msg.RetPara;
                    if (eres == VelriFen.ModbusBase.EModbusCmdResult.OK)
                    {
                        label1.Text = res.GetString("写入配置成功。");
                        label1.ForeColor = Color.Green;
                    }
                    else
                    {
                        label1.Text = res.GetString("写入配置失败。");
                        label1.ForeColor = Color.Red;
                    }
                    // Repaints the label now because the Sleep below blocks the UI thread; without
                    // it the success text might not appear before the form closes.
                    label1.Refresh();
                    if (eres == VelriFen.ModbusBase.EModbusCmdResult.OK)
                    {
                        System.Threading.Thread.Sleep(300);
                        this.Close();
                    }
                }
            }
            catch (Exception ca)
            {
                env.WriteLogWithTime("MsgHandlerBody:" + ca.Message);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                env.model.dataChannel.bOpCanceled = true;
                this.Close();

            }
            catch (Exception ca)
            {
                env.WriteLogWithTime("button1_Click:" + ca.Message);
            }

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            this.progressBar1.PerformStep();
            // Wraps from 100 back to 1 so the bar keeps cycling instead of stopping full; it does
            // not reflect real progress.
            if (progressBar1.Value == 100)
                progressBar1.Value = 1;
        }

        private void FrmWriteProgress_Load(object sender, EventArgs e)
        {
            // With range 1–100 and step 1, the timer's wrap-around gives 100 ticks per cycle, and
            // the result handler fills the bar to this Maximum.
            this.progressBar1.Minimum = 1;
            this.progressBar1.Maximum = 100;
            this.progressBar1.Step = 1;

            this.timer1.Enabled = true;
        }
    }
}
