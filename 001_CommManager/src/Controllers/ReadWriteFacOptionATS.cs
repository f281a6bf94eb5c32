/*
 * Reads and writes a module's version, serial number and related factory settings over Modbus, and
 * can generate a serial number automatically. ControlClickCon_Click resolves the memory addresses
 * from named UI references on each click. The WriteSimpleCfg command first reads the remote
 * version and serial; afterGetModuleVer then validates or generates a serial inside a range kept
 * in a config file and writes it. AfterWriteExAddrs records the written number in the ID file and
 * reads the version block back for display. Other commands go straight to ReadWritePostProcessor.
 * The address and command fields are shared state that the callbacks read, so each callback
 * depends on the click that started it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using VelriFen.ControllerFrame;
using CommManager.CusCls;
using System.Windows.Forms;

using VelriFen.WorkFlow;
using Spring.Context;
using Spring.Context.Support;
using VelriFen.Globals;
using System.IO;
using VelriFen.LittleDB.MemDB;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame.Core;
using System.Windows.Forms.VisualStyles;
using VelriFen.IDOrSerNO;
namespace CommManager.Controllers
{
    /// <summary>
    /// 版本序列号等相关信息读写
    /// </summary>
    public class ReadWriteFacOptionATS : ControlClickCon
    {
        /// <summary>
        /// 是否自动产生序列号
        /// </summary>
        public bool AutoGenSNo
        {
            // Reads the flag from the cell named by the UI reference, and any nonzero value counts
            // as true. When the cell is missing or cannot be read, the last cached value is
            // returned.
            get
            {
                MemAddress ma = GetAddrFrmUIRef("是否自动产生序列号");
                if (ma != null
                    && Mems.GetAlignmentOrBitLenValue(ma))
                    _AutoGenSNo = ma.addrValue.u32 == 0 ? false : true;
                return _AutoGenSNo;
            }
            // Caches the value, then writes 1 or 0 to the cell and announces the change so bound
            // controls update. With no cell or no Mems, only the cache changes.
            set
            {
                _AutoGenSNo = value;
                MemAddress ma = GetAddrFrmUIRef("是否自动产生序列号");
                if (ma != null
                    && Mems != null)
                {
                    Mems.SetAlignmentOrBitLenValue(ma, (ulong)(value ? 1 : 0));
                    this.SendMemChangeMsg(ma, null, null, null);
                }
            }
        }
        protected bool _AutoGenSNo = false;
        protected LinkModel linkModel = null;
        protected LinkModelOftenLogic linkModelOftenLogic = null;

        short EngineerStatus = 3;
        short FacStatus = 4;

        /// <summary>
        /// sNoAddr and moduleVer come from the references ending in Flash, and the Remote pair from
        /// the plain names. All five are reassigned on every click in ControlClickCon_Click.
        /// </summary>
        MemAddress moduleVer = null;
        MemAddress autoIncAddr = null;
        MemAddress sNoAddr = null;
        MemAddress sNoAddrRemote = null;
        MemAddress moduleVerRemote = null;
        /// <summary>
        /// autoGenAppCfgPath is always replaced from env.AppCfg before afterGetModuleVer uses it.
        /// idsFilePath is replaced only on the automatic-generation path and otherwise keeps the
        /// value it last held.
        /// </summary>
        string idsFilePath = @"E:\IDs管理\ModuleSNos.txt";
        string autoGenAppCfgPath = @"E:\IDs管理\IDsAppCfg.txt";
        public virtual LinkModel LinkModel
        {
            get
            {
                if (linkModel == null
                    && SpringIoc.Cxt != null
                    && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }
        /// <summary>
        /// Resolved lazily from the Spring context under LinkModelOftenLogic, in the same way as
        /// LinkModel.
        /// </summary>
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                if (linkModelOftenLogic == null
                    && SpringIoc.Cxt != null
                    && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;
                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }
        }

        /// <summary>
        /// Callback for the remote version and serial read started by WriteSimpleCfg. retPara is
        /// taken as an object array holding the host command, the result and the slave reply.
        /// </summary>
        private void afterGetModuleVer(object para, object retPara)
        {
            object[] ret = retPara as object[];
            // Fewer than three entries is treated as a failed read, and nothing is written.
            if (ret.Length < 3)
            {
                MessageBox.Show(StrRes.GetString("获取模块版本信息失败。"));
                return;
            }
            ModbusHostCmd cmd = (ModbusHostCmd)ret[0];
            EModbusCmdResult retIsOk = (EModbusCmdResult)ret[1];
            ModbusSlaveCmd respond = (ModbusSlaveCmd)ret[2];
            if (retIsOk != EModbusCmdResult.OK)
            {
                MessageBox.Show(StrRes.GetString("获取模块版本信息失败。"));
                return;
            }
            // Stores the read values into the remote version and serial cells, so the checks below
            // can read them back from Mems.
            LinkModelOftenLogic.GeneralReadCnt2Mem(new List<MemAddress>() { moduleVerRemote, sNoAddrRemote }, retPara);
            SimpleCfgFile scfg = new SimpleCfgFile();
            autoGenAppCfgPath = env.AppCfg["autoGenAppCfgPath"];
            if (!File.Exists(autoGenAppCfgPath))
            {
                MessageBox.Show(StrRes.GetString("流水号配置文件丢失,写入失败。"));
                return;
            }
            scfg.Open(autoGenAppCfgPath, false);
            // These defaults are overwritten by TryParse. If any key fails to parse, or a bound or
            // the current number is zero, the write stops. The keys are the module version text
            // plus SNoMin, SNoMax or SNoCur; for example, a text X gives XSNoMin.
            uint minSNo = 2002;
            uint maxSNo = 99999;
            uint curSNo = 2003;
            string strSNo = "";
            string key = MethodDependSpringAndUIDic.GetModuleVersionTxt();
            if (!uint.TryParse(scfg[string.Format("{0}SNoMin", key)], out minSNo) ||
                !uint.TryParse(scfg[string.Format("{0}SNoMax", key)], out maxSNo) ||
                !uint.TryParse(scfg[string.Format("{0}SNoCur", key)], out curSNo) ||
            minSNo <= 0 || maxSNo <= 0 || curSNo == 0)
            {
                MessageBox.Show(StrRes.GetString("流水号范围获取失败。"));
                return;
            }
            uint deviceType = 0;
            uint sNoLowBit = 0;
            // With automatic generation on, a device that already carries a valid serial stops the
            // write. Valid here means its parsed device type equals the remote version read as u16
            // and its low part lies between minSNo and maxSNo.
            if (Mems.GetAlignmentOrBitLenValue(moduleVerRemote)
                && Mems.GetAlignmentOrBitLenValue(sNoAddrRemote)
                && GenModuleMather.ValidModuleSNo(sNoAddrRemote.addrValue.u32)
                && GenModuleMather.TryParseModuleSNo(sNoAddrRemote.addrValue.u32, ref deviceType, ref sNoLowBit)
                && deviceType == moduleVerRemote.addrValue.u16
                && sNoLowBit >= minSNo && sNoLowBit <= maxSNo
                && this.AutoGenSNo)
            {
                MessageBox.Show(StrRes.GetString("控制器模块已经存在一个符合规范的序列号。"));
                return;
            }
            if (this.AutoGenSNo)
            {
                idsFilePath = env.AppCfg["idsFilePath"];
                if (!File.Exists(idsFilePath))
                {
                    MessageBox.Show(StrRes.GetString("序列号文件丢失,无法判断自动生成的序列号是否用过。"));
                    return;
                }
                bool bFind = false;
                if (Mems.GetAlignmentOrBitLenValue(moduleVerRemote))
                {
                    // Walks upward from the stored current number and takes the first one whose
                    // nine-digit serial, built from the module version and the number, is not in
                    // the ID file. Example: if the serials for 2003 and 2004 are listed, the loop
                    // stops at 2005. The reached number is saved as SNoCur even when the range
                    // runs out, and in that case maxSNo + 1 is saved.
                    while (curSNo >= minSNo && curSNo <= maxSNo)
                    {
                        //检查是否重复
                        strSNo = string.Format("{0:d9}", GenModuleMather.GenModuleSNo(moduleVerRemote.addrValue.u32, curSNo));
                        if (
                            !GenModuleMather.ContainsID(strSNo, idsFilePath, false))
                        {
                            bFind = true;
                            break;
                        }
                        curSNo++;
                    }
                    scfg[string.Format("{0}SNoCur", key)] = curSNo.ToString();
                    scfg.Flush();

                    // When the scan found nothing, GenSNoFromUnused derives a free number from the
                    // whole ID list, and that number is checked against the file once more.
                    if (!bFind)//根据ID文件内容重新计算curSNo
                    {
                        List<string> strIds = GenModuleMather.EnumIDs(idsFilePath);
                        if (strIds != null
                            && GenModuleMather.GenSNoFromUnused(CCommon.StrList2UInt32Ls(strIds), minSNo, maxSNo, ref curSNo))
                        {
                            strSNo = string.Format("{0:d9}", GenModuleMather.GenModuleSNo(moduleVerRemote.addrValue.u32, curSNo));
                            if (!GenModuleMather.ContainsID(strSNo, idsFilePath, false))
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
                // The generated serial goes into sNoAddr, and the change is announced so the UI
                // shows it before validation.
                Mems.SetAlignmentOrBitLenValue(sNoAddr, UInt32.Parse(strSNo));
                this.SendMemChangeMsg(sNoAddr, null, null, null);
            }
            // Generated and manually entered serials pass the same test: they must follow the
            // numbering rule, their device type must equal the remote version, and their low part
            // must be in range.
            bool bValidSNo = false;//是否满足编号规则的序列号
            if (Mems.GetAlignmentOrBitLenValue(sNoAddr))
                bValidSNo = GenModuleMather.ValidModuleSNo(sNoAddr.addrValue.u32);
            if (!(bValidSNo && GenModuleMather.TryParseModuleSNo(sNoAddr.addrValue.u32, ref deviceType, ref sNoLowBit) 
                && deviceType == moduleVerRemote.addrValue.u16 
                && sNoLowBit >= minSNo && sNoLowBit <= maxSNo))
            {
                MessageBox.Show(StrRes.GetString("非法序列号。"));
                return;
            }
            // A serial already listed in the ID file is written only after the user confirms.
            if (GenModuleMather.ContainsID(string.Format("{0:d9}", sNoAddr.addrValue.u32), idsFilePath, false))
            {
                if (System.Windows.Forms.DialogResult.Yes != MessageBox.Show(StrRes.GetString("该序列号已经使用过，继续写入？"),
                    StrRes.GetString("提示"), System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Question))
                    return;
            }
            // Writes the control's extra addresses, with AfterWriteExAddrs as the completion
            // callback.
            LinkModelOftenLogic.ReadWriteActionExAddrs(LinkModel, AfterWriteExAddrs, para, true);
        }
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            base.ControlClickCon_Click(sender, e);
            // commandName is stored in a field that ReadWritePostProcessor compares later. The
            // address lookups below run for every command, not only for WriteSimpleCfg.
            commandName = (ctrlDics[sender]["CommandName"] as string);
            Hashtable cntDic = ctrlDics[sender];
            autoIncAddr = GetAddrFrmUIRef("序列号自动增加复选");
            sNoAddr = GetAddrFrmUIRef("Serial number Flash");
            moduleVer = GetAddrFrmUIRef("Module Version Flash");
            sNoAddrRemote = GetAddrFrmUIRef("Serial number");
            moduleVerRemote = GetAddrFrmUIRef("Module Version");
            // WriteSimpleCfg does not write right away. It first reads the remote version and
            // serial, and afterGetModuleVer decides whether to write.
            if (commandName == "WriteSimpleCfg")
            {
                List<MemAddress> lsMa = new List<MemAddress>() { moduleVerRemote, sNoAddrRemote };
                LinkModelOftenLogic.SendCommonModbusReadWriteCmds(LinkModel, lsMa, afterGetModuleVer, false, cntDic);
                return;
            }
            LinkModelOftenLogic.ReadWriteActionExAddrs(LinkModel, ReadWritePostProcessor, ctrlDics[sender], false);
        }

        /// <summary>
        /// For ReadSimpleCfg, the reply is stored and broadcast through the list returned by
        /// UIElePsr.CopyLsAddrs, not through the list held in the dictionary. Every command then
        /// gets a success or failure box, but only when a result can be extracted.
        /// </summary>
        protected virtual void ReadWritePostProcessor(object para, object retPara)
        {
            if (commandName == "ReadSimpleCfg")
            {
                List<MemAddress> lsExAddr = (para as Hashtable)["ExAddrs"] as List<MemAddress>;
                List<MemAddress> lsExAddrCopy = UIElePsr.CopyLsAddrs(lsExAddr);
                LinkModelOftenLogic.GeneralReadCnt2Mem(lsExAddrCopy, retPara);
                LinkModelOftenLogic.GeneralReadCntBroadCast(lsExAddrCopy, retPara);
            }
            EModbusCmdResult result = EModbusCmdResult.OK;
            if (LinkModelOftenLogic.GetCmdResult(para, retPara, ref result))
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(result == EModbusCmdResult.OK, 
                    (Hashtable)para, "", "", 500);
        }

        private void AfterWriteExAddrs(object para, object retPara)
        {
            // If no result can be extracted, the method returns without any message. An extracted
            // failure shows the write-failed box.
            EModbusCmdResult result = EModbusCmdResult.ERROR;
            if (!LinkModelOftenLogic.GetCmdResult(para, retPara, ref result))
                return;
            if (result == EModbusCmdResult.OK)
            {
                Hashtable htb = (Hashtable)para;
                // Records the serial as nine digits with leading zeros, e.g. 12345 becomes
                // 000012345, unless it is already listed, so later automatic generation skips it.
                string strtest = string.Format("{0:d9}", sNoAddr.addrValue.u32);
                if (!GenModuleMather.ContainsID(strtest, idsFilePath, false))
                    GenModuleMather.WriteID(strtest, idsFilePath, false);
                // Reads the addresses of the UI entry named 版本读取btn again, passing the list as
                // para so readFacInfoAfterWrite can store and broadcast what the device now holds.
                htb = UICntDicRef.Dic.UICnts[@"版本读取btn"].cnt as Hashtable;
                List<MemAddress> lsEx = htb["ExAddrs"] as List<MemAddress>;
                List<MemAddress> lsExCopy = UIElePsr.CopyLsAddrs(lsEx);
                LinkModelOftenLogic.SendCommonModbusReadWriteCmds(LinkModel, lsExCopy, readFacInfoAfterWrite, false, lsExCopy);
            }
            else
                LinkModelOftenLogic.GeneralSuccessFailMsgBox(false, null, "", "写入序列号等信息失败。", 500);
        }
        /// <summary>
        /// 读取序列号相关信息，显示在UI上，也传播到remote
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        public virtual void readFacInfoAfterWrite(object para, object retPara)
        {
            LinkModelOftenLogic.GeneralReadCnt2Mem(para, retPara);
            LinkModelOftenLogic.GeneralReadCntBroadCast(para, retPara);
        }
    }
}
