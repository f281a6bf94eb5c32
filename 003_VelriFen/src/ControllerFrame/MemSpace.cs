/*
 * MemSpace describes a named memory area of Len units, each Align bytes wide, plus per-unit read,
 * write and valid flags. Callers fill the three range dictionaries, which map a start index to an
 * inclusive end index, set Len and Align, and then call AllocateMem. AllocateMem builds the byte
 * buffer and turns the ranges into flag arrays. MakeACoreCopy and Equals both read mem, so they
 * need AllocateMem to have run first.
 */
using System;
using System.Collections.Generic;
namespace VelriFen.ControllerFrame
{
    public class MemSpace
    {

        //存储器名字
        protected string name = "";
        /// <summary>
        /// 属性 存储器名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        //存储器长度
        protected int len = 0;
        /// <summary>
        /// 属性 存储器长度
        /// </summary>
        public int Len
        {
            get { return len; }
            set { len = value; }
        }
        //存储器中保存的值(AllocateMem时确定)
        public byte[] mem = null;
        //存储器对齐大小
        protected int alignment = 0;
        /// <summary>
        /// 属性 存储器对齐大小
        /// </summary>
        public int Align
        {
            get { return alignment; }
            set { alignment = value; }
        }
        /// <summary>
        /// Flags are indexed by unit, not by byte: entry i covers bytes i*Align to i*Align+Align-1
        /// of mem.
        /// </summary>
        public bool[] lsRead = null;
        protected Dictionary<int, int> lsReadRange = new Dictionary<int, int>();
        /// <summary>
        /// 读字段范围采用字典结构
        /// </summary>
        public Dictionary<int, int> ReadRange
        {
            get { return lsReadRange; }
            set { lsReadRange = value; }
        }
        public bool[] lsWrite = null;
        protected Dictionary<int, int> lsWriteRange = new Dictionary<int, int>();
        /// <summary>
        /// 写字段范围采用字典结构
        /// </summary>
        public Dictionary<int, int> WriteRange
        {
            get { return lsWriteRange; }
            set { lsWriteRange = value; }
        }
        public bool[] lsValid = null;
        protected Dictionary<int, int> lsValidRange = new Dictionary<int, int>();
        /// <summary>
        /// 有效字段范围采用字典结构
        /// </summary>
        public Dictionary<int, int> ValidRange
        {
            get { return lsValidRange; }
            set { lsValidRange = value; }
        }
        /// <summary>
        /// 构造范围
        /// <para>根据读范围表,写范围表,有效范围表的范围新建lsRead,lsWrite,lsValid的布尔型变量</para>
        /// </summary>
        public void AllocateMem()
        {
            // If Len or Align is zero or negative, nothing is allocated and mem and the flag
            // arrays keep their previous values, initially null.
            if ((len > 0) && (alignment > 0)) //为稳健性检查
            {
                // For example, Len 10 and Align 4 give a 40-byte buffer but only 10 entries in
                // each flag array.
                mem = new byte[len * alignment];
                lsRead = new bool[len];
                lsWrite = new bool[len];
                lsValid = new bool[len];
                foreach (KeyValuePair<int, int> f in lsReadRange)
                {
                    // Each range is inclusive at both ends. A range whose end is below its start
                    // sets nothing. With Len 4, the range {2:6} sets indices 2 and 3, then stops
                    // at 4.
                    for (int i = f.Key; i <= f.Value; i++)
                    {
                        if (i < len) //防止范围超出总长
                            lsRead[i] = true;
                        else
                            break;
                    }
                }
                // Same expansion as the read ranges, applied to the write flags.
                foreach (KeyValuePair<int, int> f in lsWriteRange)
                {
                    for (int i = f.Key; i <= f.Value; i++)
                    {
                        if (i < len)
                            lsWrite[i] = true;
                        else
                            break;
                    }
                }
                // Same expansion again, for the valid flags.
                foreach (KeyValuePair<int, int> f in lsValidRange)
                {
                    for (int i = f.Key; i <= f.Value; i++)
                    {
                        if (i < len)
                            lsValid[i] = true;
                        else
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 实现自可定义的浅拷贝功能
        /// </summary>
        /// <returns></returns>
        public MemSpace MakeACoreCopy()
        {
            MemSpace a = new MemSpace();
            Type t = typeof(MemSpace);
            // Public and non-public instance fields are copied, so lsRead, lsWrite, lsValid and the
            // range dictionaries are shared with this instance by reference.
            System.Reflection.FieldInfo[] prs = t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            for (int i = 0; i < prs.Length; i++)
            {
                prs[i].SetValue(a, prs[i].GetValue(this));
            }
            // After the reflection loop, a.mem points at this instance's buffer. Giving it a fresh
            // array lets the copy's bytes change without affecting the source.
            a.mem = new byte[mem.Length];
            Array.Copy(mem, a.mem, mem.Length);
            return a;
        }
        /// <summary>
        /// 重载Equals方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            MemSpace b = obj as MemSpace;
            if (b == null)
                return false;
            // Only name and the bytes of mem are compared; Len, Align, the flags and the ranges
            // play no part.
            if (this.name != b.name)
                return false;
            else if (this.mem.Length != b.mem.Length)
                return false;
            else
            {
                // ss starts true, so two spaces with the same name and empty mem arrays are equal.
                // Otherwise the loop stops at the first differing byte and returns false.
                bool ss = true;
                for (int i = 0; i < b.mem.Length; i++)
                {
                    ss = (b.mem[i] == this.mem[i]);
                    if (!ss)
                        break;
                }
                return ss;
            }
        }
    }
}
