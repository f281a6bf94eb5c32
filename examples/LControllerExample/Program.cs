using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommManager.CusCls.LXC7xxxModbus;
using LControllerCommonCls.CusClsRef;
using LControllerCommonCls.Frms;
using LControllerCommonCls.UCs;
using LControllerCommonCls.WorkFlow;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using VelriFen.Real_Mem_Ctrl;
using VelriFen.WorkFlow;

namespace LControllerExample
{
    /// <summary>
    /// The host's part for the Model engine of 005, as the L-controller tool that is not in the repo did it: the
    /// environment (model, memory description LController.dat, LControllerApp.dat), the serial link to the controller
    /// (the stand-in's pty; the NSC frames it answers), and the replies Model broadcasts. Buttons read, save, load
    /// and write the configuration, change a password and show the newest alarm record; a light shows the link
    /// state and a switch symbol opens and closes on its button.
    ///   LControllerExample.exe [serial port, default /tmp/ttyv0]
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            CWorkEnvironment env = CRefEnvironment.GetEnvironment();
            Model model = new Model();
            env.model = model;
            model.Mems.LoadStaticData(OpenCfg("LController.dat"));
            env.AppCfgFile = OpenCfg("LControllerApp.dat");

            model.MPTI = new MPTINSC<HostCmdNSC, SlaveCmdNSC>();
            model.comParas.comPort = args.Length > 0 ? args[0] : "/tmp/ttyv0";
            model.serialPort.comPara = model.comParas;
            model.serialPort.resolver = model.MPTI.resolveRecvBuffForNetAndCom;
            model.dataChannel = model.serialPort;
            model.DataChIndex = 1;
            model.serialPort.Open();
            model.Start();

            Application.EnableVisualStyles();
            Application.Run(new FrmHost());
            model.Stop();
        }

        public static SimpleCfgFile OpenCfg(string name)
        {
            SimpleCfgFile cfg = new SimpleCfgFile(false);
            cfg.Open(CCommon.GetAbsolutePath(name, ""), false);
            return cfg;
        }
    }

    class FrmHost : FrmBaseLocal
    {
        /// <summary>Words of one alarm record that the history view takes; the record table of the controller.</summary>
        const int RecordWords = 52, RecordCountAddr = 0x6000, RecordBase = 0x6002, RecordLen = 92;

        UCLight linkLight = new UCLight { ClrInnerRing = Color.Gray, Size = new Size(30, 30) };
        UCSwitcher switcher = new UCSwitcher { Size = new Size(80, 50) };
        DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false };
        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 95 };
        Label status = new Label { Dock = DockStyle.Bottom, Height = 24 };

        public FrmHost()
        {
            Text = "LControllerCommonCls: Model";
            ClientSize = new Size(620, 520);
            StartPosition = FormStartPosition.Manual;
            Location = Point.Empty;
            grid.Columns.Add("addr", "地址");
            grid.Columns.Add("value", "值");
            grid.Columns[0].ReadOnly = true;
            MemSpace flash = (MemSpace)env.model.Mems.memDic[env.model.FlashMemName];
            for (int i = 0; i < flash.memLen; i++)
                grid.Rows.Add(i, 0);
            grid.CellValueChanged += (s, e) =>
            {
                ushort v;
                if (e.RowIndex >= 0 && ushort.TryParse(Convert.ToString(grid[1, e.RowIndex].Value), out v))
                    env.model.Mems.SetUshortValue(env.model.FlashMemName, e.RowIndex, v);
            };
            buttons.Controls.Add(linkLight);
            AddButton("读配置", () => env.model.ReadCfg());
            AddButton("保存配置", () => status.Text = "SaveCfg: " + env.model.SaveCfg());
            AddButton("载入配置", LoadCfg);
            AddButton("写配置", () =>
            {
                new FrmWriteProgress().Show(this);
                env.model.WriteCfg();
            });
            AddButton("修改密码", ChangePwd);
            AddButton("历史报警", () => env.model.UIFuncs.SendCmd(ModbusHostCmd.ModbusFuc_ReadHoldingReg, RecordCountAddr, 2));
            AddButton("合闸/分闸", () => switcher.BSwitchOn = !switcher.BSwitchOn);
            buttons.Controls.Add(switcher);
            Controls.Add(grid);
            Controls.Add(buttons);
            Controls.Add(status);
        }

        void AddButton(string text, Action act)
        {
            Button b = new Button { Text = text, AutoSize = true };
            b.Click += delegate { act(); };
            buttons.Controls.Add(b);
        }

        void LoadCfg()
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = "Controller files(*.cfg)|*.cfg" })
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                    status.Text = "LoadCfgFromFile: " + env.model.LoadCfgFromFile(dlg.FileName);
            }
        }

        /// <summary>The new password goes to LControllerApp.dat under the role, where FrmPwdChange checks the others.</summary>
        void ChangePwd()
        {
            using (FrmPwdChange frm = new FrmPwdChange { strChangeType = "操作员" })
            {
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    env.AppCfgFile.SetValue(frm.strChangeType, frm.txtNewPwdAgain.Text);
                    env.AppCfgFile.Save(CCommon.GetAbsolutePath("LControllerApp.dat", ""), false);
                    status.Text = frm.strChangeType + " 密码已修改";
                }
            }
        }

        void ShowFlash()
        {
            ushort[] words = env.model.Mems.GetUshortValues(env.model.FlashMemName, 0, grid.Rows.Count);
            for (int i = 0; i < words.Length; i++)
                grid[1, i].Value = words[i];
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            base.MsgHandlerBody(msg);
            switch (msg.MsgType)
            {
                case EMsgType.MsgConnectOK:
                    linkLight.ClrInnerRing = Color.LimeGreen;
                    break;
                case EMsgType.MsgConnectFailed:
                    linkLight.ClrInnerRing = Color.Red;
                    break;
                case EMsgType.SignalSwitchesBtn:
                    buttons.Enabled = (bool)msg.MsgContent;
                    break;
                case EMsgType.MemChanged:
                    ShowFlash();
                    break;
                case EMsgType.WriteAliceCmdReadBack:
                    // ReadCfg's reply: each part read at its Flash address plus 50 goes back to that address.
                    status.Text = "ReadCfg: " + msg.RetPara;
                    if ((EModbusCmdResult)msg.RetPara == EModbusCmdResult.OK)
                    {
                        ModbusSlaveCmd ret = (ModbusSlaveCmd)msg.Para;
                        int bias = 0;
                        foreach (ModbusHostCmd part in ((ModbusHostCmd)msg.MsgContent).lsSubCmd)
                        {
                            env.model.Mems.SetUshortValues(env.model.FlashMemName, part.memAddr - 50, 0, ret.addrCnt, bias, part.rwCountOrCnt);
                            bias += part.rwCountOrCnt;
                        }
                        ShowFlash();
                    }
                    break;
                case EMsgType.ComCmdResult:
                    ShowRecord((ModbusHostCmd)msg.Para, msg.MsgContent as ModbusSlaveCmd);
                    break;
            }
        }

        /// <summary>The record count and the newest record's number, then that record, to the history view.</summary>
        void ShowRecord(ModbusHostCmd cmd, ModbusSlaveCmd ret)
        {
            if (ret == null)
                status.Text = "no reply";
            else if (cmd.memAddr == RecordCountAddr && ret.addrCnt[0] == 0)
                status.Text = "no alarm record";
            else if (cmd.memAddr == RecordCountAddr)
                env.model.UIFuncs.SendCmd(ModbusHostCmd.ModbusFuc_ReadHoldingReg, (ushort)(RecordBase + ret.addrCnt[1] * RecordLen), RecordWords);
            else
            {
                AlertionRdViewObj rd = new AlertionRdViewObj { xuhao = 1 };
                Array.Copy(ret.addrCnt, rd.alertionPara, RecordWords);
                new FrmHisAlertioinView { alertionRd = rd }.Show(this);
            }
        }
    }
}
