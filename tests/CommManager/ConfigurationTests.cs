using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.Frms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Frms;
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using Xunit;

namespace Tests.CommManager
{
    // Read and Write configuration (the tool strip CfgStrip) and the configuration files (the menu 文件), as
    // the program starts them, against the controller stand-in on a socat pty pair or with no controller at all.
    public class ConfigurationTests
    {
        /// <summary>A message box's OK or No, clicked while the program waits in it; the captions of the boxes answered.</summary>
        static System.Windows.Forms.Timer AnswerDialogs(List<string> answered)
        {
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 };
            t.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    foreach (Button b in f.Controls.OfType<Button>())
                        if (f.GetType().Name == "MessageBoxForm" && (b.Text == "OK" || b.Text == "No"))
                        {
                            answered.Add(f.Text);
                            StartTests.Answered.Add(f);
                            b.PerformClick();
                            return;
                        }
            };
            t.Start();
            return t;
        }

        static OpenFileCon FileCon { get { return (OpenFileCon)SpringIoc.Cxt["OpenFileCon"]; } }
        static MemsManager Mems { get { return (MemsManager)SpringIoc.Cxt["MemMan"]; } }

        static ToolStripItem Tool(int i)
        {
            return ((ToolStrip)SpringIoc.Cxt["CfgStrip"]).Items[i];
        }

        static ToolStripMenuItem FileMenu(string text)
        {
            ToolStripMenuItem file = (ToolStripMenuItem)((MenuStrip)SpringIoc.Cxt["MainMenu"]).Items[0];
            return file.DropDownItems.OfType<ToolStripMenuItem>().First(m => m.Text == text);
        }

        /// <summary>Sensor 3's page as its tree node docks it, and its low shutdown threshold's label.</summary>
        static Label Threshold(StartTests.Program p)
        {
            return (Label)p.Page("传感器3节点", "传感器3页面").Controls.Find("label7", true)[0];
        }

        static ulong Flash(int addr)
        {
            ulong v = 0;
            Mems.GetAlignmentValue("MemFlash", addr, ref v);
            return v;
        }

        static bool Reading()
        {
            return Application.OpenForms.OfType<FrmProgress>().Any();
        }

        [Fact]
        public void ReadConfigurationFillsThePagesAndCancelStopsIt()
        {
            using (StartTests.Program p = new StartTests.Program("0=7220\n257=85\n259=2\n300=3\n345=2\n", "单此读地址长度=4"))
            {
                // With a page shown the controller's model is polled and loads its configuration file (the defaults:
                // 0, a pressure sensor).
                Label threshold = Threshold(p);
                Assert.True(StartTests.WaitFor(() => FileCon.CurModuleVer == 7220));
                Assert.True(StartTests.WaitFor(() => threshold.Text == "0kPa"), threshold.Text);

                // Cancelled after the first of its blocks of 4 registers: the last block (345) never comes.
                Tool(0).PerformClick();
                Assert.True(StartTests.WaitFor(() => Flash(257) == 85));
                Application.OpenForms.OfType<FrmProgress>().Single().btnCancel.PerformClick();
                StartTests.WaitFor(() => false, 20);
                Assert.False(Reading());
                Assert.Equal(0UL, Flash(345));
                Assert.Equal("0kPa", threshold.Text);

                // A whole read: every block, then the pages and the progress form closes.
                Tool(0).PerformClick();
                Assert.True(StartTests.WaitFor(() => Flash(345) == 2 && !Reading()));
                Assert.Equal(3UL, Flash(300));
                Assert.True(StartTests.WaitFor(() => threshold.Text == "85℃"), threshold.Text);
            }
        }

        [Fact]
        public void ReadConfigurationWithABlockLengthThatDoesNotParseReadsInBlocksOfTheDefault()
        {
            using (StartTests.Program p = new StartTests.Program("0=7220\n257=85\n300=3\n345=2\n", "单此读地址长度=x"))
            {
                Threshold(p);
                Assert.True(StartTests.WaitFor(() => FileCon.CurModuleVer == 7220));
                Tool(0).PerformClick();
                Assert.True(StartTests.WaitFor(() => Flash(345) == 2 && !Reading()));
                Assert.Equal(85UL, Flash(257));
                Assert.Equal(3UL, Flash(300));
            }
        }

        [Fact]
        public void WriteConfigurationSendsEveryItem()
        {
            using (StartTests.Program p = new StartTests.Program("0=7220\n257=85\n300=3\n"))
            {
                Threshold(p);
                Assert.True(StartTests.WaitFor(() => FileCon.CurModuleVer == 7220));
                // The configuration as the pages hold it: the defaults, and a threshold, a name and an output changed.
                Mems.SetAlignmentValue("MemFlash", 257, 66);
                Mems.SetAlignmentValues("MemFlash", 270, new ulong[] { 'A', 'B' }, 0, 2);
                Mems.SetAlignmentValue("MemFlash", 345, 1);

                List<string> answered = new List<string>();
                System.Windows.Forms.Timer answer = AnswerDialogs(answered);
                Tool(1).PerformClick();
                Assert.True(StartTests.WaitFor(() => answered.Count > 0 && !Reading(), 300));
                answer.Stop();

                // Every register of every item, with the value the configuration holds (the stand-in's 3 at 300
                // gives way to the default 0).
                Dictionary<int, int> image = new Dictionary<int, int>();
                lock (p.Printed)
                    foreach (string line in p.Printed.Where(l => l.StartsWith("01-06-")))
                    {
                        byte[] q = line.Split(' ')[0].Split('-').Select(h => Convert.ToByte(h, 16)).ToArray();
                        image[q[2] << 8 | q[3]] = q[4] << 8 | q[5];
                    }
                int regs = 0;
                foreach (MemUnit unit in (ConfigFileManager.Current as ConfigFile).MemUnits.Values)
                {
                    MemAddress ma = unit.ToMemAddr();
                    for (int r = ma.Addr; r < ma.Addr + ma.Len; r++, regs++)
                        Assert.Equal((int)Flash(r), image[r]);
                }
                Assert.Equal(74, regs);
                Assert.Equal(66, image[257]);
                Assert.Equal('B', image[271]);
                Assert.Equal(0, image[300]);
                Assert.Equal(1, image[345]);
                // One closing command (an empty 0x38), after the last register.
                lock (p.Printed)
                {
                    List<string> writes = p.Printed.Where(l => l.StartsWith("01-06-") || l.StartsWith("01-38-")).ToList();
                    Assert.Single(writes, l => l.StartsWith("01-38-"));
                    Assert.StartsWith("01-38-", writes.Last());
                }
            }
        }

        [Fact]
        public void ASavedConfigurationOpensAgainWithNoController()
        {
            string file = Path.GetTempFileName();
            try
            {
                using (StartTests.Program p = new StartTests.Program(null))
                {
                    // The last model's configuration (DefaultLXCVer) is there with no controller; the page shows it.
                    Label threshold = Threshold(p);
                    Assert.True(StartTests.WaitFor(() => threshold.Text == "0kPa"), threshold.Text);
                    Mems.SetAlignmentValue("MemFlash", 257, 85);
                    Mems.SetAlignmentValue("MemFlash", 259, 2);

                    FileCon.CfgFilePath = file;
                    FileMenu("保存").PerformClick();
                    Assert.Contains("传感器3过低停机阀值#MemUnit#1#3#MemFlash#1#1#0#1##0#65535#0#1#85", File.ReadAllText(file));

                    // New: the module's defaults, with no question (the configuration was saved).
                    List<string> answered = new List<string>();
                    System.Windows.Forms.Timer answer = AnswerDialogs(answered);
                    FileMenu("新建 LXC7220").PerformClick();
                    Assert.True(StartTests.WaitFor(() => threshold.Text == "0kPa"), threshold.Text);
                    Assert.Equal("", FileCon.CfgFilePath);

                    // Opened again from the recent files: the saved values.
                    ((SimpleCfgFile)SpringIoc.Cxt["AppCfg"])["RecentOpenFiles"] = file;
                    ToolStripMenuItem recent = FileMenu("最近打开");
                    typeof(ToolStripItem).GetMethod("OnMouseHover", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(recent, new object[] { EventArgs.Empty });
                    recent.DropDownItems[0].PerformClick();
                    Assert.True(StartTests.WaitFor(() => threshold.Text == "85℃"), threshold.Text);
                    Assert.Equal(file, FileCon.CfgFilePath);
                    Assert.Empty(answered);

                    // A live value changed (not in the configuration): New asks nothing; the configuration changed:
                    // New asks whether to save it (answered No).
                    Mems.SetAlignmentValue("MemRemote", 512, 16);
                    FileMenu("新建 LXC7220").PerformClick();
                    Mems.SetAlignmentValue("MemFlash", 257, 86);
                    FileMenu("新建 LXC7220").PerformClick();
                    Assert.True(StartTests.WaitFor(() => answered.Count > 0));
                    answer.Stop();
                    Assert.Equal(new[] { "保存修改" }, answered);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
