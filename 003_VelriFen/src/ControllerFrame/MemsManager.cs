/*
 * Keeps a set of named memory spaces, shared by the controller side and the core side, and
 * provides typed reads and writes into them. Each space is addressed in units of Align bytes. The
 * bit, byte, ushort and 64-bit accessors turn their address into a byte or bit offset in the
 * space's mem array and then call the byte or bit primitives. Writes that fall outside a space are
 * skipped without notice, and reads report failure with null or false. The MemAddress overloads
 * choose their path by AddrType and leave read results in the address's addrValue fields, so a
 * list of addresses can be read or written in one batch.
 */
using AppCommonClassLibrary;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// 在控制器部分和核心部分要共用的，要同时反映控制器状态和算法结果状态
    /// </summary>
    public class MemsManager
    {
        /// <summary>
        /// Maps a memory name to its MemSpace, which holds Len units of Align bytes in mem plus the
        /// read, write and valid flag arrays that CanDo indexes by unit address. MemDic can replace
        /// the whole dictionary.
        /// </summary>
        protected Dictionary<string, MemSpace> memDic = new Dictionary<string, MemSpace>();

        #region 构造函数
        public MemsManager()
        {

        }
        #endregion

        #region 方法
        /// <summary>
        /// Zeroes all Len * Align bytes of the named space and leaves the flag arrays as they are;
        /// an unknown name does nothing.
        /// </summary>
        public void ResetMem(string mmName)
        {
            if (memDic.ContainsKey(mmName))
            {
                MemSpace ms = memDic[mmName];
                Array.Clear(ms.mem, 0, ms.Len * ms.Align);
            }
        }

        public void ResetMems()
        {
            // Only mem contents change inside the loop and the key set does not, so the keys can
            // be enumerated while each space is reset.
            IEnumerator it = memDic.Keys.GetEnumerator();
            while (it.MoveNext())
            {
                ResetMem(it.Current.ToString());
            }
        }

        #region
        public Dictionary<string, MemSpace> MemDic
        {
            get { return memDic; }
            set { memDic = value; }
        }

        #endregion
        #endregion

        #region 地址有效性判断

        /// <summary>
        /// Range and permission check counted in units. The what argument picks the flag array:
        /// "write" selects lsWrite, "valid" selects lsValid, and any other string selects lsRead.
        /// Every unit in [addr, addr + len) must be flagged. Example: with Len = 10, addr = 8 and
        /// len = 3, 11 &gt; 10 returns false before any flag is read; len = 0 passes without
        /// checking a flag.
        /// </summary>
        protected bool CanDo(string what, string mmName, int addr, int len)
        {
            if (!memDic.ContainsKey(mmName)) return false;

            MemSpace ms = memDic[mmName];
            if (addr + len > ms.Len) return false;
            bool[] lsI = ms.lsRead;//读还是写
            if (what == "write") lsI = ms.lsWrite;
            if (what == "valid") lsI = ms.lsValid;

            for (int i = addr; i < addr + len; i++)
                if (!lsI[i] == true) return false;
            return true;
        }

        /// <summary>
        /// 判断地址是否可读
        /// </summary>
        /// <param name="mmName">内存体名</param>
        /// <param name="addr">访问地址，注意是alignmentValue对齐的</param>
        /// <param name="len">长度</param>
        /// <returns></returns>
        public bool CanRead(string mmName, int addr, int len)
        {
            return CanDo("", mmName, addr, len);
        }

        /// <summary>
        /// 判断地址是否可读
        /// </summary>
        /// <param name="moduleName">模块名</param>
        /// <param name="mmName">内存体名</param>
        /// <param name="addr">访问地址</param>
        /// <returns></returns>
        public bool CanRead(string moduleName, string mmName, int addr)
        {
            return CanRead(mmName, addr, 1);
        }

        /// <summary>
        /// 判断地址是否可写
        /// </summary>
        /// <param name="mmName">内存体名</param>
        /// <param name="addr">访问地址，注意是alignmentValue对齐的</param>
        /// <param name="len">长度</param>
        /// <returns></returns>
        public bool CanWrite(string mmName, int addr, int len)
        {
            return CanDo("write", mmName, addr, len);
        }

        /// <summary>
        /// 判断地址是否可写
        /// </summary>
        /// <param name="mmName">内存体名</param>
        /// <param name="addr">访问地址</param>
        /// <returns></returns>
        public bool CanWrite(string mmName, int addr)
        {
            return CanWrite(mmName, addr, 1);
        }

        /// <summary>
        /// 判断地址是否有效
        /// </summary>
        /// <param name="mmName">内存体名</param>
        /// <param name="addr">访问地址，注意是alignmentValue对齐的</param>
        /// <param name="len">长度</param>
        /// <returns></returns>
        public bool IsValid(string mmName, int addr, int len)
        {
            return CanDo("valid", mmName, addr, len);
        }

        /// <summary>
        /// 判断地址是否有效
        /// </summary>
        /// <param name="mmName">内存体名</param>
        /// <param name="addr">访问地址</param>
        /// <returns></returns>
        public bool IsValid(string mmName, int addr)
        {
            return IsValid(mmName, addr, 1);
        }
        #endregion

        #region 访问bit地址 有些内存是8字节对齐的但每个bit的含义不一样，故整合到内存里来
        /// <summary>
        /// Writes bValues[startIndex .. startIndex + len) to consecutive bits, starting at bit
        /// bitAddr of unit addr; bitAddr may exceed one unit's width. The whole units that are
        /// touched are copied out, edited as a BitArray and copied back, so neighbouring bits in
        /// those units keep their values. BitArray numbers bits from the least significant bit of
        /// each byte, so bit 0 is the low bit of the unit's first byte.
        /// </summary>
        public void SetBitValues(string mmName, int addr, int bitAddr, bool[] bValues, int startIndex, int len)
        {
            // Only the empty name is screened here; any other unregistered name makes the
            // dictionary indexer throw KeyNotFoundException.
            if (mmName == "") return;
            MemSpace ms = memDic[mmName];
            if (ms == null) return;
            // If either the target range or the source range is too long, the method returns
            // without writing anything.
            if (addr * ms.Align * 8 + bitAddr + len > ms.Len * ms.Align * 8
                || startIndex + len > bValues.Length) return;

            int bAddr = addr * ms.Align * 8 + bitAddr;
            // Example with Align = 2 (16 bits per unit), addr = 3, bitAddr = 5 and len = 20: bAddr
            // = 53 and iStart = 3, and the end bit 73 rounds up to iEnd = 5, so iLen = 4 bytes
            // starting at byte 6.
            int iStart = bAddr / (ms.Align * 8); //总地址 换算成 alignment 地址 整数部分
            int iEnd = (bAddr + len) / (ms.Align * 8)
                        + ((bAddr + len) % (ms.Align * 8) == 0 ? 0 : 1);//取余"+1" //处理后为数组长度，取余用于判断   

            int iLen = (iEnd - iStart) * ms.Align;//数组长度
            int bitAdress = bAddr;
            // When iStart >= 1, bAddr lies in [iStart*U, (iStart+1)*U) with U = Align*8, so the
            // modulo equals bAddr - iStart*U, the offset inside the copied slice; in the example
            // 53 % 48 = 5. When iStart = 0 the slice starts at bit 0 and bAddr is already the
            // offset.
            if (iStart != 0)
                bitAdress = bAddr % (iStart * ms.Align * 8);// 余下的就是alignment算作bit

            byte[] bs = new byte[iLen];
            Array.Copy(ms.mem, iStart * ms.Align, bs, 0, iLen);
            //转为bit再ba取出来 设置值，再转回单个的byte数组 copy回去
            BitArray ba = new BitArray(bs);
            for (int i = startIndex; i < startIndex + len; i++)
            {
                ba[bitAdress + i - startIndex] = bValues[i];
            }
            // CopyTo packs the bits back in the same byte and bit order the BitArray was built
            // from.
            ba.CopyTo(bs, 0);

            Array.Copy(bs, 0, ms.mem, iStart * ms.Align, iLen);
        }

        public void SetBitValues(string mmName, int addr, int bitAddr, bool[] bValues)
        {
            SetBitValues(mmName, addr, bitAddr, bValues, 0, bValues.Length);
        }

        public void SetBitValues(MemAddress addr, bool[] bValues)
        {
            SetBitValues(addr.MemName, addr.Addr, addr.BitAddr, bValues);
        }

        public void SetBitValues(MemAddress addr, bool[] bValues, int startIndex, int len)
        {
            SetBitValues(addr.MemName, addr.Addr, addr.BitAddr, bValues, startIndex, len);
        }

        /// <summary>
        /// Reads len bits with the same slice arithmetic as SetBitValues. It returns a new array,
        /// or null for an empty name or a range that runs past the end of the space.
        /// </summary>
        public bool[]   GetBitValues(string mmName, int addr,int bitAddr, int len)
        {
            if (mmName == "")
                return null;
            MemSpace ms = memDic[mmName];
            if (ms == null) return null;
            if(addr*ms.Align*8+bitAddr+len > ms.Len*ms.Align*8)
                return null;
            int bAddr = addr * ms.Align * 8 + bitAddr;//按bit地址表示针对内存空间中的位置，先获取完整的alignment后再获取所需的bit
            int iStart = bAddr/(ms.Align * 8); //总地址 换算成 alignment 地址 整数部分
                //确定截取起始位置
            int iEnd = (bAddr+len) / (ms.Align*8)
                        + ((bAddr+len) % (ms.Align*8) == 0 ? 0 : 1);//取余"+1" //处理后为数组长度，取余用于判断

            int iLen = (iEnd - iStart) * ms.Align;//数组长度
            int bitAdress = bAddr;
            if (iStart != 0)
                bitAdress = bAddr % (iStart * ms.Align * 8);// 余下的就是alignment算作bit

            bool[] bValues = new bool[len];
            byte[] bs = new byte[iLen];
            Array.Copy(ms.mem, iStart * ms.Align, bs, 0, iLen);

            BitArray ba = new BitArray(bs);
            for (int i = 0; i < len && bitAdress + i < ba.Length; i++ )
            {
                bValues[i] = ba[bitAdress + i];
            }
            return bValues;
        }

        public bool[] GetBitValues(MemAddress addr, int len)
        {
            return GetBitValues(addr.MemName, addr.Addr, addr.BitAddr, len);
        }

        public void SetBitValue(string mmName, int addr,int bitAddr, bool bValue)
        {
            SetBitValues(mmName, addr, bitAddr, new bool[] { bValue }, 0, 1);
        }

        public void SetBitValue(MemAddress addr)
        {
            // The value written is taken from addr.addrValue.b.
            SetBitValue(addr.MemName, addr.Addr, addr.BitAddr, addr.addrValue.b);
        }

        /// <summary>
        /// On success, sets bValue and returns true; on failure, bValue keeps whatever the caller
        /// passed in.
        /// </summary>
        public bool GetBitValue(string mmName, int addr, int bitAddr, ref bool bValue)
        {
            bool[] bValues = GetBitValues(mmName, addr, bitAddr, 1);
            if (bValues != null && bValues.Length != 0)
            {
                bValue = bValues[0];
                return true;
            }
            return false;
        }

        public bool GetBitValue(MemAddress addr)
        {
            // The bit read goes straight into addr.addrValue.b through ref.
            return GetBitValue(addr.MemName, addr.Addr, addr.BitAddr, ref addr.addrValue.b);
        }
        #region 访问bit address， 最多64个bit连续地址
        /// <summary>
        /// Writes the low bitLen bits of value, lowest bit first, starting at the given bit.
        /// BitConverter.GetBytes uses the machine's byte order; on a little-endian machine, bool i
        /// is bit i of value. For example, value = 5 with bitLen = 3 writes true, false, true. A
        /// bitLen above 64 is longer than the 64 bools, so SetBitValues returns without writing.
        /// </summary>
        public void SetBitLenValue(string mmName, int addr, int bitAddr, int bitLen, UInt64 value)
        {
            BitArray ba = new BitArray(BitConverter.GetBytes(value));
            bool[] bValues = new bool[ba.Length];
            ba.CopyTo(bValues, 0);
            SetBitValues(mmName, addr, bitAddr, bValues, 0, bitLen);
        }

        public void SetBitLenValue(MemAddress addr, UInt64 value)
        {
            // Here addr.Len is read as the number of bits.
            SetBitLenValue(addr.MemName, addr.Addr, addr.BitAddr, addr.Len, value);
        }

        /// <summary>
        /// Reverse of SetBitLenValue. The bits read become the low bits of a zeroed 8-byte buffer,
        /// so the result is zero-extended. bitLen must be at most 64 for the bits to fit the
        /// buffer. On failure, value is unchanged and false is returned.
        /// </summary>
        public bool GetBitLenValue(string mmName, int addr, int bitAddr,int bitLen, ref UInt64 value)
        {
            bool[] bValues = GetBitValues(mmName, addr, bitAddr, bitLen);
            if (bValues != null && bValues.Length == bitLen)
            {
                BitArray ba = new BitArray(bValues);
                byte[] bs = new byte[8];
                ba.CopyTo(bs, 0);
                value = BitConverter.ToUInt64(bs, 0);
                return true;
            }
            return false;
        }

        public bool GetBitLenValue(MemAddress addr)
        {
            return GetBitLenValue(addr.MemName, addr.Addr, addr.BitAddr, addr.Len, ref addr.addrValue.u64);
        }
        #endregion
        #endregion

        #region 访问byte地址
        /// <summary>
        /// Copies len bytes from bsValues[startIndex..] to byte offset addr * Align + byteAddr; for
        /// example, Align = 4, addr = 2 and byteAddr = 1 write from byte 9 onward. A range failure
        /// returns silently.
        /// </summary>
        public void SetByteValues(string mmName, int addr, int byteAddr, byte[] bsValues, int startIndex, int len)
        {
            if (mmName == "") return;
            MemSpace ms = memDic[mmName];
            if (ms == null) return;
            if (startIndex + len > bsValues.Length 
                || addr*ms.Align + byteAddr + len > ms.Len*ms.Align)
                return;
            Array.Copy(bsValues, startIndex, ms.mem, addr * ms.Align + byteAddr, len);
        }

        public void SetByteValues(string mmName, int addr, int byteAddr, byte[] bsValues)
        {
            SetByteValues(mmName, addr, byteAddr, bsValues, 0, bsValues.Length);
        }

        /// <summary>
        /// Returns a new copy, so changing the result does not change the space. Returns null for
        /// an empty name or a range past the end.
        /// </summary>
        public byte[] GetByteValues(string mmName, int addr, int byteAddr, int len)
        {
            if (mmName == "") return null;
            MemSpace ms = memDic[mmName];
            if (ms == null) return null;
            
            if (addr * ms.Align + byteAddr + len > ms.Len * ms.Align)
                return null;
            byte[] bsValues = new byte[len];
            Array.Copy(ms.mem, addr * ms.Align + byteAddr, bsValues, 0, len);

            return bsValues;
        }

        public void SetByteValue(string mmName, int addr, int byteAddr, byte value)
        {
            SetByteValues(mmName, addr, byteAddr, new byte[] { value }, 0, 1);
        }

        public bool GetByteValue(string mmName, int addr, int byteAddr, ref byte value)
        {
            byte[] bsValues = GetByteValues(mmName, addr, byteAddr, 1);
            if (bsValues != null && bsValues.Length != 0)
            {
                value = bsValues[0];
                return true;
            }
            return false;
        }
        #endregion

        #region 访问ushort地址
        /// <summary>
        /// Packs each ushort with BitConverter (machine byte order) into a buffer of 2 * len bytes
        /// and writes it with one SetByteValues call, so a range failure skips the whole batch
        /// rather than part of it.
        /// </summary>
        public void SetUshortValues(string mmName, int addr, int byteAddr, ushort[] usValues, int startIndex, int len)
        {
            if (startIndex + len > usValues.Length) return;
            byte[] bs = new byte[2 * len];
            for (int i = 0; i < len; i++)
            {
                Array.Copy(BitConverter.GetBytes(usValues[startIndex+i]), 0, bs, i * 2, 2);
            }
            SetByteValues(mmName, addr, byteAddr, bs);
        }

        public void SetUshortValues(string mmName, int addr, int byteAddr, ushort[] usValues)
        {
            SetUshortValues(mmName, addr, byteAddr, usValues, 0, usValues.Length);
        }

        public void SetUshortValues(string mmName, int addr, ushort[] usValues)
        {
            SetUshortValues(mmName, addr, 0, usValues, 0, usValues.Length);
        }

        /// <summary>
        /// Reads 2 * len bytes using the same offset rule and decodes them in pairs with the same
        /// byte order as SetUshortValues; returns null if the byte read fails.
        /// </summary>
        public ushort[] GetUshortValues(string mmName, int addr, int byteAddr, int len)
        {
            byte[] bs = GetByteValues(mmName, addr, byteAddr, len * 2);
            if (bs != null && bs.Length % 2 == 0 && (bs.Length / 2) == len)
            {
                ushort[] values = new ushort[len];
                for (int i = 0; i < len; i++)
                {
                    values[i] = BitConverter.ToUInt16(bs, i * 2);
                }
                return values;
            }
            else return null;
        }

        public ushort[] GetUshortValues(string mmName, int addr, int len)
        {
            return GetUshortValues(mmName, addr, 0, len);
        }

        public void SetUshortValue(string mmName, int addr, int byteAddr, ushort usValue)
        {
            SetUshortValues(mmName, addr, byteAddr, new ushort[] { usValue }, 0, 1);
        }

        public void SetUshortValue(string mmName, int addr, ushort usValue)
        {
            SetUshortValues(mmName, addr, 0, new ushort[] { usValue }, 0, 1);
        }

        public void SetUshortValue(MemAddress addr, ulong usValue)
        {
            // Narrowing cast from ulong; in an unchecked context only the low 16 bits are kept, so
            // 0x12345 becomes 0x2345.
            SetUshortValue(addr, (ushort)usValue);
        }

        public void SetUshortValue(MemAddress addr, byte usValue)
        {
            SetUshortValue(addr, (ushort)usValue);
        }

        public void SetUshortValue(MemAddress addr, decimal usValue)
        {
            // The explicit decimal-to-ushort conversion drops the fraction, so 300.7 becomes 300,
            // and throws OverflowException for values outside 0..65535 whatever the checked
            // context.
            SetUshortValue(addr, (ushort)usValue);
        }

        /// <summary>
        /// SingleAlignment writes two bytes at the start of unit addr.Addr. BitAlignment writes the
        /// low addr.Len bits, or 1 bit when Len is not positive, starting at BitAddr. Any other
        /// address type writes nothing.
        /// </summary>
        public void SetUshortValue(MemAddress addr, ushort usValue)
        {
            if (addr.AddrType == MemAddress.AddressType.SingleAlignment)
            {
                SetUshortValue(addr.MemName, addr.Addr, usValue);
            }else if(addr.AddrType == MemAddress.AddressType.BitAlignment)
            {
                SetBitLenValue(addr.MemName, addr.Addr, addr.BitAddr, addr.Len > 0 ? addr.Len : 1, usValue);
            }
        }

        public bool GetUshortValue(string mmName, int addr, int byteAddr, ref ushort value)
        {
            ushort[] usValues = GetUshortValues(mmName, addr, byteAddr, 1);
            if (usValues != null && usValues.Length != 0)
            {
                value = usValues[0];
                return true;
            }
            return false;
        }

        public bool GetUshortValue(string mmName, int addr, ref ushort value)
        {
            if (GetUshortValue(mmName, addr, 0, ref value))
                return true;
            return false;
        }

        /// <summary>
        /// The BitAlignment path stores its result in addrValue.u64, not u16, while SingleAlignment
        /// fills u16; other address types return false.
        /// </summary>
        public bool GetUshortValue(MemAddress addr)
        {
            if (addr.AddrType == MemAddress.AddressType.SingleAlignment)
            {
                return GetUshortValue(addr.MemName, addr.Addr, 0, ref addr.addrValue.u16);
            }
            
            if(addr.AddrType == MemAddress.AddressType.BitAlignment)
            {
                return GetBitLenValue(addr.MemName, addr.Addr, addr.BitAddr, addr.Len > 0 ? addr.Len : 1, ref addr.addrValue.u64);
            }
            return false;
        }
        #endregion

        #region 访问alignment地址
        /// <summary>
        /// Writes one UInt64 per unit from addr onward, each as the first min(8, Align) bytes of
        /// BitConverter's 8-byte output. With Align = 2 on a little-endian machine, 0x1234 is
        /// stored as 0x34, 0x12 and the higher bytes are dropped. When Align is greater than 8, the
        /// unit's bytes after the eighth are left untouched. Each unit is a separate SetByteValues
        /// call, so elements past the end are skipped while earlier ones stay written.
        /// </summary>
        public void SetAlignmentValues(string mmName, int addr, UInt64[] usValues, int startIndex, int len)
        {
            if (mmName == "") return;
            MemSpace ms = memDic[mmName];
            if (ms == null) return;
            if (startIndex + len > usValues.Length) return;
            byte[] bs = new byte[8];
            for (int i = 0; i < len; i++)
            {
                bs = BitConverter.GetBytes(usValues[startIndex + i]);
                SetByteValues(mmName, addr + i, 0, bs, 0, bs.Length > ms.Align ? (ms.Align) : (bs.Length));
            }
        }

        public void SetAlignmentValues(string mmName, int addr, UInt64[] usValues)
        {
            SetAlignmentValues(mmName, addr, usValues, 0, usValues.Length);
        }

        public void SetAlignmentValues(MemAddress addr, UInt64[] usValues)
        {
            SetAlignmentValues(addr.MemName, addr.Addr, usValues, 0, usValues.Length);
        }

        /// <summary>
        /// Checks the unit range first. Then, for each unit, it reads Align bytes and copies up to
        /// the first eight into a zeroed 8-byte buffer, so units narrower than 8 bytes are
        /// zero-extended: Align = 2 with bytes 0x34, 0x12 gives 0x1234 on a little-endian machine.
        /// </summary>
        public UInt64[] GetAlignmentValues(string mmName, int addr, int len)
        {
            if (mmName == "") return null;
            MemSpace ms = memDic[mmName];
            if (ms == null) return null;
            if (addr + len > ms.Len) return null;

            UInt64[] usValues = new UInt64[len];
            for (int i = 0; i < len; i++)
            {
                byte[] bs = GetByteValues(mmName, addr + i, 0, ms.Align);
                byte[] bs2 = new byte[8];
                if (bs.Length > 8)
                {
                    Array.Copy(bs, bs2, 8);
                }
                else
                {
                    Array.Copy(bs, bs2, bs.Length);
                }
                usValues[i] = BitConverter.ToUInt64(bs2, 0);
            }

            return usValues;
        }

        public UInt64[] GetAlignmentValues(MemAddress addr)
        {
            // Here addr.Len is the number of units.
            return GetAlignmentValues(addr.MemName, addr.Addr, addr.Len);
        }

        public void SetAlignmentValue(string mmName, int addr, UInt64 usValue)
        {
            SetAlignmentValues(mmName, addr, new UInt64[] { usValue }, 0, 1);
        }

        public void SetAlignmentValue(MemAddress addr, UInt64 value)
        {
            SetAlignmentValue(addr.MemName, addr.Addr, value);
        }

        public bool GetAlignmentValue(string mmName, int addr, ref UInt64 value)
        {
            UInt64[] usValues = GetAlignmentValues(mmName, addr, 1);
            if (usValues != null && usValues.Length != 0)
            {
                value = usValues[0];
                return true;
            }
            return false;
        }

        public bool GetAlignmentValue(MemAddress addr)
        {
            // Stores the unit's value in addr.addrValue.u64; on failure the field is left
            // unchanged.
            UInt64[] usValues = GetAlignmentValues(addr.MemName, addr.Addr, 1);
            if (usValues != null && usValues.Length != 0)
            {
                addr.addrValue.u64 = usValues[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取访问地址内容，交CMS处理
        /// </summary>
        /// <param name="addr">访问地址</param>
        /// <returns>是否访问成功</returns>
        public bool GetAlignmentOrBitLenValue(MemAddress addr)
        {
            // Any other address type, including MultiAlignment, returns false.
            if (addr.AddrType == MemAddress.AddressType.SingleAlignment)
            {
                if (GetAlignmentValue(addr)) return true;
            }
            else if (addr.AddrType == MemAddress.AddressType.BitAlignment)
                if (GetBitLenValue(addr))
                    return true;
            return false;
        }

        /// <summary>
        /// 在地址中设置数值，交CMS处理
        /// </summary>
        /// <param name="addr">设置地址</param>
        /// <param name="value">地址值</param>
        public void SetAlignmentOrBitLenValue(MemAddress addr, UInt64 value)
        {
            if (addr.AddrType == MemAddress.AddressType.SingleAlignment)
            {
                SetAlignmentValue(addr, value);
            }
            else if (addr.AddrType == MemAddress.AddressType.BitAlignment)
            {
                SetBitLenValue(addr, value);
            }
        }

        /// <summary>
        /// 读入访问地址列表对应的值
        /// </summary>
        /// <param name="lsAddrs">地址列表</param>
        /// <returns>是否所有地址访问成功</returns>
        public bool GetAlignmentOrBitLenValues(List<MemAddress> lsAddrs)
        {
            // Reads in list order and stops at the first failure, so entries before it already
            // hold new values. MultiAlignment entries are skipped, and an empty list returns true.
            foreach (MemAddress ma in lsAddrs)
            {
                if (ma.AddrType == MemAddress.AddressType.MultiAlignment)
                    continue;
                if (!GetAlignmentOrBitLenValue(ma))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 在访问列表各地址设置数值
        /// </summary>
        /// <param name="lsAddrs">访问列表</param>
        public void SetAlignmentOrBitLenValues(List<MemAddress> lsAddrs)
        {
            // Writes each address's addrValue.u64. SetAlignmentOrBitLenValue ignores types other
            // than SingleAlignment and BitAlignment, and no failure is reported.
            foreach (MemAddress addr in lsAddrs)
            {
                SetAlignmentOrBitLenValue(addr, addr.addrValue.u64);
            }
        }

        #endregion

        #region  索引器
        /// <summary>
        /// Returns null for an unknown name instead of throwing, unlike the accessors above that
        /// index memDic directly.
        /// </summary>
        public MemSpace this[string memName]
        {
            get
            {

                if (MemDic.ContainsKey(memName))
                    return MemDic[memName];
                else
                    return null;
            }
        }
        #endregion

        #region 内存体类拷贝
        /// <summary>
        /// Builds a new manager with the same names, each mapped to the result of that MemSpace's
        /// own MakeACoreCopy, so what gets duplicated is decided by MemSpace.
        /// </summary>
        public MemsManager MakeACoreCopy()
        {
            MemsManager newMem = new MemsManager();
            IEnumerator it = MemDic.GetEnumerator();
            while (it.MoveNext())
            {
                KeyValuePair<string, MemSpace> kpMem = (KeyValuePair<string, MemSpace>)it.Current;
                newMem.MemDic.Add(kpMem.Key, kpMem.Value.MakeACoreCopy());
            }
            return newMem;
        }
        #endregion

        #region  判等
        /// <summary>
        /// Two managers are equal when they hold the same number of spaces and every name here also
        /// exists in obj with a MemSpace that compares equal. Because keys are unique and the
        /// counts match, checking containment one way is enough. Two empty managers are equal, and
        /// the loop stops at the first mismatch.
        /// </summary>
        public override bool Equals(object obj)
        {
            MemsManager mms = obj as MemsManager;
            if (!(this.MemDic.Count == mms.MemDic.Count)) return false;
            bool bEqual = true;
            IEnumerator it = MemDic.GetEnumerator();
            while (it.MoveNext())
            {
                KeyValuePair<string, MemSpace> kvpMs = (KeyValuePair<string, MemSpace>)it.Current;
                bEqual = mms.MemDic.ContainsKey(kvpMs.Key) && mms.MemDic[kvpMs.Key].Equals(kvpMs.Value);
                if (!bEqual)
                {
                    break;
                }
            }
            return bEqual;
        }
        #endregion

    }
}
