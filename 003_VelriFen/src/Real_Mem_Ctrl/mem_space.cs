/*
 * MemSpace holds a named byte buffer with alignment, a lookup table, and per-entry read, write and
 * valid flags with ranges. MakeACoreCopy clones it field by field through reflection, then gives
 * the clone its own buffer. MemRange pairs a memory name with address ranges.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

namespace VelriFen.Real_Mem_Ctrl
{
	/// <summary>
	/// 存储器对象
	/// </summary>
	public class MemSpace
	{
		public string name = "";
		public int memLen = 0;
		public byte[] mem = null;
		public int alignment = 0;
		public Hashtable cntDic = new Hashtable();//(bool)lsr,(int)lsrPtr,(bool)lsw,(int)lswPtr,(Hashtable)vc[string.length=4,pt]
		public bool[] lsRead = null;//长度与vc长度相同，内容为bool型的lsr值
		public List<KeyValuePair<int,int>> lsReadRange = new List<KeyValuePair<int,int>>();
		public bool[] lsWrite = null;//长度与vc长度相同，内容为bool型的lsw值
		public List<KeyValuePair<int, int>> lsWriteRange = new List<KeyValuePair<int, int>>();
		public bool[] lsValid = null;//长度与vc长度相同，内容为有效性值
		public List<KeyValuePair<int, int>> lsValidRange = new List<KeyValuePair<int, int>>();

		/// <summary>
		/// 复制MemSpace类中的非引用型字段
		/// </summary>
		/// <returns></returns>
		public MemSpace MakeACoreCopy()
		{
			MemSpace ms = new MemSpace();
			//复制非引用型字段
			Type t = typeof(MemSpace);
			FieldInfo[] fi = t.GetFields();
			for (int i = 0; i < fi.Length; i++)
			{
				// Reference fields such as cntDic, the lists and the flag arrays are copied as
				// references, so the clone and the original share them.
				fi[i].SetValue(ms, fi[i].GetValue(this));
			}

			//创建引用型新的内存空间
			ms.mem = new byte[mem.Length];
			// The new array replaces the reference the loop copied, so the clone's bytes change
			// independently of the original's.
			Array.Copy(mem, ms.mem, mem.Length);

			return ms;
		}
	}
	public class MemRange
	{
		public string memName = "";
		public List<KeyValuePair<int, int>> rangeList = new List<KeyValuePair<int, int>>();
		public MemRange(string memName, int addrStart, int addrEnd=-1)
		{
			this.memName = memName;
			// A negative addrEnd, such as the default -1, gives a one-address range: MemRange("m",
			// 8) stores (8, 8).
			this.rangeList.Add(new KeyValuePair<int,int>(addrStart, addrEnd>=0?addrEnd:addrStart));
		}
		public MemRange()
		{

		}
	}
}
