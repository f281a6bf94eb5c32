/*
 * Sets up a host command with the function codes it accepts and a slave address of 0; everything
 * else is inherited from ModbusHostCmd.
 */
using System.Collections.Generic;
using VelriFen.ModbusBase;

namespace CommManager.CusCls.LXC6xxxModbus
{
    public class HostCmdLXC6320G : ModbusHostCmd
    {
        public HostCmdLXC6320G()
        {


            funcCodes = new List<byte>() { 0x01, 0x04, 0x10,
            0x0C,0x05,0x11,0x03,0x06,
             0x35, 0x36, 0x37, 0x38, 0x39,0x40, 0x9A,0x9B,0x9C,0x9D,0x66,0x6F,0x08,
            0x41 };
            slaveAddr = 0;
        }
       
    }
}
