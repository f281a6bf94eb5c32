/*
 * Finds replies in a receive buffer that match the outstanding host command and turns them into
 * slave command objects of ModbusSlaveCmdType. resolveRecvBuffForNetAndCom scans for the command's
 * slave address and function code and asks GetBackBagLen how long the reply must be. It then
 * checks the reply with Validate and hands it to SlaveBytes2Cmd. SlaveBytes2Cmd returns one parsed
 * reply, or for 0x39 and 0x40 builds a list over several frames. GetHostCmdTryConditions
 * separately picks the retry count, interval and response time by function code. All methods are
 * virtual, so a device class can replace any step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelriFen.ModbusBase.TransRel
{
    public class MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType> : IMPTIBase
                                    where ModbusHostCmdType : ModbusHostCmd, new()
                                    where ModbusSlaveCmdType : ModbusSlaveCmd, new()
    {
        public virtual ModbusHostCmd ConstructCmd(byte fucCode = 0, UInt16 addr = 0, UInt16 rwcount = 0, bool bResponse = true, object cmdPara = null)
        {
            ModbusHostCmdType ret = null;
            ret = new ModbusHostCmdType();
            ret.fucCode = fucCode;
            ret.memAddr = addr;
            ret.rwCountOrCnt = rwcount;

            ret.bHaveResponse = bResponse;
            return ret;
        }
        public virtual ModbusSlaveCmd ConstructSlaveCmd()
        {
            ModbusSlaveCmdType ret = null;
            ret = new ModbusSlaveCmdType();
            return ret;
        }

        /// <summary>
        /// Offsets count from the start of recvBuffer, which must already begin with the slave
        /// address and function code. Fixed-length replies are 17 bytes for 0x0C, 6 for 0x11, and 8
        /// for the 0x05/0x06/0x66/0x6F/0x9A–0x9D group.
        /// </summary>
        public virtual int GetBackBagLen(ModbusHostCmd hostCmd, NetWork.CusByteArray recvBuffer)//返回长度为正的:返回包长度==-1:长度不够==-2:还没读到长度字段==-3:作为长度计算的字段格式不正确
        {
            int retIndex = -1;
            switch (hostCmd.fucCode)
            {
                case (byte)0x0C:
                    if (recvBuffer.Length >= 17)
                    {
                        retIndex = 17;
                    }
                    break;
                case (byte)17:
                    if (recvBuffer.Length >= 6)
                    {
                        retIndex = 6;
                    }
                    break;
                case (byte)0x5:
                case (byte)0x6:
                case (byte)0x66:
                case (byte)0x6f:
                case (byte)0x9A:
                case (byte)0x9B:
                case (byte)0x9C:
                case (byte)0x9D:
                    if (recvBuffer.Length >= 8)
                    {
                        retIndex = 8;
                    }
                    break;
                case (byte)0x35:
                case (byte)0x36:
                case (byte)0x37:
                case (byte)0x38:
                case (byte)0x39:
                case (byte)0x3A:
                case (byte)0x3B:
                case (byte)0x3C:
                case (byte)0x40:
                case (byte)0x41:
                case (byte)0x46:
                    if (recvBuffer.Length >= 4)
                    {
                        // Bytes 2–3 hold a big-endian payload length. The frame adds address,
                        // function, length and CRC to it, so a length of 10 needs 16 bytes.
                        byte[] fouthFiveByte = recvBuffer.ToBytes(2, 2);
                        Array.Reverse(fouthFiveByte);
                        var retLength = BitConverter.ToUInt16(fouthFiveByte, 0);

                        // For 0x36 the length must equal two bytes per requested register across
                        // all sub-requests. Otherwise -2 is returned, even before the whole frame
                        // has arrived.
                        if (hostCmd.fucCode == 0x36)
                        {
                            int iRecvLen = 0;
                            foreach (var it in hostCmd.lsSubCmd)
                            {
                                iRecvLen += it.rwCountOrCnt * 2;
                            }
                            if (iRecvLen != retLength)
                            {
                                retIndex = -2;
                                break;
                            }
                        }

                        if (recvBuffer.Length >= 6 + retLength)
                        {
                            retIndex = 6 + retLength;
                        }
                        else
                        {
                            break;
                        }
                    }
                    break;
                default:
                    // Other replies carry a one-byte count at offset 2 that must equal twice the
                    // requested count, or 12 for function 1. Reading 3 registers expects 6, giving
                    // an 11-byte frame; a mismatch gives -2.
                    int bagLen = hostCmd.rwCountOrCnt * 2;
                    if (hostCmd.fucCode == 1)
                    {
                        bagLen = 12;
                    }
                    if (recvBuffer.Length >= 3)
                    {
                        if (recvBuffer[2] == bagLen)
                        {
                            if (recvBuffer.Length >= (bagLen + 5))
                            {
                                retIndex = bagLen + 5;
                            }
                        }
                        else
                        {
                            retIndex = -2;
                        }
                    }
                    break;
            }
            return retIndex;
        }
        public bool ValidateBagWithHostCmd(ModbusHostCmd hostCmd, byte[] bagBytes)
        {
            switch (hostCmd.fucCode)
            {
                case 1:
                case 3:
                case 4:
                case 5:
                case 6:
                case (byte)0x36:
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns true when more frames must be read for the same command and false when the reply
        /// is complete; retObj receives the result in both cases.
        /// </summary>
        public virtual bool SlaveBytes2Cmd(ModbusHostCmd hostCmd, byte[] slaveBytes, ref object retObj)
        {
            switch (hostCmd.fucCode)
            {
                case 0x39:
                case 0x40:
                    // retObj carries the list across calls, so each frame of a 0x39/0x40 reply is
                    // appended to what earlier calls collected. Any other value is replaced by a
                    // new list.
                    if (!(retObj is List<ModbusSlaveCmd>) || retObj == null)
                    {
                        retObj = new List<ModbusSlaveCmd>();
                    }
                    var retCmdList = (List<ModbusSlaveCmd>)retObj;
                    retCmdList.Add((ModbusSlaveCmd)ConstructSlaveCmd().Bytes2Bag(slaveBytes));

                    UInt16 iCurPackNo = 0, iPackNo = 0, iNoForAddr = 0;
                    // 0x39 and 0x40 are raw-byte codes for the base slave lists, so byteCnt is the
                    // whole body. Bytes 0–1 are the big-endian length field, and bytes 2 and 3
                    // feed the comparison below. The body must therefore hold at least four bytes.
                    iNoForAddr = retCmdList[retCmdList.Count - 1].byteCnt[2];

                    iCurPackNo = retCmdList[retCmdList.Count - 1].byteCnt[3];
                    Byte[] totalLenth = new Byte[2];
                    Array.Copy(retCmdList[retCmdList.Count - 1].byteCnt, totalLenth, 2);
                    Array.Reverse(totalLenth);
                    iPackNo = (BitConverter.ToUInt16(totalLenth, 0));
                    // The length minus 2 is divided by the record size: a 0x39 length of 41 gives
                    // 39/13 = 3.
                    if (hostCmd.fucCode == 0x39)
                    {
                        iPackNo = (ushort)((iPackNo - 2) / 13);
                    }
                    else if (hostCmd.fucCode == 0x40)
                    {
                        iPackNo = (ushort)((iPackNo - 2) / 52);
                    }

                    bool flag = false;

                    // With iPackNo 3 and iNoForAddr 0, a frame whose byte 3 is 5 returns true and
                    // reading continues. If byte 3 is 3, it returns false.
                    if (iPackNo + iNoForAddr < iCurPackNo)
                        flag = true;

                    return flag;
                default:
                    // A single-frame reply yields one parsed slave command and returns false, so
                    // the caller finishes.
                    retObj = ConstructSlaveCmd().Bytes2Bag(slaveBytes);
                    break;
            }
            return false;
        }

        /// <summary>
        /// Passes a section key, chosen by function code and slave address, together with
        /// timeSetFileName to readcmdCfg, which fills the three ref values. Conditions are checked
        /// in order, so function 6 sent to slave 0 never reaches the second branch.
        /// </summary>
        public virtual void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, int DataChIndex, Globals.SimpleCfgFile AppCfgFile ,ref int tryTimes, ref int tryInterval, ref int responseTime)
        {
            if (hostCmd.fucCode == 6 && hostCmd.slaveAddr == 0)//写设置文件
            {
                Globals.CCommon.readcmdCfg("writeCofig", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else if (hostCmd.fucCode == 6 || hostCmd.fucCode == 0x35)//广播命令为校时命令
            {
                Globals.CCommon.readcmdCfg("setModuleTime", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else if (hostCmd.fucCode == 0x39)
            {
                Globals.CCommon.readcmdCfg("readLog", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else if (hostCmd.fucCode == 0x40)
            {
                Globals.CCommon.readcmdCfg("readHisAlertion", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else if (hostCmd.fucCode == 0x71)//集团专用命令
            {
                // Rewrites the caller's function code to 0x36 (and 0x72 to 0x38 below). Encoding
                // and reply matching afterwards use the rewritten code.
                hostCmd.fucCode = 0x36;
                Globals.CCommon.readcmdCfg("readCofig", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else if (hostCmd.fucCode == 0x72)
            {
                hostCmd.fucCode = 0x38;
                Globals.CCommon.readcmdCfg("writeCofig", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
            }
            else
            {
                Globals.CCommon.readcmdCfg("generalCofig", ref tryTimes, ref tryInterval, ref responseTime, timeSetFileName);
                if (DataChIndex == 3)//只对网络的超时进行了专门设置
                {
                    int netResponseTime;
                    // NetResponseTime replaces the response time only when it parses as an
                    // integer; otherwise the generalCofig value stays.
                    if (int.TryParse(AppCfgFile.GetValue("NetResponseTime"), out netResponseTime))
                    {
                        responseTime = netResponseTime;
                    }
                }
            }
        }
        /// <summary>
        /// Returns 2 once a complete reply has been handled and the buffer cleared. Otherwise it
        /// returns 1, so the caller waits for more bytes. With fewer than five buffered bytes
        /// nothing is examined.
        /// </summary>
        public virtual int resolveRecvBuffForNetAndCom(NetWork.CusByteArray recvBuffer, object para, ref object retObj)
        {
            int result = 1;
            uint recvDest = 0;
            ModbusHostCmd hostCmd = (ModbusHostCmd)para;
            byte fucCodeTmp = 0;
            if (recvBuffer.Length >= 5)
            {
                int step = 1;
                // i only takes the values 0, 1 or 2, one per step. Each mismatch drops one front
                // byte and restarts at step 1, so the loop ends either by returning or when the
                // buffer runs out.
                for (int i = 0; i < recvBuffer.Length; )
                {
                    switch (step)
                    {
                        case 1://地址码
                            var addr = recvBuffer[i];
                            if (addr == hostCmd.slaveAddr)
                            {
                                step = 2;
                                i++;
                            }
                            else
                            {
                                recvBuffer.CutFront(1);
                                i = 0;
                            }
                            break;
                        case 2://功能码
                            var func = recvBuffer[i];
                            // A reply whose function byte differs from the command's, including
                            // one with the high bit set, is discarded byte by byte like noise.
                            if (hostCmd.fucCode == func)
                            {
                                fucCodeTmp = func;
                                step = 3;
                                i++;
                            }
                            else
                            {
                                recvBuffer.CutFront(1);
                                i = 0;
                                step = 1;
                            }
                            break;
                        case 3://长度码
                            int n1 = 0;
                            Byte[] receiver = null;
                            int iLength = GetBackBagLen(hostCmd, recvBuffer);

                            // Not enough bytes yet: returns with the buffer untouched, so a later
                            // call can finish the frame.
                            if (iLength == -1)
                            {
                                return result;
                            }
                            // -2 means the length field disagrees with the command, so the current
                            // start byte is dropped and scanning resumes.
                            if (iLength == -2)
                            {
                                recvBuffer.CutFront(1);
                                i = 0;
                                step = 1;
                            }
                            else
                                receiver = recvBuffer.ToBytes(0, iLength);

                            if (receiver != null)
                            {
                                if (Validate(receiver, hostCmd))
                                {
                                    // True means another frame belongs to this reply. Only this
                                    // frame is removed, and the loop looks for the next one in the
                                    // same buffer.
                                    if (SlaveBytes2Cmd(hostCmd, receiver,ref retObj))
                                    {
                                        recvBuffer.CutFront(receiver.Length);
                                        i = 0;
                                        step = 1;
                                    }
                                    else//读取数据完成
                                    {
                                        result = 2;
                                        recvBuffer.Clear();
                                        return result;
                                    }
                                }
                                else
                                {
                                    // A failed check drops only one byte, so a real frame that
                                    // starts inside the rejected bytes can still be found.
                                    recvBuffer.CutFront(1);
                                    i = 0;
                                    step = 1;
                                }
                            }
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the whole frame, CRC bytes included, with CCommon.CRCValidate.
        /// </summary>
        public virtual bool Validate(byte[] frame, ModbusHostCmd hostCmd)
        {
            return Globals.CCommon.CRCValidate(frame);
        }
    }
}
