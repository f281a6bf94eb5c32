/*
 * Adapts the Modbus transport for the SMS device. Event-log reads (code 57) collect multi-frame
 * replies, using a record size taken from the application configuration. Retry settings can be
 * overridden per command through its para value. The receive loop follows MPTIRly's state machine
 * but trims the buffer with CutFirstByteArr at most steps. All other codes and GetBackBagLen,
 * Validate and ConstructSlaveCmd come from MPTIBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.ModbusBase.TransRel;
using VelriFen.ModbusBase;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using WorkEnvironment = VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.NetWork;

namespace CommManager.CusCls.SmSModbus
{
    public class MPTISMS<ModbusHostCmdType, ModbusSlaveCmdType> : MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType>
        where ModbusHostCmdType : ModbusHostCmd, new()
        where ModbusSlaveCmdType : ModbusSlaveCmd, new()
    {
        //事件記錄(0x39)
        public override bool SlaveBytes2Cmd(ModbusHostCmd hostCmd, byte[] slaveBytes, ref object retObj)
        {
            if (hostCmd.fucCode == 57)
            {//这个特殊处理，超多读历史故障的次数
                if (retObj is List<ModbusSlaveCmd> == false || retObj == null)
                {
                    retObj = new List<ModbusSlaveCmd>();
                }
                List<ModbusSlaveCmd> bags = retObj as List<ModbusSlaveCmd>;

                // retObj keeps the list between calls, so every frame of one event-log read is
                // appended to the same list.
                bags.Add(this.ConstructSlaveCmd().Bytes2Bag(slaveBytes) as ModbusSlaveCmd);

                ushort hostTotalRecod = 0;
                ushort slaveTotalRecod = 0;
                ushort slaveCurRecod = 0;
                //本报文用回的记录总数量
                slaveCurRecod = bags[bags.Count - 1].byteCnt[2];
                //历史报文记录总数量
                hostTotalRecod = bags[bags.Count - 1].byteCnt[3];
                //我们数记录总数是
                byte[] temp = new byte[2];
                // Bytes 0-1 of the parsed data form a big-endian length, which is turned into a
                // record count below.
                Array.Copy(bags[bags.Count - 1].byteCnt, temp, 2);
                Array.Reverse(temp);
                slaveTotalRecod = BitConverter.ToUInt16(temp, 0);

                // The record length in words defaults to 93 when the 事件日志参数长度 key is absent. The
                // divisor is twice that length: for example, 93 gives 186, so a length field of
                // 374 counts (374-2)/186 = 2 records.
                int recordLen = 93;
                if (WorkEnvironment.CWorkEnvRef.env.AppCfg != null && WorkEnvironment.CWorkEnvRef.env.AppCfg.Contains("事件日志参数长度"))
                    int.TryParse(WorkEnvironment.CWorkEnvRef.env.AppCfg["事件日志参数长度"], out recordLen); 

                if (hostCmd.fucCode == 57)
                {
                    slaveTotalRecod = (ushort)((slaveTotalRecod - 2) / (recordLen *2));
                }

                bool b = false;
                //千万不要设置成>=，因为可能一次没有读完，就可能出现暂时相等情况
                //没读完继续读
                if (slaveTotalRecod + slaveCurRecod < hostTotalRecod)
                    b = true;
                // A result of true keeps the receive loop reading; once the counted records reach
                // byte 3's total, false ends the read.
                return b;
            }
            else
                return base.SlaveBytes2Cmd(hostCmd,slaveBytes,ref retObj);
        }

        public override void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, int DataChIndex, SimpleCfgFile AppCfgFile,
                                                        ref int tryTimes, ref int tryInterval, ref int responseTime)
        {
            // Base settings are read first. The code 57 section and then the section named by para
            // are read after it, in that order.
            base.GetHostCmdTryConditions(hostCmd, timeSetFileName, DataChIndex, AppCfgFile,
                                                        ref tryTimes, ref tryInterval, ref responseTime);
            if (hostCmd.fucCode == 57)
            {
                CCommon.readcmdCfg("readHisAlertion", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            //解决配置文件中没有自定义参数报错的情况
            if (hostCmd.para != null)
            {
                // The string form of para is used directly as the section name.
                string strIndex = hostCmd.para.ToString();
                CCommon.readcmdCfg(strIndex, ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
        }

        /// <summary>
        /// 处理接收到的数据 返回接收数据处理状态
        /// 1处理正常
        /// 2处理报错
        /// 3接收数据正常需特殊处理
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public override int resolveRecvBuffForNetAndCom(
                                                        CusByteArray recvBuffer,
                                                        object para, ref object retObj)
        {
            //处理若成功返回1 遇到不合理数据返回2              
            int rtAns = 1;
            ushort recvCrc = 0;

            ModbusHostCmd h = (ModbusHostCmd)para;

            byte recvFucCode = 0;
            // With fewer than 5 bytes, the buffer is left for the next call and 1 is returned.
            if (recvBuffer.Length >= 5)
            {
                //状态机://1:等待地址码2：等待功能码3：等待收帧数据
                int statusMachine = 1;

                int i = 0;
                while (i < recvBuffer.Length)
                {
                    if (statusMachine == 1)
                    {
                        byte slaveAddr = recvBuffer[i];
                        if (slaveAddr == h.slaveAddr)
                        {
                            statusMachine = 2;

                            i++;
                        }
                        else
                        {
                            // Discards go through CutFirstByteArr here, where MPTIRly cuts a
                            // single byte; the -2 branch below still cuts one byte.
                            recvBuffer.CutFirstByteArr();
                            i = 0;
                        }
                    }
                    else if (statusMachine == 2)
                    {
                        byte tempFucCode = recvBuffer[i];
                        if (h.fucCode == tempFucCode)
                        {
                            recvFucCode = tempFucCode;

                            statusMachine = 3;

                            i++;
                        }
                        else
                        {
                            recvBuffer.CutFirstByteArr();
                            i = 0;

                            statusMachine = 1;
                        }
                    }
                    else if (statusMachine == 3)
                    {
                        //表示还有完整的一帧
                        //再继续处理 CRC 的处理
                        int len = 0;
                        byte[] cnt = null;

                        //根据错误码不同情况组帧判断
                        int backBagLen = GetBackBagLen(h, recvBuffer);
                        if (backBagLen == -1)
                        {//表示长度不够，跳出循环
                            break;
                        }
                        else if (backBagLen == -2)
                        {
                            recvBuffer.CutFront(1);
                            i = 0;

                            statusMachine = 1;
                        }
                        else
                            cnt = recvBuffer.ToBytes(0, backBagLen);



                        #region 验校CRC

                        if (cnt != null)
                        {
                            if (this.Validate(cnt, h) == true)
                            {
                                //默认为Modbus通讯格式 负数不返回数据
                                //键名由HostCmd类的 int_hashCode生成
                                if (SlaveBytes2Cmd(h, cnt,
                                            ref retObj) == true)
                                {
                                    // After a frame that expects follow-ups, CutFirstByteArr is
                                    // called instead of cutting cnt.Length bytes.
                                    recvBuffer.CutFirstByteArr();
                                    i = 0;

                                    statusMachine = 1;
                                }
                                else
                                {
                                    // A finished reply empties the buffer and returns 2, as in
                                    // MPTIRly.
                                    rtAns = 2;
                                    recvBuffer.Clear();
                                    break;
                                }
                            }
                            else
                            {
                                recvBuffer.CutFirstByteArr();
                                i = 0;

                                statusMachine = 1;
                            }
                        }

                        #endregion
                    }
                }
            }
            return rtAns;
        }
    }
}
