using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CommManager.CusCls.General;
using CommManager.Frms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // A settings page (006's UCAnalog3) as the program starts and docks it, against the controller stand-in
    // on a socat pty pair: the configuration read when the link comes up reaches its controls, and an edit reaches the
    // controller.
    public class SettingsPagesTests
    {
        [Fact]
        public void ThePageShowsTheControllersSettingsAndSendsAnEdit()
        {
            using (StartTests.Program p = new StartTests.Program("257=85\n259=2\n"))
            {
                // Main's start, with the link on this test's pty; the page, as its tree node docks it.
                p.Frm.CommStateTracer.Work();
                Form page = p.Page("传感器3节点", "传感器3页面");
                Label threshold = (Label)page.Controls.Find("label7", true)[0];
                ComboBox type = (ComboBox)page.Controls.Find("cusComboBox6", true)[0];
                CheckBox lowWarning = (CheckBox)page.Controls.Find("checkBox5", true)[0];

                // The seeded threshold, in the unit of the seeded type (温度).
                Assert.True(StartTests.WaitFor(() => threshold.Text == "85℃"), threshold.Text);
                Assert.Equal("温度", type.Text);

                // A combo is written a second after it is chosen; the label follows the type.
                type.SelectedIndex = 2;
                Assert.True(StartTests.WaitFor(() => threshold.Text == "85%"), threshold.Text);
                Assert.True(StartTests.WaitFor(() => p.Prints(l => l.Contains("259=3"))));

                // A check box's edit stays in the configuration for Write configuration through two seconds of polls.
                lowWarning.Checked = true;
                StartTests.WaitFor(() => false, 20);
                bool bit = false;
                Assert.True(((MemsManager)SpringIoc.Cxt["MemMan"]).GetBitValue("MemFlash", 256, 1, ref bit) && bit);
                Assert.True(lowWarning.Checked);
            }
        }
    }
}
