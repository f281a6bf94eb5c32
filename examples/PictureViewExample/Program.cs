using System;
using System.Drawing;
using System.Windows.Forms;
using pictureView;

namespace PictureViewExample
{
    /// <summary>
    /// One window with each chart that no part calls, a few points each.
    /// "PictureViewExample.exe shot.png" saves the window to shot.png and exits.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form form = new Form { Text = "pictureView", ClientSize = new Size(1200, 860), StartPosition = FormStartPosition.Manual, Location = Point.Empty };
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4 };
            for (int i = 0; i < 2; i++) table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            foreach (float percent in new float[] { 22, 22, 36, 20 }) table.RowStyles.Add(new RowStyle(SizeType.Percent, percent));
            form.Controls.Add(table);
            DateTime now = DateTime.Now;
            double[] hz = { 50, 150, 250, 350, 450, 550, 650, 750, 850, 950 };

            // Trend charts: one value an hour over the last day (their default X range).
            DateTime[] t = new DateTime[24];
            double[] v = new double[24];
            for (int i = 0; i < 24; i++) { t[i] = now.AddHours(i - 23.5); v[i] = 5 + 3 * Math.Sin(i / 3.0); }
            CQuShiTu quShiTu = new CQuShiTu { YCoordinateName = "温度", YCoordinateUnitName = "℃" };
            quShiTu.AddPoints(24, t, v);
            C2DPicViewerXTime xTime = new C2DPicViewerXTime { XCoordinateName = "时间", XCoordinateUnitName = "", YCoordinateName = "压力", YCoordinateUnitName = "bar" };
            xTime.AddPoints(24, (DateTime[])t.Clone(), v);

            // Bode and polar charts: phase and amplitude against speed.
            CBoTeTu boTeTu = new CBoTeTu();
            CJiZuoBiaoTu jiZuoBiaoTu = new CJiZuoBiaoTu();
            for (int x = 500; x <= 5500; x += 500)
            {
                boTeTu.AddPoint(x, x * 0.06, 2 + Math.Sin(x / 900.0));
                jiZuoBiaoTu.AddPoint(x, x * 0.06, 2 + Math.Sin(x / 900.0));
            }
            boTeTu.AutomateScaleXY();
            jiZuoBiaoTu.AutomateScaleXY();

            // Waterfalls: one spectrum per speed, and one per hour.
            CTure3DPicViewer waterfall = new CTure3DPicViewer();
            CTure3DPicViewer2 waterfall2 = new CTure3DPicViewer2();
            for (int k = 1; k <= 5; k++)
            {
                double[] amp = new double[hz.Length];
                for (int i = 0; i < hz.Length; i++) amp[i] = k * Math.Abs(Math.Sin(i + k));
                waterfall.AddPoints(hz.Length, k * 1000, hz, amp);
                waterfall2.AddPoints(hz.Length, now.AddHours(-4 * k), hz, amp);
            }
            waterfall.AutomateScaleXY();
            waterfall2.AutomateScaleXY();

            // Digits "3.14" and two channel selectors.
            FlowLayoutPanel digits = new FlowLayoutPanel { Dock = DockStyle.Fill };
            UCDigitalViewer[] digitViewers = new UCDigitalViewer[3];
            for (int i = 0; i < 3; i++) { digitViewers[i] = new UCDigitalViewer(); digits.Controls.Add(digitViewers[i]); }
            FlowLayoutPanel channels = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            CCheckPointSelect channel1 = new CCheckPointSelect { CIDMsg = "通道1", ViewColor = Color.Red, Checked = true };
            CCheckPointSelect channel2 = new CCheckPointSelect { CIDMsg = "通道2", ViewColor = Color.Blue };
            channels.Controls.Add(channel1);
            channels.Controls.Add(channel2);

            foreach (Control c in new Control[] { quShiTu, xTime, boTeTu, jiZuoBiaoTu, waterfall, waterfall2, digits, channels })
            {
                c.Dock = DockStyle.Fill;
                table.Controls.Add(c);
            }

            form.Shown += delegate
            {
                int[] number = { 3, 1, 4 };
                for (int i = 0; i < 3; i++)
                {
                    digitViewers[i].DrawDigitInitialize();
                    digitViewers[i].DrawDigit(number[i], i == 0);
                    digitViewers[i].RefreshDigit();
                }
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
    }
}
