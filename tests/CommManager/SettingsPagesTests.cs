using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.CusCls.General;
using CommManager.Frms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // Issue 13: a settings page (006's UCAnalog3) as the program starts and docks it, against the controller stand-in
    // on a socat pty pair: the configuration read when the link comes up reaches its controls, and an edit reaches the
    // controller.
    public class SettingsPagesTests
    {
        [Fact]
        public void ThePageShowsTheControllersSettingsAndSendsAnEdit()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string port = "/tmp/ttys" + Process.GetCurrentProcess().Id;
            string image = Path.GetTempFileName();
            File.WriteAllText(image, "257=85\n259=2\n");
            Process socat = StartTests.Start("socat", "pty,raw,echo=0,link=" + port + "a pty,raw,echo=0,link=" + port + "b");
            Process controller = null;
            StringBuilder printed = new StringBuilder();
            FrmMdiMainBase frm = null;
            try
            {
                for (int i = 0; i < 50 && !File.Exists(port + "b"); i++)
                    Thread.Sleep(100);
                controller = StartTests.Start("mono", Path.Combine(dir, "../../stubs/Controller/bin/Controller.exe") + " " + port + "b " + image);
                controller.OutputDataReceived += delegate(object s, DataReceivedEventArgs e) { lock (printed) printed.AppendLine(e.Data); };
                controller.BeginOutputReadLine();

                // Main's start, with the link on this test's pty.
                StartTests.Forget(CWorkEnvRef.env);
                StartTests.Forget(GeneralProcessFlowEnv.env);
                SimpleCfgFile oldAppCfg = null;
                CxtEnv.InitialCxtEnv(ref oldAppCfg);
                ((SimpleCfgFile)SpringIoc.Cxt["AppCfg"])["COMPara"] = port + "a,9600,8,1,0";
                global::CommManager.Program.LoadUIDics();
                frm = (FrmMdiMainBase)SpringIoc.Cxt["applicationMForm"];
                frm.Show();
                frm.CommStateTracer.Work();

                // The page, as its tree node docks it.
                ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic["传感器3节点"]);
                Form page = null;
                foreach (IDockContent cnt in ((DockPanel)SpringIoc.Cxt["MainDockPanel"]).Contents)
                    if (((Form)cnt).Name == "传感器3页面")
                        page = (Form)cnt;
                Label threshold = (Label)page.Controls.Find("label7", true)[0];
                ComboBox type = (ComboBox)page.Controls.Find("cusComboBox6", true)[0];
                CheckBox lowWarning = (CheckBox)page.Controls.Find("checkBox5", true)[0];

                // The seeded threshold, in the unit of the seeded type (温度).
                Assert.True(StartTests.WaitFor(() => threshold.Text == "85℃"), threshold.Text);
                Assert.Equal("温度", type.Text);

                // A combo is written a second after it is chosen; the label follows the type.
                type.SelectedIndex = 2;
                Assert.True(StartTests.WaitFor(() => threshold.Text == "85%"), threshold.Text);
                Assert.True(StartTests.WaitFor(() => { lock (printed) return printed.ToString().Contains("259=3"); }), printed.ToString());

                // A check box's edit stays in the configuration for Write configuration through two seconds of polls.
                lowWarning.Checked = true;
                StartTests.WaitFor(() => false, 20);
                bool bit = false;
                Assert.True(((MemsManager)SpringIoc.Cxt["MemMan"]).GetBitValue("MemFlash", 256, 1, ref bit) && bit);
                Assert.True(lowWarning.Checked);
            }
            finally
            {
                if (frm != null)
                {
                    // The link-state timer that Work started would go on ticking in the next tests' message loops.
                    StartTests.Stop(frm);
                }
                if (controller != null)
                    controller.Kill();
                socat.Kill();
                File.Delete(image);
                File.Delete(port + "a");
                File.Delete(port + "b");
            }
        }
    }
}
