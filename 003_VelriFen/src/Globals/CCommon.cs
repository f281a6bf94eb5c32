using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using VelriFen.UCs;

namespace VelriFen.Globals
{
    /// <summary>
    /// 公共函数：字符串与列表转换、CRC、路径、下拉框/列表框绑定、控件遍历等。
    /// Several members are also extension methods, so "list.StrListToStr(",")" works too.
    /// </summary>
    public static class CCommon
    {
        #region 字符串与列表

        /// <summary>
        /// Splits on the whole separator string. Empty items are dropped unless None is given; a
        /// null or empty string gives an empty list.
        /// </summary>
        public static List<string> StrSplitToList(this string str, string seperator, StringSplitOptions option = StringSplitOptions.RemoveEmptyEntries)
        {
            if (str == null || str == "")
                return new List<string>();
            return str.Split(new string[] { seperator }, option).ToList();
        }

        /// <summary>
        /// Joins the items with the separator. A non-null strQuote is put before and after each
        /// item; bRemoveEmpty leaves out empty items, e.g. {"a","","b"} gives "a,b".
        /// </summary>
        public static string StrListToStr(this List<string> ls, string seperator = ",", string strQuote = null, bool bRemoveEmpty = true)
        {
            if (ls == null)
                return "";
            StringBuilder sb = new StringBuilder();
            bool bFirst = true;
            foreach (string s in ls)
            {
                if (bRemoveEmpty && (s == null || s == ""))
                    continue;
                if (!bFirst)
                    sb.Append(seperator);
                bFirst = false;
                if (strQuote != null)
                    sb.Append(strQuote).Append(s).Append(strQuote);
                else
                    sb.Append(s);
            }
            return sb.ToString();
        }

        /// <summary>Same items in any order, e.g. {"a","b"} equals {"b","a"}.</summary>
        public static bool EqualLsStr(List<string> ls1, List<string> ls2)
        {
            if (ls1 == null || ls2 == null)
                return ls1 == ls2;
            if (ls1.Count != ls2.Count)
                return false;
            foreach (string s in ls1)
            {
                if (!ls2.Contains(s))
                    return false;
            }
            return true;
        }

        public static List<ulong> StrList2ULongLs(List<string> ls)
        {
            return ls.Select(ii => ulong.Parse(ii)).ToList();
        }

        public static List<ulong> ConvertStrList2ULongList(List<string> ls)
        {
            return StrList2ULongLs(ls);
        }

        public static List<uint> StrList2UInt32Ls(List<string> ls)
        {
            return ls.Select(ii => uint.Parse(ii)).ToList();
        }

        public static List<long> StrList2LongLs(List<string> ls)
        {
            return ls.Select(ii => long.Parse(ii)).ToList();
        }

        public static List<double> StrList2DoubleLs(List<string> ls)
        {
            return ls.Select(ii => double.Parse(ii, CultureInfo.InvariantCulture)).ToList();
        }

        public static string ulongArr2Str(ulong[] arr, string seperator)
        {
            if (arr == null)
                return "";
            return string.Join(seperator, arr.Select(ii => ii.ToString()).ToArray());
        }

        /// <summary>Each value keeps its low 16 bits.</summary>
        public static List<ushort> ulongLs2ushortLs(this List<ulong> ls)
        {
            return ls.Select(ii => (ushort)ii).ToList();
        }

        public static List<ushort> ULongLs2UshortLs(this List<ulong> ls)
        {
            return ulongLs2ushortLs(ls);
        }

        public static List<ulong> ushortLs2ulongLs(this List<ushort> ls)
        {
            return ls.Select(ii => (ulong)ii).ToList();
        }

        public static List<string> ushortList2StrList(List<ushort> ls)
        {
            return ls.Select(ii => ii.ToString()).ToList();
        }

        public static List<string> ushortArr2StrList(ushort[] arr)
        {
            return arr.Select(ii => ii.ToString()).ToList();
        }

        public static double[] ushortArrToDoubleArr(ushort[] arr)
        {
            return arr.Select(ii => (double)ii).ToArray();
        }

        public static ushort[][] CnvrtListListUlong2ArrArrUshort(List<List<ulong>> lss)
        {
            if (lss == null)
                return null;
            return lss.Select(ls => ls.Select(ii => (ushort)ii).ToArray()).ToArray();
        }

        /// <summary>
        /// Words are read low byte first, as BitConverter does: bytes 01 02 give 0x0201.
        /// </summary>
        public static ushort[] bsArrToUshortArr(byte[] bs, int startIndex, int byteLen)
        {
            ushort[] ret = new ushort[byteLen / 2];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = BitConverter.ToUInt16(bs, startIndex + i * 2);
            return ret;
        }

        /// <summary>
        /// Numbers taken two at a time as inclusive ranges: "0.9.20.29" with "." gives (0,9) and
        /// (20,29). A last number without a partner is a range of itself.
        /// </summary>
        public static List<KeyValuePair<int, int>> StrToIntIntPar(string str, string seperator)
        {
            List<int> ints = StrSplitToList(str, seperator).Select(ii => int.Parse(ii)).ToList();
            List<KeyValuePair<int, int>> ret = new List<KeyValuePair<int, int>>();
            for (int i = 0; i < ints.Count; i += 2)
                ret.Add(new KeyValuePair<int, int>(ints[i], i + 1 < ints.Count ? ints[i + 1] : ints[i]));
            return ret;
        }

        public static bool IntContainsInRanges(int value, List<KeyValuePair<int, int>> ranges)
        {
            foreach (KeyValuePair<int, int> r in ranges)
            {
                if (value >= r.Key && value <= r.Value)
                    return true;
            }
            return false;
        }

        /// <summary>(1,10,20,30) gives the ranges 1-10 and 20-30.</summary>
        public static Dictionary<double, double> doubleLs2doublePairs(List<double> ls)
        {
            Dictionary<double, double> ret = new Dictionary<double, double>();
            for (int i = 0; i + 1 < ls.Count; i += 2)
                ret[ls[i]] = ls[i + 1];
            return ret;
        }

        /// <summary>Index of the first inclusive range holding the value, or -1.</summary>
        public static int IndexOfDoubleRanges(double value, Dictionary<double, double> ranges)
        {
            int idx = 0;
            foreach (KeyValuePair<double, double> r in ranges)
            {
                if (value >= r.Key && value <= r.Value)
                    return idx;
                idx++;
            }
            return -1;
        }

        /// <summary>Items taken two at a time as key and value: "k1.v1.k2.v2".</summary>
        public static Dictionary<string, string> StrToKVstring(string str, string seperator)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            List<string> ls = StrSplitToList(str, seperator);
            for (int i = 0; i + 1 < ls.Count; i += 2)
                ret[ls[i]] = ls[i + 1];
            return ret;
        }

        /// <summary>Items taken two at a time as key and value: "FormType@X@FormName@Y".</summary>
        public static Hashtable StrSplit2HashTable(string str, string seperator)
        {
            Hashtable ret = new Hashtable();
            List<string> ls = StrSplitToList(str, seperator);
            for (int i = 0; i + 1 < ls.Count; i += 2)
                ret[ls[i]] = ls[i + 1];
            return ret;
        }

        /// <summary>
        /// strPairs holds key,value,key,value...; gives the value of key, or "" when absent.
        /// Example: ("EN", "CN,\Lan\cn.dat,EN,\Lan\en.dat") gives "\Lan\en.dat".
        /// </summary>
        public static string GetStrInStrPairs(string key, string strPairs)
        {
            List<string> ls = StrSplitToList(strPairs, ",");
            for (int i = 0; i + 1 < ls.Count; i += 2)
            {
                if (ls[i] == key)
                    return ls[i + 1];
            }
            return "";
        }

        /// <summary>cnts holds key,value,key,value... items; gives the value of str1, or strDefault.</summary>
        public static string str1CntsStr2Map(string str1, List<string> cnts, string strDefault)
        {
            if (cnts == null)
                return strDefault;
            for (int i = 0; i + 1 < cnts.Count; i += 2)
            {
                if (cnts[i] == str1)
                    return cnts[i + 1];
            }
            return strDefault;
        }

        /// <summary>The string at the position of value in values, or noDefault.</summary>
        public static string GetStrByValue(ulong value, List<ulong> values, List<string> strs, string noDefault)
        {
            int idx = values.IndexOf(value);
            if (idx < 0 || idx >= strs.Count)
                return noDefault;
            return strs[idx];
        }

        public static object GetObjInHtReNull(string key, Hashtable ht)
        {
            if (ht != null && ht.Contains(key))
                return ht[key];
            return null;
        }

        /// <summary>Copies the table; nested Hashtables are copied too, other values are shared.</summary>
        public static Hashtable DeepCloneHash(Hashtable ht)
        {
            Hashtable ret = new Hashtable();
            foreach (DictionaryEntry de in ht)
                ret[de.Key] = de.Value is Hashtable ? DeepCloneHash(de.Value as Hashtable) : de.Value;
            return ret;
        }

        /// <summary>
        /// First number in the text: "0.00 - 1.00" gives 0, "12.5V" gives 12.5.
        /// </summary>
        public static bool GetFirstDouble(string str, ref double value)
        {
            Match m = Regex.Match(str, @"-?\d+(\.\d+)?");
            return m.Success && double.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public static bool GetFirstInt(string str, ref int value)
        {
            Match m = Regex.Match(str, @"-?\d+");
            return m.Success && int.TryParse(m.Value, out value);
        }

        public static bool GetFirstUshort(string str, ref ushort value)
        {
            Match m = Regex.Match(str, @"\d+");
            return m.Success && ushort.TryParse(m.Value, out value);
        }

        /// <summary>Drops the decimals after the n-th: (1.239, 2) gives 1.23.</summary>
        public static decimal CutDecimalWithN(decimal d, int n)
        {
            decimal f = 1;
            for (int i = 0; i < n; i++)
                f *= 10;
            return Math.Truncate(d * f) / f;
        }

        /// <summary>
        /// Shows the value with as many decimals as the scaling factor has: 0.1 gives one, 0.01
        /// two, 1 or 0 none. bCut truncates instead of rounding.
        /// </summary>
        public static string GetFmtStrFromScaling(double value, double scaling, bool bCut = false)
        {
            string fmt = "0.";
            int n = 0;
            double ww = Math.Abs(scaling);
            if (ww != 0)
            {
                while (ww < 1 - 1e-9)
                {
                    fmt += "0";
                    n++;
                    ww *= 10;
                }
            }
            if (bCut)
            {
                double f = Math.Pow(10, n);
                value = Math.Truncate(value * f) / f;
            }
            return value.ToString(fmt);
        }

        #endregion

        #region CRC

        /// <summary>
        /// Modbus CRC16 (poly 0xA001, start 0xFFFF) over len bytes from startIndex. Sent low byte
        /// first: 01 03 00 00 00 01 gives 0x0A84, on the wire 84 0A.
        /// </summary>
        public static ushort GenCRCCode(byte[] buf, int len, int startIndex)
        {
            ushort crc = 0xFFFF;
            for (int i = startIndex; i < startIndex + len; i++)
            {
                crc ^= buf[i];
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 0x0001) != 0)
                        crc = (ushort)((crc >> 1) ^ 0xA001);
                    else
                        crc = (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>The same CRC over the first count words, each taken low byte first.</summary>
        public static ushort GenCRCCode(ushort[] words, int count)
        {
            byte[] bs = new byte[count * 2];
            for (int i = 0; i < count; i++)
            {
                bs[i * 2] = (byte)(words[i] & 0xFF);
                bs[i * 2 + 1] = (byte)(words[i] >> 8);
            }
            return GenCRCCode(bs, bs.Length, 0);
        }

        /// <summary>A frame whose last two bytes are the CRC of the rest, low byte first.</summary>
        public static bool CRCValidate(byte[] frame)
        {
            if (frame == null || frame.Length < 3)
                return false;
            return GenCRCCode(frame, frame.Length - 2, 0) == BitConverter.ToUInt16(frame, frame.Length - 2);
        }

        /// <summary>
        /// 15-digit ID check code: the last digit is the Luhn check digit of the others, as for an
        /// IMEI (e.g. 490154203237518).
        /// </summary>
        public static bool ValidateYanZhengCode(string code)
        {
            int sum = 0;
            for (int i = 0; i < code.Length; i++)
            {
                char c = code[code.Length - 1 - i];
                if (c < '0' || c > '9')
                    return false;
                int d = c - '0';
                if (i % 2 == 1)
                {
                    d *= 2;
                    if (d > 9)
                        d -= 9;
                }
                sum += d;
            }
            return sum % 10 == 0;
        }

        #endregion

        #region 路径与配置

        /// <summary>The program folder, without a trailing separator.</summary>
        public static string GetExeDirPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }

        /// <summary>The folder of this assembly.</summary>
        public static string GetAsmDirPath()
        {
            return Path.GetDirectoryName(typeof(CCommon).Assembly.Location);
        }

        /// <summary>A relative path is taken from basePath, or from the program folder when basePath is empty.</summary>
        public static string GetAbsolutePath(string path, string basePath)
        {
            if (basePath == null || basePath == "")
                basePath = GetExeDirPath();
            if (Path.IsPathRooted(path))
                return path;
            return Path.GetFullPath(Path.Combine(basePath, path));
        }

        public static string GetDirPath(string filePath)
        {
            return Path.GetDirectoryName(filePath);
        }

        /// <summary>
        /// Reads the retry settings of one command kind from a file such as ComCmdCfg.xml:
        /// &lt;CmdCfg&gt;&lt;Cmd Name="generalCofig" TryTimes="1" TryInterval="20" ResponseTime="500"/&gt;&lt;/CmdCfg&gt;.
        /// A relative file name is taken from the program folder. A missing file, command or
        /// attribute leaves the value as it was.
        /// </summary>
        public static void readcmdCfg(string cmdName, ref int tryTimes, ref int tryInterval, ref int responseTime, string fileName)
        {
            string path = GetAbsolutePath(fileName, "");
            if (!File.Exists(path))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlElement ele = node as XmlElement;
                if (ele == null || ele.GetAttribute("Name") != cmdName)
                    continue;
                int v;
                if (int.TryParse(ele.GetAttribute("TryTimes"), out v)) tryTimes = v;
                if (int.TryParse(ele.GetAttribute("TryInterval"), out v)) tryInterval = v;
                if (int.TryParse(ele.GetAttribute("ResponseTime"), out v)) responseTime = v;
                return;
            }
        }

        /// <summary>Shows a save dialog; on OK fileName gets the chosen path.</summary>
        public static DialogResult GetSavePath(string filter, string defaultExt, string title, ref string fileName)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = filter;
                dlg.DefaultExt = defaultExt.TrimStart('.');
                dlg.Title = title;
                dlg.FileName = fileName;
                DialogResult ret = dlg.ShowDialog();
                if (ret == DialogResult.OK)
                    fileName = dlg.FileName;
                return ret;
            }
        }

        #endregion

        #region 对象

        /// <summary>A member-by-member copy; fields that are objects are shared with the original.</summary>
        public static object MakeACopy(object obj)
        {
            MethodInfo mi = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return mi.Invoke(obj, null);
        }

        /// <summary>
        /// Creates an object of the named type ("Namespace.Type" or "Namespace.Type, Assembly")
        /// with its parameterless constructor; null when the type is not found.
        /// </summary>
        public static object ReflectionObj(string typeName)
        {
            Type t = Type.GetType(typeName);
            if (t == null)
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = asm.GetType(typeName);
                    if (t != null)
                        break;
                }
            }
            if (t == null)
                return null;
            return Activator.CreateInstance(t);
        }

        private static object ipcLock = new object();
        private static IpcClientChannel ipcClientChannel = null;

        /// <summary>
        /// A proxy to the remote object at url, e.g. "ipc://frDCChannel/sever". The client
        /// channel is registered on the first call.
        /// </summary>
        public static object GetIpcChannelClientObj(Type t, string url)
        {
            lock (ipcLock)
            {
                if (ipcClientChannel == null)
                {
                    ipcClientChannel = new IpcClientChannel();
                    ChannelServices.RegisterChannel(ipcClientChannel, false);
                }
            }
            return Activator.GetObject(t, url);
        }

        #endregion

        #region 控件

        /// <summary>
        /// The Tag as a table. A text Tag holds "key/value" items separated by ";", split at the
        /// first "/": "g/Mem/x;J/speed;" gives g=Mem/x and J=speed. A Tag that is already a
        /// Hashtable is returned as it is.
        /// </summary>
        public static Hashtable EnumTag2Hash(object ctrl)
        {
            Hashtable ret = new Hashtable();
            PropertyInfo pi = ctrl.GetType().GetProperty("Tag");
            object tag = pi == null ? null : pi.GetValue(ctrl, null);
            if (tag is Hashtable)
                return tag as Hashtable;
            if (tag == null)
                return ret;
            foreach (string item in StrSplitToList(tag.ToString(), ";"))
            {
                int idx = item.IndexOf('/');
                if (idx > 0)
                    ret[item.Substring(0, idx)] = item.Substring(idx + 1);
            }
            return ret;
        }

        /// <summary>The Tag value of key ("Cnt/x" gives x for "Cnt"), or null.</summary>
        public static string GetTagValue(Control ctrl, string key)
        {
            object v = EnumTag2Hash(ctrl)[key];
            return v == null ? null : v.ToString();
        }

        public static List<TreeNode> GetAllTreeNodes(TreeView tv)
        {
            List<TreeNode> ret = new List<TreeNode>();
            AddTreeNodes(tv.Nodes, ret);
            return ret;
        }

        private static void AddTreeNodes(TreeNodeCollection nodes, List<TreeNode> ret)
        {
            foreach (TreeNode tn in nodes)
            {
                ret.Add(tn);
                AddTreeNodes(tn.Nodes, ret);
            }
        }

        public static List<ToolStripMenuItem> GetAllMenuItems(MenuStrip ms)
        {
            return GetAllToolStripItems(ms).OfType<ToolStripMenuItem>().ToList();
        }

        /// <summary>Every item of the strip and of all its drop-downs, parents before children.</summary>
        public static List<ToolStripItem> GetAllToolStripItems(ToolStrip ts)
        {
            List<ToolStripItem> ret = new List<ToolStripItem>();
            AddToolStripItems(ts.Items, ret);
            return ret;
        }

        private static void AddToolStripItems(ToolStripItemCollection items, List<ToolStripItem> ret)
        {
            foreach (ToolStripItem it in items)
            {
                ret.Add(it);
                if (it is ToolStripDropDownItem)
                    AddToolStripItems((it as ToolStripDropDownItem).DropDownItems, ret);
            }
        }

        /// <summary>
        /// The control, the controls inside it and the items of tool strips and menus inside it.
        /// A UserControl below the root is listed but not looked into.
        /// </summary>
        public static List<object> EnmuCommonUIObjsExcludeUC(Control root)
        {
            List<object> ret = new List<object>();
            AddUIObjs(root, ret, true);
            return ret;
        }

        private static void AddUIObjs(Control ctrl, List<object> ret, bool bRoot)
        {
            ret.Add(ctrl);
            if (ctrl is ToolStrip)
                ret.AddRange(GetAllToolStripItems(ctrl as ToolStrip).Cast<object>());
            if (!bRoot && ctrl is UserControl)
                return;
            foreach (Control c in ctrl.Controls)
                AddUIObjs(c, ret, false);
        }

        /// <summary>Same controls in any order.</summary>
        public static bool CmpLsCtrlLsCtrl(List<Control> ls1, List<Control> ls2)
        {
            if (ls1 == null || ls2 == null)
                return ls1 == ls2;
            return ls1.Count == ls2.Count && ls1.All(ii => ls2.Contains(ii));
        }

        public static void SwitchLabelForeAndBkColor(Label lbl)
        {
            Color c = lbl.ForeColor;
            lbl.ForeColor = lbl.BackColor;
            lbl.BackColor = c;
        }

        /// <summary>Items are KeyValuePair&lt;int, string&gt; showing the number.</summary>
        public static void BindDDLWithIntArr(ComboBox cmb, int[] arr, int selValue)
        {
            cmb.Items.Clear();
            cmb.DisplayMember = "Value";
            foreach (int i in arr)
            {
                cmb.Items.Add(new KeyValuePair<int, string>(i, i.ToString()));
                if (i == selValue)
                    cmb.SelectedIndex = cmb.Items.Count - 1;
            }
        }

        /// <summary>
        /// Items are KeyValuePair&lt;object, string&gt; showing the object's text. When selObj is not
        /// in the list, an editable box shows its text.
        /// </summary>
        public static void BindDDLWithObjArr(ComboBox cmb, object[] objs, object selObj)
        {
            cmb.Items.Clear();
            cmb.DisplayMember = "Value";
            foreach (object o in objs)
            {
                cmb.Items.Add(new KeyValuePair<object, string>(o, o.ToString()));
                if (o.Equals(selObj))
                    cmb.SelectedIndex = cmb.Items.Count - 1;
            }
            if (cmb.SelectedIndex < 0 && selObj != null && cmb.DropDownStyle != ComboBoxStyle.DropDownList)
                cmb.Text = selObj.ToString();
        }

        /// <summary>The objects themselves are the items, shown by displayMember.</summary>
        public static void BindDDLWithObjArr(ComboBox cmb, object[] objs, object selObj, string displayMember, string valueMember)
        {
            cmb.Items.Clear();
            cmb.DisplayMember = displayMember;
            cmb.ValueMember = valueMember;
            cmb.Items.AddRange(objs);
            cmb.SelectedItem = selObj;
        }

        /// <summary>
        /// Items are KeyValuePair&lt;object, object&gt; with the value (a boxed ulong) as key and
        /// its display text as value.
        /// </summary>
        public static void BindDDLWithObjArr(ComboBox cmb, ulong[] values, string[] displays, ulong selValue)
        {
            cmb.Items.Clear();
            cmb.DisplayMember = "Value";
            for (int i = 0; i < values.Length && i < displays.Length; i++)
                cmb.Items.Add(new KeyValuePair<object, object>(values[i], displays[i]));
            SelectDDLWithValueForObjKeyValuePair(cmb, selValue);
        }

        /// <summary>Selects the item whose key is value; none when no item has it.</summary>
        public static void SelectDDLWithValueForObjKeyValuePair(ComboBox cmb, ulong value)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                if (cmb.Items[i] is KeyValuePair<object, object> && ((KeyValuePair<object, object>)cmb.Items[i]).Key.Equals(value))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
            cmb.SelectedIndex = -1;
        }

        /// <summary>The key of the selected item, or -1 when nothing is selected.</summary>
        public static short GetSelDDLWithValueForObjKeyValuePair(ComboBox cmb)
        {
            if (!(cmb.SelectedItem is KeyValuePair<object, object>))
                return -1;
            return (short)(ulong)((KeyValuePair<object, object>)cmb.SelectedItem).Key;
        }

        /// <summary>Refills the list and selects selObj again if it is still there.</summary>
        public static void BindListBoxWithObjArr(this ListBox lb, IList objs, object selObj)
        {
            lb.BeginUpdate();
            lb.Items.Clear();
            foreach (object o in objs)
                lb.Items.Add(o);
            if (selObj != null && lb.Items.Contains(selObj))
                lb.SelectedItem = selObj;
            lb.EndUpdate();
        }

        /// <summary>Sets the range from the two limits, given in either order.</summary>
        public static void ChangeUpDownRange(this NumericUpDown nud, decimal limit1, decimal limit2)
        {
            nud.Minimum = Math.Min(limit1, limit2);
            nud.Maximum = Math.Max(limit1, limit2);
        }

        /// <summary>The range is kept within minBorder..maxBorder.</summary>
        public static void ChangeScrollbarRange(ScrollBarEx sb, int max, int min, int maxBorder, int minBorder)
        {
            sb.Minimum = Math.Max(min, minBorder);
            sb.Maximum = Math.Min(max, maxBorder);
        }

        /// <summary>
        /// pars is {value} or {value, min, max}. The value is set only when it is in range.
        /// </summary>
        public static void LoadScrollBarEx(Control ctrl, List<double> pars)
        {
            if (pars == null || pars.Count <= 0)
                return;
            int val = (int)pars[0];
            if (ctrl is ScrollBarEx)
            {
                ScrollBarEx sb = ctrl as ScrollBarEx;
                if (pars.Count >= 3)
                {
                    sb.Minimum = (int)pars[1];
                    sb.Maximum = (int)pars[2];
                }
                if (val >= sb.Minimum && val <= sb.Maximum)
                    sb.Value = val;
            }
            else if (ctrl is ScrollBar)
            {
                ScrollBar sb = ctrl as ScrollBar;
                if (pars.Count >= 3)
                {
                    sb.Minimum = (int)pars[1];
                    sb.Maximum = (int)pars[2];
                }
                if (val >= sb.Minimum && val <= sb.Maximum)
                    sb.Value = val;
            }
        }

        /// <summary>pars is {value} or {value, min, max}, as for LoadScrollBarEx.</summary>
        public static void LoadTrackBar(Control ctrl, List<double> pars)
        {
            TrackBar tb = ctrl as TrackBar;
            if (tb == null || pars == null || pars.Count <= 0)
                return;
            int val = (int)pars[0];
            if (pars.Count >= 3)
            {
                tb.Minimum = (int)pars[1];
                tb.Maximum = (int)pars[2];
            }
            if (val >= tb.Minimum && val <= tb.Maximum)
                tb.Value = val;
        }

        /// <summary>A gray copy of the image (luminance 0.3 R + 0.59 G + 0.11 B).</summary>
        public static Image ConvertToGrayscale(Image img)
        {
            if (img == null)
                return null;
            Bitmap bmp = new Bitmap(img.Width, img.Height);
            ColorMatrix cm = new ColorMatrix(new float[][]
            {
                new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
                new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { 0, 0, 0, 0, 1 }
            });
            using (ImageAttributes ia = new ImageAttributes())
            using (Graphics g = Graphics.FromImage(bmp))
            {
                ia.SetColorMatrix(cm);
                g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, ia);
            }
            return bmp;
        }

        #endregion

        #region DataTable 与 DataGridView

        private static object[] GetPrimaryKeyValues(DataTable dt, DataRow dr)
        {
            return dt.PrimaryKey.Select(col => dr[col.ColumnName]).ToArray();
        }

        /// <summary>
        /// Copies dr's values into the row of dt with the same primary key; gives that row's
        /// index, or -1 when dt has no such row.
        /// </summary>
        public static int UpdateDTRow(DataTable dt, DataRow dr)
        {
            DataRow row = dt.Rows.Find(GetPrimaryKeyValues(dt, dr));
            if (row == null)
                return -1;
            row.ItemArray = dr.ItemArray;
            return dt.Rows.IndexOf(row);
        }

        /// <summary>The same, on the DataTable the grid is bound to.</summary>
        public static void UpdateDGVR(DataGridView dgv, DataRow dr)
        {
            DataTable dt = dgv.DataSource as DataTable;
            if (dt == null || dt.PrimaryKey.Length == 0)
                return;
            UpdateDTRow(dt, dr);
        }

        /// <summary>Adds a copy of the values of a row that may belong to another table.</summary>
        public static void DTAddRow(DataTable dt, DataRow dr)
        {
            dt.Rows.Add(dr.ItemArray);
        }

        /// <summary>Column header to shown text, for the visible columns.</summary>
        public static Dictionary<string, string> Dgvr2KeyValues(DataGridViewRow dgvr)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            foreach (DataGridViewCell cell in dgvr.Cells)
            {
                if (!cell.OwningColumn.Visible)
                    continue;
                ret[cell.OwningColumn.HeaderText] = cell.FormattedValue == null ? "" : cell.FormattedValue.ToString();
            }
            return ret;
        }

        private static string CsvField(string s)
        {
            if (s.Contains(",") || s.Contains("\"") || s.Contains("\r") || s.Contains("\n"))
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            return s;
        }

        /// <summary>Writes the headers and rows the grid holds, visible columns in shown order.</summary>
        public static void ExportDgvAllPage2Csv(DataGridView dgv, string fileName)
        {
            List<DataGridViewColumn> cols = dgv.Columns.Cast<DataGridViewColumn>()
                .Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                sw.WriteLine(string.Join(",", cols.Select(c => CsvField(c.HeaderText)).ToArray()));
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    if (row.IsNewRow)
                        continue;
                    sw.WriteLine(string.Join(",", cols.Select(c =>
                    {
                        object v = row.Cells[c.Index].FormattedValue;
                        return CsvField(v == null ? "" : v.ToString());
                    }).ToArray()));
                }
            }
        }

        /// <summary>
        /// Writes the pairs colCount to a line: a line of keys (when bWithKeys) and then a line of
        /// their values, for each group.
        /// </summary>
        public static void ExportKeyValue2Csv(Dictionary<string, string> kvs, string fileName, int colCount, bool bWithKeys)
        {
            List<KeyValuePair<string, string>> ls = kvs.ToList();
            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                for (int i = 0; i < ls.Count; i += Math.Max(colCount, 1))
                {
                    List<KeyValuePair<string, string>> grp = ls.Skip(i).Take(Math.Max(colCount, 1)).ToList();
                    if (bWithKeys)
                        sw.WriteLine(string.Join(",", grp.Select(kv => CsvField(kv.Key)).ToArray()));
                    sw.WriteLine(string.Join(",", grp.Select(kv => CsvField(kv.Value)).ToArray()));
                }
            }
        }

        #endregion
    }
}
