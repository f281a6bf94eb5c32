/*
 * Gives word, byte, bit and bit-field reads and writes over one named region of the controller
 * memory. Every call goes to the memory object reached through env.model.Mems and passes
 * proxyMemName as the region key. The name comes from the two-argument constructor or
 * ProxyMemName, and changing it sends all later calls to another region. Getters throw when the
 * memory reports a failed read, while setters return no status. Bit positions are 1-based at this
 * layer.
 */
using System;
using System.Windows.Forms;

namespace LControllerCommonCls.CusClsRef
{
    public class ControllerMemOPProxy:ClsRefEnv
    {
        public byte[] bakeupMem;
        public int modulAddr = 0;
        public int moduleDisc = 207;
        /// <summary>
        /// Region key sent with every memory call; it stays "no" until the two-argument constructor
        /// or ProxyMemName sets it.
        /// </summary>
        protected string proxyMemName = "no";

        public ControllerMemOPProxy()
            : base()
        { 
        
        }

        //根据代理内存名称构造此对象
        public ControllerMemOPProxy(VelriFen.Real_Mem_Ctrl.CommonControlMem mems, string proxyMemName)
            : base()
        {
            this.proxyMemName = proxyMemName;
        }

        /// <summary>
        /// Hides the base Mems and reads the memory through env.model on every access, so it uses
        /// whatever model env holds at call time.
        /// </summary>
        public new VelriFen.Real_Mem_Ctrl.CommonControlMem Mems  //当前控制器使用的实际内存
        {
            get
            { 
                return env.model.Mems;
            }        
        }

        public string ProxyMemName
        {
            get
            { 
                return proxyMemName;
            }

            set
            { 
                proxyMemName = value;
            }        
        }

        /// <summary>
        /// Word access by index within the proxied region; a read throws "outOfIndex" when
        /// GetUshortValue reports failure, while a write ignores any failure.
        /// </summary>
        public ushort this[int idx]
        {
            get 
            {
                ushort ret = 0;
                if (Mems.GetUshortValue(proxyMemName, idx, ref ret)) return ret;
                else throw new Exception("outOfIndex");
            }

            set 
            {
                Mems.SetUshortValue(proxyMemName, idx, value);
            }
        }

        //温度传感器ADC的X
        public ushort[][] TempSensorX
        {
            get
            {
                // Fetches nested ulong lists from the region and converts them to jagged ushort
                // arrays; the other five sensor tables repeat this call and change only the second
                // argument.
                return VelriFen.Globals.CCommon.CnvrtListListUlong2ArrArrUshort(Mems.GetPossibleVauless(proxyMemName, 104, -1, 16));
            }
        }

        //温度传感器的温度
        public ushort[][] TempSensorY
        {
            get
            {
                return VelriFen.Globals.CCommon.CnvrtListListUlong2ArrArrUshort(Mems.GetPossibleVauless(proxyMemName, 88, -1, 16));
            }
        }

        //油温传感器ADC的X
        public ushort[][] OilSensorX
        {
            get
            {
                return VelriFen.Globals.CCommon.CnvrtListListUlong2ArrArrUshort(Mems.GetPossibleVauless(proxyMemName, 137, -1, 16));
            }
        }

        //油温传感器相对于标准参考电阻的温度
        public ushort[][] OilSensorY
        {
            get
            {
                return VelriFen.Globals.CCommon.CnvrtListListUlong2ArrArrUshort(Mems.GetPossibleVauless(proxyMemName, 121, -1, 16));
            }
        }

        //油压传感器ADC的X
        public ushort[][] OilPaSensorX
        {
            get
            {
                return VelriFen.Globals.CCommon.CnvrtListListUlong2ArrArrUshort(Mems.GetPossibleVauless(proxyMemName, 71, -1, 16));
            }
        }

        //油压传感器气压值，参考值
        public ushort[][] OilPaSensorY
        {
            get
            {
                return VelriFen.Globals.CCommon.CnvrtListListUlong2ArrArrUshort(Mems.GetPossibleVauless(proxyMemName, 55, -1, 16));
            }
        }

        public void SetValue(int addr, ushort value)
        {
            Mems.SetUshortValue(proxyMemName, addr, value); 
        }

        public void SetValue(int addr, ushort[] values)
        {
            Mems.SetUshortValues(proxyMemName, addr, values); 
        }

        public void SetValue(int addr, ushort[] values, int startIndex, int len)
        {
            Mems.SetUshortValues(proxyMemName, addr, 0, values, startIndex, len);
        }

        public ushort[] GetValues(int addr, int len)
        {
            return Mems.GetUshortValues(proxyMemName, addr, len);
        }

        public void SetHighByte(int addr, byte highByte)
        {
            // Byte selector 1 picks the high byte of the word at addr; SetLowByte passes 0 for the
            // low byte.
            Mems.SetByteValue(proxyMemName, addr, 1, highByte);              
        }

        public void SetLowByte(int addr, byte lowByte)
        {
            Mems.SetByteValue(proxyMemName, addr, 0, lowByte);
        }

        public void SetBit(int addr, int bitAddr, bool bBit)
        {
            // bitAddr counts from 1: SetBit(5, 3, true) passes bit index 2 to SetBitValue.
            Mems.SetBitValue(proxyMemName, addr, bitAddr - 1, bBit);
        }

        public ushort GetValue(int addr)
        {
            ushort ret = 0;
            // Unlike the indexer, a failed read here throws "accessViolation"; GetHighByte,
            // GetLowByte and both GetBit overloads throw the same message.
            if(Mems.GetUshortValue(proxyMemName, addr, ref ret)) return ret;
            else throw new Exception("accessViolation");
        }

        public byte GetHighByte(int addr)
        {
            byte ret = 0;
            if (Mems.GetByteValue(proxyMemName, addr, 1, ref ret)) return ret;
            else throw new Exception("accessViolation");
        }

        public byte GetLowByte(int addr)
        {
            byte ret = 0;
            if (Mems.GetByteValue(proxyMemName, addr, 0, ref ret)) return ret;
            else throw new Exception("accessViolation");
        }

        public bool GetBit(int addr, int bitAddr)
        {
            bool ret = false;;
            if (Mems.GetBitValue(proxyMemName, addr, bitAddr - 1, ref ret)) return ret;
            else throw new Exception("accessViolation");
        }

        public ushort GetBit(int addr, int bitAddr, int len)
        {
            ulong ret = 0;
            // Reads len bits starting at the 1-based bitAddr; the ulong result is cast to ushort,
            // which keeps only its low 16 bits, so 0x10005 comes back as 5.
            if (Mems.GetBitLenValue(proxyMemName, addr, bitAddr - 1, len, ref ret)) return (ushort)ret;
            else throw new Exception("accessViolation");
        }

        public void SetBit(int addr, int bitAddr, int len, ushort value)
        {
            // Writes value into len bits starting at the 1-based bitAddr, passed on as bitAddr - 1
            // like the other bit methods.
            Mems.SetBitLenValue(proxyMemName, addr, bitAddr -1, len, value);
        }

        public ushort ModulAddr
        {
            // Word 0 of the region; this goes through the indexer, so a failed read throws
            // "outOfIndex". It is independent of the modulAddr field.
            get { return this[0]; }
            set { this[0] = value; }
        }
    }
}
