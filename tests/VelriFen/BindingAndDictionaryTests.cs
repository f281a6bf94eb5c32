using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Spring.Context.Support;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemBaseEx.Print;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Frms;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.WorkFlow;
using Xunit;

namespace Tests.VelriFen
{
    // Binding controls to memory, the UI dictionaries, validation, printing.

    /// <summary>
    /// Starts the environment as the main program does: the objects XML in SpringIoc, the UI dictionaries
    /// (Dic3 as loaded, Dic resolved), and a shared environment that has cached nothing yet.
    /// </summary>
    static class FrameEnv
    {
        public static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VelriFen", "Data");

        public static MemsManager Start()
        {
            SpringIoc.Cxt = new XmlApplicationContext(Path.Combine(Data, "Objects.xml"));
            CWorkEnvironment env = CWorkEnvRef.env;
            env.UIMsgInPipe = null;
            env.UIControllerBinder = null;
            env.UIValidateMan = null;
            env.AppCfg = null;
            env.StrRes = null;
            UICntDic dic = new UICntDic();
            dic.LoadStaticDataFromDir(Path.Combine(Data, "UIDics"), false, false);
            UICntDicRef.Dic3 = dic;
            UICntDicRef.Dic = dic.MakeACopy();
            UICntDicRef.Dic.ParseUICntsDeeper();
            return (MemsManager)SpringIoc.Cxt["MemMan"];
        }
    }

    public class BindingTests
    {
        class BitForm : FrmBaseController
        {
            public readonly CheckBox Chk = new CheckBox { Tag = "Cnt/ChkBit3" };

            public BitForm()
            {
                Controls.Add(Chk);
            }
        }

        [Fact]
        public void TaggedCheckBoxWritesItsBitAndFollowsMemChanged()
        {
            MemsManager mems = FrameEnv.Start();
            using (BitForm frm = new BitForm())
            {
                frm.Show();
                Assert.IsType<Hashtable>(frm.Chk.Tag);

                bool bit = false;
                frm.Chk.Checked = true;
                Assert.True(mems.GetBitValue("Para", 4, 3, ref bit) && bit);
                Assert.Equal(1ul << 3, mems.GetAlignmentValues("Para", 4, 1)[0]);

                mems.SetBitValue("Para", 4, 3, false);
                CWorkEnvRef.env.UIMsgInPipe.BroadcastMsg(new CMsg
                {
                    MsgType = EMsgType.MemChanged,
                    MsgContent = new List<MemRange> { new MemRange("Para", 4) }
                });
                Assert.False(frm.Chk.Checked);
            }
        }
    }

    public class ScrollExUpdownLabelsConTests
    {
        class SlotForm : FrmBaseController
        {
            public readonly NumericUpDown Low = new NumericUpDown { Tag = "Cnt/Slot0" };
            public readonly NumericUpDown High = new NumericUpDown { Tag = "Cnt/Slot1" };

            public SlotForm()
            {
                Controls.Add(Low);
                Controls.Add(High);
            }
        }

        [Fact]
        public void LoweringASlotInsideItsNeighboursIntervalMovesTheNeighbour()
        {
            MemsManager mems = FrameEnv.Start();
            mems.SetAlignmentValues("Para", 0, new ulong[] { 5, 8 });
            using (SlotForm frm = new SlotForm())
            {
                frm.Show();
                frm.High.Value = 6;
                Assert.Equal(6ul, mems.GetAlignmentValues("Para", 1, 1)[0]);
                Assert.Equal(4ul, mems.GetAlignmentValues("Para", 0, 1)[0]);
            }
        }
    }

    public class UICntTests
    {
        [Fact]
        public void ParserEvaluatesAddrsAndExps()
        {
            MemSpace ms = new MemSpace { Name = "Para", Len = 2, Align = 2 };
            ms.AllocateMem();
            MemsManager mems = new MemsManager();
            mems.MemDic["Para"] = ms;
            mems.SetAlignmentValues("Para", 0, new ulong[] { 0xFFFE, 7 });
            Hashtable dic = new Hashtable
            {
                { "Addrs", new List<MemAddress> { new MemAddress("Para,1,0,-1,-1"), new MemAddress("Para,1,1,-1,-1") } },
                { "Exps", new List<string> { "Addrs[1]*2+1", "Addrs[0i]" } },
                { "Vi", "Exps[0]>Addrs[1]" }
            };
            UICntEleParser psr = new UICntEleParser();

            Assert.Equal(new List<double> { 15, -2 }, psr.GetExpsValue(dic, mems));
            Assert.True(psr.ParseVi(dic, mems, false));
        }

        [Fact]
        public void DatEntriesAreReadIntoTheirTypes()
        {
            FrameEnv.Start();
            UICntDic dic = UICntDicRef.Dic;

            Assert.Equal(new List<ushort> { 2400, 4800, 9600 }, dic["BaudRates"]);
            ControllerBase runCon = Assert.IsAssignableFrom<ControllerBase>(dic["RunCon"]);
            Assert.Equal("RunCon", runCon.ID);
            Hashtable run = (Hashtable)dic["RunChk"];
            Assert.Same(runCon, Assert.Single((List<ControllerBase>)run["Controllers"]));
            Assert.Equal(new[] { 5, 6 }, ((List<MemAddress>)run["Addrs"]).ConvertAll(a => a.Addr));
            Assert.Equal("run #1", run["Tip"]);
        }
    }

    public class UICntDicTests
    {
        [Fact]
        public void OverWriteResolvesNewEntriesInThisStoreAndKeepsWhatWasResolved()
        {
            FrameEnv.Start();
            UICntDic dic = UICntDicRef.Dic;
            string dir = Path.Combine(Path.GetTempPath(), "UIDics" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "New.dat"), "StopChk=Cnt,Addrs=Para,1,7,-1,-1#Controllers=[RunCon]\n");
            try
            {
                dic.OverWrite(dir, false);
                ControllerBase runCon = (ControllerBase)dic["RunCon"];
                Assert.Same(runCon, Assert.Single((List<ControllerBase>)((Hashtable)dic["StopChk"])["Controllers"]));
                Hashtable run = (Hashtable)dic["RunChk"];
                Assert.Same(runCon, Assert.Single((List<ControllerBase>)run["Controllers"]));
                Assert.Equal(new[] { 5, 6 }, ((List<MemAddress>)run["Addrs"]).ConvertAll(a => a.Addr));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MergeWithOneReferenceStoreKeepsThatStore()
        {
            UICntDic withRefs = new UICntDic { UIRefs = new ConfigFile() };
            Assert.Same(withRefs.UIRefs, UICntDic.Merge(withRefs, new UICntDic()).UIRefs);
            Assert.Same(withRefs.UIRefs, UICntDic.Merge(new UICntDic(), withRefs).UIRefs);
        }
    }

    public class ValidateTests
    {
        [Fact]
        public void EqualLenValidatorRefusesAShortInput()
        {
            FrameEnv.Start();
            TextBox txt = new TextBox { Tag = "Cnt/PwdTxt", Text = "123" };
            CWorkEnvRef.env.UIControllerBinder.GetCtrlDicAndParseController(txt);

            Assert.False(CWorkEnvRef.env.UIValidateMan.Validate((Hashtable)txt.Tag, true));
            txt.Text = "1234";
            Assert.True(CWorkEnvRef.env.UIValidateMan.Validate((Hashtable)txt.Tag, true));
        }
    }

    public class CusTextBoxDoubleTests
    {
        [Fact]
        public void ANumberWhoseFirstDigitIsBelowMinCanBeTypedAndTextBelowMinGoesBackOnLeave()
        {
            global::VelriFen.UCs.CusTextBoxDouble box = new global::VelriFen.UCs.CusTextBoxDouble { Min = 10, Max = 100 };
            box.Value = 20;
            box.Text = "5";
            Assert.Equal("5", box.Text);
            Assert.Equal(20, box.Value);
            box.Text = "50";
            Assert.Equal(50, box.Value);

            box.Text = "5";
            typeof(Control).GetMethod("OnLeave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(box, new object[] { EventArgs.Empty });
            Assert.Equal(50, double.Parse(box.Text));
        }
    }

    public class PrintCfgTests
    {
        [Fact]
        public void GetPrtStrsGivesOneLinePerPrintedEntry()
        {
            MemsManager mems = FrameEnv.Start();
            ConfigFile cfg = new ConfigFile();
            cfg["ModulePath"] = new DataItemString { ID = "ModulePath", Str = "VelriFen\\Data\\Mod" };
            ConfigFileManager.Current = cfg;
            try
            {
                mems.SetAlignmentValue("Para", 6, 1);
                Dictionary<string, string> strs = new PrintCfg().GetPrtStrs("PrintInfos");

                Assert.Equal(new Dictionary<string, string> { { "Oil alarm", "使能" }, { "Fuel alarm", "不使能" } }, strs);
            }
            finally
            {
                ConfigFileManager.Current = null;
            }
        }
    }
}
