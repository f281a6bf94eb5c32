using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.Frms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // The USB link, from the configuration the program ships, against the controller stand-in's HID side
    // alone (no serial port), started after the program: choosing USB lists the device and opens it, the sensor page is polled over it, and
    // pulling the device breaks the link.
    public class USBLinkTests
    {
        static System.Collections.Generic.IEnumerable<Control> All(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        [Fact]
        public void ChoosingUSBPollsThePageOverTheHIDDevice()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string image = Path.GetTempFileName();
            File.WriteAllText(image, "257=85\n259=2\n");
            string device = Path.Combine(USBOperation.HIDDevice.DeviceDir, "vid_0483&pid_5750#1");
            Process hid = null;
            StartTests.Program p = null;
            try
            {
                // Main's start; the link's settings and the sensor page docked.
                p = new StartTests.Program(null);
                p.Frm.CommStateTracer.Work();
                Form linkPage = p.Page("连接设置节点", "连接设置页面");
                Form page = p.Page("传感器3节点", "传感器3页面");

                // The device comes after the start; "USB 连接" in the link list lists it.
                hid = Process.Start(new ProcessStartInfo("mono", Path.Combine(dir, "../../stubs/Controller/bin/Controller.exe") + " hid " + image)
                    { UseShellExecute = false, RedirectStandardOutput = true });
                hid.StandardOutput.ReadLine();
                ComboBox link = All(linkPage).OfType<ComboBox>()
                    .First(c => c.Items.OfType<ConnTypeCon.ConnTypeEle>().Any());
                link.SelectedItem = link.Items.OfType<ConnTypeCon.ConnTypeEle>().First(e => e.Type == ConnTypeCon.ConnType.USB);
                ToolStrip usbStrip = (ToolStrip)SpringIoc.Cxt["USBSettingStrip"];
                ComboBox devices = usbStrip.Items.OfType<ToolStripComboBox>().First().ComboBox;
                StartTests.WaitFor(() => devices.SelectedItem is global::CommManager.CusCls.DeviceViewItem);
                Assert.Equal(device, ((global::CommManager.CusCls.DeviceViewItem)devices.SelectedItem).ID);
                Assert.True(usbStrip.Visible);

                // The configuration read when the link comes up reaches the sensor page over USB.
                Control label = page.Controls.Find("label7", true)[0];
                StartTests.WaitFor(() => label.Text == "85℃");
                Assert.Equal("85℃", label.Text);
                Assert.Same(SpringIoc.Cxt["USBDataCh"], p.Frm.LinkModel.DataChannel);

                // Pulling the device closes the channel that the link sends on.
                Process.Start("kill", hid.Id.ToString()).WaitForExit();
                StartTests.WaitFor(() => !p.Frm.LinkModel.DataChannel.IsOpened);
                Assert.False(p.Frm.LinkModel.DataChannel.IsOpened);
                Assert.False(File.Exists(device));
            }
            finally
            {
                if (p != null)
                    p.Dispose();
                if (hid != null && !hid.HasExited)
                    hid.Kill();
                File.Delete(image);
            }
        }
    }
}
