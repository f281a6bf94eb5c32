using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LControllerCommonCls.CusClsRef;
using LControllerCommonCls.Frms;
using LControllerCommonCls.WorkFlow;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.QForA;
using VelriFen.WorkFlow;
using Xunit;

namespace Tests.LControllerCommonCls
{
    /// <summary>
    /// A Model in the shared environment, its Flash area 8 words: 0-7 readable and valid, 2-5
    /// writable (the words a .cfg file keeps).
    /// </summary>
    static class LEnv
    {
        public static Model NewModel()
        {
            Model model = new Model();
            CRefEnvironment.GetEnvironment().model = model;
            SimpleCfgFile mem = new SimpleCfgFile(false);
            mem.SetValue("Mems", "Flash,8,2");
            mem.SetValue("AccessRight", "Flash,0.7,2.5,0.7");
            mem.SetValue("Flash_VD", "2,104,-1,16,2,300_310.320_330");
            model.Mems.LoadStaticData(mem);
            return model;
        }
    }

    /// <summary>
    /// Answers the modal dialogs the code opens, through Mono's own dialog forms: a file dialog
    /// gets the file name and its Save button pressed; a message box is closed and its text kept.
    /// </summary>
    static class Dialogs
    {
        public static List<string> Answer(string fileName, Action act)
        {
            List<string> texts = new List<string>();
            // Disposed at the end: Mono keeps a closed dialog's owner, and one it finalizes after the run fails it.
            List<Form> seen = new List<Form>();
            BindingFlags nonPublic = BindingFlags.NonPublic | BindingFlags.Instance;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name == "MessageBoxForm" || f.GetType().Name == "DialogForm")
                        seen.Add(f);
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        texts.Add((string)f.GetType().GetField("msgbox_text", nonPublic).GetValue(f));
                        f.Close();
                    }
                    else if (f.GetType().Name == "DialogForm")
                    {
                        object dlg = f.GetType().GetField("owner", nonPublic).GetValue(f);
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", nonPublic).GetValue(dlg)).Text = fileName;
                        ((Button)typeof(FileDialog).GetField("openSaveButton", nonPublic).GetValue(dlg)).PerformClick();
                    }
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                timer.Dispose();
                foreach (Form f in seen)
                    f.Dispose();
            }
            return texts;
        }
    }

    public class ModelCfgFileTests
    {
        [Fact]
        public void SaveCfgKeepsTheWritableFlashWordsAndLoadCfgFromFileRestoresThem()
        {
            Model model = LEnv.NewModel();
            model.Mems.SetUshortValues("Flash", 0, new ushort[] { 9, 9, 10, 11, 12, 13, 9, 9 });
            string path = Path.Combine(Path.GetTempPath(), "lcc" + Guid.NewGuid().ToString("N"));
            int ret = -1;
            Dialogs.Answer(path, () => ret = model.SaveCfg());
            Assert.Equal(0, ret);
            Assert.Equal("2,10;\r\n3,11;\r\n4,12;\r\n5,13;\r\n", File.ReadAllText(path + ".cfg"));

            model.Mems.SetUshortValues("Flash", 0, new ushort[8]);
            Assert.True(model.LoadCfgFromFile(path + ".cfg", false));
            Assert.Equal(new ushort[] { 0, 0, 10, 11, 12, 13, 0, 0 }, model.Mems.GetUshortValues("Flash", 0, 8));
            File.Delete(path + ".cfg");
        }

        [Fact]
        public void LoadCfgFromFileSkipsWordsACfgDoesNotKeepAndFailsOnAFileWithoutEntries()
        {
            Model model = LEnv.NewModel();
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "6,77;\r\n3,5;\r\n-1,4;\r\n2,x;\r\n");
            Assert.True(model.LoadCfgFromFile(path, false));
            Assert.Equal(new ushort[] { 0, 0, 0, 5, 0, 0, 0, 0 }, model.Mems.GetUshortValues("Flash", 0, 8));

            File.WriteAllText(path, "not a cfg");
            Assert.False(model.LoadCfgFromFile(path, false));
            File.Delete(path);
        }
    }

    public class FrmPwdChangeTests
    {
        static List<string> ClickOK(FrmPwdChange frm, string pwd, string again)
        {
            typeof(FrmPwdChange).GetField("txtNewPwd", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(frm, new TextBox { Text = pwd });
            frm.txtNewPwdAgain.Text = again;
            MethodInfo ok = typeof(FrmPwdChange).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance);
            return Dialogs.Answer(null, () => ok.Invoke(frm, new object[] { null, EventArgs.Empty }));
        }

        static FrmPwdChange NewForm()
        {
            SimpleCfgFile cfg = CRefEnvironment.GetEnvironment().AppCfgFile;
            cfg.SetValue("工程师", "111");
            cfg.SetValue("技术员", "222");
            cfg.SetValue("操作员", "333");
            return new FrmPwdChange { strChangeType = "技术员" };
        }

        [Fact]
        public void MatchingEntriesCloseWithOK()
        {
            using (FrmPwdChange frm = NewForm())
            {
                Assert.Empty(ClickOK(frm, "2468", "2468"));
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
        }

        [Fact]
        public void AMismatchOrAnotherRolesPasswordIsRefused()
        {
            using (FrmPwdChange frm = NewForm())
            {
                Assert.Equal(new[] { "两次输入密码不正确，请重新输入。" }, ClickOK(frm, "2468", "2469"));
                Assert.Equal(new[] { "该密码已经被使用。" }, ClickOK(frm, "333", "333"));
                Assert.Equal(DialogResult.None, frm.DialogResult);
            }
        }
    }

    public class ControllerMemOPProxyTests
    {
        [Fact]
        public void ASensorCurveTableIsWrittenAndReadThroughFlash()
        {
            Model model = LEnv.NewModel();
            ControllerMemOPProxy proxy = new ControllerMemOPProxy(model.Mems, "Flash");
            proxy.SetValue(2, new ushort[] { 0, 300, 310, 320 }, 1, 3);
            Assert.Equal(new ushort[] { 300, 310, 320 }, proxy.GetValues(2, 3));
            Assert.Equal(310, proxy[3]);
            // The preset tables come from the memory description, one list per curve word.
            Assert.Equal(new[] { new ushort[] { 300, 310 }, new ushort[] { 320, 330 } }, proxy.TempSensorX);
            Exception ex = Assert.Throws<Exception>(() => proxy.GetValue(8));
            Assert.Equal("accessViolation", ex.Message);
        }
    }

    public class CusTextBoxDoubleTests
    {
        [Fact]
        public void ANumberWhoseFirstDigitIsBelowMinCanBeTyped()
        {
            global::LControllerCommonCls.UCs.CusTextBoxDouble box = new global::LControllerCommonCls.UCs.CusTextBoxDouble { Min = 10, Max = 100 };
            box.Value = 50;
            box.Text = "1";
            Assert.Equal("1", box.Text);
            box.Text = "15";
            Assert.Equal(15, box.Value);
        }
    }

    public class WriteCfgTests
    {
        /// <summary>An open link whose controller answers every frame.</summary>
        class AnsweringChannel : IDataChannel
        {
            public List<byte[]> Sent = new List<byte[]>();
            public void SendData(object data) { Sent.Add((byte[])data); }
            public object RecvData(int responseTime, object resolveRef) { return new ModbusSlaveCmd(); }
            public event afterProcess AfterClosed;
            public event afterProcess AfterOpened;
            public void Close() { }
            public bool IsOpened { get { return true; } }
            public bool Open() { return true; }
            public void ClearBrokenData() { }
            public bool bOpCanceled { get; set; }
            public bool bIsBusy { get; set; }
            public bool BNewOpened { get; set; }
            public DelResolveRecvBuff resolver { get; set; }
        }

        [Fact]
        public void TheProgressFormClosesOnTheEnginesReplyToWriteCfg()
        {
            Model model = LEnv.NewModel();
            AnsweringChannel ch = new AnsweringChannel();
            model.dataChannel = ch;
            model.MPTI = new MPTIBase<ModbusHostCmd, ModbusSlaveCmd>();
            model.Start();
            FrmWriteProgress frm = new FrmWriteProgress();
            frm.Show();
            model.WriteCfg();
            DateTime end = DateTime.Now.AddSeconds(5);
            while (frm.Visible && DateTime.Now < end)
                Application.DoEvents();
            model.Stop();
            Assert.False(frm.Visible);
            // One frame: function 0x38 carrying the writable range 2-5.
            Assert.Equal(0x38, Assert.Single(ch.Sent)[1]);
        }
    }
}
