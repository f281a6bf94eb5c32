using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommManager.CusCls.General;
using CommManager.CusCls.Inteface;
using CommManager.Frms;
using CommManager.Frms.LXC7xxx;
using pictureView.Pic2D;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using Xunit;

namespace Tests.CommManager
{
    // The sensor curve editor and the calibration, from the shipped configuration, against the controller
    // stand-in on a socat pty pair; what reaches the controller is read from the frames the stand-in prints.
    public class CurveCalibTests
    {
        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>Main's start, the link on a pty pair to the stand-in seeded with seed, the link-state tracer working.</summary>
        static StartTests.Program Start(string seed)
        {
            StartTests.Program p = new StartTests.Program(seed);
            p.Frm.CommStateTracer.Work();
            return p;
        }

        /// <summary>Whether the stand-in printed a frame that starts so.</summary>
        static bool Sent(StartTests.Program p, string frameStart)
        {
            return p.Prints(l => l.StartsWith(frameStart));
        }

        /// <summary>A 0x38 write frame's start as the stand-in prints it: length, address, word count, words.</summary>
        static string WriteFrame(int addr, params ushort[] words)
        {
            List<byte> b = new List<byte> { 1, 0x38, 0, (byte)(3 + words.Length * 2), (byte)(addr >> 8), (byte)addr, (byte)words.Length };
            foreach (ushort w in words)
                b.AddRange(BitConverter.GetBytes(w));
            return BitConverter.ToString(b.ToArray());
        }

        /// <summary>
        /// Clicks the button and, once its curve editor shows, hands the editor to act; returns the curve the editor
        /// opened on (Y values, then X values).
        /// </summary>
        static ushort[] Edit(Button btn, Action<FrmGeneralSensorCurve> act)
        {
            ushort[] opened = null;
            FrmGeneralSensorCurve shown = null;
            int ticks = 0;
            // It keeps ticking after the edit: Mono's modal loop sees the dialog result at the next message. An editor
            // that does not close is closed after 10 s, failing the test.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                FrmGeneralSensorCurve frm = Application.OpenForms.OfType<FrmGeneralSensorCurve>().FirstOrDefault(f => f.Visible);
                if (frm != null && opened != null && ++ticks > 50)
                {
                    opened = new ushort[0];
                    frm.Close();
                }
                if (frm == null || opened != null)
                    return;
                shown = frm;
                opened = frm.YArr.Concat(frm.XArr).ToArray();
                act(frm);
            };
            t.Start();
            btn.PerformClick();
            t.Dispose();
            // The program leaves the closed editor to the finalizer, which under Mono fails at unload on a form that
            // had an owner.
            if (shown != null)
                shown.Dispose();
            return opened;
        }

        [Fact]
        public void AnEditedCurveReachesTheControllerOnOkAndNotOnCancel()
        {
            ushort[] curve = { 150, 125, 100, 80, 60, 40, 20, 0, 22, 40, 62, 105, 185, 340, 700, 1450 };
            // A temperature sensor (2) and its first custom curve, read into the configuration when the link comes up.
            string seed = "259=2\n" + string.Join("\n", curve.Select((v, i) => (1281 + i) + "=" + v)) + "\n";
            using (StartTests.Program p = Start(seed))
            {
                Form page = p.Page("传感器3节点", "传感器3页面");
                MemsManager mems = (MemsManager)SpringIoc.Cxt["MemMan"];
                Assert.True(StartTests.WaitFor(() => mems.GetAlignmentValues("MemFlash", 1281, 16).SequenceEqual(curve.Select(v => (ulong)v))));

                // The temperature curve's combo box and button show; choosing the first custom curve writes its number.
                ComboBox curveType = Find<ComboBox>(page, "cusComboBox8");
                Button edit = Find<Button>(page, "cusButton5");
                Assert.True(StartTests.WaitFor(() => curveType.Visible && edit.Visible && !Find<Button>(page, "cusButton6").Visible));
                CCommon.SelectDDLWithValueForObjKeyValuePair(curveType, 9);
                Assert.True(StartTests.WaitFor(() => Sent(p, WriteFrame(1280, 9))));

                // Point 0 moved (Y 111, X 30), then Cancel: nothing is written, the next editor opens on the old curve.
                Action<FrmGeneralSensorCurve, ushort, ushort, string> move = (frm, y, x, button) =>
                {
                    Find<C2DPicSingleTargetPt>(frm, "ucxIntervalEqualPic1").selectedPointIdx = 0;
                    Find<NumericUpDown>(frm, "numericUpDown1").Value = y;
                    Find<NumericUpDown>(frm, "updownResis").Value = x;
                    // As a mouse click does: Mono's PerformClick does nothing in a modal form.
                    typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(Find<Button>(frm, button), new object[] { EventArgs.Empty });
                };
                Assert.Equal(curve, Edit(edit, frm => move(frm, 111, 30, "btnCancel")));
                Assert.Equal(curve, Edit(edit, frm => move(frm, 140, 30, "btnOK")));

                ushort[] edited = (ushort[])curve.Clone();
                edited[0] = 140;
                edited[8] = 30;
                Assert.True(StartTests.WaitFor(() => Sent(p, WriteFrame(1281, edited))));
                lock (p.Printed)
                    Assert.Single(p.Printed, f => f.StartsWith(WriteFrame(1281, edited).Substring(0, 20)));
            }
        }

        [Fact]
        public void ACalibrationWritesTheCoefficientTheCurveGives()
        {
            // Sensor 1: temperature (2), the preset curve, coefficient 10000, current value 80 ℃.
            using (StartTests.Program p = Start("1344=2\n1345=1\n1378=10000\n1379=80\n"))
            {
                Form page = p.Page("传感器校准节点", "传感器校准页面");
                Label current = Find<Label>(page, "label3");
                StartTests.WaitFor(() => current.Text == "80");
                Assert.Equal("80", current.Text);

                Find<TextBox>(page, "cusTextBoxInt2").Text = "84";
                Find<Button>(page, "button1").PerformClick();

                // 80 ℃ and 84 ℃ lie at 100 Ω and 92 Ω on the preset curve: 10000 x 92 / 100.
                Label result = Find<Label>(page, "label11");
                Assert.True(StartTests.WaitFor(() => result.Text.Contains("校准成功")));
                Assert.Equal("10000", Find<Label>(page, "label1").Text);
                Assert.Equal("9200", Find<Label>(page, "label2").Text);
                Assert.True(StartTests.WaitFor(() => Sent(p, WriteFrame(1378, 9200))));
            }
        }
    }
}
