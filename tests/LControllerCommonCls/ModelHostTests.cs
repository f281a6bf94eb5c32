using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CommManager.CusCls.LXC7xxxModbus;
using LControllerCommonCls.CusCls;
using LControllerCommonCls.CusClsRef;
using LControllerCommonCls.Frms;
using LControllerCommonCls.UCs;
using LControllerCommonCls.WorkFlow;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.WorkFlow;
using Xunit;

namespace Tests.LControllerCommonCls
{
    /// <summary>What Model broadcasts to the host, kept in order.</summary>
    class HostInbox : IMsgBroadCastor, IDisposable
    {
        public List<CMsg> Msgs = new List<CMsg>();
        public HostInbox() { CRefEnvironment.GetEnvironment().frmMsgBroadcastor.MsgBroadcastors.Add(this); }
        public void BroadcastMsg(CMsg msg) { lock (Msgs) Msgs.Add(msg); }
        public void Dispose() { CRefEnvironment.GetEnvironment().frmMsgBroadcastor.MsgBroadcastors.Remove(this); }

        public CMsg WaitFor(EMsgType type)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                lock (Msgs)
                    if (Msgs.Any(m => m.MsgType == type))
                        return Msgs.First(m => m.MsgType == type);
            return null;
        }
    }

    // The example's jobs (examples/LControllerExample) as its host drives Model.
    public class ModelHostTests
    {
        static Process Start(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        [Fact]
        public void ReadCfgBringsTheControllersConfigurationOverTheSerialLink()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string port = "/tmp/ttyl" + Process.GetCurrentProcess().Id;
            string image = Path.GetTempFileName();
            File.WriteAllText(image, "50=6320\n53=11\n57=7\n3=99\n");
            Process socat = Start("socat", "pty,raw,echo=0,link=" + port + "a pty,raw,echo=0,link=" + port + "b");
            Process controller = null;
            Model model = LEnv.NewModel();
            try
            {
                for (int i = 0; i < 50 && !File.Exists(port + "b"); i++)
                    Thread.Sleep(100);
                controller = Start("mono", Path.Combine(dir, "../../stubs/Controller/bin/Controller.exe") + " " + port + "b " + image);
                Thread.Sleep(1500);
                model.MPTI = new MPTINSC<HostCmdNSC, SlaveCmdNSC>();
                model.comParas.comPort = port + "a";
                model.serialPort.comPara = model.comParas;
                model.serialPort.resolver = model.MPTI.resolveRecvBuffForNetAndCom;
                model.dataChannel = model.serialPort;
                Assert.True(model.serialPort.Open());
                model.Start();
                using (HostInbox inbox = new HostInbox())
                {
                    model.ReadCfg();
                    CMsg back = inbox.WaitFor(EMsgType.WriteAliceCmdReadBack);
                    Assert.Equal(EModbusCmdResult.OK, back.RetPara);
                    // Flash 0-7 is read from registers 50-57.
                    Assert.Equal(50, Assert.Single(((ModbusHostCmd)back.MsgContent).lsSubCmd).memAddr);
                    Assert.Equal(new ushort[] { 6320, 0, 0, 11, 0, 0, 0, 7 }, ((ModbusSlaveCmd)back.Para).addrCnt);
                    // The first reply tells the host the link is up; the switch buttons are off while it runs.
                    List<EMsgType> order = inbox.Msgs.Select(m => m.MsgType).Where(t => t != EMsgType.IsBusy).ToList();
                    Assert.Equal(new[] { EMsgType.SignalSwitchesBtn, EMsgType.MsgConnectOK, EMsgType.SignalSwitchesBtn, EMsgType.WriteAliceCmdReadBack }, order.ToArray());
                }
            }
            finally
            {
                model.Stop();
                if (controller != null)
                    controller.Kill();
                socat.Kill();
                File.Delete(image);
            }
        }

        [Fact]
        public void WriteCfgAddsTheFlashExRangesWhenTheWordAtFlashExAddrIsSet()
        {
            Model model = new Model();
            CRefEnvironment.GetEnvironment().model = model;
            SimpleCfgFile mem = new SimpleCfgFile(false);
            mem.SetValue("Mems", "Flash,8,2;FlashEx,8,2");
            mem.SetValue("AccessRight", "Flash,0.7,2.3,0.7;FlashEx,0.7,6.7,0.7");
            model.Mems.LoadStaticData(mem);
            model.FlashExAddr = 5;
            model.Mems.SetUshortValues("Flash", 0, new ushort[] { 0, 0, 20, 30, 0, 1, 60, 70 });
            model.MPTI = new MPTIBase<ModbusHostCmd, ModbusSlaveCmd>();
            model.dataChannel = model.serialPort;
            model.Start();
            using (HostInbox inbox = new HostInbox())
            {
                model.WriteCfg();
                ModbusHostCmd cmd = (ModbusHostCmd)inbox.WaitFor(EMsgType.MsgActiveSingle).MsgContent;
                Assert.Equal(new[] { "2:20,30", "6:60,70" }, cmd.lsSubCmd.Select(p => p.memAddr + ":" + string.Join(",", p.memCnt)));
                Assert.NotNull(inbox.WaitFor(EMsgType.MsgActiveSingleReadBack));

                inbox.Msgs.Clear();
                model.Mems.SetUshortValue("Flash", 5, 0);
                model.WriteCfg();
                cmd = (ModbusHostCmd)inbox.WaitFor(EMsgType.MsgActiveSingle).MsgContent;
                Assert.Equal(2, Assert.Single(cmd.lsSubCmd).memAddr);
            }
            model.Stop();
        }

        [Fact]
        public void ACommandThatCannotGoOutFailsAndLeavesTheChannelNotBusy()
        {
            Model model = LEnv.NewModel();
            model.MPTI = new MPTIBase<ModbusHostCmd, ModbusSlaveCmd>();
            // The USB channel (2) is not opened for a command; it is not open here.
            model.DataChIndex = 2;
            model.dataChannel = model.usbDataCh;
            model.Start();
            try
            {
                using (HostInbox inbox = new HostInbox())
                {
                    model.SendComReadCmd(model.MPTI.ConstructCmd(3, 0, 1));
                    Assert.Equal(EModbusCmdResult.ERROR, inbox.WaitFor(EMsgType.ComCmdResult).RetPara);
                    Assert.False(model.usbDataCh.bIsBusy);
                    Assert.Equal((object)false, inbox.Msgs.Last(m => m.MsgType == EMsgType.IsBusy).MsgContent);

                    // A command without a reply on a serial port that does not open is no success either.
                    inbox.Msgs.Clear();
                    model.DataChIndex = 1;
                    model.comParas.comPort = "/tmp/nosuchport";
                    model.serialPort.comPara = model.comParas;
                    model.dataChannel = model.serialPort;
                    model.SendComReadCmd(model.MPTI.ConstructCmd(6, 0, 1, false));
                    Assert.Equal(EModbusCmdResult.ERROR, inbox.WaitFor(EMsgType.ComCmdResult).RetPara);
                }
            }
            finally
            {
                model.Stop();
            }
        }

        class CalibModel : Model
        {
            public void Process(IMsg msg) { ProcessEachMsg(msg); }
        }

        [Fact]
        public void CalibrationMatchesTheReadCoefficientsToTheItemsStillToDo()
        {
            CalibModel model = new CalibModel { MPTI = new MPTINSC<HostCmdNSC, SlaveCmdNSC>() };
            CRefEnvironment.GetEnvironment().model = model;
            SimpleCfgFile mem = new SimpleCfgFile(false);
            mem.SetValue("Mems", "Flash,8,2;FlashEx,8,2");
            mem.SetValue("AccessRight", "Flash,0.7,0.7,0.7;FlashEx,0.7,0.7,0.7");
            model.Mems.LoadStaticData(mem);
            global::Tests.CommManager.CalibrationTests.Controller dev = new global::Tests.CommManager.CalibrationTests.Controller { Mpti = model.MPTI };
            dev.Regs[52] = 1000;
            dev.Regs[53] = 2000;
            model.dataChannel = dev;
            // The first item is done already (coResult 5), so the read holds the second item's coefficient alone.
            JiaoZhunFlowEle done = new JiaoZhunFlowEle { coodiParaAddr = 2, coResult = 5 };
            JiaoZhunFlowEle todo = new JiaoZhunFlowEle { coodiParaAddr = 3, curValue = 200, coodiValue = 220 };
            model.Process(new CMsg { MsgType = EMsgType.CoordinatePara, MsgContent = new List<JiaoZhunFlowEle> { done, todo } });

            Assert.Equal(2000, todo.uOldCoPara);
            Assert.Equal(2200, todo.uNewCoPara);
            Assert.Equal(2200, dev.Regs[3]);

            // Past 65535 (60000 x 230 / 200 = 69000) the coefficient is held at 65535, not wrapped to 3464.
            dev.Regs[53] = 60000;
            JiaoZhunFlowEle past = new JiaoZhunFlowEle { coodiParaAddr = 3, curValue = 200, coodiValue = 230 };
            model.Process(new CMsg { MsgType = EMsgType.CoordinatePara, MsgContent = new List<JiaoZhunFlowEle> { past } });
            Assert.Equal(65535, dev.Regs[3]);
        }

        [Fact]
        public void TheAlarmRecordViewShowsTheRecordsValuesAndAlarms()
        {
            Model model = new Model();
            CRefEnvironment.GetEnvironment().model = model;
            SimpleCfgFile mem = new SimpleCfgFile(false);
            mem.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../examples/LControllerExample/LController.dat"), false);
            model.Mems.LoadStaticData(mem);
            AlertionRdViewObj rd = new AlertionRdViewObj { xuhao = 1 };
            // Voltages, currents, temperature, oil pressure, frequency, state, speed, power factor, alarm bits.
            new ushort[] { 400, 401, 399, 120, 118, 121, 0, 85, 310, 500, 0, 0, 0, 1, 0, 0, 0, 1500, 85, 2, 0, 1 }.CopyTo(rd.alertionPara, 0);
            using (FrmHisAlertioinView frm = new FrmHisAlertioinView { alertionRd = rd })
            {
                frm.Show();
                Application.DoEvents();
                Func<string, Control> find = name => frm.Controls.Find(name, true)[0];
                Assert.Equal("400 V", find("lblPGL1L2").Text);
                Assert.Equal("50.0 Hz", find("lblPGP").Text);
                Assert.Equal("0.85", find("lblGLYSL4").Text);
                Assert.Equal("运行", find("lblPowerGentorStatusHis").Text);
                ListBox warn = (ListBox)find("lbAlertion"), stop = (ListBox)find("lbStop"), trip = (ListBox)find("lbJump");
                Assert.Equal("油压低警告", warn.GetItemText(Assert.Single(warn.Items)));
                Assert.Empty(stop.Items);
                Assert.Equal("过流跳闸", trip.GetItemText(Assert.Single(trip.Items)));
                Assert.Equal(Color.Yellow, find("lblAlertion1").BackColor);
                Assert.Equal(Color.Silver, find("lblStop1").BackColor);
            }
        }

        static Bitmap Picture(Control c)
        {
            Bitmap bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(Point.Empty, c.Size));
            return bmp;
        }

        static bool Same(Bitmap a, Bitmap b)
        {
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y))
                        return false;
            return true;
        }

        [Fact]
        public void TheSwitchTheLightAndTheBorderDrawAgainWhenSet()
        {
            UCSwitcher sw = new UCSwitcher { Size = new Size(80, 50) };
            UCLight light = new UCLight { Size = new Size(40, 40) };
            pictureView.CPicViewerBackGround box = new pictureView.CPicViewerBackGround { OpenLinearGradient = true, DrawPartBackColor = Color.Transparent, Size = new Size(60, 40) };
            using (Form frm = new Form())
            {
                frm.Controls.AddRange(new Control[] { sw, light, box });
                frm.Show();
                Bitmap open = Picture(sw);
                sw.BSwitchOn = true;
                Assert.False(Same(open, Picture(sw)), "switch");
                sw.BSwitchOn = false;
                Assert.True(Same(open, Picture(sw)));

                Bitmap red = Picture(light);
                light.ClrInnerRing = Color.LimeGreen;
                Assert.False(Same(red, Picture(light)), "light");

                Bitmap plain = Picture(box);
                box.BorderWidth = 4;
                box.BorderColor = Color.Blue;
                Assert.False(Same(plain, Picture(box)), "border");
            }
        }
    }
}
