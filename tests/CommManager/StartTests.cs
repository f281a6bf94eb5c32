using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
    // Issue 8: the program's start, from the configuration it ships (copied beside the test assembly), against the
    // controller stand-in on a socat pty pair.
    public class StartTests
    {
        /// <summary>The stand-in inherits LD_PRELOAD (the pty shim) from this process; its request log is not shown.</summary>
        internal static Process Start(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        /// <summary>The environments other tests may have filled from their own objects.</summary>
        /// <summary>
        /// The dialogs a test answered. Mono keeps a closed dialog's owner, and a dialog that it finalizes after the
        /// run (GDI+ shut down) fails the run as it leaves its owner: Stop disposes them.
        /// </summary>
        internal static readonly List<Form> Answered = new List<Form>();

        /// <summary>
        /// Ends a program that a test started: its link, then the window timers of its link-state tracer, its
        /// controllers and its logic, which would otherwise go on ticking into the tests that follow (under another
        /// objects context), its dialogs and its window.
        /// </summary>
        internal static void Stop(FrmMdiMainBase frm)
        {
            frm.LinkModel.Stop();
            List<object> owners = new List<object> { frm.CommStateTracer, SpringIoc.Cxt["LinkModelOftenLogic"] };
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
            // The dialogs it showed are closed, not disposed: those answered go now, the others are finalized while
            // their owner is still there.
            foreach (Form dlg in Answered)
                dlg.Dispose();
            Answered.Clear();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            frm.Dispose();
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
            Forget(CWorkEnvRef.env);
            Forget(GeneralProcessFlowEnv.env);
            SimpleCfgFile oldAppCfg = null;
            CxtEnv.InitialCxtEnv(ref oldAppCfg);
            global::CommManager.Program.LoadUIDics();
            FrmMdiMainBase frm = (FrmMdiMainBase)SpringIoc.Cxt["applicationMForm"];
            try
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
            finally
            {
                frm.Dispose();
            }
        }
    }
}
