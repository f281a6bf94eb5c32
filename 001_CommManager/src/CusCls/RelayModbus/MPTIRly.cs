/*
 * Interprets relay Modbus replies on a serial or network channel. resolveRecvBuffForNetAndCom
 * scans the shared receive buffer with an address/function-code state machine. It asks
 * GetBackBagLen how long the next frame must be, checks the candidate with Validate (a CRC check)
 * and hands it to SlaveBytes2Cmd, which builds reply objects and reports whether more frames are
 * expected. retObj is passed by reference through that chain, so multi-frame reads for codes 57
 * and 64 collect into one list. ConstructCmd and ConstructSlaveCmd create the generic command
 * types. GetHostCmdTryConditions picks retry and timeout sections per function code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.NetWork;
using VelriFen.Globals;

namespace CommManager.CusCls.RelayModbus
{
    public class MPTIRly<ModbusHostCmdType, ModbusSlaveCmdType> : IMPTIBase
        where ModbusHostCmdType : ModbusHostCmd, new()
        where ModbusSlaveCmdType : ModbusSlaveCmd, new()

    {
        /// <summary>
        /// 无MyHost概念 因而在此传入MyHost概念
        /// </summary>
        /// <returns></returns>
        public virtual ModbusHostCmd ConstructCmd(byte fucCode = 0,
            ushort addr = 0, ushort rwcount = 0, bool bResponse = true, object cmdPara = null)
        {
            // Creates the host command type given by the generic parameter and copies in the code,
            // start address, read/write count and response flag.
            ModbusHostCmdType cmd = default(ModbusHostCmdType);
            cmd = new ModbusHostCmdType();
            cmd.fucCode = (byte)fucCode;
            cmd.memAddr = addr;
            cmd.rwCountOrCnt = rwcount;
            cmd.bHaveResponse = bResponse;
            return (ModbusHostCmd)cmd;
        }

        public virtual ModbusSlaveCmd ConstructSlaveCmd()
        {
            ModbusSlaveCmdType cmd = default(ModbusSlaveCmdType);
            cmd = new ModbusSlaveCmdType();

            return (ModbusSlaveCmd)cmd;
        }

        /// <summary>
        /// 得到正确包的长度
        /// </summary>
        /// <param name="hostCmd"></param>
        /// <param name="recvBuffer"></param>
        /// <returns></returns>
        public virtual int GetBackBagLen(ModbusHostCmd hostCmd, CusByteArray recvBuffer)
        {
            // A result of -1 means not enough bytes have arrived yet, -2 means the length field
            // disagrees with the command, and any other value is the full frame length including
            // the CRC.
            int backBagLen = -1;


            switch (hostCmd.fucCode)
            {
                // Codes 12 and 17 have fixed reply lengths of 17 and 6 bytes.
                case 12:
                    {
                        if (recvBuffer.Length >= 17)
                            backBagLen = 17;

                        break;
                    }
                case 17:
                    {
                        if (recvBuffer.Length >= 6)
                            backBagLen = 6;
                        break;
                    }
                // These codes always get a fixed 8-byte reply.
                case 5:
                case (byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_WRITE_SINGLE_REGISTER:
                case 102:
                case 111:
                case 154:
                case 155:
                case 156:
                case 157:
                    {
                        if (recvBuffer.Length >= 8)
                            backBagLen = 8;
                        break;
                    }
                case 53:
                case (byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_READ_CONFIGINFO_2:
                case 55:
                case 56:
                case 57:
                case 58:
                case 59:
                case 60:
                case 64:
                case 70:
                    {
                        // Bytes 2 and 3 hold a big-endian count of data bytes, despite the
                        // variable name. For example, 0x00 0x10 gives 16 and a 22-byte frame.
                        if (recvBuffer.Length < 4) return backBagLen;

                        byte[] cnt = recvBuffer.ToBytes(2, 2);
                        Array.Reverse(cnt);
                        var wordCount = BitConverter.ToUInt16(cnt, 0);

                        // For READ_CONFIGINFO_2 the reply must carry two bytes for each word
                        // requested by each sub-command. For example, sub-commands for 3 and 5
                        // words expect 16; any other value gives -2.
                        if (hostCmd.fucCode == (byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_READ_CONFIGINFO_2)
                        {
                            
                            int byteCounts = 0;
                            foreach (ModbusHostCmd h in hostCmd.lsSubCmd)
                            {//单个处理
                                byteCounts += h.rwCountOrCnt * 2;
                            }

                            if (byteCounts != wordCount)
                            {
                                backBagLen = -2;
                                break;
                            }

                        }

                        if (recvBuffer.Length < 6 + wordCount) return backBagLen;


                        backBagLen = 6 + wordCount;//地址 码+功能码+两个长度字节+两个CRC+内容

                        break;
                    }
                default:
                    {
                        // Other codes use a one-byte count at index 2, which must equal twice
                        // rwCountOrCnt. For example, 4 words expect 8, giving a 13-byte frame (3
                        // header bytes, 8 data bytes, 2 CRC bytes).
                        int ii = hostCmd.rwCountOrCnt * 2;

                        // READ_COILS always expects 12 data bytes, so a 17-byte frame, whatever
                        // rwCountOrCnt says.
                        if (hostCmd.fucCode == (byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_READ_COILS)
                        {
                            ii = 12;//为了达到读每位应答，而现在的远动机是16 位的
                        }
                        if (recvBuffer.Length < 3) return backBagLen;

                        //决定返回值
                        if (recvBuffer[2] == ii)
                        {
                            if (recvBuffer.Length < (ii + 5))
                                return backBagLen;

                            backBagLen = ii + 5;
                        }
                        else
                        {
                            // A count byte that does not match makes the caller drop one byte and
                            // resynchronize.
                            backBagLen = -2;
                        }
                        break;
                    }
            }

            return backBagLen;
        }


        /// <summary>
        /// 判断接收到的一个报文 
        /// 各字段是否正确
        /// 即按照命令所要求的字段 
        /// 取值角度验校
        /// </summary>
        /// <param name="hostCmd"></param>
        /// <param name="bagBytes"></param>
        /// <returns></returns>
        public bool ValidateBagWithHostCmd(ModbusHostCmd hostCmd, byte[] bagBytes)
        {
            return true;
        }
        /// <summary>
        /// 通过下位接收到的回复组成提供的应用 报文 对象
        /// </summary>
        /// <param name="hostCmd"></param>
        /// <param name="slaveBytes"></param>
        /// <param name="retObj"></param>
        /// <returns></returns>
        public virtual bool SlaveBytes2Cmd(ModbusHostCmd hostCmd, byte[] slaveBytes, ref object retObj)
        {

            switch (hostCmd.fucCode)
            {
                case 57:
                case 64:
                    {//这个特殊处理，超多读历史故障的次数
                        // Codes 57 and 64 gather frames across calls: retObj becomes a list if it
                        // is not one already, and each parsed frame is appended to it.
                        if (retObj is List<ModbusSlaveCmd> == false || retObj == null)
                        {
                            retObj = new List<ModbusSlaveCmd>();
                        }
                        List<ModbusSlaveCmd> bags = retObj as List<ModbusSlaveCmd>;

                        // The byteCnt of the newly added entry must hold at least 4 bytes for the
                        // reads below.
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
                        // Bytes 0-1 are a big-endian length; 2 is subtracted and the rest is
                        // divided by the record size, 13 bytes for code 57 and 52 for code 64. For
                        // example, 0x00 0x36 gives (54-2)/13 = 4.
                        Array.Copy(bags[bags.Count - 1].byteCnt, temp, 2);
                        Array.Reverse(temp);
                        slaveTotalRecod = BitConverter.ToUInt16(temp, 0);

                        if (hostCmd.fucCode == 57)
                        {
                            slaveTotalRecod = (ushort)((slaveTotalRecod - 2) / 13);
                        }
                        else if (hostCmd.fucCode == 64)
                        {
                            slaveTotalRecod = (ushort)((slaveTotalRecod - 2) / 52);
                        }

                        bool b = false;
                        //千万不要设置成>=，因为可能一次没有读完，就可能出现暂时相等情况
                        //没读完继续读
                        if (slaveTotalRecod + slaveCurRecod < hostTotalRecod)
                            b = true;
                        // A result of true asks the receive loop to keep reading. For example, 4
                        // plus 10 in byte 2, against 20 in byte 3, gives 14 < 20, so the result is
                        // true.
                        return b;
                    }
                default:
                    {
                        // Every other code parses the single frame into retObj and returns false,
                        // so no further frames are expected.
                        retObj = this.ConstructSlaveCmd().Bytes2Bag(slaveBytes);

                        return false;
                    }
            }
        }

        /// <summary>
        /// 得到包括发送超时 响应超时 尝试次数字段的处理
        /// </summary>
        /// <param name="hostCmd"></param>
        /// <param name="timeSetFileName"></param>
        /// <param name="DataChIndex">
        /// 通道编号 只判断网口时处理 3
        /// </param>
        /// <param name="AppCfgFile">
        /// 读取配置文件得到的应用变量如 网口响应超时 3
        /// </param>
        /// <param name="tryTimes"></param>
        /// <param name="tryInterval"></param>
        /// <param name="responseTime"></param>
        public virtual void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, int DataChIndex, SimpleCfgFile AppCfgFile,
                                                        ref int tryTimes, ref int tryInterval, ref int responseTime)
        {
            // Each branch names the section of timeSetFileName that CCommon.readcmdCfg reads into
            // the three ref values. The broadcast test (slave address 0) must come before the
            // general write-register branch, or broadcasts would get the setModuleTime section.
            if (hostCmd.fucCode == (byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_WRITE_SINGLE_REGISTER
                               && hostCmd.slaveAddr == 0)
            {
                CCommon.readcmdCfg("writeCofig", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else if (hostCmd.fucCode == (byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_WRITE_SINGLE_REGISTER
                || hostCmd.fucCode == 53)
            {
                //写时间
                CCommon.readcmdCfg("setModuleTime", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }

            else if (hostCmd.fucCode == 57)
            {
                CCommon.readcmdCfg("readLog", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }

            else if (hostCmd.fucCode == 64)
            {
                CCommon.readcmdCfg("readHisAlertion", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else if (hostCmd.fucCode == 113)
            {//读定值
                // Codes 113 and 114 stand for other requests: the caller's command is changed in
                // place to READ_CONFIGINFO_2 or 56. Later matching in resolveRecvBuffForNetAndCom
                // and GetBackBagLen then uses the new code.
                hostCmd.fucCode = (byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_READ_CONFIGINFO_2;

                CCommon.readcmdCfg("readCofig", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else if (hostCmd.fucCode == 114)
            {//写超级定值
                hostCmd.fucCode = 56;

                CCommon.readcmdCfg("writeCofig", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else
            {
                //通用常规参数
                CCommon.readcmdCfg("generalCofig", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);

                if (DataChIndex == 3)//3为网口通道
                {
                    // Only the general branch on channel 3 takes its response time from
                    // NetResponseTime; a missing or bad value keeps the one read above.
                    int netResponseTime;
                    if (int.TryParse(AppCfgFile.GetValue("NetResponseTime"), out netResponseTime))
                    {
                        responseTime = netResponseTime;
                    }
                }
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
        public virtual int resolveRecvBuffForNetAndCom(
                                                        CusByteArray recvBuffer,
                                                        object para, ref object retObj)
        {
            //处理若成功返回1 遇到不合理数据返回2              
            int rtAns = 1;
            ushort recvCrc = 0;

            ModbusHostCmd h = (ModbusHostCmd)para;

            byte recvFucCode = 0;
            // With fewer than 5 buffered bytes, nothing is touched and 1 is returned, so the bytes
            // wait for a later call.
            if (recvBuffer.Length >= 5)
            {
                //状态机://1:等待地址码2：等待功能码3：等待收帧数据
                int statusMachine = 1;

                int i = 0;
                while (i < recvBuffer.Length)
                {
                    // State 1 reads index 0 each time, because every discard resets i to 0; a byte
                    // that is not the command's slave address is dropped.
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
                            recvBuffer.CutFront(1);
                            i = 0;
                        }
                    }
                    else if (statusMachine == 2)
                    {
                        // A wrong function code drops the leading byte and goes back to state 1,
                        // so the scan resynchronizes one byte at a time. If the buffer ends right
                        // after a match, i reaches Length and the method returns 1.
                        byte tempFucCode = recvBuffer[i];
                        if (h.fucCode == tempFucCode)
                        {
                            recvFucCode = tempFucCode;

                            statusMachine = 3;

                            i++;
                        }
                        else
                        {
                            recvBuffer.CutFront(1);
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
                            // Validate is virtual, so a subclass can replace the CRC check without
                            // changing this loop.
                            if (this.Validate(cnt,h) == true)
                            {
                                //默认为Modbus通讯格式 负数不返回数据
                                //键名由HostCmd类的 int_hashCode生成
                                if (SlaveBytes2Cmd(h, cnt,
                                            ref retObj) == true)
                                {
                                    // A true result from SlaveBytes2Cmd means more frames belong
                                    // to this reply: the consumed frame is removed and scanning
                                    // goes on in the same call.
                                    recvBuffer.CutFront(cnt.Length);
                                    i = 0;

                                    statusMachine = 1;
                                }
                                else
                                {
                                    // A false result means retObj already holds the finished
                                    // reply; the buffer is emptied and 2 is returned.
                                    rtAns = 2;
                                    recvBuffer.Clear();
                                    break;
                                }
                            }
                            else
                            {
                                // A failed check drops only one byte, so a real frame that starts
                                // later in the buffer can still be found.
                                recvBuffer.CutFront(1);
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
        /// <summary>
        /// 用于处理不一样的数据校验方法
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="hostCmd"></param>
        /// <returns></returns>
        public virtual bool Validate(byte[] frame ,ModbusHostCmd hostCmd)
        {
            // The candidate frame is checked as a whole with CCommon.CRCValidate.
            return VelriFen.Globals.CCommon.CRCValidate(frame);
        }

    }
}
