/*
 * Contract for a Modbus transport variant. It builds host and slave commands, works out a reply's
 * length in the receive buffer, checks reply frames against the host command, decodes slave bytes
 * into a result passed out through retObj, and reads the retry count, retry interval and response
 * time from configuration.
 */
using System.Windows.Forms;
using VelriFen.Frms;
using VelriFen.NetWork;
using VelriFen.LittleDB;
using VelriFen.Globals;

namespace VelriFen.ModbusBase.TransRel
{
    public interface IMPTIBase
    {
        ModbusHostCmd ConstructCmd( byte fucCode = 0,ushort addr = 0,ushort rwCount = 0, bool bResponse = true, object cmdPara = null );
        ModbusSlaveCmd ConstructSlaveCmd();
        
        int GetBackBagLen( ModbusHostCmd hostCmd, CusByteArray recvBuffer );
        bool ValidateBagWithHostCmd( ModbusHostCmd hostCmd , byte[] bagBytes );
        bool SlaveBytes2Cmd( ModbusHostCmd hostCmd, byte[] slaveBytes, ref object retObj );
        void GetHostCmdTryConditions( ModbusHostCmd hostCmd , string timeSetFileName, int DataChIndex, VelriFen.Globals.SimpleCfgFile AppCfg, ref int tryTimes, ref int tryInterval , ref int responseTime );
        int resolveRecvBuffForNetAndCom( CusByteArray recvBuffer, object para, ref object retObj );
        bool Validate( byte[] frame,ModbusHostCmd hostCmd );


    }

}
