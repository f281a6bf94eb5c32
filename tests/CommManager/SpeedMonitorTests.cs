using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.CusCls.General;
using CommManager.Frms;
using pictureView;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // Issue 20: the speed monitor page, from the shipped configuration, against the controller stand-in's code-70 samples.
    public class SpeedMonitorTests
    {
        [Fact]
        public void TheSpeedPageDrawsTheControllersSamples()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string port = "/tmp/ttys" + Process.GetCurrentProcess().Id;
            Process socat = StartTests.Start("socat", "pty,raw,echo=0,link=" + port + "a pty,raw,echo=0,link=" + port + "b");
            Process controller = null;
            FrmMdiMainBase frm = null;
            try
            {
                for (int i = 0; i < 50 && !File.Exists(port + "b"); i++)
                    Thread.Sleep(100);
                controller = StartTests.Start("mono", Path.Combine(dir, "../../stubs/Controller/bin/Controller.exe") + " " + port + "b");
                StartTests.Forget(CWorkEnvRef.env);
                StartTests.Forget(GeneralProcessFlowEnv.env);
                SimpleCfgFile oldAppCfg = null;
                CxtEnv.InitialCxtEnv(ref oldAppCfg);
                ((SimpleCfgFile)SpringIoc.Cxt["AppCfg"])["COMPara"] = port + "a,9600,8,1,0";
                global::CommManager.Program.LoadUIDics();
                frm = (FrmMdiMainBase)SpringIoc.Cxt["applicationMForm"];
                frm.Show();

                // The page as its tree node docks it; the samples (raw 7250-7750, drawn x0.2) reach the live chart.
                ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic["转速监控节点"]);
                CFalse3DPicViewer chart = null;
                foreach (IDockContent cnt in ((DockPanel)SpringIoc.Cxt["MainDockPanel"]).Contents)
                    if (((Form)cnt).Name == "转速监控")
                        chart = (CFalse3DPicViewer)((Form)cnt).Controls.Find("转速实时曲线", true)[0];
                for (int i = 0; i < 100 && chart.arrS.Count == 0; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                Assert.Equal(1, chart.arrS.Count);
                foreach (YDataInfo y in chart.arrS.Values)
                    Assert.InRange(y.yArr[y.yArr.Length - 1], 1450, 1550);
            }
            finally
            {
                if (frm != null)
                {
                    StartTests.Stop(frm);
                }
                if (controller != null)
                    controller.Kill();
                socat.Kill();
                File.Delete(port + "a");
                File.Delete(port + "b");
            }
        }
    }
}
