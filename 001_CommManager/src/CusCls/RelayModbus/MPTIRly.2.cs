using System;
using System.Linq;

using VelriFen.NetWork;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.WorkFlow;
using CommManager.CusCls;
using CommManager.CusCls.Runtime;
using VelriFen.Globals;


namespace CommManager.CusCls.RelayModbus
{
    /// <summary>
    /// Modbus传输层,TCP   
    /// </summary>
    public class MPTIRly<ModbusHostCmdType, ModbusSlaveCmdType> : IMPTIBase 
        where ModbusHostCmdType : ModbusHostCmd ,new() 
        where ModbusSlaveCmdType : ModbusSlaveCmd ,new()
    {      
        /// <summary>
        /// 构建针对屏幕的命令
        /// </summary>
        /// <param name="fucCode">功能码</param>
        /// <param name="addr">操作地址</param>
        /// <param name="rwcount"></param>
        /// <param name="bResponse"></param>
        /// <param name="cmdPara">其它命令参数</param>
        /// <returns></returns>
        public virtual ModbusHostCmd ConstructCmd(byte fucCode = 0, ushort addr = 0x00, ushort rwcount = 0, bool bResponse = true, object cmdPara = null)
        {
            // Returns null here, so a caller that does not override this has no frame to send and
            // must check for null before using it.
            return null;
        }

        /// <summary>
        /// Returns null in this class; a subclass that needs a slave command object overrides this.
        /// </summary>
        public virtual ModbusSlaveCmd ConstructSlaveCmd()
        { return null; }

        /// <summary>
        /// 获取收包报文长度   CommFun06 CommFun10 CommFun03 CommFun04 返回值左右不一致
        /// </summary>
        /// <param name="hostCmd"></param>
        /// <param name="recvBuffer"></param>
        /// <returns></returns>
        public virtual int GetBackBagLen(ModbusHostCmd hostCmd, CusByteArray recvBuffer)
        {
            // A length of 0 here means no frame length is known from this class.
            return 0;
        }  

        /// <summary>
        /// 验证返回报文是否符合主机命令
        /// </summary>
        /// <param name="hostCmd"></param>
        /// <param name="bagBytes"></param>
        /// <returns></returns>
        public bool ValidateBagWithHostCmd(ModbusHostCmd hostCmd, Byte[] bagBytes)
        {    
            // Not virtual, so subclasses cannot change this check, and every reply is accepted
            // against any host command.
            return true;
        }

        /// <summary>
        /// 从终端返回的数据组织成命令对象
        /// </summary>
        /// <param name="hostCmd">Host命令对象</param>
        /// <param name="slaveBytes">终端返回字节数组</param>
        /// <param name="retObj">返回执行结果，用于特殊处理</param>
        /// <returns></returns>
        public virtual bool SlaveBytes2Cmd(ModbusHostCmd hostCmd, Byte[] slaveBytes, ref object retObj)
        {
            // Returning true reports a successful conversion even though nothing is filled into
            // retObj.
            return true;
        }

        /// <summary>
        /// 设置读报文的延时、响应时间和重试次数
        /// </summary>      
        /// <param name="hostCmd"></param>
        /// <param name="timeSetFileName"></param>
        /// <param name="DataChIndex"></param>
        /// <param name="AppCfgFile"></param>
        /// <param name="tryTimes">重试次数</param>
        /// <param name="tryInterval">重试间隔</param>
        /// <param name="responseTime">响应时间</param>
        public virtual void GetHostCmdTryConditions(ModbusHostCmd hostCmd, String timeSetFileName, int DataChIndex, SimpleCfgFile AppCfgFile,
            ref int tryTimes, ref int tryInterval, ref int responseTime)
        { }


        /// <summary>
        /// 解析从网路或串口接收到的字节包
        ///    tcp modbus 处理：收到报文，不完整，返回0；报文不完整，返回负数；报文完整，返回正数
        ///    485stm 处理方式：收到报文，不完整，返回0；报文不完整，还未找到帧头时返回负数(-frame.Count)，找到帧头后返回0；报文完整，返回正数
        /// </summary>
        /// <param name="recvBuffer"></param>
        /// <param name="para"></param>
        /// <param name="retObj"></param>
        /// <returns>0,收到报文不完整，　负数，报文不完整　正数，报文完整</returns>
        public virtual int resolveRecvBuffForNetAndCom(CusByteArray recvBuffer, object para, ref object retObj)
        {
            // Per the contract above, 0 means wait for more bytes, a negative value means bytes to
            // drop, and a positive value means a complete frame; this class always reports 0.
            return 0;
        }

        /// <summary>
        /// 校验一个收到的包是否正确
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="hostCmd"></param>
        /// <returns></returns>
        public virtual bool Validate(Byte[] frame, ModbusHostCmd hostCmd)
        {
            // Every frame passes here, so any real checking has to be done by a subclass override.
            return true;
        }   
    }
}
