using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.CusCls.General;
using CommManager.Frms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // The program's start, from the configuration it ships (copied beside the test assembly), against the
    // controller stand-in on a socat pty pair.
    public class StartTests
    {
        /// <summary>The stand-in inherits LD_PRELOAD (the pty shim) from this process; its request log is not shown.</summary>
        internal static Process Start(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        /// <summary>
        /// Main's start as the tests run it, from the configuration the program ships: the controller stand-in seeded
        /// with seed (addr=value lines; no stand-in when seed is null) on a socat pty pair, the link on its pty, the
        /// settings ("key=value") put in AppCfg before the dictionaries load, the menu and the tool strips, the window
        /// shown. The link-state tracer's work (the read when the link comes up) is the test's to start. Dispose ends it all.
        /// </summary>
        internal sealed class Program : IDisposable
        {
            public FrmMdiMainBase Frm;
            public SimpleCfgFile OldAppCfg;
            public Process Socat, Controller;
            /// <summary>The lines the stand-in printed.</summary>
            public readonly List<string> Printed = new List<string>();
            public readonly string Port = "/tmp/ttyc" + Process.GetCurrentProcess().Id;
            readonly string image = Path.GetTempFileName();

            public Program(string seed, params string[] settings)
            {
                if (seed != null)
                {
                    File.WriteAllText(image, seed);
                    Socat = Start("socat", "pty,raw,echo=0,link=" + Port + "a pty,raw,echo=0,link=" + Port + "b");
                    for (int i = 0; i < 50 && !File.Exists(Port + "b"); i++)
                        Thread.Sleep(100);
                    Controller = Start("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/Controller/bin/Controller.exe") + " " + Port + "b " + image);
                    Controller.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Printed) Printed.Add(e.Data); };
                    Controller.BeginOutputReadLine();
                }
                Forget(CWorkEnvRef.env);
                Forget(GeneralProcessFlowEnv.env);
                CxtEnv.InitialCxtEnv(ref OldAppCfg);
                SimpleCfgFile appCfg = (SimpleCfgFile)SpringIoc.Cxt["AppCfg"];
                appCfg["COMPara"] = Port + "a,9600,8,1,0";
                foreach (string setting in settings)
                    appCfg[setting.Substring(0, setting.IndexOf('='))] = setting.Substring(setting.IndexOf('=') + 1);
                global::CommManager.Program.LoadUIDics();
                Frm = (FrmMdiMainBase)SpringIoc.Cxt["applicationMForm"];
                ToolStripContainer tsc = (ToolStripContainer)SpringIoc.Cxt["MainTSC"];
                CxtEnv.AddMenu2ToolStripContainer(tsc, "MainMenu");
                CxtEnv.AddToolLs2ToolStripContainer(tsc, "TSList");
                Frm.Show();
            }

            /// <summary>The page a tree node docks.</summary>
            public Form Page(string node, string name)
            {
                ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic[node]);
                return ((DockPanel)SpringIoc.Cxt["MainDockPanel"]).Contents.Cast<Form>().First(f => f.Name == name);
            }

            /// <summary>Whether the stand-in printed such a line.</summary>
            public bool Prints(Func<string, bool> line)
            {
                lock (Printed)
                    return Printed.Any(line);
            }

            public void Dispose()
            {
                Stop(Frm);
                if (Controller != null)
                {
                    if (!Controller.HasExited)
                        Controller.Kill();
                    Socat.Kill();
                }
                File.Delete(image);
                File.Delete(Port + "a");
                File.Delete(Port + "b");
            }
        }

        /// <summary>
        /// The dialogs a test answered. Mono keeps a closed dialog's owner, and a dialog that it finalizes after the
        /// run (GDI+ shut down) fails the run as it leaves its owner: Stop disposes them.
        /// </summary>
        internal static readonly List<Form> Answered = new List<Form>();

        /// <summary>
        /// Ends a program that a test started: its link, then the window timers of its link-state tracer, its
        /// controllers and its logic, which would otherwise go on ticking into the tests that follow (under another
        /// objects context), the thread-pool timer of its write delayer (left running, the timers of every start
        /// keep the domain's timer thread busy, and an unload that aborts it in the middle hangs the run), its
        /// dialogs and its window.
        /// </summary>
        internal static void Stop(FrmMdiMainBase frm)
        {
            frm.LinkModel.Stop();
            List<object> owners = new List<object> { frm.CommStateTracer, SpringIoc.Cxt["LinkModelOftenLogic"], SpringIoc.Cxt["WriteDelayer"] };
            ControllersManager conMan = (ControllersManager)SpringIoc.Cxt["ConMan"];
            owners.AddRange(conMan.Controllers);
            owners.AddRange(conMan.DefaultControllers);
            foreach (UICntEle ele in UICntDicRef.Dic.UICnts.Values)
                if (ele.cnt is Hashtable && ((Hashtable)ele.cnt)["Controllers"] is IEnumerable)
                    foreach (object con in (IEnumerable)((Hashtable)ele.cnt)["Controllers"])
                        owners.Add(con);
            foreach (object owner in owners)
                for (Type t = owner.GetType(); t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(owner) is System.Windows.Forms.Timer)
                            ((System.Windows.Forms.Timer)f.GetValue(owner)).Stop();
                        else if (f.GetValue(owner) is System.Threading.Timer)
                            ((System.Threading.Timer)f.GetValue(owner)).Dispose();
            // The dialogs it showed are closed, not disposed: those answered go now, the others are finalized while
            // their owner is still there.
            foreach (Form dlg in Answered)
                dlg.Dispose();
            Answered.Clear();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            frm.Dispose();
        }

        /// <summary>The control in parent that is bound to the dictionary entry cntName.</summary>
        internal static Control Bound(Control parent, string cntName)
        {
            foreach (Control c in parent.Controls)
            {
                if (c.Tag is Hashtable && cntName.Equals(((Hashtable)c.Tag)[ECon.CntName]))
                    return c;
                Control found = Bound(c, cntName);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Runs the message loop until done holds, at most tenths of a second.</summary>
        internal static bool WaitFor(Func<bool> done, int tenths = 150)
        {
            for (int i = 0; i < tenths && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            return done();
        }

        /// <summary>Empties an environment that another test filled from its own objects.</summary>
        internal static void Forget(CWorkEnvironment env)
        {
            env.AppCfg = null;
            env.StrRes = null;
            env.UIMsgInPipe = null;
            env.LogWraper = null;
            env.GeneralRefCon = null;
            env.UIControllerBinder = null;
            env.MFrm = null;
            env.UIValidateMan = null;
            env.Vars = null;
        }

        [Fact]
        public void TheReportedModelLoadsItsModuleFolder()
        {
            // Main's start without the link; then the controller's "Module Version" (UIRef/Main.uiref) reads 7220.
            using (Program p = new Program(null))
            {
                OpenFileCon con = (OpenFileCon)SpringIoc.Cxt["OpenFileCon"];
                MemAddress ver = con.GetAddrFrmUIRef("Module Version");
                con.Mems.SetAlignmentOrBitLenValue(ver, 7220);
                con.MsgHandlerBody(new CMsg { MsgType = EMsgType.MemChanged, MsgContent = con.UIElePsr.ConsMmRangeFromMemAddr(new List<MemAddress> { ver }) });

                // 7xxx/7220: its objects (the model's navigation tree) and its dictionaries over CommManager's.
                Assert.Equal(7220, con.CurModuleVer);
                Assert.Equal("LXC7220", ((TreeView)SpringIoc.Cxt["naviTree"]).Nodes[0].Text);
                Assert.Equal("传感器3 (LXC7220)", ((Hashtable)UICntDicRef.Dic["传感器3页面"])["FormText"]);
            }
        }
    }
}
