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
using CommManager.CusCls.CommState;
using CommManager.CusCls.General;
using CommManager.Frms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.MemBaseEx.Print;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.UCs;
using VelriFen.WorkFlow;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // Issue 21: the language switch, the print of the configuration, the window tools and the communication-error
    // state of the status bar, through the program's start from the configuration it ships.
    public class LanguagePrintToolsTests
    {
        /// <summary>Main's start without the link (the serial port is this test's, which nothing serves).</summary>
        static FrmMdiMainBase Start(ref SimpleCfgFile oldAppCfg, string port = "/tmp/ttynone")
        {
            StartTests.Forget(CWorkEnvRef.env);
            StartTests.Forget(GeneralProcessFlowEnv.env);
            CxtEnv.InitialCxtEnv(ref oldAppCfg);
            ((SimpleCfgFile)SpringIoc.Cxt["AppCfg"])["COMPara"] = port + ",9600,8,1,0";
            global::CommManager.Program.LoadUIDics();
            FrmMdiMainBase frm = (FrmMdiMainBase)SpringIoc.Cxt["applicationMForm"];
            CxtEnv.AddMenu2ToolStripContainer((ToolStripContainer)SpringIoc.Cxt["MainTSC"], "MainMenu");
            frm.Show();
            return frm;
        }

        static Form Dock(string node, string name)
        {
            ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic[node]);
            foreach (IDockContent cnt in ((DockPanel)SpringIoc.Cxt["MainDockPanel"]).Contents)
                if (((Form)cnt).Name == name)
                    return (Form)cnt;
            return null;
        }

        static ToolStripMenuItem MenuItem(string cntName)
        {
            foreach (ToolStripMenuItem top in ((MenuStrip)SpringIoc.Cxt["MainMenu"]).Items)
                foreach (ToolStripItem item in top.DropDownItems)
                    if (item.Tag is Hashtable && cntName.Equals(((Hashtable)item.Tag)[ECon.CntName]))
                        return (ToolStripMenuItem)item;
            return null;
        }

        static Control Bound(Control parent, string cntName)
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

        /// <summary>The navigation tree the window shows (the model's, once its module is loaded).</summary>
        static TreeView Tree(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                TreeView tv = c as TreeView ?? Tree(c);
                if (tv != null)
                    return tv;
            }
            return null;
        }

        static void Stop(FrmMdiMainBase frm)
        {
            StartTests.Stop(frm);
        }

        [Fact]
        public void EnglishRetextsTheMenusTreeAndPageAndIsKeptForTheNextStart()
        {
            string userDat = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "user.dat");
            string userDatBefore = File.Exists(userDat) ? File.ReadAllText(userDat) : "";
            SimpleCfgFile oldAppCfg = null;
            FrmMdiMainBase frm = Start(ref oldAppCfg);
            try
            {
                Form page = Dock("传感器3节点", "传感器3页面");
                ToolStripMenuItem file = (ToolStripMenuItem)((MenuStrip)SpringIoc.Cxt["MainMenu"]).Items[0];
                TreeNode link = Tree(Dock("导航菜单项", "导航窗口")).Nodes.Find("连接设置", true)[0];
                Label threshold = (Label)page.Controls.Find("label3", true)[0];
                Assert.Equal("文件", file.Text);
                Assert.True(MenuItem("中文菜单项").Checked);

                MenuItem("英文菜单项").PerformClick();
                Assert.True(StartTests.WaitFor(() => file.Text == "File"), file.Text);
                Assert.Equal("Link settings", link.Text);
                Assert.Equal("Threshold", threshold.Text);
                Assert.StartsWith("Sensor 3", page.Text);
                Assert.True(MenuItem("英文菜单项").Checked && !MenuItem("中文菜单项").Checked);

                // Kept in user.dat: the next start shows English from the first; a page docked then too.
                CxtEnv.SaveExchangeAppCfg(oldAppCfg);
                Stop(frm);
                frm = Start(ref oldAppCfg);
                file = (ToolStripMenuItem)((MenuStrip)SpringIoc.Cxt["MainMenu"]).Items[0];
                Assert.True(StartTests.WaitFor(() => file.Text == "File"), file.Text);
                Assert.Equal("Threshold", ((Label)Dock("传感器3节点", "传感器3页面").Controls.Find("label3", true)[0]).Text);

                MenuItem("中文菜单项").PerformClick();
                Assert.True(StartTests.WaitFor(() => file.Text == "文件"), file.Text);
            }
            finally
            {
                Stop(frm);
                File.WriteAllText(userDat, userDatBefore);
            }
        }

        [Fact]
        public void ThePrintHoldsTheConfigurationsItemsAndValues()
        {
            SimpleCfgFile oldAppCfg = null;
            FrmMdiMainBase frm = Start(ref oldAppCfg);
            try
            {
                // The model's configuration and its module folder (with its print folder), as the link would load it.
                OpenFileCon con = (OpenFileCon)SpringIoc.Cxt["OpenFileCon"];
                MemAddress ver = con.GetAddrFrmUIRef("Module Version");
                con.Mems.SetAlignmentOrBitLenValue(ver, 7220);
                con.MsgHandlerBody(new CMsg { MsgType = EMsgType.MemChanged, MsgContent = con.UIElePsr.ConsMmRangeFromMemAddr(new List<MemAddress> { ver }) });
                MemsManager mems = (MemsManager)SpringIoc.Cxt["MemMan"];
                mems.SetUshortValues("MemFlash", 256, 0, new ushort[] { 5, 85, 7, 2 }, 0, 4);
                mems.SetUshortValues("MemFlash", 268, 0, new ushort[] { 2, 0, 84, 51, 0 }, 0, 5);

                PrintCfg print = (PrintCfg)SpringIoc.Cxt["PrintCfg"];
                List<string> lines = print.GetPrintItemInfos(print.GetPrtDic(), "PrintInfos").Select(i => i.txt).ToList();
                Assert.Contains("传感器3名称=T3", lines);
                Assert.Contains("传感器选择=温度", lines);
                Assert.Contains("开路动作=停机", lines);
                Assert.Contains("过低停机=使能", lines);
                Assert.Contains("过低警告=不使能", lines);
                Assert.Contains("过低停机阈值=85", lines);
                Assert.Contains("过低停机延时(s)=7", lines);
            }
            finally
            {
                Stop(frm);
            }
        }

        [Fact]
        public void WindowToolsToggleHideClearAndTip()
        {
            SimpleCfgFile oldAppCfg = null;
            FrmMdiMainBase frm = Start(ref oldAppCfg);
            try
            {
                // 窗口 → 数据查看 shows the data viewer and hides it again.
                Form viewer = (Form)SpringIoc.Cxt["数据查看窗口"];
                MenuItem("数据查看菜单项").PerformClick();
                Assert.True(StartTests.WaitFor(() => viewer.Visible));
                MenuItem("数据查看菜单项").PerformClick();
                Assert.True(StartTests.WaitFor(() => !viewer.Visible));

                // The serial fields show while the link is the serial port (Vi over DataChIndexRef), with their tips.
                Form page = Dock("连接设置节点", "连接设置");
                Control baud = Bound(page, "波特率");
                Assert.True(StartTests.WaitFor(() => baud.Visible));
                ToolTip tip = (ToolTip)typeof(ToolTipCon).GetField("t", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SpringIoc.Cxt["ToolTipCon"]);
                Assert.Equal("串口的波特率，与控制器的一致", tip.GetToolTip(baud));
                frm.LinkModel.DataChIndex = 2;
                Assert.True(StartTests.WaitFor(() => !baud.Visible));
                Assert.False(Bound(page, "串口设置标签").Visible);

                // The factory page's button clears the serial number to write.
                Form factory = Dock("厂家设置节点", "厂家设置");
                MemAddress serial = ((OpenFileCon)SpringIoc.Cxt["OpenFileCon"]).GetAddrFrmUIRef("Serial number Flash");
                MemsManager mems = (MemsManager)SpringIoc.Cxt["MemMan"];
                mems.SetAlignmentOrBitLenValue(serial, 722000001);
                ((Button)factory.Controls.Find("btnClearSerialNo", true)[0]).PerformClick();
                Assert.True(mems.GetAlignmentOrBitLenValue(serial));
                Assert.Equal(0UL, serial.addrValue.u64);
            }
            finally
            {
                Stop(frm);
            }
        }

        [Fact]
        public void RepliesThatComeBackWrongShowTheCommunicationError()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string port = "/tmp/ttye" + Process.GetCurrentProcess().Id;
            Process socat = StartTests.Start("socat", "pty,raw,echo=0,link=" + port + "a pty,raw,echo=0,link=" + port + "b");
            Process controller = null;
            FrmMdiMainBase frm = null;
            try
            {
                for (int i = 0; i < 50 && !File.Exists(port + "b"); i++)
                    Thread.Sleep(100);
                controller = StartTests.Start("mono", Path.Combine(dir, "../../stubs/Controller/bin/Controller.exe") + " " + port + "b");
                SimpleCfgFile oldAppCfg = null;
                frm = Start(ref oldAppCfg, port + "a");
                Dock("传感器3节点", "传感器3页面");
                frm.CommStateTracer.Work();
                Control live = (Control)SpringIoc.Cxt["ImgAni"];
                Control error = (Control)SpringIoc.Cxt["lblComError"];
                Control silent = (Control)SpringIoc.Cxt["lblNoComunication"];
                Assert.True(StartTests.WaitFor(() => live.Visible));

                // The stand-in garbles its replies (SIGUSR1): the error box, not the silent link's.
                Process.Start("kill", "-USR1 " + controller.Id).WaitForExit();
                Assert.True(StartTests.WaitFor(() => error.Visible && !live.Visible));
                Assert.False(silent.Visible);

                // No reply at all is no communication.
                controller.Kill();
                controller = null;
                Assert.True(StartTests.WaitFor(() => silent.Visible && !error.Visible));
            }
            finally
            {
                if (frm != null)
                    Stop(frm);
                if (controller != null)
                    controller.Kill();
                socat.Kill();
                File.Delete(port + "a");
                File.Delete(port + "b");
            }
        }
    }
}
