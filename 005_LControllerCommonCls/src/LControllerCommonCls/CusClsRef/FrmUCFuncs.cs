/*
 * Provides helper routines for the WinForms pages of a controller application, all working through
 * the `env` object inherited from `ClsRefEnv` (its config file, its model and its form
 * broadcaster). Edit values are loaded from and saved to the app config file, keyed by the name
 * after "J/" in each control's Tag. Calibration elements are built one field at a time with
 * `AddCoEle` and then sent together as one `CoordinatePara` message through `SendCoMsg`. Modbus
 * read replies are unpacked into model memory by `ParseUniversalReadRet`, after which the
 * `MemChanged` senders tell every form to refresh the affected ranges.
 */
using VelriFen.WorkFlow;
using LControllerCommonCls.UCs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Spring.Context.Support;
using LControllerCommonCls.CusCls;
using DFUOperation;
using USBOperation;
using VelriFen.ModbusBase;
using VelriFen.Real_Mem_Ctrl;
using AppCommonClassLibrary;
using CusTextBoxDouble = VelriFen.UCs.CusTextBoxDouble;

namespace LControllerCommonCls.CusClsRef
{
    public class FrmUCFuncs : ClsRefEnv
    {
        public FrmUCFuncs()
        { 
        }

        /// <summary>
        /// Changes the control only when its Tag yields a name, the stored text parses and the
        /// number lies within the control's own limits; otherwise the control keeps its current
        /// value, and controls of any other type are ignored.
        /// </summary>
        public void TryLoadControlCfgDataEach(Control ctrl)
        {
            string jTag = GetJTagName(ctrl);
            if (jTag == null || jTag == "")
                return;
            string cfgValue = env.AppCfgFile.GetValue(jTag);
            if (ctrl is NumericUpDown)
            {
                NumericUpDown ud = (NumericUpDown)ctrl;
                decimal udCfgValue = 0;
                if (decimal.TryParse(cfgValue, out udCfgValue))
                {
                    // The range check comes first because setting `NumericUpDown.Value` outside
                    // Minimum..Maximum throws `ArgumentOutOfRangeException`.
                    if (udCfgValue >= ud.Minimum && udCfgValue <= ud.Maximum)
                    {
                        ud.Value = udCfgValue;
                    }
                }
            }
            else if (ctrl is CusTextBoxDouble)
            {
                CusTextBoxDouble cusTxt = (CusTextBoxDouble)ctrl;
                double cusTxtCfgValue = 0;
                if (double.TryParse(cfgValue, out cusTxtCfgValue))
                {
                    if (cusTxtCfgValue >= cusTxt.Min && cusTxtCfgValue <= cusTxt.Max)
                    {
                        cusTxt.Value = cusTxtCfgValue;
                    }
                }
            }
        }

        public JiaoZhunFlowEle ConstructCoordiEle(double curValue, int coodiParaAddr, double coodiValue, bool bWriteCfgFile)
        {
            JiaoZhunFlowEle jiaoZhunFlowEle = new JiaoZhunFlowEle();
            jiaoZhunFlowEle.curValue = curValue;
            jiaoZhunFlowEle.coodiParaAddr = coodiParaAddr;
            // The ushort cast drops any fraction, so a target of 12.7 is stored as 12.
            jiaoZhunFlowEle.coodiValue = (ushort)coodiValue;
            jiaoZhunFlowEle.bWriteCfgFile = bWriteCfgFile;
            return jiaoZhunFlowEle;
        }

        /// <summary>
        /// Returns the text between "J/" and the next ";" after it, or up to the end of the Tag.
        /// For example, "g/Mem/RAM;J/Volt;x" gives "Volt" and "J/Volt" also gives "Volt". It
        /// returns null when there is no Tag or no "J/", and "" for "J/;".
        /// </summary>
        public string GetJTagName(Control ctrl)
        {
            if (ctrl.Tag == null || !ctrl.Tag.ToString().Contains("J/"))
                return null;
            string cfgName = ctrl.Tag.ToString();
            int tagPos = cfgName.IndexOf("J/");
            int tagEndPos = cfgName.IndexOf(";", tagPos);
            if (tagEndPos > 0)
                cfgName = cfgName.Substring(tagPos + 2, tagEndPos - tagPos - 2);
            else
                cfgName = cfgName.Substring(tagPos + 2);
            return cfgName;
        }

        //将当前控件的数据保存到cfg文件
        public void TrySaveControlCfgDataEach(Control ctrl)
        {
            string cfgName = GetJTagName(ctrl);
            if (cfgName == null || cfgName == "")
                return;
            if (ctrl is NumericUpDown)
            {
                NumericUpDown ud = (NumericUpDown)ctrl;
                // Both values are written with the current culture's `ToString`, which the
                // culture-dependent `TryParse` calls in `TryLoadControlCfgDataEach` read back.
                env.AppCfgFile.SetValue(cfgName, ud.Value.ToString());
            }
            else if (ctrl is CusTextBoxDouble)
            {
                CusTextBoxDouble cusTxt = (CusTextBoxDouble)ctrl;
                env.AppCfgFile.SetValue(cfgName, cusTxt.Value.ToString());
            }
        }

        /// <summary>
        /// Disabled text boxes add no element and are not saved. When the config key "不检验当前值" is
        /// "Yes", the label's number is taken as the current value without any check. Otherwise the
        /// element is added first with a current value of 0 and then marked from the label and the
        /// tolerance settings.
        /// </summary>
        public void AddCoEle(List<JiaoZhunFlowEle> list, Label lbl, CusTextBoxDouble cusTxt, int coParaAddr, bool bWriteCfgfile, string viewName)
        {
            if (!cusTxt.Enabled)
                return;
            double curValue = 0;
            if (env.AppCfgFile.GetValue("不检验当前值") == "Yes")
            {
                VelriFen.Globals.CCommon.GetFirstDouble(lbl.Text, ref curValue);
                JiaoZhunFlowEle jiaoZhunFlowEle = ConstructCoordiEle(curValue, coParaAddr, cusTxt.Value, bWriteCfgfile);
                string jTag = GetJTagName(cusTxt);
                jiaoZhunFlowEle.CoParaName = jTag;
                jiaoZhunFlowEle.ViewName = viewName;
                list.Add(jiaoZhunFlowEle);
            }
            else
            {
                JiaoZhunFlowEle jiaoZhunFlowEle = ConstructCoordiEle(curValue, coParaAddr, cusTxt.Value, bWriteCfgfile);
                string jTag = GetJTagName(cusTxt);
                jiaoZhunFlowEle.CoParaName = jTag;
                jiaoZhunFlowEle.ViewName = viewName;
                list.Add(jiaoZhunFlowEle);
                // If the label text holds no number, the element keeps current value 0 and gets
                // result code 3.
                if (VelriFen.Globals.CCommon.GetFirstDouble(lbl.Text, ref curValue))
                {
                    string allPercent = env.AppCfgFile.GetValue("all_CoPer");
                    string textPercent = env.AppCfgFile.GetValue(jTag + "_CoPer");
                    double dAllPerPer;
                    double dAllPerTxt;
                    // If either percentage is missing or does not parse, the element stays as
                    // added, with current value 0 and no result code.
                    if (double.TryParse(allPercent, out dAllPerPer) && double.TryParse(textPercent, out dAllPerTxt))
                    {
                        dAllPerPer /= 100;
                        dAllPerTxt /= 100;
                        // The tolerance is the sum of the global and per-field percentages applied
                        // to the target. With target 220, all_CoPer 2 and Volt_CoPer 3, the limit
                        // is 5% of 220, which is 11. A label reading of 230 differs by 10 and
                        // passes, storing 230 as the current value. A reading of 235 differs by 15
                        // and fails, giving code 4 and `uNewCoPara` 5.
                        if (Math.Abs(cusTxt.Value - curValue) > Math.Abs(cusTxt.Value * (dAllPerPer + dAllPerTxt)))
                        {
                            jiaoZhunFlowEle.coResult = 4;
                            jiaoZhunFlowEle.uNewCoPara = (ushort)((dAllPerPer + dAllPerTxt) * 100);
                        }
                        else
                        {
                            jiaoZhunFlowEle.curValue = curValue;
                            jiaoZhunFlowEle.coodiValue = cusTxt.Value;
                        }
                    }
                }
                else //界面没有显示
                {
                    jiaoZhunFlowEle.coResult = 3;   //表示读操作无反应
                }
            }
            // Runs in both modes, so the target typed by the user is kept in the config file even
            // when the check fails.
            TrySaveControlCfgDataEach(cusTxt);
        }

        /// <summary>
        /// Sends the whole list built by `AddCoEle` as one prioritized instruction to the model,
        /// passing along the post-processing callback and its argument.
        /// </summary>
        public void SendCoMsg(List<JiaoZhunFlowEle> list, afterProcess postProc, object para)
        {
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.CoordinatePara;
            msg.MsgContent = list;
            msg.PostProcessor = postProc;
            msg.Para = para;
            env.model.ExeInstructionPrior(msg);
        }

        /// <summary>
        /// Colours the label only, without building any calibration element. It uses the single
        /// percentage "all_CoPer_Normal": for target 100 with a setting of 5, a reading of 96 turns
        /// the label green-yellow and 94 turns it red. A label without a number also turns it red,
        /// while an unparsable percentage leaves the colour unchanged.
        /// </summary>
        public void CoordinateClr(Label lbl, CusTextBoxDouble cusTxt)
        {
            if (!cusTxt.Enabled)
                return;
            double curValue = 0;
            string jTag = GetJTagName(cusTxt);
            if (VelriFen.Globals.CCommon.GetFirstDouble(lbl.Text, ref curValue))
            {
                string allPercent = env.AppCfgFile.GetValue("all_CoPer_Normal");
                double dAllPerPer = 0;
                if (double.TryParse(allPercent, out dAllPerPer))
                {
                    dAllPerPer /= 100;
                    if (Math.Abs(cusTxt.Value - curValue) > Math.Abs(cusTxt.Value * dAllPerPer))
                    {
                        lbl.BackColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        lbl.BackColor = System.Drawing.Color.GreenYellow;
                    }
                }
            }
            else
                lbl.BackColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Divides the scrollbar value by `dividedby` and splits the result into hours, minutes and
        /// seconds, where only the seconds part uses `fmtStr`. For example, 45 gives "45s", 125
        /// gives "2m 5s" and 3725 gives "1h 2m 5s" (3725/60 = 62 minutes, of which 62 % 60 = 2
        /// remain after the hour).
        /// </summary>
        public void GeneralSecondsView(Label lbl, VelriFen.UCs.ScrollBarEx sbar, double dividedby = 1, string fmtStr = "0.")
        {
            double dValue = sbar.Value / dividedby;
            if (dValue < 60)
            {
                lbl.Text = dValue.ToString(fmtStr) + "s";                
            }
            else if (dValue >= 60 && dValue < 3600)
            {
                lbl.Text = ((int)dValue / 60).ToString() + "m " + (dValue % 60).ToString(fmtStr) + "s";
            }
            else if (dValue >= 3600)
            {
                lbl.Text = ((int)dValue / 60 / 60).ToString() + "h "
                    + ((int)dValue / 60 % 60).ToString() + "m "
                    + (dValue % 60).ToString(fmtStr) + "s";
            }
        }

        public void ParseUniversalReadRet(ModbusHostCmd readCmd, ModbusSlaveCmd retCmd)
        {
            CommonControlMem m = env.model.Mems;
            // `retBias` is where the current sub-command's data starts within the reply values. It
            // advances by each sub-command's count, so it must be updated even for function codes
            // that store nothing.
            int retBias = 0;    //如果上报指令中包含通断报警，电源电压，电源频率等信息，则需要考虑类型映射
            foreach (ModbusHostCmd cmd in readCmd.lsSubCmd)
            {
                switch (cmd.fucCode)
                {
                    case ModbusHostCmd.ModbusFuc_ReadHoldingReg: 
                        // Holding registers go to the address the sub-command read from, while
                        // input registers and the slave ID go to fixed RAM addresses 1001 and
                        // 1004.
                        m.SetUshortValues(env.model.RAMMemName, (int)cmd.memAddr, 0, retCmd.addrCnt, retBias, (int)cmd.rwCountOrCnt);
                        break;
                    case ModbusHostCmd.ModbusFuc_ReadInputReg:
                        m.SetUshortValues(env.model.RAMMemName, 1001, 0, retCmd.addrCnt, retBias, (int)cmd.rwCountOrCnt);
                        break;
                    case ModbusHostCmd.ModbusFuc_ReadCoils:
                        m.SetUshortValues(env.model.StatusRegs, 0, 0, retCmd.addrCnt, retBias, 6);
                        break;
                    case ModbusHostCmd.ModbusFuc_ReadSlaveId:
                        m.SetUshortValues(env.model.RAMMemName, 1004, 0, retCmd.addrCnt, retBias, (int)cmd.rwCountOrCnt); 
                        break;
                    case ModbusHostCmd.ModbusFuc_ReadInputStatus:
                        break;
                    default:
                        break;
                }
                // Coil reads always take 6 slots, matching the six status registers filled above.
                // For example, 10 holding registers, then coils, then 2 input registers start at
                // offsets 0, 10 and 16.
                if (cmd.fucCode == ModbusHostCmd.ModbusFuc_ReadCoils)
                    retBias += 6;   //DI0~DI5
                else
                    retBias += cmd.rwCountOrCnt;
            }
        }

        public void SendCmd(byte fucCode, ushort memAddr, ushort rwCountOrCnt, bool bResponse = true, bool bPrior = false)
        {
            try
            {
                // The slave address is always forced to 1. Exceptions from building or sending the
                // command are only logged, so callers get no signal that it failed.
                ModbusHostCmd cmd = env.model.MPTI.ConstructCmd(fucCode,
                                                              memAddr,
                                                              rwCountOrCnt,
                                                              bResponse);
                cmd.slaveAddr = 1;
                if (bPrior)
                    env.model.SendComReadCmd(cmd, true);
                else
                    env.model.SendComReadCmd(cmd);
            }
            catch (Exception e)
            {
                env.WriteLogWithTime("SendCmd:" + e.Message);
            }
        }

        //向界面广播自己的配置参数页改变命令
        public void SendFlashMemChangedMsg(int addrStart, int addrEnd = -1)
        {
            // The default of -1 marks a single-address change, so the range becomes
            // addrStart..addrStart.
            if(addrEnd == -1)
                addrEnd = addrStart;
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.MemChanged;
            msg.MsgContent = env.model.CtrlMemOp.ConsMmRange(env.model.FlashMemName, addrStart, addrEnd);
            env.frmMsgBroadcastor.BroadcastMsg(msg);
        }

        //向所有窗口广播指定内存区域的改变消息
        public void SendMemChangedMsg(string memName, int addrStart, int addrEnd = -1)
        {
            if (addrEnd == -1)
                addrEnd = addrStart;
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.MemChanged;
            msg.MsgContent = env.model.CtrlMemOp.ConsMmRange(memName, addrStart, addrEnd);
            env.frmMsgBroadcastor.BroadcastMsg(msg);
        }

        //向目标窗体控件发出（全局）消息，比如控件的tag设置为"g/Mem/"+"内存名称"
        //更新控件数据的常规做法：内存数据后台定时更新->向目标控件发出Mem刷新消息通知->控件处理刷新消息，进行刷新
        public void SendMemChangedMsg(List<MemRange> ranges)
        {
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.MemChanged;
            msg.MsgContent = ranges;
            env.frmMsgBroadcastor.BroadcastMsg(msg);
        }

        //调用界面的消息传送机制，更新所有界面的RAM区、状态寄存器及日志寄存器显示数据
        public void SendRAMMemChangedMsg()
        {
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.MemChanged;
            // Covers RAM 0..1023 together with the six status registers filled from coil reads,
            // plus the log register, whose end address is passed as -1.
            List<MemRange> ranges = env.model.CtrlMemOp.ConsMmRange(env.model.RAMMemName,0,1023);
            ranges.Add(new MemRange(env.model.StatusRegs, 0, 5));
            ranges.Add(new MemRange(env.model.LogReg, 0, -1));
            msg.MsgContent = ranges;
            env.frmMsgBroadcastor.BroadcastMsg(msg);
        }

        //在界面上根据情况将当前控件的所有内存变量存储到Flash中去
        public void TrySaveControlDataToFlashMemEach(Control ctrl, bool bBroadCastChange = false)
        {
            env.model.CtrlMemOp.SaveCtrl_BroMsg_MmChTrigger(ctrl, env.model.Mems,env.frmMsgBroadcastor,false,bBroadCastChange);           
        }

        //判断所有控件是否都没有格式化显示内容（该方法并没有判断发电还是耗电状态）
        public bool IsGenNormal(List<Control> lsCtrls)
        {
            // Returns false at the first control that has any formatted display text, and true
            // when none do, including for an empty list.
            foreach (Control ctrl in lsCtrls)
			{
                List<string> viewStrs = env.model.CtrlMemOp.GetFormattedDisplays(env.model.Mems.GetCtrlCnt(ctrl.Name), env.model.Mems);
                if (viewStrs.Count > 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
