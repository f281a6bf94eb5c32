/*
 * Binds WinForms controls to named memory areas held by a CommonControlMem, and keeps the two in
 * step in both directions. Each control finds its CtrlContent either by its own name or through a
 * "Cnt" tag reference, and the content's paraValueAddr entries give the addresses to read or
 * write. Loading fills a control from memory and formatting turns stored numbers into display
 * text. Saving writes control state back, then ConsMmRangeFromCtrl describes the touched addresses
 * so that linkage formulas can run and a MemChanged message can be broadcast. Receivers use those
 * ranges to reload only controls whose addresses overlap and to re-evaluate visibility codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelriFen.Globals;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;
using VelriFen.UCs;
using VelriFen.CtrlRelCls;
using VelriFen.WorkFlow;
using System.Collections;
using System.Runtime.InteropServices;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// Holds no memory of its own; every operation takes the CommonControlMem to work on, and the
    /// only state kept between calls is the list of combo boxes already filled and the visibility
    /// calculator.
    /// </summary>
    public class CtrlAndMemOp
    {
        /// <summary>
        /// Declares the GDI BitBlt function, which copies a block of pixels from one device context
        /// to another; dwRop selects the raster operation.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        private static extern bool BitBlt(
            IntPtr hdcDest,
            int nXDest, int nYDest,
            int nWidth, int nHeight,
            IntPtr hdcSrc,
            int nXSrc, int nYSrc, int dwRop);


        /// <summary>
        /// Every display string and combo box caption passes through res.GetString before it is
        /// formatted or shown.
        /// </summary>
        public ResourceCulture res = new CusStrResourceCulture();
        public bool bMem2Ctrl = false;
        /// <summary>
        /// Combo boxes whose item lists have already been built from memory; items are generated
        /// once per combo box, and later loads only change the selection.
        /// </summary>
        public List<ComboBox> ddlLoadRecords = new List<ComboBox>();


        /// <summary>
        /// Evaluates the visibility codes read by GetViCode; its registered callback answers the
        /// address-range tests inside those codes.
        /// </summary>
        public SimpleConditionCalculator booCalculator = new SimpleConditionCalculator();

        public CtrlAndMemOp()
        {
            // Registers BoolCalFun so the calculator can test memory values; BoolCalFun expects
            // the para argument to be a CommonControlMem, which IsVisibleByViCode supplies.
            booCalculator.boolCalculators.Add(new SimpleConditionCalculator.BoolCalculator (BoolCalFun));
        }


        /// <summary>
        /// Runs linkage formulas: for each content in mmC2mmDic whose viewStyle equals type and
        /// whose inputs were touched by ranges, it evaluates visibleCode as an arithmetic
        /// expression over the current values and writes the result to the last address.
        /// </summary>
        public void CarryoutMmC2MM(string type, List<MemRange> ranges, CommonControlMem mems)
        {
            foreach (CtrlContent ctrlCnt in mems.mmC2mmDic)
            {
                if (ctrlCnt.viewStyle == type)
                {
                    //是否受Ranges影响
                    bool bInflu = false;
                    // The last paraValueAddr entry is the output, so only the earlier ones count
                    // as inputs; a content with a single entry has no inputs and never fires.
                    for (int i = 0;i < ctrlCnt.paraValueAddr.Count-1;i++)//最后一个是目标值，不检查
                    {
                        if (PreCntRelateToMemRanges(ctrlCnt.paraValueAddr[i],ranges))
                        {
                            bInflu = true;
                            break;
                        }
                    }
                    if (!bInflu)
                    {
                        continue;
                    }

                    // The values for every entry are read, the target included, so the formula can
                    // also refer to the target's current value as its last placeholder.
                    List<ulong> values = mems.GetAlignmentOrBitLenValues(ctrlCnt.paraValueAddr);

                    object[] paraValues = new object[values.Count];
                    for (int i = 0; i < values.Count; i++) paraValues[i] = values[i];
                    // Placeholders map to address order: with values [4, 6] and visibleCode
                    // "{0}+{1}*2" the expression becomes "4+6*2" and the result is 16.
                    string exp = string.Format(ctrlCnt.visibleCode, paraValues);
                    double result = MidfexExpressionCalculator.Calculate(exp);
                    PreMemContent memContent = ctrlCnt.paraValueAddr[ctrlCnt.paraValueAddr.Count - 1];//目标值

                    // Casting the double result to ulong drops any fraction, so 7.9 is stored as
                    // 7.
                    mems.SetAlignmentValue(memContent.memName, memContent.addr, (ulong)result);
                }
            }
        }


        //Cnt中包含的数值 经过表达式计算之后的中间结果
        public List<List<double>> GetParaExpResult(CtrlContent cCnt, CommonControlMem mems)
        {
            if (cCnt == null) return null;
            // Every expression of every element is formatted against the same list of addressed
            // values, the common parameters.
            List<ulong> values = mems.GetAlignmentOrBitLenValues(cCnt.paraValueAddr);

            object[] paraValues = new object[values.Count];//公共参数
            for (int i = 0; i < values.Count; i++) paraValues[i] = values[i];

            List<List<double>> ms = new List<List<double>>();//控件参数*公共参数 的结果

            // Produces one inner list per element of cCnt.cnt, in element order; an element's list
            // holds the results of its non-empty expressions only, so its length can be shorter
            // than paraExpressions.
            for (int k = 0; k < cCnt.cnt.Count; k++)
            {
                CtrlContentEle ele = cCnt.cnt[k];
                List<string> pExps = new List<string>();
                foreach (string exp in ele.paraExpressions)
                {
                    pExps.Add(exp);
                }

                List<double> result = new List<double>();
                for (int i = 0; i < pExps.Count; i++)
                {
                    if (pExps[i] != "")
                    {
                        pExps[i] = string.Format(pExps[i], paraValues);
                        double r = MidfexExpressionCalculator.Calculate(pExps[i]);
                        result.Add(r);
                    }
                }
                ms.Add(result);
            }
            return ms;
        }

        /// <summary>
        /// Builds one display string per element of cCnt.cnt, choosing a format string either from
        /// fmtStrDefault (optionally by value range) or from the text that memory at fmtStrAddr
        /// maps to, then filling it with the element's computed expression results.
        /// </summary>
        public List<string> GetFormattedDisplays(CtrlContent cCnt, CommonControlMem mems)//r = cnt中的变量
        {
            List<string> ls = new List<string>();

            List<ulong> values = mems.GetAlignmentOrBitLenValues(cCnt.paraValueAddr);

            object[] paraValues = new object[values.Count];
            for (int i = 0; i < values.Count; i++) paraValues[i] = values[i];



            for (int k = 0; k < cCnt.cnt.Count; k++)
            {
                CtrlContentEle ele = cCnt.cnt[k];
                List<string> pExps = new List<string>();
                foreach (string exp in ele.paraExpressions)
                {
                    pExps.Add(exp);
                }

                List<double> result = new List<double>();
                // Results stay at the index of their expression, so "{2}" in a format string
                // always means the third expression; slots for empty expressions stay null.
                object[] cmptResults = new object[pExps.Count];
                for (int i = 0; i < pExps.Count; i++)
                {
                    if (pExps[i] != "")
                    {
                        pExps[i] = string.Format(pExps[i], paraValues);
                        double r = MidfexExpressionCalculator.Calculate(pExps[i]);
                        cmptResults[i] = r;
                    }
                }

                //格式化字符串
                if (ele.fmtStrDefault != "")
                {
                    try
                    {
                        string fstr = "";
                        // Turns the string into two bell characters, which replace each escaped
                        // "\@" so the escape is not taken as a separator by the split below.
                        string nolType = "aa";
                        nolType = nolType.Replace('a', '\a');
                        string str = ele.fmtStrDefault.Replace("\\@", nolType);

                        // The conditional form applies only when values were read; otherwise, or
                        // with no "@", the else branch shows fmtStrDefault as it is.
                        if (str.Contains("@") && values.Count > 0)
                        {
                            List<string> ff = CCommon.StrSplitToList(str, "@", StringSplitOptions.None);
                            // The split must give condition/text pairs followed by one default
                            // text, hence an odd count; an even count leaves fstr empty.
                            if (ff.Count % 2 == 1)
                            {
                                //判断: address:xxx~xxx
                                for (int i = 0; i < ff.Count - 1; i += 2)
                                {
                                    ulong min = 0;
                                    ulong max = 0;
                                    int adr = 0;
                                    // A condition with ":" is a list of "index:min~max" pairs that
                                    // must all hold. With values [15, 3], "0:10~20:1:0~5@A@B"
                                    // splits into "0:10~20:1:0~5", "A" and "B"; values[0]=15 lies
                                    // in 10..20 and values[1]=3 in 0..5, so "A" is chosen.
                                    if (ff[i].Contains(":"))
                                    {
                                        List<string> ff1 = CCommon.StrSplitToList(ff[i], ":", StringSplitOptions.None);
                                        bool bResultCompare = true;
                                        // Steps two parts at a time over index/range pairs; a
                                        // trailing unpaired part is ignored.
                                        for (int ii = 0; ii < ff1.Count - 1; ii += 2)
                                        {
                                            string mmRange = ff1[ii + 1];
                                            adr = -1;
                                            if (!int.TryParse(ff1[ii], out adr) || mmRange is null)
                                            {
                                                bResultCompare = false;
                                                break;
                                            }

                                            min = 0;
                                            max = 0;
                                            // The bounds are inclusive, and any bad index, missing
                                            // "~" text that fails to parse, or value outside the
                                            // bounds makes the whole condition false.
                                            if (adr >= values.Count || adr < 0 ||//判断地址
                                                !ulong.TryParse(mmRange.Substring(0, mmRange.IndexOf("~")), out min) ||//判断小等，大等，用于判断一个值处于刻度区间之内
                                                !ulong.TryParse(mmRange.Substring(mmRange.IndexOf("~") + 1), out max) ||
                                                values[adr] < min || values[adr] > max)
                                            {
                                                bResultCompare = false;
                                                break;
                                            }
                                        }
                                        if (bResultCompare)
                                        {
                                            fstr = ff[i + 1];
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        //index = k 可用于区分相似控件对应的var的不同范围
                                        int index = k;
                                        // A condition without ":" is just "min~max" tested against
                                        // values[k], the value at the same position as this
                                        // element; with k=1 and values [15, 3], "0~5@low@high"
                                        // shows "low".
                                        if (index >= values.Count || index < 0 ||//判断地址
                                            !ulong.TryParse(ff[i].Substring(0, ff[i].IndexOf("~")), out min)
                                            || !ulong.TryParse(ff[i].Substring(ff[i].IndexOf("~") + 1), out max)
                                            || values[index] < min
                                            || values[index] > max)
                                        {
                                        }
                                        else
                                        {
                                            fstr = ff[i + 1];
                                            break;
                                        }
                                    }
                                }
                                // If no condition matched, the final part is the default text.
                                if (fstr == "")
                                    fstr = ff[ff.Count - 1];
                            }
                        }
                        else
                        {
                            // Line breaks inside the text are written as \n.
                            fstr = ele.fmtStrDefault;//换行使用 \n
                        }
                        //替换冒号
                        fstr = Regex.Replace(fstr, @"(?<={)\d(?=})", new MatchEvaluator(editMath));
                        // Any exception while choosing or formatting drops this element's string,
                        // so the returned list can have fewer entries than cCnt.cnt.
                        ls.Add(string.Format(res.GetString(fstr), cmptResults));
                    }
                    catch (Exception ee)
                    {
                    }
                }
                else if (ele.fmtStrAddr != null)
                {
                    // Here the text comes from the display that memory's current value maps to; an
                    // empty result falls back to outOfValueRangeStr.
                    string emm = mems.GetDiplayByValue(ele.fmtStrAddr);
                    if (emm == "") emm = ele.outOfValueRangeStr;
                    //替换冒号
                    emm = Regex.Replace(emm, @"(?<={)\d(?=})", new MatchEvaluator(editMath));
                    ls.Add(string.Format(res.GetString(emm), cmptResults));
                }
            }
            return ls;
        }
        /// <summary>
        /// Regex callback that appends ":0." inside the matched braces.
        /// </summary>
        protected string editMath(Match m)
        {
            return m.Value + ":0.";
        }

        /// <summary>
        /// Looks up content by control name first, then by the name in the control's "Cnt" tag, so
        /// several controls can share one content definition; returns null if neither is found.
        /// </summary>
        public CtrlContent GetCtrlCntObj(Control ctrl, CommonControlMem mems)
        {
            CtrlContent cCnt = mems.GetCtrlCnt(ctrl.Name);
            if (cCnt == null)//引用
            {
                string cCntRef = CCommon.GetTagValue(ctrl, "Cnt");
                if (cCntRef != null && cCntRef != "")
                {
                    cCnt = mems.GetCtrlCnt(cCntRef);
                }
            }
            return cCnt;
        }

        //从CtrlCnt中取出相应的参数
        public PreMemContent GetFirstParaPreCnt(CtrlContent cCnt, CommonControlMem mems)
        {
            // Resolves the first address through mems.GetPreMemContent; returns null for a null
            // content or one with no addresses.
            if (cCnt != null && cCnt.paraValueAddr.Count > 0)
            {
                return mems.GetPreMemContent(cCnt.paraValueAddr[0]);
            }
            return null;
        }
        /// <summary>
        /// Returns the first paraValueAddr entry itself, using the name-or-tag lookup.
        /// </summary>
        public PreMemContent GetFirstPara(Control ctrl, CommonControlMem mems)
        {
            CtrlContent cCnt = GetCtrlCntObj(ctrl, mems);
            if (cCnt != null && cCnt.paraValueAddr.Count > 0)
            {
                return cCnt.paraValueAddr[0];
            }
            return null;
        }
        /// <summary>
        /// Unlike GetFirstPara, this looks up content by control name only and does not follow the
        /// "Cnt" tag.
        /// </summary>
        public PreMemContent GetFirstParaPreCnt(Control ctrl, CommonControlMem mems)
        {
            CtrlContent cCnt = mems.GetCtrlCnt(ctrl.Name);
            return GetFirstParaPreCnt(cCnt, mems);
        }

        /// <summary>
        /// Wraps one address span of one memory into the single-element list the range-based
        /// methods take.
        /// </summary>
        public List<MemRange> ConsMmRange(string mmName, int addrStart, int addrEnd)
        {
            MemRange mem = new MemRange();
            mem.memName = mmName;
            mem.rangeList.Add(new KeyValuePair<int, int>(addrStart, addrEnd));
            List<MemRange> ranges = new List<MemRange>();
            ranges.Add(mem);
            return ranges;
        }
        /// <summary>
        /// Describes the addresses a save of this control touches, based on the first paraValueAddr
        /// entry only; with no content or no addresses it returns an empty list.
        /// </summary>
        public List<MemRange> ConsMmRangeFromCtrl(Control ctrl, CommonControlMem mems)
        {
            List<MemRange> ranges = new List<MemRange>();
            CtrlContent cCnt = GetCtrlCntObj(ctrl, mems);
            if (cCnt != null && cCnt.paraValueAddr.Count > 0)
            {
                PreMemContent m = cCnt.paraValueAddr[0];
                MemRange mem = new MemRange();
                mem.memName = m.memName;
                // The start address alone is always listed, so a plain word (tag "1") gives the
                // range addr..addr.
                mem.rangeList.Add(new KeyValuePair<int, int>(m.addr, m.addr));

                // A word array (tag "2") covers len words: addr=50, len=4 gives 50..53.
                if (m.addrTag == "2")
                    mem.rangeList.Add(new KeyValuePair<int, int>(m.addr, m.addr + m.len - 1));
                if (m.addrTag == "3")
                {
                    // A bit field (tag "3") spans the 16-bit words from its first to its end bit:
                    // addr=100, bitAddr=12, len=8 gives 100+12/16 .. 100+20/16, that is 100..101.
                    mem.rangeList.Add(new KeyValuePair<int, int>(m.addr + m.bitAddr / 16, m.addr + (m.len + m.bitAddr) / 16));
                }
                ranges.Add(mem);
            }
            return ranges;
        }

        /// <summary>
        /// Refreshes one control from memory according to its content's viewStyle and control type;
        /// it does not set any change flag, and exceptions are caught so one failing control leaves
        /// the rest of a refresh unaffected.
        /// </summary>
        public void TryLoadAllViewStyleControlDataEach(Control ctrl, CommonControlMem mems)//不设置标志位
        {
            try
            {
                CtrlContent cCnt = GetCtrlCntObj(ctrl, mems);

                if (cCnt != null)
                {
                    // A status label shows only the first formatted display string.
                    if (ctrl is Label && cCnt.viewStyle == "状态显示")
                    {
                        Label lbl = (Label)ctrl;
                        List<string> fstr = GetFormattedDisplays(cCnt, mems);
                        if (fstr != null && fstr.Count > 0)
                        {
                            lbl.Text = fstr[0];
                            lbl.Refresh();
                            lbl.BringToFront();
                        }
                    }
                    else if (ctrl is UCPictureBox && cCnt.viewStyle == "开关状态显示")
                    {
                        // The picture swaps between ImgSpecial and ImgNormal by the first
                        // address's bit; if the bit cannot be read the image is left unchanged.
                        bool bit = false;
                        UCPictureBox pbox = (UCPictureBox)ctrl;
                        if (cCnt.paraValueAddr.Count > 0 && mems.GetBitValue(cCnt.paraValueAddr[0], ref bit))
                        {
                            if (bit)
                            {
                                pbox.BackgroundImage = pbox.ImgSpecial;
                            }
                            else
                            {
                                pbox.BackgroundImage = pbox.ImgNormal;
                            }
                        }
                    }
                    else if (ctrl is Button && cCnt.viewStyle == "继电器输出")//mem通过图像变化来控制
                    {
                        // A relay button shows Yellow for a set bit and DarkGray for a clear one.
                        bool bVal = false;
                        Button btn = (Button)ctrl;
                        if (mems.GetBitValue(cCnt.paraValueAddr[0], ref bVal))
                        {
                            if (bVal)
                            {
                                btn.BackColor = System.Drawing.Color.Yellow;
                            }
                            else
                            {
                                btn.BackColor = System.Drawing.Color.DarkGray;
                            }
                        }
                    }
                    else if (cCnt.viewStyle == "交互控件" && cCnt.paraValueAddr.Count > 0)//"交互控件:像scrollBar label等可用作显示和操作 mem的"
                    {
                        // Interactive controls both show and edit memory; their loading rules are
                        // in TryLoadInterationCtrlDataEach.
                        TryLoadInterationCtrlDataEach(ctrl, mems);
                    }
                    else if (cCnt.viewStyle == "CIC" && cCnt.paraValueAddr.Count > 0)//"cic控件"、
                    {
                    }
                }

            }
            catch (Exception ee)
            {

            }

        }

        //cCnt.paraValueAddr.Count>0
        public void TryLoadInterationCtrlDataEach(Control ctrl, CommonControlMem mems)
        {
            // Runs only for "交互控件" content with at least one address; all reads below use the
            // first address and its addrTag.
            CtrlContent cCnt = GetCtrlCntObj(ctrl, mems);
            if (cCnt == null || cCnt.viewStyle != "交互控件" || !(cCnt.paraValueAddr.Count > 0))
                return;

            int addr = cCnt.paraValueAddr[0].addr;
            int len = cCnt.paraValueAddr[0].len;
            string addrTag = cCnt.paraValueAddr[0].addrTag;
            int bitAddr = cCnt.paraValueAddr[0].bitAddr;

            //加载CIC控件显示的内容
            if (ctrl is ICtrlDataAccess)
            {
                // Controls that implement ICtrlDataAccess load themselves from the per-element
                // expression results and skip every type-specific branch below.
                ICtrlDataAccess  cic = (ICtrlDataAccess)ctrl;
                cic.LoadData(mems, this, GetParaExpResult(cCnt, mems));
                return;
            }

            // addrTag selects the memory shape: "1" a single word, "2" a run of len words, "3" a
            // bit field of len bits at bitAddr.
            switch (addrTag)
            {
                case "1":
                    //一字节或者两字节对齐地址
                    ushort val = 0;
                    // val stays 0 if the read fails, so a failed read shows as zero.
                    mems.GetUshortValue(cCnt.paraValueAddr[0], ref val);
                    if (ctrl is UCScrollbar3lbl)
                    {
                        UCScrollbar3lbl hsb = (UCScrollbar3lbl)ctrl;
                        // A value outside the control's range is ignored and the control keeps its
                        // old value; OnValueChanged is raised by hand because setting Value here
                        // alone does not do it.
                        if (val >= hsb.Min && val <= hsb.Max)
                        {
                            hsb.Value = val;
                            hsb.OnValueChanged();
                        }
                    }
                    else if (ctrl is ScrollBar)
                    {
                        ScrollBar hsb = (ScrollBar)ctrl;
                        if (val >= hsb.Minimum && val <= hsb.Maximum)
                            hsb.Value = val;
                    }
                    else if (ctrl is ScrollBarEx)
                    {
                        ScrollBarEx hsb = (ScrollBarEx)ctrl;
                        if (val >= hsb.Minimum && val <= hsb.Maximum)
                        {
                            hsb.Value = val;
                            hsb.OnValueChanged();
                        }
                    }
                    else if (ctrl is CheckBox)
                    {
                        CheckBox chkbox = (CheckBox)ctrl;
                        // Any non-zero word counts as checked; saving writes 1 or 0 back.
                        chkbox.Checked = val > 0 ? true : false;
                    }
                    else if (ctrl is RadioButton)
                    {
                        RadioButton r = (RadioButton)ctrl;
                        r.Checked = val > 0 ? true : false;
                    }
                    else if (ctrl is NumericUpDown)
                    {
                        NumericUpDown num = (NumericUpDown)ctrl;
                        if (val >= num.Minimum && val <= num.Maximum)
                            num.Value = val;
                    }
                    else if (ctrl is CusTextBoxDouble)
                    {
                        //显示为浮点数
                        CusTextBoxDouble ct = (CusTextBoxDouble)ctrl;
                        double d = val;
                        if (ct.FormatString != null && ct.FormatString != "" && ct.FormatString.Contains("."))
                        {
                            // The number of digits after "." in FormatString sets the scale:
                            // "0.00" gives 4-1-1=2, so a stored 1234 shows as 12.34; saving
                            // multiplies by the same power of ten.
                            int precision = ct.FormatString.Length - 1 - ct.FormatString.IndexOf(".");
                            for (int i = 0; i < precision; i++) d /= 10;
                        }

                        if (d >= ct.Min && d <= ct.Max)
                        {
                            ct.Value = d;
                        }
                    }
                    else if (ctrl is ComboBox && addr >= 0)
                    {
                        ComboBox fcmSource = (ComboBox)ctrl;
                        //【首次记录】将下拉控件的内容部分，从对应的内存Range值转换出来
                        if (!ddlLoadRecords.Contains((fcmSource)))
                        {
                            // Items are built on first load only, from the values and display
                            // strings memory defines for this address; -1,-1 selects the whole
                            // word rather than a bit field.
                            fcmSource.Items.Clear();
                            //完全按照addr配置文件（内存设计）标准生成的值和显示
                            List<string> displays = mems.GetPossibleDiplays(cCnt.paraValueAddr[0].memName, addr, -1, -1);
                            if (displays != null && displays.Count > 0)
                            {
                                // values and displays are used as parallel arrays, the i-th value
                                // paired with the i-th caption.
                                List<ulong> values = mems.GetPossibleVaules(cCnt.paraValueAddr[0].memName, cCnt.paraValueAddr[0].addr, -1, -1);
                                List<string> dis2 = new List<string>();
                                foreach (string s in displays)
                                    dis2.Add(res.GetString(s));

                                // Each value is bound with its localised caption and the current
                                // value is passed for the initial selection.
                                CCommon.BindDDLWithObjArr(fcmSource, values.ToArray(), dis2.ToArray(), val);
                            }
                            ddlLoadRecords.Add(fcmSource);
                        }
                        // Runs on every load, so the selection follows memory even when the items
                        // were built earlier.
                        CCommon.SelectDDLWithValueForObjKeyValuePair(fcmSource, val);
                    }
                    break;
                case "2":
                    bool bTxt = false;
                    if (ctrl is TextBox && addr >= 0)
                    {
                        // The text box branch applies only at this one address and only with a
                        // positive length.
                        if (addr == 0xcf)
                        {
                            bTxt = (len > 0);
                        }
                    }
                    if (bTxt)
                    {
                        // Each word holds one character; reading stops at the first zero word and
                        // a "\0" is appended to the shown text.
                        ushort[] textvalue = mems.GetUshortValues(cCnt.paraValueAddr[0].memName, cCnt.paraValueAddr[0].addr, cCnt.paraValueAddr[0].len);
                        if (textvalue != null)
                        {
                            string tv = "";
                            for (int i = 0; i < textvalue.Length; i++)
                            {
                                if (textvalue[i] == 0) break;
                                tv += ((char)textvalue[i]).ToString();
                            }
                            tv += "\0";
                            TextBox tc = (TextBox)ctrl;
                            tc.Text = tv;
                        }
                    }
                    else if (ctrl is CusButton && addr >= 0 && len > 0)
                    {
                        CusButton cb = (CusButton)ctrl;
                        ushort[] dat = mems.GetUshortValues(cCnt.paraValueAddr[0].memName, cCnt.paraValueAddr[0].addr, cCnt.paraValueAddr[0].len);
                        // The block must be exactly len words long, or the button keeps its old
                        // data.
                        if (dat != null && dat.Length == len)
                        {
                            // The first half of the block is the y series and the second half the
                            // x series: len=8 gives y from words 0..3 and x from words 4..7; with
                            // an odd len the last word is not used.
                            cb.yAxis = new ushort[len / 2];
                            cb.xAxis = new ushort[len / 2];
                            Array.Copy(dat, 0, cb.yAxis, 0, len / 2);
                            Array.Copy(dat, len / 2, cb.xAxis, 0, len / 2);
                        }

                    }
                    break;
                case "3"://仅支持一个字节的位读取
                    // Reads the bit field of the first address as a number, 0 if the read fails.
                    ushort bitvalue = 0;
                    mems.GetUshortValue(cCnt.paraValueAddr[0], ref bitvalue);
                    if (ctrl is ComboBox
                        && addr >= 0 && bitAddr >= 0 && len > 0)
                    {
                        ComboBox fcmSource = (ComboBox)ctrl;
                        //【首次记录】将下拉控件的内容部分，从对应的内存Range值转换出来
                        if (!ddlLoadRecords.Contains((fcmSource)))
                        {
                            fcmSource.Items.Clear();
                            // Here bitAddr and len are passed so only the values defined for this
                            // bit field are offered.
                            List<string> displays = mems.GetPossibleDiplays(cCnt.paraValueAddr[0].memName, addr, bitAddr, len);
                            if (displays != null && displays.Count > 0)
                            {
                                List<ulong> values = mems.GetPossibleVaules(cCnt.paraValueAddr[0].memName, cCnt.paraValueAddr[0].addr, cCnt.paraValueAddr[0].bitAddr, cCnt.paraValueAddr[0].len);

                                List<string> dis2 = new List<string>();
                                foreach (string s in displays)
                                    dis2.Add(res.GetString(s));
                                CCommon.BindDDLWithObjArr(fcmSource, values.ToArray(), dis2.ToArray(), bitvalue);
                            }
                            ddlLoadRecords.Add(fcmSource);
                        }
                        CCommon.SelectDDLWithValueForObjKeyValuePair(fcmSource, bitvalue);
                    }
                    else if (ctrl is NumericUpDown
                       && addr >= 0 && bitAddr >= 0 && len > 0)
                    {
                        NumericUpDown num = (NumericUpDown)ctrl;
                        if (bitvalue >= num.Minimum && bitvalue <= num.Maximum)
                            num.Value = bitvalue;
                    }
                    else if (ctrl is UCScrollbar3lbl)
                    {
                        UCScrollbar3lbl hsb = (UCScrollbar3lbl)ctrl;
                        if (bitvalue >= hsb.Min && bitvalue <= hsb.Max)
                        {
                            hsb.Value = bitvalue;
                            hsb.OnValueChanged();
                        }
                    }
                    else if (ctrl is ScrollBar)
                    {
                        ScrollBar hsb = (ScrollBar)ctrl;
                        if (bitvalue >= hsb.Minimum && bitvalue <= hsb.Maximum)
                            hsb.Value = bitvalue;
                    }
                    else if (ctrl is ScrollBarEx)
                    {
                        ScrollBarEx hsb = (ScrollBarEx)ctrl;
                        if (bitvalue >= hsb.Minimum && bitvalue <= hsb.Maximum)
                        {
                            hsb.Value = bitvalue;
                            hsb.OnValueChanged();
                        }
                    }

                    // Single-bit fields also drive check boxes and radio buttons.
                    if (len == 1)
                    {
                        bool bvalue = false;
                        mems.GetBitValue(cCnt.paraValueAddr[0], ref bvalue);

                        if (ctrl is CheckBox)
                        {
                            CheckBox chkbox = (CheckBox)ctrl;
                            // A check box shows the bit inverted, checked when the bit is 0; the
                            // save path writes !Checked so the two stay in step.
                            chkbox.Checked = !bvalue;
                        }
                        else if (ctrl is RadioButton)
                        {
                            RadioButton r = (RadioButton)ctrl;
                            r.Checked = bvalue;
                        }
                    }

                    break;
                default:
                    break;
            }

        }


        //分别将控件的操作不同地保存到对应的地址区间
        //不发布消息
        public void TrySaveCtrlDataToMemEach(Control ctrl, CommonControlMem mems)
        {
            // Writes the control's state back to memory without broadcasting anything; callers
            // broadcast afterwards, as in SaveCtrl_BroMsg_MmChTrigger. Nothing is written without
            // content or addresses.
            CtrlContent cCnt = GetCtrlCntObj(ctrl, mems);
            if (cCnt == null || !(cCnt.paraValueAddr.Count > 0))
                return;

            // Only "交互控件" content is saved; "CIC" and other styles write nothing.
            if (cCnt.viewStyle == "交互控件")
            {
                List<ulong> varruv = null;
                if (ctrl is ICtrlDataAccess)
                {
                    varruv = ((ICtrlDataAccess)ctrl).GetData();
                }
                // Data returned by an ICtrlDataAccess control is used when it is non-empty;
                // otherwise the control is saved like a plain control from its first address.
                if (varruv != null && varruv.Count > 0)
                {
                    // The returned values are consumed in order across paraValueAddr: tag "1" and
                    // "3" entries take one value each, a tag "2" entry takes len values. With
                    // entries [tag1, tag2 len 3, tag3] and five values, they get ruv[0], ruv[1..3]
                    // and ruv[4].
                    int indx_ruv = 0;
                    ulong[] ruv = varruv.ToArray();
                    foreach (PreMemContent pMem in cCnt.paraValueAddr)
                    {
                        if (pMem.addrTag == "1")
                        {
                            mems.SetAlignmentValue(pMem.memName, pMem.addr, ruv[indx_ruv]);
                            indx_ruv++;
                        }
                        else if (pMem.addrTag == "2")
                        {
                            mems.SetAlignmentValues(pMem.memName, pMem.addr, ruv, indx_ruv, pMem.len);
                            indx_ruv += pMem.len;
                        }
                        else if (pMem.addrTag == "3")
                        {
                            mems.SetBitLenValue(pMem.memName, pMem.addr, pMem.bitAddr, pMem.len, ruv[indx_ruv]);
                            indx_ruv++;
                        }

                        // Stops once all returned values are used, so later addresses keep their
                        // contents; entries of any other tag consume nothing.
                        if (indx_ruv >= ruv.Length)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    PreMemContent pMem = cCnt.paraValueAddr[0];
                    int addr = cCnt.paraValueAddr[0].addr;
                    int len = cCnt.paraValueAddr[0].len;
                    string addrTag = cCnt.paraValueAddr[0].addrTag;
                    int bitAddr = cCnt.paraValueAddr[0].bitAddr;
                    // The branches below mirror the load branches for the same addrTag, writing
                    // back what those branches display.
                    switch (pMem.addrTag)
                    {
                        case "1":
                            if (ctrl is UCScrollbar3lbl)
                            {
                                UCScrollbar3lbl hsb = (UCScrollbar3lbl)ctrl;
                                // UCScrollbar3lbl is saved from its inner hScrollBar1, not from
                                // its own Value.
                                mems.SetAlignmentValue(pMem.memName, pMem.addr, (ulong)hsb.hScrollBar1.Value);
                            }
                            else if (ctrl is ScrollBar)
                            {
                                ScrollBar hsb = (ScrollBar)ctrl;
                                mems.SetAlignmentValue(pMem.memName, pMem.addr, (ulong)hsb.Value);
                            }
                            else if (ctrl is ScrollBarEx)
                            {
                                ScrollBarEx hsb = (ScrollBarEx)ctrl;
                                mems.SetAlignmentValue(pMem.memName, pMem.addr, (ulong)hsb.Value);
                            }
                            else if (ctrl is CheckBox)
                            {
                                CheckBox chkbox = (CheckBox)ctrl;
                                mems.SetAlignmentValue(pMem.memName, pMem.addr, (ulong)(chkbox.Checked ? 1 : 0));
                            }
                            else if (ctrl is RadioButton)
                            {
                                RadioButton chkbox = (RadioButton)ctrl;
                                mems.SetAlignmentValue(pMem.memName, pMem.addr, (ulong)(chkbox.Checked ? 1 : 0));
                            }
                            else if (ctrl is NumericUpDown)
                            {
                                NumericUpDown num = (NumericUpDown)ctrl;
                                mems.SetAlignmentValue(pMem.memName, pMem.addr, (ulong)num.Value);
                            }
                            else if (ctrl is CusTextBoxDouble)
                            {
                                CusTextBoxDouble ct = (CusTextBoxDouble)ctrl;
                                double d = ct.Value;
                                if (ct.FormatString != null && ct.FormatString != "" && ct.FormatString.Contains("."))
                                {
                                    // Scales the decimal value back to the stored integer: with
                                    // FormatString "0.00", 12.34 is multiplied by 100 and cast to
                                    // ulong.
                                    int precision = ct.FormatString.Length - 1 - ct.FormatString.IndexOf(".");
                                    for (int i = 0; i < precision; i++) d *= 10;
                                }

                                mems.SetAlignmentValue(pMem.memName, pMem.addr, (ulong)d);
                            }
                            else if (ctrl is ComboBox && pMem.addr >= 0)
                            {
                                // The selected item's key is the stored value; with no selection
                                // nothing is written.
                                ComboBox fcmSource = (ComboBox)ctrl;
                                if (fcmSource.SelectedIndex < 0)
                                {

                                }
                                else if (fcmSource.Items[fcmSource.SelectedIndex] is KeyValuePair<object, object>)
                                {
                                    // Item keys are unboxed directly as ulong, so the combo box
                                    // items must be KeyValuePair<object, object> entries whose
                                    // keys are boxed ulong values.
                                    ulong vv = (ulong)((KeyValuePair<object, object>)fcmSource.Items[fcmSource.SelectedIndex]).Key;
                                    mems.SetAlignmentValue(pMem.memName, pMem.addr, vv);
                                }
                            }
                            break;
                        case "2":
                            // Any text box with a positive len is saved here, one character per
                            // word.
                            bool bTxt = false;
                            if (ctrl is TextBox && addr >= 0)
                            {
                                bTxt = (len > 0);
                            }
                            if (bTxt)
                            {
                                TextBox tc = (TextBox)ctrl;
                                // Writes at most len characters; with len=5 and text "abc",
                                // addr..addr+2 get the characters and addr+3 gets 0.
                                int i = 0;
                                for (; i < tc.Text.Length && i < len; i++)
                                {
                                    mems.SetAlignmentValue(pMem.memName, addr + i, tc.Text[i]);
                                }
                                // A zero word ends the text only when there is room for it; text
                                // of len characters or more is written without one.
                                if (i < len)
                                    mems.SetAlignmentValue(pMem.memName, addr + i, 0);
                            }
                            else if (ctrl is CusButton && addr >= 0 && len > 0)
                            {
                                CusButton cb = (CusButton)ctrl;
                                if (cb.xAxis != null && cb.yAxis != null)
                                {
                                    mems.SetAlignmentValues(pMem.memName, addr, cb.yAxis.ToList().ConvertAll(x => (ulong)x).ToArray());
                                    // The x series is written directly after the y series, at addr
                                    // plus the y length, matching the split used when loading.
                                    mems.SetAlignmentValues(pMem.memName, addr + cb.yAxis.Length, cb.xAxis.ToList().ConvertAll(x => (ulong)x).ToArray());
                                }
                            }

                            break;
                        case "3":
                            if (ctrl is ComboBox
                                && addr >= 0 && bitAddr >= 0 && len > 0)
                            {
                                ComboBox fcmSource = (ComboBox)ctrl;
                                if (fcmSource.SelectedIndex < 0)//失去选项 不保存
                                {

                                }
                                else if (fcmSource.Items[fcmSource.SelectedIndex] is KeyValuePair<object, object>)
                                {
                                    ulong vv = (ulong)((KeyValuePair<object, object>)fcmSource.Items[fcmSource.SelectedIndex]).Key;
                                    // SetUshortValue receives the whole first address description,
                                    // so bitAddr and len decide which bits are written.
                                    mems.SetUshortValue(pMem, vv);
                                }
                            }
                            else if (ctrl is NumericUpDown
                                && addr >= 0 && bitAddr >= 0 && len > 0)
                            {
                                NumericUpDown num = (NumericUpDown)ctrl;
                                mems.SetUshortValue(pMem, num.Value);
                            }
                            else if (ctrl is UCScrollbar3lbl)
                            {
                                UCScrollbar3lbl hsb = (UCScrollbar3lbl)ctrl;
                                mems.SetUshortValue(pMem, (ulong)hsb.hScrollBar1.Value);
                            }
                            else if (ctrl is ScrollBar)
                            {
                                ScrollBar hsb = (ScrollBar)ctrl;
                                mems.SetUshortValue(pMem, (ulong)hsb.Value);
                            }
                            else if (ctrl is ScrollBarEx)
                            {
                                ScrollBarEx hsb = (ScrollBarEx)ctrl;
                                mems.SetUshortValue(pMem, (ulong)hsb.Value);
                            }

                            if (len == 1)
                            {
                                if (ctrl is CheckBox)
                                {
                                    CheckBox chkbox = (CheckBox)ctrl;
                                    // The bit is written as the inverse of Checked, matching the
                                    // inverted display on load.
                                    mems.SetBitValue(pMem.memName, addr, bitAddr, !chkbox.Checked);
                                }
                                else if (ctrl is RadioButton)
                                {
                                    RadioButton r = (RadioButton)ctrl;
                                    mems.SetBitValue(pMem.memName, addr, bitAddr, (r.Checked));
                                }
                            }

                            break;
                        default:
                            break;
                    }
                }

            }
            else if (cCnt.viewStyle == "CIC")//"cic控件"、
            {

            }
        }


        //根据值改变的内存区间和控件上次的读写内存区间确定内存区间是否有交集
        //如果有 就通过 TryLoadAllViewStyle重载相应的内容
        public void TryRefreshDataRelateByMems(Control ctrl, List<MemRange> ranges, CommonControlMem mems)
        {

            // Resolves the content the same way as GetCtrlCntObj, by name and then by the "Cnt"
            // tag.
            CtrlContent cCnt = mems.GetCtrlCnt(ctrl.Name);
            if (cCnt == null)//引用
            {
                string cCntRef = CCommon.GetTagValue(ctrl, "Cnt");
                if (cCntRef != null && cCntRef != "")
                {
                    cCnt = mems.GetCtrlCnt(cCntRef);
                }
            }
            // The control is reloaded when any of its value addresses, or any element's
            // fmtStrAddr, starts inside the changed ranges.
            bool bMatch = false;
            if (cCnt != null)
            {
                foreach (PreMemContent p in cCnt.paraValueAddr)//输入输出内存区域来自对应对提示内容的表达式
                {
                    bMatch = PreCntRelateToMemRanges(p, ranges);
                    if (bMatch)
                    {
                        break;
                    }
                }
                if (!bMatch)
                {
                    foreach (CtrlContentEle e in cCnt.cnt)
                    {
                        if (e.fmtStrAddr == null)
                        {

                        }
                        else
                        {
                            bMatch = PreCntRelateToMemRanges(e.fmtStrAddr, ranges);
                            if (bMatch)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Controls without content, or with no overlap, are not touched.
            if (bMatch)
                TryLoadAllViewStyleControlDataEach(ctrl, mems);
        }

        /// <summary>
        /// True when a range of the same memory covers the address's start; only preCnt.addr is
        /// tested, not the rest of a multi-word or bit-field span.
        /// </summary>
        public bool PreCntRelateToMemRanges(PreMemContent preCnt, List<MemRange> ranges)
        {
            foreach (MemRange m1 in ranges)
            {
                if (m1.memName == preCnt.memName && CCommon.IntContainsInRanges(preCnt.addr, m1.rangeList))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断某个内存区间范围内是否有修改
        /// </summary>
        /// <param name="memName"></param>
        /// <param name="ranges"></param>
        /// <returns></returns>
        public bool memInMemRanges(string memName, List<MemRange> ranges)
        {
            // Matches on memory name only, regardless of addresses.
            foreach (MemRange m in ranges)
            {
                if (m.memName == memName)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same test as PreCntRelateToMemRanges, with name and address given directly.
        /// </summary>
        public bool addrInMemRanges(string memName, int addr, List<MemRange> ranges)
        {

            foreach (MemRange m in ranges)
            {
                if (m.memName == memName && CCommon.IntContainsInRanges(addr, m.rangeList))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Answers a test of the form "address,min~max" or "address,value" against memory; anything
        /// else, or an address that cannot be parsed, yields false.
        /// </summary>
        protected bool BoolCalFun(string exp, object para)
        {
            CommonControlMem mm = (CommonControlMem)para;

            if (exp.Contains(","))
            {
                // Splits at the last comma, so the address text itself may contain commas.
                PreMemContent cnt = mm.ParseAddrToPreCtrlContent(exp.Substring(0, exp.LastIndexOf(",")));
                if (cnt != null)
                {
                    ulong min = 0;
                    ulong max = 0;
                    // "3~7" gives min 3 and max 7; a single number such as "4" sets min and max
                    // both to 4, an exact-match test.
                    List<string> tmp = CCommon.StrSplitToList(exp.Substring(exp.LastIndexOf(",") + 1), "~");
                    if (tmp.Count > 0)
                    {
                        bool bAnount = false;
                        if (tmp.Count == 1 && ulong.TryParse(tmp[0], out max))
                        {
                            min = max;
                            bAnount = true;
                        }
                        if (tmp.Count == 2 && ulong.TryParse(tmp[0], out min) && ulong.TryParse(tmp[1], out max))
                        {
                            bAnount = true;
                        }
                        if (bAnount)
                        {
                            ulong val = 0;
                            // Both bounds are inclusive: with "...,3~7" a stored 5 is true and 8
                            // is false. Only word (tag "1") and bit-field (tag "3") addresses can
                            // be tested; a failed read is false.
                            if (cnt.addrTag == "1" && mm.GetAlignmentValue(cnt.memName, cnt.addr, ref val) && val >= min && val <= max)
                            {
                                return true;
                            }
                            if (cnt.addrTag == "3" && mm.GetBitLenValue(cnt.memName, cnt.addr, cnt.bitAddr, cnt.len, ref val) && val >= min && val <= max)
                                return true;
                        }
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// Applies a control's visibility code; controls without a code keep their current
        /// visibility.
        /// </summary>
        public void ShowControlEachControledByMem(Control ctrl, CommonControlMem mems)
        {

            // Tab controls and pages are skipped because tab visibility goes through
            // ShowTabCtrlRefresh and its TabCtrlVisibleManager.
            if (ctrl is TabControl || ctrl is TabPage)
                return;

            string v = GetViCode(ctrl, mems);
            if (string.IsNullOrEmpty(v))
                return;
            // The current Visible value is passed along as the calculator's replaceBool argument.
            bool bVisiable = IsVisibleByViCode(v, ctrl.Visible, mems);

            ctrl.Visible = bVisiable;
            if (ctrl.Visible)

                ctrl.BringToFront();

        }
        /// <summary>
        /// Re-evaluates visibility only when the visibility code seems to mention a changed range,
        /// found by text search rather than by parsing the code.
        /// </summary>
        public void ShowControlRefreshedByMem(Control ctrl, List<MemRange> ranges, CommonControlMem mems)
        {
            string v = GetViCode(ctrl, mems);
            if (string.IsNullOrEmpty(v))
                return;

            bool bRefesh = false;
            foreach (MemRange a in ranges)
            {
                if (v.Contains(a.memName))
                {
                    foreach (KeyValuePair<int, int> sle in a.rangeList)
                    {
                        // A range counts when the code contains its memory name and the decimal
                        // text of the range's start or end; a range starting at 5 also matches a
                        // code mentioning 15, which only costs an extra evaluation.
                        if (v.Contains(sle.Key.ToString()) || v.Contains(sle.Value.ToString()))
                        {
                            bRefesh = true;
                            break;
                        }
                    }
                }
            }
            if (bRefesh)
            {
                ShowControlEachControledByMem(ctrl, mems);
            }

        }
        /// <summary>
        /// The content's visibleCode wins; if there is no content or the code is empty, the
        /// control's "VI" tag value is used.
        /// </summary>
        public string GetViCode(Control ctrl, CommonControlMem mems)
        {
            string v = "";

            CtrlContent cCnt = GetCtrlCntObj(ctrl, mems);
            if (cCnt == null || cCnt.visibleCode == "")
            {
                v = CCommon.GetTagValue(ctrl, "VI");
            }
            else
            {
                v = cCnt.visibleCode;
            }
            return v;
        }

        /// <summary>
        /// An empty or null code, or any exception while evaluating it, counts as visible, so a
        /// broken code never hides a control.
        /// </summary>
        public bool IsVisibleByViCode(string viCode, bool replaceBool, CommonControlMem mems)
        {
            if (viCode != null && viCode != "")
            {
                try
                {
                    bool b1 = booCalculator.Calculate(viCode, replaceBool, mems);
                    return b1;
                }
                catch
                {

                }
            }
            return true;

        }
        /// <summary>
        /// Combines GetViCode and IsVisibleByViCode, passing the control's current visibility as
        /// replaceBool.
        /// </summary>
        public bool IsVisibleByMem(Control ctrl, CommonControlMem mems)
        {
            string v = GetViCode(ctrl, mems);
            return IsVisibleByViCode(v, ctrl.Visible, mems);
        }
        /// <summary>
        /// Shows or hides each registered tab page through the manager according to its visibility
        /// code; pages without a code are left as they are.
        /// </summary>
        public void ShowTabCtrlRefresh(TabCtrlVisibleManager tabMan, CommonControlMem mems)
        {

            try
            {
                // Each value in pageInfos must be a TabPageInfo; the cast assumes that.
                IEnumerator enu = tabMan.pageInfos.Keys.GetEnumerator();
                while (enu.MoveNext())
                {
                    TabPage tab = ((TabPageInfo)(tabMan.pageInfos[enu.Current])).tabPage;
                    string v = GetViCode(tab, mems);
                    if (v == null || v == "")
                    {

                    }
                    else if (IsVisibleByMem(tab, mems))
                    {
                        tabMan.VisibleFromPage(tab, true);
                    }
                    else
                    {
                        tabMan.VisibleFromPage(tab, false);
                    }
                }
            }
            catch (Exception ee)
            {

            }
        }

        /// <summary>
        /// Formats the scroll bar's value as a duration: 45 gives "45s", 61 gives "1m 1s", 3600
        /// gives "60m 0s" and 3725 gives "1h 2m 5s".
        /// </summary>
        public void GeneralSecondsView(Label lbl, HScrollBar sbar)
        {
            int val = sbar.Value;
            // Up to and including 60 the value is shown as seconds only.
            if (val <= 60)
            {
                lbl.Text = val.ToString() + "s";
            }
            else if (val > 60 && val <= 3600)
            {
                lbl.Text = (val / 60).ToString() + "m " + (val % 60).ToString() + "s";
            }
            else if (val > 3600)
            {
                // Hours come from val/3600, minutes from the remainder within the hour and seconds
                // from val%60.
                lbl.Text = (val / 60 / 60).ToString() + "h " + (val / 60 % 60).ToString() + "m " + (val % 60).ToString() + "s";
            }
        }

        /// <summary>
        /// Renders the control into a new bitmap of its full size; the caller owns the returned
        /// image and should dispose of it.
        /// </summary>
        public Image CaptureContrlAppearance(Control ctrl)//ctrl ： 截图的区域
        {
            Bitmap bm = new Bitmap(ctrl.Width, ctrl.Height);
            ctrl.DrawToBitmap(bm, ctrl.ClientRectangle);
            return bm;
        }

        /// <summary>
        /// Follows the selected page down through nested tab controls and returns the innermost
        /// selected page, or null when nothing is selected.
        /// </summary>
        public TabPage GetCurTabPage(TabControl tab)
        {
            TabPage tp = null;
            tp = tab.SelectedTab;
            if (tp != null)
            {
                // Only the first TabControl found inside the selected page is followed.
                foreach (Control ctrl in tp.Controls)
                {
                    if (ctrl is TabControl)
                    {
                        return GetCurTabPage((TabControl)ctrl);
                    }
                }
            }
            return tp;

        }
        /// <summary>
        /// Walks up the parent chain and collects every enclosing tab page together with its tab
        /// control.
        /// </summary>
        public void GetVisableTabPage(ref LinkedList<KeyValuePair<TabControl, TabPage>> list, Control ctrl)
        {

            if (ctrl == null) return;

            // A TabPage's parent is cast to TabControl, so pages must sit directly inside a
            // TabControl.
            if (ctrl is TabPage)
            {
                TabControl tab = (TabControl)ctrl.Parent;
                list.AddFirst(new KeyValuePair<TabControl, TabPage>(tab, (TabPage)ctrl));
            }
            // Pages are added at the front while walking upward, so the list runs from the
            // outermost tab control to the innermost.
            GetVisableTabPage(ref list, ctrl.Parent);
        }

        /// <summary>
        /// Selects every tab page enclosing the control, from the innermost outward, so the control
        /// ends up on the visible page at each level.
        /// </summary>
        public void VisiableTabPage(Control ctrl)
        {
            if (ctrl == null) return;


            if (ctrl is TabPage)
            {
                TabControl tab = (TabControl)ctrl.Parent;
                tab.SelectedTab = (TabPage)ctrl;
            }
            VisiableTabPage(ctrl.Parent);
        }

        /// <summary>
        /// 主要用于将控件保存到对应的内存中
        /// </summary>
        /// <param name="ctrlChanged"></param>
        /// <param name="Mems"></param>
        /// <param name="msgBroadcastor"></param>
        /// <param name="bTriggerA"></param>
        /// <param name="bBroadCast"></param>
        public void SaveCtrl_BroMsg_MmChTrigger(Control ctrlChanged, CommonControlMem Mems, IMsgBroadCastor msgBroadcastor, bool bTriggerA = false, bool bBroadCast = true)
        {
            // Saving comes first, so the broadcast ranges describe memory that already holds the
            // new value.
            this.TrySaveCtrlDataToMemEach(ctrlChanged, Mems);
            // The ranges cover only the control's first address, as built by ConsMmRangeFromCtrl.
            List<MemRange> ranges = this.ConsMmRangeFromCtrl(ctrlChanged, Mems);
            // When requested, "联动A" linkage formulas whose inputs lie in these ranges run before
            // any message is sent, so receivers also see the derived values.
            if (bTriggerA) this.CarryoutMmC2MM("联动A", ranges, Mems);
            // The changed control is sent as the message's keepCtrls list.
            if (bBroadCast) this.SendMemChangeMsg(ranges, msgBroadcastor, new List<Control>() { ctrlChanged });
        }
        /// <summary>
        /// Same as SaveCtrl_BroMsg_MmChTrigger without the save step and with the broadcast always
        /// sent; the control's data must already be in memory.
        /// </summary>
        public void SendMemChangeMsg(Control ctrlChanged, CommonControlMem Mems, IMsgBroadCastor msgBroadcastor, bool bTriggerA = false)
        {
            List<MemRange> ranges = this.ConsMmRangeFromCtrl(ctrlChanged, Mems);
            if (bTriggerA) this.CarryoutMmC2MM("联动A", ranges, Mems);
            this.SendMemChangeMsg(ranges, msgBroadcastor, new List<Control>() { ctrlChanged });
        }
        /// <summary>
        /// 发送一条内存改变消息
        /// 发送者保证调用SendMsg时，UI界面控件已经保存数据到内存中
        /// </summary>
        /// <param name="ranges"></param>
        /// <param name="msgBroadcastor"></param>
        /// <param name="keepCtrls"></param>
        public void SendMemChangeMsg(List<MemRange> ranges, IMsgBroadCastor msgBroadcastor, List<Control> keepCtrls = null)
        {
            // Packs the changed ranges as MsgContent and the keepCtrls list as Para in a
            // MemChanged message; receivers can pass the ranges to TryRefreshDataRelateByMems and
            // ShowControlRefreshedByMem.
            CMsg cms = new CMsg();
            cms.MsgType = EMsgType.MemChanged;
            cms.MsgContent = ranges;
            cms.Para = keepCtrls;
            msgBroadcastor.BroadcastMsg(cms);
        }

    }


}
