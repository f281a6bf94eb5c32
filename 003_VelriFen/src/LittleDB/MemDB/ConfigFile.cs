/*
 * Keeps a configuration database whose items are built from type tags, and moves values between
 * its memory units and a MemsManager. ConfigFile exposes two string settings with fixed fallbacks.
 * On first read it caches its MemPage items in Pages and its MemUnit items by ID in MemUnits. The
 * static helpers turn a MemUnit into a MemAddress with ToMemAddr, then read or write the raw value
 * through the MemsManager, using the unit's sign, Len and ScalingFactor to map between raw bits
 * and a number. Cfg2Mem and Mem2Cfg pass unscaled numbers, so ValueStr holds the raw value, while
 * the display helpers apply the scaling factor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml.Serialization;
using System.IO;
using VelriFen.ControllerFrame;
using WorkEnvironment = VelriFen.ControllerFrame.WorkEnvironment;
using System.Windows.Forms;
using VelriFen.Globals;

namespace VelriFen.LittleDB.MemDB
{
    [Serializable]
    public class ConfigFile : DbBase, IConfigBase
    {
        /// <summary>
        /// Maps the type tags String, MemUnit and MemPage to new empty items of those classes; any
        /// other tag is left to DbBase's own factory.
        /// </summary>
        protected override IDataItem CreateDataItem(string type)
        {
            switch (type)
            {
                case "String":
                    return new DataItemString();
                case "MemUnit":
                    return new MemUnit();
                case "MemPage":
                    return new MemPage();
                default:
                    return base.CreateDataItem(type);
            }
        }

        [XmlAttribute]
        public string ModuleType
        {
            // Reads the ModuleType item when it is present and otherwise returns a fixed default.
            // The setter only updates an existing item, so on a config without that item a set has
            // no effect and the getter keeps returning the default.
            get
            {
                if (this.Contains("ModuleType"))
                    return (this["ModuleType"] as DataItemString).Str;
                else
                    return "7220";
            }
            set
            {
                if (this.Contains("ModuleType"))
                    (this["ModuleType"] as DataItemString).Str = value;
            }
        }
        [XmlAttribute]
        public string ModulePath
        {
            // Follows the same pattern as ModuleType: a fixed fallback when the ModulePath item is
            // absent, and the setter is ignored in that case.
            get
            {
                if (this.Contains("ModulePath"))
                    return (this["ModulePath"] as DataItemString).Str;
                else
                    return @"7xxx\7220";
            }
            set
            {
                if (this.Contains("ModulePath"))
                    (this["ModulePath"] as DataItemString).Str = value;
            }
        }

        protected List<MemPage> pages = null;
        public List<MemPage> Pages
        {
            get
            {
                // Built once, on first read, from the MemPage values in dic, in dic's enumeration
                // order, and then cached. Items added to or removed from dic afterwards do not
                // show here unless the list is replaced through the setter.
                if (pages == null)
                {
                    pages = new List<MemPage>();
                    IEnumerator enumerator = dic.Values.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        object c = enumerator.Current;
                        if (c is MemPage)
                            pages.Add(c as MemPage);
                    }
                }
                return pages;
            }
            set
            {
                pages = value;
            }
        }

        protected Dictionary<string, MemUnit> memUnits = null;

        public ConfigFile()
            : base()
        { 
        
        }

        /// <summary>
        /// 仅用于加快查找unit项
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, MemUnit> MemUnits
        {
            get
            {
                // Built lazily from every MemUnit among dic's values and then cached.
                // Dictionary.Add throws ArgumentException if two units share an ID. Units added
                // later are not picked up until the property is set to null or replaced.
                if (memUnits == null)
                {
                    memUnits = new Dictionary<string, MemUnit>();
                    IEnumerator enumerator = dic.Values.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        object c = enumerator.Current;
                        if (c is MemUnit)
                        {
                            MemUnit u = c as MemUnit;
                            memUnits.Add(u.ID, u);
                        }
                    }
                }

                return memUnits;
            }
            set
            {
                memUnits = value;
            }
        }

        /// <summary>
        /// Compares only the units collected in MemUnits, in both directions, and looks each ID up
        /// through the DbBase indexer. Every unit ID here must name an equal item in obj, and every
        /// unit ID in obj must name an equal item here. Other items, such as the ModuleType and
        /// ModulePath strings, are not compared. obj is cast directly, so it must be a ConfigFile.
        /// </summary>
        public override bool Equals(object obj)
        {
            ConfigFile cfg = (ConfigFile)obj;
            foreach (string i in MemUnits.Keys)
            {
                if (cfg[i] != null && cfg[i].Equals(this[i]))
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
            foreach (string i in cfg.MemUnits.Keys)
            {
                if (this[i] != null && this[i].Equals(cfg[i]))
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public override object MakeACopy()
        {
            ConfigFile cf = base.MakeACopy() as ConfigFile;
            // Clearing memUnits makes the copy build its unit lookup from its own dic on first
            // read, rather than use whatever dictionary the base copy left in the field.
            cf.memUnits = null;
            return cf;
        }
    }


    /// <summary>
    /// Across these helpers the unit's sign selects the encoding. "2" reinterprets the bits as a
    /// float when Len is 32, and as a double otherwise. "1" treats them as a signed integer of Len
    /// bits. Any other value means unsigned. Len 0 with sign "1" takes 8 or 16 bits from the memory
    /// space's Align.
    /// </summary>
    public class MemAndCfgFileInteract
    {
        /// <summary>
        /// 根据refcon,获取一条地址
        /// </summary>
        /// <returns></returns>
        public static MemUnit GetMemUnit(Hashtable ctrlDic, MemsManager Mems)
        {
            // Tries each entry of MemUnitFmts in order. Each entry is split at commas, and its
            // first field goes to ParseVi as Vi together with any Addrs and Exps from ctrlDic.
            // When ParseVi reports true, the second field is looked up in UICntDicRef. The first
            // lookup that yields a MemUnit ends the loop, and what MakeACopy returns for it is the
            // result; if no entry gets that far, the result is null.
            List<string> fmts = ctrlDic["MemUnitFmts"] as List<string>;
            MemUnit unit = null;
            foreach (var fmt in fmts)
            {
                List<string> data = CCommon.StrSplitToList(fmt, ",");
                Hashtable ht = new Hashtable();
                if (ctrlDic.Contains("Addrs"))
                    ht["Addrs"] = ctrlDic["Addrs"];
                if (ctrlDic.Contains("Exps"))
                    ht["Exps"] = ctrlDic["Exps"];
                ht["Vi"] = data[0];
                bool res = WorkEnvironment.CWorkEnvRef.env.GeneralRefCon.UIElePsr.ParseVi(ht, Mems, true);
                if (res == false)
                    continue;
                object obj = UICntDicRef.Dic.GetRefObject(data[1]);
                if (obj is MemUnit)
                {
                    unit = (obj as MemUnit).MakeACopy() as MemUnit;
                    break;
                }
            }
            return unit;
        }

        /// <summary>
        ///  从所有的寄存器中,(根据配置文件中的内存单元及内存空间名称,值),得到对NVMEMS实际操作参数
        ///  并做了比例转换的参数
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ulong MemUnit2AddrValue(MemUnit unit, double value, bool bScale = true)
        {
            // A ScalingFactor of 0 is replaced by 1 on the unit itself, so this call changes the
            // caller's MemUnit.
            if (unit.ScalingFactor == 0)
                unit.ScalingFactor = 1;
            // Scaling divides by the factor to get the raw number: 25 with factor 0.5 becomes 25 *
            // 2 = 50.
            if (bScale)
                value *= 1 / unit.ScalingFactor;
            ulong v = 0;
            // For sign "2" the float or double bit pattern becomes the raw value; for example, 1.0
            // with Len 32 gives 0x3F800000. Any Len other than 32 stores the full 64-bit double
            // pattern.
            if (unit.sign == "2")
            {
                if (unit.Len == 32)
                    v = BitConverter.ToUInt32(BitConverter.GetBytes((float)value), 0);
                else
                    v = BitConverter.ToUInt64(BitConverter.GetBytes(value), 0);
            }
            else if (unit.sign == "1")
            {
                // Signed values are narrowed to Len bits and then widened to ulong, which
                // sign-extends: -3 with Len 8 becomes 0xFFFFFFFFFFFFFFFD. For Len 0, the width
                // comes from the MemSpace named by MemName in the global work environment's Mems:
                // 8 bits when Align is 1 or no space is found, and 16 bits otherwise. A Len
                // outside 0, 8, 16, 32 and 64 leaves the result 0.
                if (unit.Len == 0)
                {
                    MemSpace ms = WorkEnvironment.CWorkEnvRef.env.GeneralRefCon.Mems[unit.MemName];
                    if (ms == null)
                        v = (ulong)(sbyte)(value);
                    else
                    {
                        if (ms.Align == 1)
                            v = (ulong)(sbyte)(value);
                        else
                            v = (ulong)(short)(value);
                    }
                }
                else if (unit.Len == 8)
                {
                    v = (ulong)(sbyte)(value);
                }
                else if (unit.Len == 16)
                {
                    v = (ulong)(short)(value);
                }
                else if (unit.Len == 32)
                {
                    v = (ulong)(Int32)(value);
                }
                else if (unit.Len == 64)
                {
                    v = (ulong)(Int64)(value);
                }
            }
            else
            {
                // Any other sign converts straight to ulong, dropping the fractional part, so 7.9
                // gives 7.
                v = (ulong)(value);
            }
            return v;
        }


        /// <summary>
        /// Reads the unit's raw value from Mems and turns it back into a number, the inverse of
        /// MemUnit2AddrValue. A null unit or a failed read gives NaN. Unsigned signs use u64 whole.
        /// Sign "2" reinterprets u32 as a float or u64 as a double, and gives NaN for any other
        /// Len. Sign "1" reinterprets the low bits as signed, so a u16 of 0xFFFE with Len 16 gives
        /// -2.
        /// </summary>
        public static double AddrValue2MemUnit(MemsManager Mems, MemUnit unit, bool bScale = true)
        {
            if (unit == null)
                return double.NaN;
            double ret = double.NaN;
            MemAddress addr = unit.ToMemAddr();
            if (Mems.GetAlignmentOrBitLenValue(addr))
            {
                if (unit.sign == "0")
                {
                    ret = addr.addrValue.u64;
                }
                else if (unit.sign == "2")
                {
                    if (unit.Len == 32)
                        ret = (double)BitConverter.ToSingle(BitConverter.GetBytes(addr.addrValue.u32), 0);
                    else if (unit.Len == 64)
                        ret = BitConverter.ToDouble(BitConverter.GetBytes(addr.addrValue.u64), 0);
                }
                else if (unit.sign == "1")
                {
                    // Unlike MemUnit2AddrValue, the Len 0 width here is taken from the Mems passed
                    // in.
                    if (unit.Len == 0)
                    {
                        MemSpace ms = Mems[unit.MemName];
                        if (ms == null)
                            ret = (double)((sbyte)(addr.addrValue.bt));
                        else
                        {
                            if (ms.Align == 1)
                                ret = (double)((sbyte)(addr.addrValue.bt));
                            else
                                ret = (double)((short)(addr.addrValue.u16));
                        }
                    }
                    else if (unit.Len == 8)
                    {
                        ret = (double)((sbyte)(addr.addrValue.bt));
                    }
                    else if (unit.Len == 16)
                    {
                        ret = (double)((short)(addr.addrValue.u16));
                    }
                    else if (unit.Len == 32)
                    {
                        ret = (double)(Int32)(addr.addrValue.u32);
                    }
                    else if (unit.Len == 64)
                    {
                        ret = (double)(Int64)(addr.addrValue.u64);
                    }
                }
                else
                {
                    ret = addr.addrValue.u64;
                }
                // Scaling multiplies by the factor, so raw 50 with factor 0.5 shows as 25. A zero
                // factor returns the raw number unchanged.
                if (bScale && unit.ScalingFactor != 0)
                {
                    return ret * unit.ScalingFactor;
                }
                else
                {
                    return ret;
                }
            }
            else
                return ret;
        }

        /// <summary>
        /// 将配置文件的值转移到内存操作空间
        /// </summary>
        /// <param name="cfg"></param>
        /// <param name="mems"></param>
        public static void Cfg2Mem(ConfigFile cfg, MemsManager Mems)
        {
            // Writes each unit's ValueStr into Mems; a null config does nothing.
            if (cfg == null)
                return;
            IEnumerator enumerator = cfg.MemUnits.GetEnumerator();
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, MemUnit> kv = (KeyValuePair<string, MemUnit>)enumerator.Current;
                MemUnit unit = kv.Value;
                MemAddress addr = unit.ToMemAddr();   //如果地址是类似需要取寄存器组值的地址,那么是根据地址值中的"寄存器名,页面名,单元名"确定寄存器组的值
                if (addr.AddrType == MemAddress.AddressType.MultiAlignment)
                {
                    // Multi-register units hold a comma-separated list of raw values, which is
                    // written as one block.
                    ulong[] data = CCommon.StrList2ULongLs(CCommon.StrSplitToList(unit.ValueStr, ",")).ToArray();
                    Mems.SetAlignmentValues(addr, data);
                }
                else
                {
                    double v = 0;
                    // Other units are skipped when ValueStr is not a number. The value is treated
                    // as already raw, so no scaling is applied before it is encoded by sign and
                    // Len.
                    if (double.TryParse(unit.ValueStr, out v))
                    {
                        ulong vlu = MemAndCfgFileInteract.MemUnit2AddrValue(unit, v, false);
                        Mems.SetAlignmentOrBitLenValue(addr, vlu);
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of Cfg2Mem: fills each unit's ValueStr from Mems. Multi-register units get a
        /// comma-separated list, and other units get the unscaled number; a failed read stores the
        /// text form of NaN.
        /// </summary>
        public static void Mem2Cfg(ConfigFile cfg, MemsManager Mems)
        {
            if (cfg == null)
                return;
            IEnumerator enumerator = cfg.MemUnits.GetEnumerator();
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, MemUnit> kv = (KeyValuePair<string, MemUnit>)enumerator.Current;
                MemUnit unit = kv.Value;
                MemAddress addr = unit.ToMemAddr();   //如果地址是类似需要取寄存器组值的地址,那么是根据地址值中的"寄存器名,页面名,单元名"确定寄存器组的值
                if (addr.AddrType == MemAddress.AddressType.MultiAlignment)
                {
                    ulong[] data = Mems.GetAlignmentValues(addr);
                    unit.ValueStr = CCommon.ulongArr2Str(data, ",");
                }
                else
                {
                    double v = AddrValue2MemUnit(Mems, unit, false);
                    unit.ValueStr = v.ToString();
                }
            }
        }

        /// <summary>
        /// 根据配置文件不为零的内存sit或寄存器组，把mems中未涉及的清除，从而获得具体需要操作的内存空间，在配合旧mem空间数据还原来保存lcd文件
        /// </summary>
        /// <param name="cfg"></param>
        /// <param name="mems"></param>
        /// <returns></returns>
        public static MemsManager ExactMemsDependingCfg(ConfigFile cfg, MemsManager Mems)
        {
            // Starts from MakeACoreCopy of Mems, cleared by ResetMems, and then copies in only the
            // values at the addresses used by the config's units. The result carries what the
            // config touches plus whatever ResetMems left elsewhere.
            MemsManager mm = Mems.MakeACoreCopy();
            mm.ResetMems();
            IEnumerator enumerator = cfg.MemUnits.GetEnumerator();
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, MemUnit> kv = (KeyValuePair<string, MemUnit>)enumerator.Current;
                MemUnit unit = kv.Value;
                MemAddress addr = unit.ToMemAddr();   //如果地址是类似需要取寄存器组值的地址,那么是根据地址值中的"寄存器名,页面名,单元名"确定寄存器组的值
                if (addr.AddrType == MemAddress.AddressType.MultiAlignment)
                {
                    ulong[] data = Mems.GetAlignmentValues(addr);
                    mm.SetAlignmentValues(addr, data);
                }
                else
                {
                    // A single or bit value is copied only when reading it from Mems reports
                    // success; otherwise that address keeps its reset state in mm.
                    if (Mems.GetAlignmentOrBitLenValue(addr))
                        mm.SetAlignmentOrBitLenValue(addr, addr.addrValue.u64);
                }
            }
            return mm;
        }

        /// <summary>
        /// 加载lcd文件
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static List<DbBase> GetUIRefFromDir(string dirPath, bool bEncrypt = false)
        {
            // A missing directory gives an empty list. Every *.uiref file below dirPath,
            // subfolders included, is opened as a ConfigFile, with bEncrypt passed to Open. A file
            // whose Open throws is left out with no report.
            List<DbBase> dbs = new List<DbBase>();
            if (!Directory.Exists(dirPath))
                return dbs;
            string[] files = Directory.GetFiles(dirPath, "*.uiref", SearchOption.AllDirectories);
            foreach (var file in files)
            {
                try
                {
                    ConfigFile cfg = new ConfigFile();
                    cfg.Open(file, bEncrypt);
                    dbs.Add(cfg);
                }
                catch (Exception)
                { 
                    
                }
            }
            return dbs;
        }

        /// <summary>
        /// 转为nv要保存的内存值
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ulong GetSaveMemUnitValue(MemsManager Mems, MemUnit unit, double value, bool bScale = true)
        {
            // Uses the same encoding as MemUnit2AddrValue, including turning a zero ScalingFactor
            // into 1 on the unit. The differences are that the scaling runs in decimal and the Len
            // 0 width comes from the Mems argument.
            if (unit.ScalingFactor == 0)
                unit.ScalingFactor = 1;
            // Decimal keeps short decimal inputs exact: 1.15 with factor 0.01 becomes 1.15m * 100m
            // = 115, whereas 1.15 * 100 in double is 114.99999999999999 and truncates to 114.
            // Converting NaN, infinity or a magnitude beyond decimal's range throws
            // OverflowException.
            decimal dc = (decimal)value;
            if (bScale)
                dc *= (decimal)(1 / unit.ScalingFactor);
            value = (double)dc;
            ulong v = 0;
            if (unit.sign == "2")
            {
                if (unit.Len == 32)
                    v = BitConverter.ToUInt32(BitConverter.GetBytes((float)value), 0);
                else
                    v = BitConverter.ToUInt64(BitConverter.GetBytes(value), 0);
            }
            else if (unit.sign == "1")
            {
                if (unit.Len == 0)
                {
                    MemSpace ms = Mems[unit.MemName];
                    if (ms == null)
                        v = (ulong)(sbyte)(value);
                    else
                    {
                        if (ms.Align == 1)
                            v = (ulong)(sbyte)(value);
                        else
                            v = (ulong)(short)(value);
                    }
                }
                else if (unit.Len == 8)
                {
                    v = (ulong)(sbyte)(value);
                }
                else if (unit.Len == 16)
                {
                    v = (ulong)(short)(value);
                }
                else if (unit.Len == 32)
                {
                    v = (ulong)(Int32)(value);
                }
                else if (unit.Len == 64)
                {
                    v = (ulong)(Int64)(value);
                }
            }
            else
            {
                v = (ulong)(value);
            }
            return v;
        }

        /// <summary>
        /// 得到MemUnit显示值
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static double GetMemUnitValue(MemsManager Mems, MemUnit unit, bool bScale = true)
        {
            // Computes the display value exactly as AddrValue2MemUnit does. It returns NaN for a
            // null unit, a failed read or an unsupported float Len; otherwise it returns the
            // decoded number, multiplied by ScalingFactor when that is nonzero.
            if (unit == null)
                return double.NaN;
            double ret = double.NaN;
            MemAddress addr = unit.ToMemAddr();
            if (Mems.GetAlignmentOrBitLenValue(addr))
            {
                if (unit.sign == "0")
                {
                    ret = (double)(addr.addrValue.u64);
                }
                else if (unit.sign == "2")
                {
                    if (unit.Len == 32)
                        ret = (double)BitConverter.ToSingle(BitConverter.GetBytes(addr.addrValue.u32), 0);
                    else if (unit.Len == 64)
                        ret = BitConverter.ToDouble(BitConverter.GetBytes(addr.addrValue.u64), 0);
                }
                else if (unit.sign == "1")
                {
                    if (unit.Len == 0)
                    {
                        MemSpace ms = Mems[unit.MemName];
                        if (ms == null)
                            ret = (double)((sbyte)(addr.addrValue.bt));
                        else
                        {
                            if (ms.Align == 1)
                                ret = (double)((sbyte)(addr.addrValue.bt));
                            else
                                ret = (double)((short)(addr.addrValue.u16));
                        }
                    }
                    else if (unit.Len == 8)
                    {
                        ret = (double)((sbyte)(addr.addrValue.bt));
                    }
                    else if (unit.Len == 16)
                    {
                        ret = (double)((short)(addr.addrValue.u16));
                    }
                    else if (unit.Len == 32)
                    {
                        ret = (double)(Int32)(addr.addrValue.u32);
                    }
                    else if (unit.Len == 64)
                    {
                        ret = (double)(Int64)(addr.addrValue.u64);
                    }
                }
                else
                {
                    ret = (double)(addr.addrValue.u64);
                }
                if (bScale && unit.ScalingFactor != 0)
                {
                    return ret * unit.ScalingFactor;
                }
                else
                {
                    return ret;
                }
            }
            else
                return ret;
        }

        /// <summary>
        /// Decimal variant of GetMemUnitValue that reports failure through the return value instead
        /// of NaN. It returns false for a null unit, a failed read, a float Len other than 32 or
        /// 64, a signed Len outside 0, 8, 16, 32 and 64, or a stored NaN or infinity, which decimal
        /// cannot hold. ret is assigned only when true is returned.
        /// </summary>
        public static bool GetMemUnitValueDe(MemsManager Mems, MemUnit unit, ref decimal ret, bool bScale = true)
        {
            if (unit == null)
                return false;
            decimal res = 0;
            MemAddress addr = unit.ToMemAddr();
            if (Mems.GetAlignmentOrBitLenValue(addr))
            {
                if (unit.sign == "0")
                {
                    res = (decimal)(addr.addrValue.u64);
                }
                else if (unit.sign == "2")
                {
                    if (unit.Len == 32)
                    {
                        float f = BitConverter.ToSingle(BitConverter.GetBytes(addr.addrValue.u32), 0);
                        if (float.IsNaN(f) || float.IsInfinity(f))
                            return false;
                        res = (decimal)f;
                    }
                    else if (unit.Len == 64)
                    {
                        double d = BitConverter.ToDouble(BitConverter.GetBytes(addr.addrValue.u64), 0);
                        if (double.IsNaN(d) || double.IsInfinity(d))
                            return false;
                        // A finite double beyond decimal's range, about 7.9e28, still throws
                        // OverflowException in this conversion.
                        res = (decimal)d;
                    }
                    else
                        return false;
                }
                else if (unit.sign == "1")
                {
                    if (unit.Len == 0)
                    {
                        MemSpace ms = Mems[unit.MemName];
                        if (ms == null)
                            res = (decimal)((sbyte)(addr.addrValue.bt));
                        else
                        {
                            if (ms.Align == 1)
                                res = (decimal)((sbyte)(addr.addrValue.bt));
                            else
                                res = (decimal)((short)(addr.addrValue.u16));
                        }
                    }
                    else if (unit.Len == 8)
                    {
                        res = (decimal)((sbyte)(addr.addrValue.bt));
                    }
                    else if (unit.Len == 16)
                    {
                        res = (decimal)((short)(addr.addrValue.u16));
                    }
                    else if (unit.Len == 32)
                    {
                        res = (decimal)(Int32)(addr.addrValue.u32);
                    }
                    else if (unit.Len == 64)
                    {
                        res = (decimal)(Int64)(addr.addrValue.u64);
                    }
                    else
                        return false;
                }
                else
                {
                    res = (decimal)(addr.addrValue.u64);
                }
                // Scaling is done in decimal: raw 3 with factor 0.1 gives 3 * 0.1m = 0.3 exactly.
                if (bScale && unit.ScalingFactor != 0)
                {
                    ret = res * (decimal)unit.ScalingFactor;
                }
                else
                {
                    ret = res;
                }
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Looks key up in UICntDicRef's references and returns the found object itself when it is
        /// a MemUnit; otherwise returns null.
        /// </summary>
        public static MemUnit GetUnitFrmUIRef(string key)
        {
            object obj = new object();
            if (UICntDicRef.Dic.ContainsObjInUIRefs(key, ref obj))
                if (obj is MemUnit)
                    return obj as MemUnit;
            return null;
        }
    }
}
