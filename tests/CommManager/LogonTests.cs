using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.CusCls.General;
using CommManager.Frms.LXC7xxx;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // The logon and the factory options, from the shipped configuration, against the controller stand-in
    // (passwords: engineer 6666, technician 2222, operator 1111; model 7220, serial number 722000001).
    public partial class LogonTests : IDisposable
    {
        readonly StartTests.Program p = new StartTests.Program("0=7220\n1003=6666\n1004=2222\n1005=1111\n1006=55425\n1007=11016\n");
        /// <summary>What the dialogs and notes said, in turn (a password form by its type, a message box by its text).</summary>
        readonly List<string> said = new List<string>();

        public void Dispose()
        {
            // The notes close by themselves, before their owner goes.
            StartTests.WaitFor(() => !Application.OpenForms.Cast<Form>().Any(f => f.Owner == p.Frm && f.Visible));
            p.Dispose();
        }

        /// <summary>
        /// The ids files of the factory page in a folder of their own (the serial number cursor at 2003, which the
        /// file holds), named in AppCfg; the folder is returned for the test to delete.
        /// </summary>
        static string IdsFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ids" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "IDsAppCfg.txt"), "SNoMin=2002\nSNoMax=99999\nSNoCur=2003\n");
            File.WriteAllText(Path.Combine(dir, "ModuleSNos.txt"), "722002003\n");
            SimpleCfgFile appCfg = (SimpleCfgFile)SpringIoc.Cxt["AppCfg"];
            appCfg["autoGenAppCfgPath"] = Path.Combine(dir, "IDsAppCfg.txt");
            appCfg["idsFilePath"] = Path.Combine(dir, "ModuleSNos.txt");
            return dir;
        }

        /// <summary>
        /// Answers each dialog that opens while it runs (in the dialog's own thread): a logon form or password dialog
        /// gets the next password and its button is clicked, a message box is closed; a note or message is noted.
        /// </summary>
        System.Windows.Forms.Timer Answer(Queue<string> passwords)
        {
            // Each window: how much had been said when it was answered (a password form is answered again once
            // something has been said since).
            Dictionary<Form, int> answered = new Dictionary<Form, int>();
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
            t.Tick += delegate
            {
                foreach (Form dlg in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (dlg == p.Frm || !dlg.Visible || !(dlg.Owner == p.Frm || dlg.Modal))
                        continue;
                    bool pwdForm = dlg is FrmLogonModule || dlg is FrmInputPwd;
                    if (answered.ContainsKey(dlg) && !(pwdForm && said.Count > answered[dlg]))
                        continue;
                    Label lbl = dlg.Controls.OfType<Label>().FirstOrDefault();
                    // A message box (Mono's own form, no label) by its text.
                    FieldInfo msg = dlg.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    said.Add(pwdForm ? dlg.GetType().Name : lbl != null ? lbl.Text : msg != null ? (string)msg.GetValue(dlg) : dlg.GetType().Name);
                    answered[dlg] = said.Count;
                    StartTests.Answered.Add(dlg);
                    if (pwdForm)
                    {
                        string pwd = passwords.Count > 0 ? passwords.Dequeue() : null;
                        dlg.BeginInvoke((MethodInvoker)delegate
                        {
                            if (pwd == null)
                                dlg.Close();
                            else
                            {
                                dlg.Controls.OfType<TextBox>().Single().Text = pwd;
                                dlg.Controls.OfType<Button>().Single(b => b.Name == "btnLogon").PerformClick();
                            }
                        });
                    }
                    else if (lbl == null)
                        dlg.BeginInvoke((MethodInvoker)dlg.Close);
                }
            };
            t.Start();
            return t;
        }

        Control PageControl(string page, string name)
        {
            foreach (IDockContent cnt in ((DockPanel)SpringIoc.Cxt["MainDockPanel"]).Contents)
                if (((Form)cnt).Name == page)
                    return ((Form)cnt).Controls.Find(name, true)[0];
            return null;
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndTheEngineersLogsOn()
        {
            ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic["厂家设置节点"]);
            Control status = PageControl("厂家设置页面", "lblPwdStatus");

            System.Windows.Forms.Timer t = Answer(new Queue<string>(new[] { "1234", "6666" }));
            ((Button)PageControl("厂家设置页面", "btnLogon")).PerformClick();
            StartTests.WaitFor(() => said.Contains("登录成功。") && status.Text == "3");
            t.Stop();

            Assert.Equal(new[] { "FrmLogonModule", "登录失败。", "FrmLogonModule", "登录成功。" }, said);
            Assert.Equal("3", status.Text);
        }

        [Fact]
        public void TheFactoryPageWritesAGeneratedSerialNumberAfterTheEngineerPassword()
        {
            string dir = IdsFiles();
            try
            {
                ((DockPanelCntsCon)SpringIoc.Cxt["DockPanelCntsCon"]).ControlWndByDic((Hashtable)UICntDicRef.Dic["厂家设置节点"]);
                Control serialNo = PageControl("厂家设置页面", "lblSerialNo");
                System.Windows.Forms.Timer t = Answer(new Queue<string>(new[] { "1234", "6666" }));

                // The model and serial number as the controller has them.
                ((Button)PageControl("厂家设置页面", "btnReadVer")).PerformClick();
                StartTests.WaitFor(() => serialNo.Text == "722000001");
                Assert.Equal("7220", PageControl("厂家设置页面", "lblModuleVer").Text);

                // A generated number, the first after the cursor that the ids file does not hold, written after the
                // engineer password (a wrong one first); the controller leaves the factory status afterwards.
                ((CheckBox)PageControl("厂家设置页面", "chkAutoSerialNo")).Checked = true;
                ((Button)PageControl("厂家设置页面", "btnWriteSerialNo")).PerformClick();
                StartTests.WaitFor(() => serialNo.Text == "722002004");
                t.Stop();

                Assert.Equal("722002004", serialNo.Text);
                Assert.Equal("0", PageControl("厂家设置页面", "lblPwdStatus").Text);
                Assert.Equal(new[] { "722002003", "722002004" }, File.ReadAllLines(Path.Combine(dir, "ModuleSNos.txt")).Where(l => l != ""));
                Assert.Equal(2, said.Count(s => s == "FrmInputPwd"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
