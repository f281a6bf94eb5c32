using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.CusCls.General;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.MemBaseEx.Print;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.UCs;
using VelriFen.WorkFlow;
using Xunit;

namespace Tests.CommManager
{
    // The language switch, the print of the configuration, the window tools and the communication-error
    // state of the status bar, through the program's start from the configuration it ships.
    public class LanguagePrintToolsTests
    {
        static ToolStripMenuItem MenuItem(string cntName)
        {
            foreach (ToolStripMenuItem top in ((MenuStrip)SpringIoc.Cxt["MainMenu"]).Items)
                foreach (ToolStripItem item in top.DropDownItems)
                    if (item.Tag is Hashtable && cntName.Equals(((Hashtable)item.Tag)[ECon.CntName]))
                        return (ToolStripMenuItem)item;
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

        [Fact]
        public void EnglishRetextsTheMenusTreeAndPageAndIsKeptForTheNextStart()
        {
            string userDat = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "user.dat");
            string userDatBefore = File.Exists(userDat) ? File.ReadAllText(userDat) : "";
            StartTests.Program p = new StartTests.Program(null);
            try
            {
                Form page = p.Page("传感器3节点", "传感器3页面");
                ToolStripMenuItem file = (ToolStripMenuItem)((MenuStrip)SpringIoc.Cxt["MainMenu"]).Items[0];
                TreeNode link = Tree(p.Page("导航菜单项", "导航窗口")).Nodes.Find("连接设置", true)[0];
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
                CxtEnv.SaveExchangeAppCfg(p.OldAppCfg);
                p.Dispose();
                p = new StartTests.Program(null);
                file = (ToolStripMenuItem)((MenuStrip)SpringIoc.Cxt["MainMenu"]).Items[0];
                Assert.True(StartTests.WaitFor(() => file.Text == "File"), file.Text);
                Assert.Equal("Threshold", ((Label)p.Page("传感器3节点", "传感器3页面").Controls.Find("label3", true)[0]).Text);
                // A page whose title has an English text opens in English too.
                Assert.Equal("Link settings", p.Page("连接设置节点", "连接设置页面").Text);

                // Back to Chinese: the tree too, though its nodes were English from the start.
                link = Tree(p.Page("导航菜单项", "导航窗口")).Nodes.Find("连接设置", true)[0];
                Assert.Equal("Link settings", link.Text);
                MenuItem("中文菜单项").PerformClick();
                Assert.True(StartTests.WaitFor(() => file.Text == "文件"), file.Text);
                Assert.Equal("连接设置", link.Text);
            }
            finally
            {
                p.Dispose();
                File.WriteAllText(userDat, userDatBefore);
            }
        }

        [Fact]
        public void ThePrintHoldsTheConfigurationsItemsAndValues()
        {
            using (StartTests.Program p = new StartTests.Program(null))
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
        }

        [Fact]
        public void WindowToolsToggleHideClearAndTip()
        {
            using (StartTests.Program p = new StartTests.Program(null))
            {
                // 窗口 → 数据查看 shows the data viewer and hides it again.
                Form viewer = (Form)SpringIoc.Cxt["数据查看窗口"];
                MenuItem("数据查看菜单项").PerformClick();
                Assert.True(StartTests.WaitFor(() => viewer.Visible));
                MenuItem("数据查看菜单项").PerformClick();
                Assert.True(StartTests.WaitFor(() => !viewer.Visible));

                // The serial fields show while the link is the serial port (Vi over DataChIndexRef), with their tips.
                Form page = p.Page("连接设置节点", "连接设置页面");
                Control baud = StartTests.Bound(page, "波特率");
                Assert.True(StartTests.WaitFor(() => baud.Visible));
                ToolTip tip = (ToolTip)typeof(ToolTipCon).GetField("t", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SpringIoc.Cxt["ToolTipCon"]);
                Assert.Equal("串口的波特率，与控制器的一致", tip.GetToolTip(baud));
                p.Frm.LinkModel.DataChIndex = 2;
                Assert.True(StartTests.WaitFor(() => !baud.Visible));
                Assert.False(StartTests.Bound(page, "串口设置标签").Visible);

                // The factory page's button clears the serial number to write.
                Form factory = p.Page("厂家设置节点", "厂家设置页面");
                MemAddress serial = ((OpenFileCon)SpringIoc.Cxt["OpenFileCon"]).GetAddrFrmUIRef("Serial number Flash");
                MemsManager mems = (MemsManager)SpringIoc.Cxt["MemMan"];
                mems.SetAlignmentOrBitLenValue(serial, 722000001);
                ((Button)factory.Controls.Find("btnClearSerialNo", true)[0]).PerformClick();
                Assert.True(mems.GetAlignmentOrBitLenValue(serial));
                Assert.Equal(0UL, serial.addrValue.u64);
            }
        }

        [Fact]
        public void RepliesThatComeBackWrongShowTheCommunicationError()
        {
            using (StartTests.Program p = new StartTests.Program(""))
            {
                p.Page("传感器3节点", "传感器3页面");
                p.Frm.CommStateTracer.Work();
                Control live = (Control)SpringIoc.Cxt["ImgAni"];
                Control error = (Control)SpringIoc.Cxt["lblComError"];
                Control silent = (Control)SpringIoc.Cxt["lblNoComunication"];
                Assert.True(StartTests.WaitFor(() => live.Visible));

                // The stand-in garbles its replies (SIGUSR1): the error box, not the silent link's.
                Process.Start("kill", "-USR1 " + p.Controller.Id).WaitForExit();
                Assert.True(StartTests.WaitFor(() => error.Visible && !live.Visible));
                Assert.False(silent.Visible);

                // No reply at all is no communication.
                p.Controller.Kill();
                Assert.True(StartTests.WaitFor(() => silent.Visible && !error.Visible));
            }
        }
    }
}
