using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.Frms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.UCs;
using Xunit;

namespace Tests.CommManager
{
    // The alarms as the program joins them (its shipped objects and dictionaries), against the controller
    // stand-in on a socat pty pair: the indication, the system-control keys, the alarm history and its grid tools.
    public class AlarmTests : IDisposable
    {
        readonly List<string> files = new List<string>();
        StartTests.Program p;
        /// <summary>What the save and open dialogs are answered with, in turn.</summary>
        readonly Queue<string> dialogAnswers = new Queue<string>();
        readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 200 };

        /// <summary>The stand-in seeded with the image lines, and Main's start with the link on this test's pty.</summary>
        void StartWith(string seed)
        {
            p = new StartTests.Program(seed);
            // Message boxes are closed; a save or open dialog gets the next answer typed in.
            answerer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        StartTests.Answered.Add(f);
                        f.Close();
                    }
                    List<Control> all = Descendants(f).ToList();
                    ComboBox name = all.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    Button ok = all.OfType<Button>().FirstOrDefault(b => b.Text.Contains("Save") || b.Text.Contains("Open"));
                    if (name != null && ok != null && dialogAnswers.Count > 0)
                    {
                        StartTests.Answered.Add(f);
                        name.Text = dialogAnswers.Dequeue();
                        ok.PerformClick();
                    }
                }
            };
            answerer.Start();
        }

        static IEnumerable<Control> Descendants(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in Descendants(child))
                    yield return d;
            }
        }

        static bool WaitFor(Func<bool> cond, int ms = 10000)
        {
            for (int i = 0; i < ms / 50 && !cond(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return cond();
        }

        /// <summary>A page as its tree node docks it.</summary>
        Form Page(string node, string name)
        {
            Form page = p.Page(node, name);
            WaitFor(() => false, 500);
            return page;
        }

        string TempFile(string ext)
        {
            string f = Path.Combine(Path.GetTempPath(), "alarms" + Process.GetCurrentProcess().Id + "-" + files.Count + ext);
            files.Add(f);
            return f;
        }

        public void Dispose()
        {
            answerer.Stop();
            if (p != null)
                p.Dispose();
            foreach (string f in files)
                File.Delete(f);
        }

        [Fact]
        public void AnAlarmShowsInItsLabelAndGoesWithTheResetKey()
        {
            // Alarm 0 (急停) is a shutdown (code 3) of 16 named alarms; no warning (code 2).
            StartWith("512=16\n513=0x3000\n");
            Form keys = Page("远程控制节点", "远程控制页面");
            Label shutdown = (Label)SpringIoc.Cxt["停机指示标签"], warning = (Label)SpringIoc.Cxt["警告指示标签"];
            Assert.True(WaitFor(() => shutdown.BackColor == Color.Red || shutdown.ForeColor == Color.Red));
            Assert.Equal(Color.Silver, warning.BackColor);

            // The reset key writes its code (5) to the key register; the controller resets its alarms.
            ((Button)keys.Controls.Find("复位", true)[0]).PerformClick();
            Assert.True(WaitFor(() => shutdown.BackColor == Color.Silver));
            Assert.Equal(Color.Black, shutdown.ForeColor);
        }

        [Fact]
        public void TheAlarmHistoryIsReadCancelledExportedClearedAndImported()
        {
            // Six records, the newest numbered 5; each record's first words: line voltages and phase currents.
            string seed = "0x6000=6\n0x6001=5\n";
            for (int k = 0; k < 6; k++)
                seed += string.Join("\n", Enumerable.Range(0, 6).Select(j => (0x6002 + k * 92 + j) + "=" + (j < 3 ? 380 + k + j : 10 + k + j - 3))) + "\n";
            StartWith(seed);
            Form page = Page("报警记录节点", "报警记录页面");
            UCDGVPagableList list = Descendants(page).OfType<UCDGVPagableList>().Single();
            DataGridView grid = list.dataGridView1;
            Func<string, Button> button = name => (Button)page.Controls.Find(name, true)[0];
            ((ReadLooperBase)SpringIoc.Cxt["ReadLooper"]).tRemoteMonitor.Enabled = false;

            // A read cancelled while its second block is on the way keeps the first block (4 records a read).
            button("读取报警").PerformClick();
            Assert.True(WaitFor(() => grid.Rows.Count == 4));
            for (int i = 0; i < 2000 && !p.Frm.LinkModel.DataChannel.bIsBusy; i++)
                Thread.Sleep(1);
            button("取消读取报警").PerformClick();
            WaitFor(() => false, 2000);
            Assert.Equal(4, grid.Rows.Count);

            // The whole history, newest first, over two blocks; the columns come from each record's words.
            button("读取报警").PerformClick();
            Assert.True(WaitFor(() => grid.Rows.Count == 6));
            Assert.Equal(new[] { "1", "385V", "386V", "387V", "15A", "16A", "17A" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue.ToString()));

            // CSV of the grid and of one row, from the grid's context menu on the second row.
            typeof(DataGridView).GetMethod("OnCellMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid,
                new object[] { new DataGridViewCellMouseEventArgs(0, 1, 5, 5, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0)) });
            ContextMenuStrip menu = list.ContextMenuStrip;
            Assert.True(menu.Visible);
            string all = TempFile(".csv"), row = TempFile(".csv");
            dialogAnswers.Enqueue(all);
            menu.Items[0].PerformClick();
            dialogAnswers.Enqueue(row);
            menu.Items[1].PerformClick();
            Assert.Equal(7, File.ReadAllLines(all).Length);
            Assert.Contains("384V", File.ReadAllText(all));
            Assert.Contains("14A", File.ReadAllText(row));
            Assert.DoesNotContain("17A", File.ReadAllText(row));

            // Export, clear (in the controller and the grid: a new read finds none), import.
            string alr = TempFile(".alr");
            dialogAnswers.Enqueue(alr);
            button("导出报警").PerformClick();
            Assert.Equal(6, File.ReadAllText(alr).Split(';').Length);
            button("清除报警").PerformClick();
            Assert.True(WaitFor(() => grid.Rows.Count == 0));
            button("读取报警").PerformClick();
            WaitFor(() => false, 2000);
            Assert.Equal(0, grid.Rows.Count);
            dialogAnswers.Enqueue(alr);
            button("导入报警").PerformClick();
            Assert.Equal(6, grid.Rows.Count);
            Assert.Equal("385V", grid.Rows[0].Cells[1].FormattedValue);
        }

        [Fact]
        public void TheAlarmGridKeepsItsColumnsAndSelectionAndSearches()
        {
            // An exported history imported, with three of its columns listed in AppCfg 报警记录显示列 before the page shows.
            StartWith("");
            ((SimpleCfgFile)SpringIoc.Cxt["AppCfg"])["报警记录显示列"] = "序号,发电机L1-L2,发电机电流L1";
            string alr = TempFile(".alr");
            File.WriteAllText(alr, string.Join(";", Enumerable.Range(1, 3).Select(n => n + "=" + (380 + n) + ",0,0," + (10 + n))));
            Form page = Page("报警记录节点", "报警记录页面");
            DataGridView grid = Descendants(page).OfType<UCDGVPagableList>().Single().dataGridView1;
            dialogAnswers.Enqueue(alr);
            ((Button)page.Controls.Find("导入报警", true)[0]).PerformClick();
            Assert.Equal(3, grid.Rows.Count);
            Assert.Equal(new[] { "序号", "发电机L1-L2", "发电机电流L1" }, grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name));

            // A column's new width and the clicked row's number are kept in AppCfg; the search lists the row numbered 2.
            SimpleCfgFile appCfg = (SimpleCfgFile)SpringIoc.Cxt["AppCfg"];
            grid.Columns["序号"].Width = 77;
            Assert.Contains("序号=77", appCfg["报警记录列宽"]);
            typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid,
                new object[] { new DataGridViewCellMouseEventArgs(0, 2, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
            Assert.Equal("3", appCfg["报警记录选中"]);
            ((TextBox)page.Controls.Find("搜索报警文本", true)[0]).Text = "2";
            ((Button)page.Controls.Find("搜索报警", true)[0]).PerformClick();
            Assert.Equal("382V", grid.Rows.Cast<DataGridViewRow>().Single().Cells["发电机L1-L2"].FormattedValue);
            Assert.Equal("2", appCfg["报警记录搜索"]);
        }
    }
}
