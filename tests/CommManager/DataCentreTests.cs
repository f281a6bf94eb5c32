using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.CusCls.General;
using CommManager.Frms;
using PeldeZa.CusClass.DBTrans;
using PeldeZa.CusClass;
using PeldeZa.WorkFlow;
using Tests.PeldeZa;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // The data-centre link, from the program's start against the server in this process, the DTU stand-in
    // and the controller stand-in behind it on a socat pty pair.
    public class DataCentreTests
    {
        /// <summary>Main's start with the server's DCC port and the password given in AppCfg.</summary>
        static FrmMdiMainBase StartProgram(ushort dccPort, string pwd)
        {
            StartTests.Forget(CWorkEnvRef.env);
            StartTests.Forget(GeneralProcessFlowEnv.env);
            SimpleCfgFile oldAppCfg = null;
            CxtEnv.InitialCxtEnv(ref oldAppCfg);
            SimpleCfgFile appCfg = (SimpleCfgFile)SpringIoc.Cxt["AppCfg"];
            appCfg["端口号"] = dccPort.ToString();
            appCfg["密码"] = pwd;
            global::CommManager.Program.LoadUIDics();
            FrmMdiMainBase frm = (FrmMdiMainBase)SpringIoc.Cxt["applicationMForm"];
            frm.Show();
            frm.CommStateTracer.Work();
            return frm;
        }

        /// <summary>The control of that type (and name, when given) on the docked window of that name.</summary>
        static T Find<T>(string wnd, string name = null) where T : Control
        {
            foreach (IDockContent cnt in ((DockPanel)SpringIoc.Cxt["MainDockPanel"]).Contents)
                if (((Form)cnt).Name == wnd)
                    foreach (Control c in All((Form)cnt))
                        if (c is T && (name == null || c.Name == name))
                            return (T)c;
            return null;
        }

        static Control[] All(Control parent)
        {
            ArrayList all = new ArrayList();
            foreach (Control c in parent.Controls)
            {
                all.Add(c);
                all.AddRange(All(c));
            }
            return (Control[])all.ToArray(typeof(Control));
        }

        /// <summary>The link choice on the page 连接设置, as a user picks 通过数据中心连接.</summary>
        static void ChooseDataCentre()
        {
            ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic["连接设置节点"]);
            ComboBox link = Find<ComboBox>("连接设置页面");
            foreach (object item in link.Items)
                if (((ConnTypeCon.ConnTypeEle)item).Type == ConnTypeCon.ConnType.DataCenter)
                    link.SelectedItem = item;
        }

        [Fact]
        public void TheChosenDTUOfTheServersListPassesThePagesPollingToTheController()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string port = "/tmp/ttyd" + Process.GetCurrentProcess().Id;
            string image = Path.GetTempFileName();
            File.WriteAllText(image, "257=85\n259=2\n");
            Process socat = StartTests.Start("socat", "pty,raw,echo=0,link=" + port + "a pty,raw,echo=0,link=" + port + "b");
            Process controller = null, dtu = null;
            CTrans server = null;
            FrmMdiMainBase frm = null;
            try
            {
                for (int i = 0; i < 50 && !File.Exists(port + "b"); i++)
                    Thread.Sleep(100);
                controller = StartTests.Start("mono", Path.Combine(dir, "../../stubs/Controller/bin/Controller.exe") + " " + port + "b " + image);
                server = Net.StartServer();
                dtu = StartTests.Start("mono", Path.Combine(dir, "../../stubs/PeldeZaDTU/bin/PeldeZaDTU.exe") + " 127.0.0.1 "
                    + server.serverCfger.DTUListeningPort + " T3001 dtu123 com=" + port + "a");
                Assert.NotNull(Net.Wait(() => server.GetDTUInfo("T3001")));

                frm = StartProgram(server.serverCfger.DCCListeningPort, "dcc123");
                ChooseDataCentre();
                // Logged on, the window 数据中心 lists the server's DTUs; the one chosen carries the sensor page's polling.
                ListBox dtus = null;
                Assert.True(StartTests.WaitFor(() => (dtus = Find<ListBox>("数据中心页面", "lstDTU")) != null && dtus.Items.Count > 0), "no DTU listed");
                Assert.StartsWith("T3001", dtus.Items[0].ToString());
                dtus.SelectedIndex = 0;
                ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic["传感器3节点"]);
                Label label = Find<Label>("传感器3页面", "label7");
                Assert.True(StartTests.WaitFor(() => label.Text == "85℃"), "label7: " + label.Text);
                // The choice is kept for the next start.
                frm.LinkModel.Stop();
                Assert.Equal("T3001", ((SimpleCfgFile)SpringIoc.Cxt["AppCfg"])["当前DTUID"]);
            }
            finally
            {
                if (frm != null)
                    StartTests.Stop(frm);
                if (dtu != null)
                    dtu.Kill();
                if (server != null)
                    server.Stop();
                new DTUInfoOp().Delete("T3001");
                if (controller != null)
                    controller.Kill();
                socat.Kill();
                File.Delete(image);
                File.Delete(port + "a");
                File.Delete(port + "b");
            }
        }

        [Fact]
        public void AWrongDCCPasswordIsRefusedAndSaidSo()
        {
            CTrans server = Net.StartServer();
            FrmMdiMainBase frm = null;
            try
            {
                frm = StartProgram(server.serverCfger.DCCListeningPort, "wrong");
                ChooseDataCentre();
                Label state = null;
                Assert.True(StartTests.WaitFor(() => (state = Find<Label>("数据中心页面", "lblDCCState")) != null && state.Text == "数据中心拒绝登录"));
                Assert.False(frm.LinkModel.DataChannel.IsOpened);
            }
            finally
            {
                if (frm != null)
                {
                    StartTests.Stop(frm);
                }
                server.Stop();
            }
        }
    }
}
