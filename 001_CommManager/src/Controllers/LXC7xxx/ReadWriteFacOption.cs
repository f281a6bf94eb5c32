/*
 * Runs a factory-configuration write to a controller as a chain of asynchronous link callbacks,
 * each getting the control's settings table as its para. The click handler looks up the memory
 * addresses that every later step uses. For "WriteSimpleCfg" it reads the remote module version
 * and serial number. It then picks or checks a serial against a range file and a file of used IDs,
 * and brings the controller to factory status, through engineer validation or logon if needed.
 * Finally it writes the control's extra addresses, resets the passwords, records the serial and
 * rereads the version block. Any other command goes to the generic read/write path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.Globals;
using Globals = VelriFen.Globals;
using IDOrSerNO = VelriFen.IDOrSerNO;
using System.IO;
using VelriFen;
using Spring.Objects.Factory;
using VelriFen.ControllerFrame.Core;
using CommManager.CusCls.Validate;
using VelriFen.WorkFlow;
using CommManager.Frms.LXC7xxx;

namespace CommManager.Controllers.LXC7xxx
{
    /// <summary>
    /// Every callback below uses the address fields set by ControlClickCon_Click, so the click
    /// handler must run first on each use.
    /// </summary>
    public class ReadWriteFacOption : ControlClickCon
    {
        /// <summary>
        /// These two values are compared with the password status reported by the controller: 3 is
        /// the engineer state, from which factory status can be entered, and 4 is the factory state
        /// itself.
        /// </summary>
        short EngineerStatus = (short)3;
        short FacStatus = (short)4;
        /// <summary>
        /// Addresses whose names end in "Flash" are the ones written to the controller;
        /// moduleVerRemote and sNoAddrRemote hold what was read back from it.
        /// </summary>
        MemAddress moduleVer = null;
        MemAddress curPwd = null;
        MemAddress compPwd = null;  
        MemAddress pwdStatus = null;
        MemAddress engiPwd = null;
        MemAddress technicoPwd = null;
        MemAddress opPwd = null;
        MemAddress autoIncAddr = null;
        MemAddress sNoAddr = null;
        MemAddress sNoAddrRemote = null;
        MemAddress moduleVerRemote = null;
        /// <summary>
        /// These default paths are replaced from env.AppCfg in afterGetModuleVer before either file
        /// is used.
        /// </summary>
        String idsFilePath = "E:\\IDs管理\\ModuleSNos.txt";
        String autoGenAppCfgPath = "E:\\IDs管理\\IDsAppCfg.txt";
        #region 对外的一些共享变量
        protected bool _AutoGenSNo = false;
        public bool AutoGenSNo
        {
            // The flag is refreshed from memory only when the address exists and its value can be
            // read; otherwise the last cached value is returned. Any nonzero value counts as true.
            get
            {
                MemAddress addr = GetAddrFrmUIRef("是否自动产生序列号");
                if (addr != null && Mems.GetAlignmentOrBitLenValue(addr))
                    _AutoGenSNo = (addr.addrValue.u32 == 0 ? false : true);
                return _AutoGenSNo;
            }
            set
            {
                // The backing field is updated even when the address or Mems is missing, so the
                // getter can still return the new value.
                _AutoGenSNo = value;
                MemAddress addr = GetAddrFrmUIRef("是否自动产生序列号");
                if (addr != null && Mems != null)
                {
                    Mems.SetAlignmentOrBitLenValue(addr, value ? (ulong)1 : (ulong)0);
                    SendMemChangeMsg(addr, null, null);
                }
            }
        }

        protected CommManager.CusCls.LinkModel linkModel = null;
        public virtual CommManager.CusCls.LinkModel LinkModel
        {
            // Resolved lazily from the Spring context and cached; while the object is absent it
            // stays null and the lookup is retried on each get.
            get
            {
                if (linkModel == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as CommManager.CusCls.LinkModel;
                return linkModel;
            }
            set { linkModel = value; }
        }

        protected CommManager.CusCls.LinkModelOftenLogic linkModelOftenLogic = null;
        public virtual CommManager.CusCls.LinkModelOftenLogic LinkModelOftenLogic
        {
            // Same lazy Spring lookup as LinkModel; nearly every step of the chain goes through
            // this object.
            get
            {
                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as CommManager.CusCls.LinkModelOftenLogic;
                return linkModelOftenLogic;
            }
            set { linkModelOftenLogic = value; }
        }
        #endregion
        /// <summary>
        /// Callback for the version and serial read; retPara is expected to be host command, result
        /// code and slave reply. It ends either with a message box or with the password-status
        /// query, which continues the chain.
        /// </summary>
        void afterGetModuleVer(object para, object retPara)
        {
            object[] rets = (object[])retPara;
            if (rets.Length < 3)
            {
                MessageBox.Show(StrRes.GetString("获取模块版本信息失败。"));
                return;
            }
            ModbusHostCmd hostCmd = (ModbusHostCmd)rets[0];
            EModbusCmdResult result = (EModbusCmdResult)rets[1];
            ModbusSlaveCmd slaveCmd = (ModbusSlaveCmd)rets[2];
            if (result != EModbusCmdResult.OK )
            {
                MessageBox.Show(StrRes.GetString("获取模块版本信息失败。"));
                return;
            }
            // Copies the version and serial from the reply into memory so the checks below can
            // read moduleVerRemote and sNoAddrRemote.
            LinkModelOftenLogic.GeneralReadCnt2Mem(new List<MemAddress> { moduleVerRemote, sNoAddrRemote }, retPara);
            SimpleCfgFile cfg = new SimpleCfgFile();
            // Indexing AppCfg here replaces the field defaults; the later steps, up to
            // AfterWriteExAddrs, use the same idsFilePath.
            autoGenAppCfgPath = env.AppCfg["autoGenAppCfgPath"];
            idsFilePath = env.AppCfg["idsFilePath"];
            if (!File.Exists(autoGenAppCfgPath))
            {
                MessageBox.Show(StrRes.GetString("流水号配置文件丢失,写入失败。"));
                return;
            }
            cfg.Open(autoGenAppCfgPath, false);

            UInt32 snoMin = 2002;
            UInt32 snoMax = 99999;
            UInt32 snoCur = 2003;
            String snoStr = "";
            // Range keys are prefixed with the module version text, e.g. text "X" gives "XSNoMin",
            // "XSNoMax" and "XSNoCur", so each module version keeps its own range and counter.
            String sMVerTxt = MethodDependSpringAndUIDic.GetModuleVersionTxt();
            // All three values must parse, and min, max and current must be nonzero; otherwise
            // nothing is written.
            if (UInt32.TryParse(cfg[String.Format("{0}SNoMin", sMVerTxt)], out snoMin)
                && UInt32.TryParse(cfg[String.Format("{0}SNoMax", sMVerTxt)], out snoMax)
                && UInt32.TryParse(cfg[String.Format("{0}SNoCur", sMVerTxt)], out snoCur)

                && snoMin > 0 && snoMax > 0 && snoCur != 0)
            { }
            else
            {
                MessageBox.Show(StrRes.GetString("流水号范围获取失败。"));
                return;
            }
            UInt32 moduleVersion = 0;
            UInt32 moduleSerNo = 0;
            // With auto-generation on, the write is refused when the controller already holds a
            // serial that is well-formed, carries the same module version and lies within [snoMin,
            // snoMax].
            if (Mems.GetAlignmentOrBitLenValue(moduleVerRemote) && Mems.GetAlignmentOrBitLenValue(sNoAddrRemote)
                && IDOrSerNO.GenModuleMather.ValidModuleSNo(sNoAddrRemote.addrValue.u32) && IDOrSerNO.GenModuleMather.TryParseModuleSNo(sNoAddrRemote.addrValue.u32, ref moduleVersion, ref moduleSerNo)
                && moduleVersion == moduleVerRemote.addrValue.u16 && moduleSerNo >= snoMin && moduleSerNo <= snoMax && AutoGenSNo)
            {
                MessageBox.Show(StrRes.GetString("控制器模块已经存在一个符合规范的序列号。"));
                return;
            }
            if (AutoGenSNo)
            {
                if (!File.Exists(idsFilePath))
                {
                    MessageBox.Show(StrRes.GetString("序列号文件丢失,无法判断自动生成的序列号是否用过。"));
                    return;
                }
                bool bFind = false;
                if (Mems.GetAlignmentOrBitLenValue(moduleVerRemote))
                {
                    // Linear search upward from the stored counter. For example, with min 2002,
                    // max 99999 and current 2003, it tries 2003, 2004, and so on, and stops at the
                    // first serial not found in the ID file.
                    while (snoCur >= snoMin && snoCur <= snoMax)
                    {
                        snoStr = String.Format("{0:d9}", IDOrSerNO.GenModuleMather.GenModuleSNo(moduleVerRemote.addrValue.u32, snoCur));
                        if (!IDOrSerNO.GenModuleMather.ContainsID(snoStr, idsFilePath, false))
                        {
                            bFind = true;
                            break;
                        }
                        snoCur++;
                    }
                    // The counter is saved even when the scan fails. It holds the found number,
                    // not the next one, so the next run tries it again unless AfterWriteExAddrs
                    // has recorded it in the ID file.
                    cfg[String.Format("{0}SNoCur", sMVerTxt)] = snoCur.ToString();
                    cfg.Flush();
                    if (!bFind)
                    {
                        // Fallback when the scan runs past snoMax: asks for an unused number in
                        // the range, based on all IDs in the file, and checks the result against
                        // the file once more.
                        List<string> idLs = IDOrSerNO.GenModuleMather.EnumIDs(idsFilePath);
                        if (idLs != null && IDOrSerNO.GenModuleMather.GenSNoFromUnused(Globals.CCommon.StrList2UInt32Ls(idLs), snoMin, snoMax, ref snoCur))
                        {
                            snoStr = String.Format("{0:d9}", IDOrSerNO.GenModuleMather.GenModuleSNo(moduleVerRemote.addrValue.u32, snoCur));
                            if (!IDOrSerNO.GenModuleMather.ContainsID(snoStr, idsFilePath, false))
                            {
                                bFind = true;
                            }
                        }
                    }
                }
                if (!bFind)
                {
                    MessageBox.Show(StrRes.GetString("生成序列号失败，可能是序列号已经用完。"));
                    return;
                }
                // The generated serial goes to the Flash address that is written to the
                // controller, and the change is broadcast to the UI.
                Mems.SetAlignmentOrBitLenValue(sNoAddr, UInt32.Parse(snoStr));
                SendMemChangeMsg(sNoAddr, null, null);
            }
            bool snoFactRelabel = false;
            if (Mems.GetAlignmentOrBitLenValue(sNoAddr))
                snoFactRelabel = IDOrSerNO.GenModuleMather.ValidModuleSNo(sNoAddr.addrValue.u32);
            // Manual and generated serials pass the same check: well-formed, parsable, with the
            // remote module version, and between snoMin and snoMax.
            if (!(snoFactRelabel && IDOrSerNO.GenModuleMather.TryParseModuleSNo(sNoAddr.addrValue.u32, ref moduleVersion, ref moduleSerNo)
                && moduleVersion == moduleVerRemote.addrValue.u16 && moduleSerNo >= snoMin) || moduleSerNo > snoMax)
            {
                MessageBox.Show(StrRes.GetString("非法序列号。"));
                return;
            }
            // A serial already in the ID file is allowed only after the user confirms.
            if (IDOrSerNO.GenModuleMather.ContainsID(String.Format("{0:d9}", sNoAddr.addrValue.u32), idsFilePath, false))
            {
                if (!(DialogResult.Yes == MessageBox.Show(StrRes.GetString("该序列号已经使用过，继续写入？"), StrRes.GetString("提示"), MessageBoxButtons.YesNo, MessageBoxIcon.Question)))
                    return;
            }
            // para, the settings table, is passed on so the status callback and every later step
            // get it.
            LinkModelOftenLogic.GetPwdStatus(LinkModel, new afterProcess(afterGetPwdStatus), para, null, null);//获取当前是什么状态            
        }
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            // The sender's settings table holds the command name, the default passwords and the
            // extra addresses written later.
            commandName = ctrlDics[(object)sender]["CommandName"] as string;
            Hashtable ctrlDic = ctrlDics[(object)sender];
            curPwd = GetAddrFrmUIRef("Current password");
            compPwd = GetAddrFrmUIRef("Compliment of current password");
            pwdStatus = GetAddrFrmUIRef("Password status");
            engiPwd = GetAddrFrmUIRef("EngineerPSW");
            technicoPwd = GetAddrFrmUIRef("TecnicoPSW");
            opPwd = GetAddrFrmUIRef("OperatorPSW");
            autoIncAddr = GetAddrFrmUIRef("序列号自动增加复选");
            sNoAddr = GetAddrFrmUIRef("Serial number Flash");
            moduleVer = GetAddrFrmUIRef("Module Version Flash");

            // These two addresses are read from the controller; their values are compared with the
            // Flash serial and version.
            sNoAddrRemote = GetAddrFrmUIRef("Serial number");
            moduleVerRemote = GetAddrFrmUIRef("Module Version");
            if (commandName == "WriteSimpleCfg")
            {   
                List<MemAddress> memLs = new List<MemAddress> { moduleVerRemote, sNoAddrRemote };
                LinkModelOftenLogic.SendCommonModbusReadWriteCmds(LinkModel, memLs, new afterProcess(afterGetModuleVer), false, ctrlDic);
            }
            else
                LinkModelOftenLogic.ReadWriteActionExAddrs(LinkModel, new afterProcess(LinkModelOftenLogic.ReadWritePostProcessor), ctrlDics[(object)sender], false);
        }
        /// <summary>
        /// Chooses how to reach factory status from the current password status: write at once in
        /// factory status, enter it from engineer status, or first validate or log on as engineer.
        /// </summary>
        void afterGetPwdStatus(object para, object retPara)
        {
            // retPara is unboxed straight to short; a reply of any other boxed type would throw
            // here.
            short ntaStatus = (short)retPara;
            Hashtable ctrlDic = (Hashtable)para;
            if (ntaStatus == FacStatus)
            {                
                LinkModelOftenLogic.ReadWriteActionExAddrs(LinkModel, new afterProcess(this.AfterWriteExAddrs), para, true);
            }
            else if(ntaStatus == EngineerStatus)
            {
                EnterInFactoryStatus(ctrlDic);
            }
            else
            {
                // A deep copy is modified, so the stored password added to DefaultPerPwd below
                // stays out of the settings table used by the later steps.
                Hashtable dic = Globals.CCommon.DeepCloneHash(ctrlDic);
                if (env.AppCfg.Contains("FacSettingEngiLoginPwd"))
                {
                    if (dic.Contains("DefaultPerPwd") && dic["DefaultPerPwd"] != null)
                    {
                        // The stored engineer password is placed first in the comma-separated list
                        // of accepted passwords.
                        dic["DefaultPerPwd"] = env.AppCfg["FacSettingEngiLoginPwd"] + "," + dic["DefaultPerPwd"].ToString();
                    }
                    else
                        dic["DefaultPerPwd"] = env.AppCfg["FacSettingEngiLoginPwd"];
                }
                // The validator is used only when it is registered in Spring and the table has the
                // validation-level key; otherwise a non-negative status falls back to the logon
                // dialog.
                if (SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("ValidatePer") && dic.Contains("验证级别"))
                {
                    if ((SpringIoc.Cxt["ValidatePer"] as ValidatePer).Validate(dic, true))
                    {
                        if (Mems.GetAlignmentOrBitLenValue(curPwd))
                        {
                            // The controller's current password is saved to AppCfg so later runs
                            // accept it through DefaultPerPwd.
                            env.AppCfg["FacSettingEngiLoginPwd"] = curPwd.addrValue.u16.ToString();
                        }
                        //即使忘文件，只要验证通过也允许使用该密码
                        EnterInFactoryStatus(ctrlDic);
                    }
                    else
                    {
                        LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "未能进入工程师登录状态。");
                    }
                }
                else if (ntaStatus >= 0)
                {
                    // No validation: the engineer password is asked for and logged on with (afterLogon).
                    afterLogon(new object[] { ctrlDic, true }, new object[] { EModbusCmdResult.OK, (ushort)ntaStatus });
                }
                else
                {
                    LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "未能进入工程师登录状态。");
                }
            }
        }
        /// <summary>
        /// Logon callback that can repeat: it runs on each result until engineer status is reached
        /// or the user cancels the dialog. para is {settings table, relogon}; retPara is {result,
        /// status}.
        /// </summary>
        protected void afterLogon(object para, object retPara)
        {
            object[] rets = (object[])retPara;
            object[] paras = (object[])para;
            Hashtable ctrlDic = (Hashtable)paras[0];
            bool relogon = (bool)paras[1];
            EModbusCmdResult result = (EModbusCmdResult)rets[0];
            if (result == EModbusCmdResult.OK)
            {
                // On success the reported status is stored in pwdStatus and broadcast, so the
                // buffered status checked below is current.
                Mems.SetAlignmentOrBitLenValue(pwdStatus, (ushort)rets[1]);
                env.GeneralRefCon.SendMemChangeMsg(pwdStatus, null, null);
            }
            if (LinkModelOftenLogic.GetBufferedPwdStatus() == EngineerStatus)
            {
                if (Mems.GetAlignmentOrBitLenValue(curPwd))
                    env.AppCfg["FacSettingEngiLoginPwd"] = curPwd.addrValue.u16.ToString();
                EnterInFactoryStatus(ctrlDic);
            }
            else
            {
                // The failure message follows a failed logon; the first call, from the status check
                // (relogon), only opens the password dialog.
                if (!relogon)
                    LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "未能进入工程师登录状态。");
                // The dialog opens in the main window's thread (this runs in the link's callback).
                DialogResult dr = DialogResult.Cancel;
                env.MFrm.Invoke((MethodInvoker)delegate { dr = new FrmInputPwd().ShowDialog(env.MFrm); });//进入密码输入界面
                // Cancel ends the chain silently; OK logs on again with relogon false, so a
                // failure now shows the failure message before the dialog opens again.
                if (dr == DialogResult.OK)
                {
                    LinkModelOftenLogic.LogonController(LinkModel, new afterProcess(this.afterLogon), new object[] { ctrlDic, false});
                }
            }
        }
        /// <summary>
        /// Writes the factory password into the current-password and role-password addresses, and a
        /// separate value into the complement address, which moves the controller from engineer to
        /// factory status.
        /// </summary>
        void EnterInFactoryStatus(Hashtable ctrlDic)
        {
            List<MemAddress> memLs = new List<MemAddress>();
            memLs.Add(curPwd); memLs.Add(compPwd); memLs.Add(engiPwd); memLs.Add(technicoPwd); memLs.Add(opPwd);
            // int.TryParse always sets its out value, so an entry that is not a number gives 0
            // here. The "DefaultFacPwd" key must be present, since ToString is called on its
            // value.
            int defPwd = 45285;
            int.TryParse(ctrlDic["DefaultFacPwd"].ToString(), out defPwd);

            foreach (MemAddress memAddr in memLs)
                Mems.SetAlignmentOrBitLenValue(memAddr, (ulong)defPwd);

            // The complement is set after the loop so it replaces the factory password written
            // there. 60001 is used only when the key is absent; a key that is not a number gives
            // 0.
            int compPwdVal = 60001;
            if (ctrlDic.Contains("DefCompPwd"))
            {
                int.TryParse(ctrlDic["DefCompPwd"].ToString(), out compPwdVal);
            }
            Mems.SetAlignmentOrBitLenValue(compPwd, (ulong)compPwdVal);
            LinkModelOftenLogic.SendCommonModbusReadWriteCmds(LinkModel, memLs, new afterProcess(this.afterEnterInFactoryStatus), true, ctrlDic);
        }
        /// <summary>
        /// Polls the password status up to 10 times at 10 ms intervals, about 100 ms in all, so the
        /// controller has time to apply the new passwords.
        /// </summary>
        void afterEnterInFactoryStatus(object para, object retPara)
        {
            int cnt = 10;
            while (cnt > 0)
            {
                short ntaStatus = LinkModelOftenLogic.GetPwdStatus(LinkModel);
                if (ntaStatus == FacStatus)
                {
                    Mems.SetAlignmentOrBitLenValue(pwdStatus, (ulong)ntaStatus);
                    break;
                }
                System.Threading.Thread.Sleep(10);
                cnt -= 1;
            }
            // The buffered status decides, so a factory status seen by an earlier poll also
            // counts.
            if (LinkModelOftenLogic.GetBufferedPwdStatus() == FacStatus)
            {
                // Writes the control's extra addresses, which include the Flash serial, with the
                // settings table passed on as para.
                LinkModelOftenLogic.ReadWriteActionExAddrs(LinkModel, new afterProcess(this.AfterWriteExAddrs), para, true);
            }
            else
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "未能进入厂家配置状态。");
        }
        /// <summary>
        /// After the serial and settings are written, sends a password set that takes the
        /// controller out of factory status and restores the role defaults, and records the serial
        /// as used.
        /// </summary>
        void AfterWriteExAddrs(object para, object retPara)
        {
            EModbusCmdResult result = LinkModelOftenLogic.GetCmdResult(para, retPara);
            if (result == EModbusCmdResult.OK)
            {
                Hashtable ctrlDic = (Hashtable)para;
                int defVal = 0;
                List<MemAddress> memLs = new List<MemAddress>();
                // The write sends what memory holds when it is built, below, not the copies' values:
                // a current password that matches none, so the controller leaves the factory status,
                // and the default engineer, technician and operator passwords.
                memLs.Add(curPwd.MakeACopy());
                // 6125 and 1 are written as the current password and its complement.
                Mems.SetAlignmentOrBitLenValue(curPwd, (ushort)6125);
                memLs.Add(compPwd.MakeACopy());
                Mems.SetAlignmentOrBitLenValue(compPwd, (ushort)1);
                memLs.Add(engiPwd);
                // Each of the three default-password keys must exist in the table; a value that is
                // not a number gives 0 as the password.
                int.TryParse(ctrlDic["DefaultEngineerPwd"].ToString(), out defVal);
                Mems.SetAlignmentOrBitLenValue(engiPwd, (ulong)defVal);
                memLs.Add(technicoPwd);
                int.TryParse(ctrlDic["DefaultTechoPwd"].ToString(), out defVal);
                Mems.SetAlignmentOrBitLenValue(technicoPwd, (ulong)defVal);
                memLs.Add(opPwd);
                int.TryParse(ctrlDic["DefaultOpPwd"].ToString(), out defVal);
                Mems.SetAlignmentOrBitLenValue(opPwd, (ulong)defVal);
                string sNo = String.Format("{0:d9}",sNoAddr.addrValue.u32);
                // Checking first keeps the ID file free of duplicates when a serial is rewritten
                // after confirmation.
                if (!IDOrSerNO.GenModuleMather.ContainsID(sNo, idsFilePath, false))
                    IDOrSerNO.GenModuleMather.WriteID(sNo, idsFilePath, false);
                LinkModelOftenLogic.SendCommonModbusReadWriteCmds(LinkModel, memLs, new afterProcess(this.AfterResettingPwd), true, ctrlDic);
            }
            else
            {
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "写入序列号等信息失败。");
            }
        }
        /// <summary>
        /// After the password reset succeeds, rereads the addresses of the version-read button plus
        /// the password status, so the UI shows the controller's new state.
        /// </summary>
        void AfterResettingPwd(object para, object retPara)
        {
            EModbusCmdResult result = LinkModelOftenLogic.GetCmdResult(para, retPara);
            if (result == EModbusCmdResult.OK)
            {
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(true, (Hashtable)para);
                Hashtable dic = UICntDicRef.Dic.UICnts["版本读取btn"].cnt as Hashtable;
                List<MemAddress> memLs = dic["ExAddrs"] as List<MemAddress>;
                // The button's extra addresses are copied before pwdStatus is added, so its own
                // list stays unchanged.
                List<MemAddress> memLs1 = base.UIElePsr.CopyLsAddrs(memLs);
                memLs1.Add(pwdStatus.MakeACopy());
                LinkModelOftenLogic.SendCommonModbusReadWriteCmds(LinkModel, memLs1, new afterProcess(LinkModelOftenLogic.GeneralReadCnt2MemBroadCast), false, memLs1);
            }
            else
            {
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "退出厂家状态失败。");
            }
        }  
    }
}
