using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommManager.Controllers;
using VelriFen.ControllerFrame;
using Xunit;

namespace Tests.CommManager
{
    // Input validation through the program's UIValidateMan with the shipped entries (UIDics/Logon.dat, the
    // validator of Objects.xml), on the factory page's engineer password (FrmInputPwd); LogonTests' start and stand-in.
    public partial class LogonTests
    {
        [Fact]
        public void AnEngineerPasswordOfTheWrongLengthIsRefusedAndNotSent()
        {
            string dir = IdsFiles();
            try
            {
                ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic["厂家设置节点"]);
                Control serialNo = PageControl("厂家设置页面", "lblSerialNo");
                System.Windows.Forms.Timer t = Answer(new Queue<string>(new[] { "123", "6666" }));
                ((CheckBox)PageControl("厂家设置页面", "chkAutoSerialNo")).Checked = true;
                ((Button)PageControl("厂家设置页面", "btnWriteSerialNo")).PerformClick();
                StartTests.WaitFor(() => serialNo.Text == "722002004");
                t.Stop();

                // Three digits: the validator's message, the dialog stays and nothing is sent; then the four go.
                Assert.Equal(new[] { "FrmInputPwd", "密码必须输入4个字符", "FrmInputPwd" }, said.Take(3));
                Assert.DoesNotContain("未能进入工程师登录状态。", said);
                // The registers written to the stand-in, as it prints them.
                lock (p.Printed)
                    Assert.Equal("1001=6666", p.Printed.First(l => l.StartsWith("1001=")));
                Assert.Equal("722002004", serialNo.Text);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
