using System;
using System.Drawing;
using System.Windows.Forms;
using EvraVik.UCs;
using EvraVik.UCs.继电器输出;
using LControllerCommonCls.UCs;

namespace LControllerExample
{
    /// <summary>
    /// One window: the four settings panels, each on its own page (not bound to memory, which
    /// needs a module's UI dictionaries), and a page with the L-controller controls: two lights,
    /// a switch symbol that the button opens and closes, a whole-number box and a combo box.
    /// "LControllerExample.exe shot.png" saves the window to shot.png and exits.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form form = new Form { Text = "LControllerCommonCls / EvraVikUCs", ClientSize = new Size(1000, 760), StartPosition = FormStartPosition.Manual, Location = Point.Empty };
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            form.Controls.Add(tabs);

            FlowLayoutPanel controls = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(20) };
            UCLight lightRun = new UCLight { ClrInnerRing = Color.LimeGreen, Size = new Size(40, 40) };
            UCLight lightAlarm = new UCLight { ClrInnerRing = Color.Red, Size = new Size(40, 40) };
            UCSwitcher switcher = new UCSwitcher { Size = new Size(80, 50) };
            Button toggle = new Button { Text = "合闸/分闸", AutoSize = true };
            toggle.Click += delegate { switcher.BSwitchOn = !switcher.BSwitchOn; };
            CusTextBoxInt number = new CusTextBoxInt { Min = 0, Max = 100, Width = 60 };
            CusComboBox combo = new CusComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            combo.Items.AddRange(new object[] { "不使用", "常开输出", "常闭输出" });
            combo.SelectedIndex = 1;
            controls.Controls.AddRange(new Control[] { lightRun, lightAlarm, switcher, toggle, number, combo });

            AddPage(tabs, "传感器3", new UCAnalog3());
            AddPage(tabs, "校准", new UCAnalogCalib());
            AddPage(tabs, "自定义时间段输出3", new 自定义时间段输出3());
            AddPage(tabs, "自定义组合输出", new 自定义组合输出());
            AddPage(tabs, "指示与输入", controls);
            tabs.SelectedIndex = 2;

            form.Shown += delegate
            {
                if (args.Length > 0)
                {
                    Timer timer = new Timer { Interval = 2000 };
                    timer.Tick += delegate
                    {
                        timer.Stop();
                        Bitmap bmp = new Bitmap(form.ClientSize.Width, form.ClientSize.Height);
                        Graphics.FromImage(bmp).CopyFromScreen(form.PointToScreen(Point.Empty), Point.Empty, form.ClientSize);
                        bmp.Save(args[0], System.Drawing.Imaging.ImageFormat.Png);
                        form.Close();
                    };
                    timer.Start();
                }
            };
            Application.Run(form);
        }

        static void AddPage(TabControl tabs, string title, Control content)
        {
            TabPage page = new TabPage(title) { AutoScroll = true };
            page.Controls.Add(content);
            tabs.TabPages.Add(page);
        }
    }
}
