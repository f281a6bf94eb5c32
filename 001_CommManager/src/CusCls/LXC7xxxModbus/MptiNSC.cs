/*
 * Specializes MPTIBase reply handling. Slave replies to 0x35/0x39 are gathered across several
 * frames, and the return value tells the caller whether to request more. Code 70 is decoded by
 * SlaveCmdSMS, and every other code goes to the base class. The base class supplies the retry
 * count, interval and response time first, and the timing file may then adjust them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using VelriFen.ModbusBase.TransRel;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame.WorkEnvironment;
using WorkEnvironment = VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;

namespace CommManager.CusCls.LXC7xxxModbus
{
    public class MPTINSC<ModbusHostCmdType, ModbusSlaveCmdType>
        : MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType>
        where ModbusSlaveCmdType : ModbusSlaveCmd, new()
        where ModbusHostCmdType : ModbusHostCmd, new()
    {
      public override bool SlaveBytes2Cmd(ModbusHostCmd hostCmd, byte[] slaveBytes, ref object retObj)
        {
            if (hostCmd.fucCode == 0x39 || hostCmd.fucCode == 0x35)
            {
                #region // 0x39 0x35

                // retObj carries the list from one call to the next. Anything that is not such a
                // list is replaced, so the first call starts a fresh list and later calls append
                // to it.
                if (retObj as List<ModbusSlaveCmd> == null || retObj == null)
                {
                    retObj = new List<ModbusSlaveCmd>() as object;
                }
                List<ModbusSlaveCmd> slaveCmdLs = retObj as List<ModbusSlaveCmd>;

                slaveCmdLs.Add((ModbusSlaveCmd)this.ConstructSlaveCmd().Bytes2Bag(slaveBytes));
                ushort totalCnt = 0;
                ushort curFrameCnt = 0;
                ushort nowCnt = 0;

                //如果返回的[X]字节数据不足NC，追加请求
                nowCnt = slaveCmdLs[slaveCmdLs.Count - 1].byteCnt[2];
                totalCnt = slaveCmdLs[slaveCmdLs.Count - 1].byteCnt[3];
                byte[] bscp;
                bscp = new byte[2];
                Array.Copy(slaveCmdLs[slaveCmdLs.Count - 1].byteCnt, bscp, 2);
                Array.Reverse(bscp);
                curFrameCnt = BitConverter.ToUInt16(bscp, 0);

                // iLg is 93 unless AppCfg holds the key checked below, and the 0x39 divisor is
                // iLg*2.
                int iLg = 93;
                if (WorkEnvironment.CWorkEnvRef.env.AppCfg != null
                    && WorkEnvironment.CWorkEnvRef.env.AppCfg.Contains("事件日志参数长度"))
                    int.TryParse(WorkEnvironment.CWorkEnvRef.env.AppCfg["事件日志参数长度"], out iLg);
                if (hostCmd.fucCode == 0x39)
                {
                    // With iLg 93, a curFrameCnt of 374 gives (374-2)/186 = 2 for this frame.
                    curFrameCnt = (ushort)((curFrameCnt - 2) / (iLg * 2));                                     //设备数据字字节+2  
                }
                else if (hostCmd.fucCode == 0x35)
                {
                    curFrameCnt = (ushort)((curFrameCnt - 2) / 20);                                     //设备数据字字节+2  
                }
                bool bRequestMore = false;
                // Continuing the example, nowCnt 3 and totalCnt 10 give 5 < 10, so another request
                // is asked for; once the sum reaches totalCnt, false is returned.
                if (curFrameCnt + nowCnt < totalCnt)
                    bRequestMore = true;

                return bRequestMore;

                #endregion
            }


            if (hostCmd.fucCode == 70)  // the speed samples, as the speed monitor's SlaveCmdSMS reads them
            {
                // retObj is replaced rather than appended to, and no further request is made.
                retObj = new SmSModbus.SlaveCmdSMS().Bytes2Bag(slaveBytes);
                return false;
            }
            return base.SlaveBytes2Cmd(hostCmd, slaveBytes, ref retObj);
        }
        public override void GetHostCmdTryConditions(
            ModbusHostCmd hostCmd
            , string timeSetFileName
            , int DataChIndex
            , SimpleCfgFile AppCfgFile
            , ref int tryTimes
            , ref int tryInterval
            , ref int responseTime)
        {
            // The base class fills in the defaults first, and the calls below can only adjust
            // them.
            base.GetHostCmdTryConditions(hostCmd,timeSetFileName,  DataChIndex, AppCfgFile,  ref tryTimes, ref tryInterval , ref responseTime);
            if (hostCmd.fucCode == 0x39 || hostCmd.fucCode == 0x35)
            {
                // 0x35/0x39 read the readHisAlertion entry from the timing file.
                CCommon.readcmdCfg("readHisAlertion"
                    , ref tryTimes
                    , ref tryInterval
                    , ref responseTime, timeSetFileName);
            }
            // A non-null para names a further entry in the timing file, which is read after the
            // others.
            if (hostCmd.para !=null)
            {
               string  para2  = hostCmd.para.ToString ();
               CCommon.readcmdCfg(para2
                   , ref tryTimes
                   , ref tryInterval
                   , ref responseTime, timeSetFileName);
            }
            

        }
      
    }
}
