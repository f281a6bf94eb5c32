/*
 * Implements the protocol hooks of an MPTIBase channel in a minimal way. SlaveBytes2Cmd only
 * writes the frame kind found in byte 4 and the value of byte 2 to the console, then returns true.
 * resolveRecvBuffForNetAndCom returns 0 without reading the buffer, and GetHostCmdTryConditions
 * returns fixed retry settings. The two type parameters fix which host and slave command classes
 * the base works with.
 */
using System;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.NetWork;
using VelriFen.ControllerFrame;
using VelriFen.Globals;

namespace CommManager.CusCls.SmSModbus
{
    /// <summary>
    /// 本系统的料位太少,与经常量冲突,此类定义不稳固,基于perfect应用的MPTI扩展成的当前(数据中心-数据通讯通讯器)
    /// <para>定义插件对外的接口SlaveBytes2Cmd</para>
    /// <para>修改数据帧排序2012年10月24日</para>
    /// <para>修改数据帧头,增加数字简易验证,0x96 0x69 总长 命令 类型 ...</para>
    /// <para>函数以诸如resolveRecvBuffForNetAndCom开头(以强调返回参param为recvBuffer的处理结果)</para>
    /// 定义通讯协议的地方
    /// </summary>
    /// <typeparam name="ModbusHostCmdType"被对应的主机的ModbusHostCmd类型></typeparam>
    /// <typeparam name="ModbusSlaveCmdType"被对应的接收从机的ModbusSlaveCmd></typeparam>
    public class MPTISMS<ModbusHostCmdType, ModbusSlaveCmdType> : MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType>
        where ModbusHostCmdType : ModbusHostCmd, new()
        where ModbusSlaveCmdType : ModbusSlaveCmd, new()
    {
        public MPTISMS() : base() { }

        #region 命令接口实现


        /// <summary>
        /// 将场合相关的编程接口
        /// 接收设备发来的回复,记录解析,与hostCmd比较是否匹配
        /// 匹配放回回复的命令格式报告
        /// <para>如果该函数目的是包解析,那么新的解析方式有必要重新写通道及channelBody</para>
        /// </summary>
        /// <param name="hostCmd">hostCmd</param>
        /// <param name="slaveBytes">port接受到的字节</param>
        /// <param name="retObj">若返回为true,其为解析出来的对象</param>
        /// <returns>通讯的结果,ExecSucss为成功返回</returns>
        public override bool SlaveBytes2Cmd(ModbusHostCmd hostCmd, byte[] slaveBytes, ref object retObj)
        {

            //主机,设置命令类型
            ModbusHostCmdType hc = (ModbusHostCmdType)hostCmd;
            //声明从机命令对象
            ModbusSlaveCmd slaveCmd = new ModbusSlaveCmdType();
            // slaveBytes needs at least five bytes, or indexing throws. Byte 4 values 1, 0, 2 and
            // 3 print ACK, NAK, SEND and DESTROY, each followed by byte 2; any other value prints
            // nothing.
            switch (slaveBytes[4])
            {
                case 1:
                    Console.Out.Write("ACK");
                    Console.Out.WriteLine((UInt16)slaveBytes[2]);
                    break;
                case 0:
                    Console.Out.Write("NAK");
                    Console.Out.WriteLine((UInt16)slaveBytes[2]);
                    break;
                //发送命令
                case 2:
                    Console.Out.Write("SEND ");
                    Console.Out.WriteLine((UInt16)slaveBytes[2]);
                    break;
                //丢弃
                case 3:
                    Console.Out.Write("DESTROY ");
                    Console.Out.WriteLine((UInt16)slaveBytes[2]);
                    break;

            }

            // Returns true for every frame, and retObj is left as it came in.
            return true;
        }

        public override int resolveRecvBuffForNetAndCom(CusByteArray recvBuffer, object para, ref object retObj)
        {
            // Always reports 0 and leaves retObj unchanged.
            return 0;
        }
        #endregion

        #region Modbuss广义通道实现
        //2014年4月19日，从TCP的试验开始，从Modbus中分离出半双工的抽象类通讯通道

        /// <summary>
        /// 根据HostCmd来得到尝试次数等信息
        /// </summary>
        /// <param name="hostCmd"></param>
        /// <param name="tryTimes"></param>
        /// <param name="tryInterval"></param>
        /// <param name="responseTime"></param>
        public override void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, int DataChIndex, SimpleCfgFile AppCfgFile, ref int tryTimes, ref int tryInterval, ref int responseTime)
        {
            // The same three values are returned for every command, file name, channel index and
            // config: 2 tries, an interval of 1000 and a response time of 3000.
            tryTimes = 2;
            tryInterval = 1000;
            responseTime = 3000;
        }

        #endregion
    }
}
