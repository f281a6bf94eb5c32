using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.CusCls.General;
using CommManager.CusCls.Inteface;
using CommManager.Frms;
using CommManager.Frms.LXC7xxx;
using pictureView.Pic2D;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // Issue 16: the sensor curve editor and the calibration, from the shipped configuration, against the controller
    // stand-in on a socat pty pair; what reaches the controller is read from the frames the stand-in prints.
    public class CurveCalibTests
    {
        /// <summary>The program as Main starts it, its link on a pty pair to the stand-in seeded with image.</summary>
        sealed class Rig : IDisposable
        {
            public FrmMdiMainBase Frm;
            public readonly List<string> Frames = new List<string>();
            readonly Process socat, controller;
            readonly string port, image;

            public Rig(string seed)
            {
                port = "/tmp/ttyk" + Process.GetCurrentProcess().Id;
                image = Path.GetTempFileName();
                File.WriteAllText(image, seed);
                socat = StartTests.Start("socat", "pty,raw,echo=0,link=" + port + "a pty,raw,echo=0,link=" + port + "b");
                for (int i = 0; i < 50 && !File.Exists(port + "b"); i++)
                    Thread.Sleep(100);
                controller = StartTests.Start("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/Controller/bin/Controller.exe") + " " + port + "b " + image);
                controller.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Frames) Frames.Add(e.Data); };
                controller.BeginOutputReadLine();

                StartTests.Forget(CWorkEnvRef.env);
                StartTests.Forget(GeneralProcessFlowEnv.env);
                SimpleCfgFile oldAppCfg = null;
                CxtEnv.InitialCxtEnv(ref oldAppCfg);
                ((SimpleCfgFile)SpringIoc.Cxt["AppCfg"])["COMPara"] = port + "a,9600,8,1,0";
                global::CommManager.Program.LoadUIDics();
                Frm = (FrmMdiMainBase)SpringIoc.Cxt["applicationMForm"];
                Frm.Show();
                Frm.CommStateTracer.Work();
            }

            /// <summary>The page a tree node docks.</summary>
            public Form Page(string node, string name)
            {
                ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic[node]);
                return ((DockPanel)SpringIoc.Cxt["MainDockPanel"]).Contents.Cast<Form>().Single(f => f.Name == name);
            }

            public static T Find<T>(Control parent, string name) where T : Control
            {
                return (T)parent.Controls.Find(name, true)[0];
            }

            public bool WaitFor(Func<bool> cond, int tenths = 100)
            {
                for (int i = 0; i < tenths && !cond(); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                return cond();
            }

            public bool Printed(string frameStart)
            {
                lock (Frames)
                    return Frames.Any(f => f.StartsWith(frameStart));
            }

            public void Dispose()
            {
                if (Frm != null)
                {
                    StartTests.Stop(Frm);
                }
                if (controller != null)
                    controller.Kill();
                socat.Kill();
                File.Delete(image);
                File.Delete(port + "a");
                File.Delete(port + "b");
            }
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
            using (Rig rig = new Rig(seed))
            {
                Form page = rig.Page("传感器3节点", "传感器3页面");
                MemsManager mems = (MemsManager)SpringIoc.Cxt["MemMan"];
                Assert.True(rig.WaitFor(() => mems.GetAlignmentValues("MemFlash", 1281, 16).SequenceEqual(curve.Select(v => (ulong)v))));

                // The temperature curve's combo box and button show; choosing the first custom curve writes its number.
                ComboBox curveType = Rig.Find<ComboBox>(page, "cusComboBox8");
                Button edit = Rig.Find<Button>(page, "cusButton5");
                Assert.True(rig.WaitFor(() => curveType.Visible && edit.Visible && !Rig.Find<Button>(page, "cusButton6").Visible));
                CCommon.SelectDDLWithValueForObjKeyValuePair(curveType, 9);
                Assert.True(rig.WaitFor(() => rig.Printed(WriteFrame(1280, 9))));

                // Point 0 moved (Y 111, X 30), then Cancel: nothing is written, the next editor opens on the old curve.
                Action<FrmGeneralSensorCurve, ushort, ushort, string> move = (frm, y, x, button) =>
                {
                    Rig.Find<C2DPicSingleTargetPt>(frm, "ucxIntervalEqualPic1").selectedPointIdx = 0;
                    Rig.Find<NumericUpDown>(frm, "numericUpDown1").Value = y;
                    Rig.Find<NumericUpDown>(frm, "updownResis").Value = x;
                    // As a mouse click does: Mono's PerformClick does nothing in a modal form.
                    typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(Rig.Find<Button>(frm, button), new object[] { EventArgs.Empty });
                };
                Assert.Equal(curve, Edit(edit, frm => move(frm, 111, 30, "btnCancel")));
                Assert.Equal(curve, Edit(edit, frm => move(frm, 140, 30, "btnOK")));

                ushort[] edited = (ushort[])curve.Clone();
                edited[0] = 140;
                edited[8] = 30;
                Assert.True(rig.WaitFor(() => rig.Printed(WriteFrame(1281, edited))));
                lock (rig.Frames)
                    Assert.Single(rig.Frames, f => f.StartsWith(WriteFrame(1281, edited).Substring(0, 20)));
            }
        }

        [Fact]
        public void ACalibrationWritesTheCoefficientTheCurveGives()
        {
            // Sensor 1: temperature (2), the preset curve, coefficient 10000, current value 80 ℃.
            using (Rig rig = new Rig("1344=2\n1345=1\n1378=10000\n1379=80\n"))
            {
                Form page = rig.Page("传感器校准节点", "传感器校准页面");
                Label current = Rig.Find<Label>(page, "label3");
                rig.WaitFor(() => current.Text == "80");
                Assert.Equal("80", current.Text);

                Rig.Find<TextBox>(page, "cusTextBoxInt2").Text = "84";
                Rig.Find<Button>(page, "button1").PerformClick();

                // 80 ℃ and 84 ℃ lie at 100 Ω and 92 Ω on the preset curve: 10000 x 92 / 100.
                Label result = Rig.Find<Label>(page, "label11");
                Assert.True(rig.WaitFor(() => result.Text.Contains("校准成功")));
                Assert.Equal("10000", Rig.Find<Label>(page, "label1").Text);
                Assert.Equal("9200", Rig.Find<Label>(page, "label2").Text);
                Assert.True(rig.WaitFor(() => rig.Printed(WriteFrame(1378, 9200))));
            }
        }
    }
}
