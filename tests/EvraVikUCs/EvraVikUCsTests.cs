using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvraVik.UCs.继电器输出;
using Spring.Context.Support;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using Xunit;

namespace Tests.EvraVikUCs
{
    public class PanelBindingTests
    {
        [Fact]
        public void ATaggedCheckBoxOfAPanelWritesAndFollowsItsBit()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EvraVikUCs", "Data");
            SpringIoc.Cxt = new XmlApplicationContext(Path.Combine(data, "Objects.xml"));
            CWorkEnvironment env = CWorkEnvRef.env;
            env.UIMsgInPipe = null;
            env.UIControllerBinder = null;
            UICntDic dic = new UICntDic();
            dic.LoadStaticDataFromDir(Path.Combine(data, "UIDics"), false, false);
            UICntDicRef.Dic3 = dic;
            UICntDicRef.Dic = dic.MakeACopy();
            UICntDicRef.Dic.ParseUICntsDeeper();
            MemsManager mems = (MemsManager)SpringIoc.Cxt["MemMan"];

            using (自定义时间段输出3 panel = new 自定义时间段输出3())
            {
                // Bound as the framework binds a page: the panel and every control on it.
                List<Control> ctrls = CCommon.EnmuCommonUIObjsExcludeUC(panel).OfType<Control>().ToList();
                CheckBox chk = ctrls.OfType<CheckBox>().Single(c => "Cnt/自定义时间段3起动使能".Equals(c.Tag));
                foreach (Control c in ctrls)
                    env.UIControllerBinder.GetCtrlDicAndParseController(c);

                chk.Checked = true;
                bool bit = false;
                Assert.True(mems.GetBitValue("Para", 4, 3, ref bit) && bit);

                mems.SetBitValue("Para", 4, 3, false);
                env.UIMsgInPipe.BroadcastMsg(new CMsg
                {
                    MsgType = EMsgType.MemChanged,
                    MsgContent = new List<MemRange> { new MemRange("Para", 4) }
                });
                Assert.False(chk.Checked);
            }
        }
    }
}
