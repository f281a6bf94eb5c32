/*
 * Links a sensor-type combo box and a curve button that share a GroupName, so that the button
 * shows and edits the curve for the selected sensor type. AddUIEle files each pair in htForPairs.
 * A button click looks up the pair and loads the preset curve tables from the combo box's settings
 * into xx and yy. It then sets the button's axes for the current selection and opens the curve
 * editor named by CustomCurveDlg. An accepted edit is stored in one of two custom-curve memory
 * slots, sent to the controller and selected in the combo box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Linq;
using CommManager.CusCls;
using CommManager.CusCls.Inteface;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ModbusBase;
using VelriFen.UCs;

namespace CommManager.Controllers.LXC7xxx
{
    public class SensorSelCon : ControllerBase
    {
        /// <summary>
        /// Maps a group name to the ControlGroup that holds its combo box and button; an entry is
        /// created on first use and RemoveUIEle does not remove it.
        /// </summary>
        protected Hashtable htForPairs = new Hashtable();
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            string sGnmeString;
            sGnmeString = ctrlDic["GroupName"] as string;
            // Controls without a GroupName are only registered with the base class and never join
            // a pair.
            if (sGnmeString != null && sGnmeString != "")
            {
                ControlGroup cGp;
                cGp = htForPairs[sGnmeString] as ControlGroup;
                if (cGp == null)
                {
                    cGp = new ControlGroup();
                    htForPairs[sGnmeString] = cGp;
                }
                // Only a ComboBox or a CusButton is stored. A second control of the same kind in
                // one group replaces the first in the pair, while the first keeps its handler.
                if (ctrl is ComboBox)
                {
                    cGp.ddl = ctrl as ComboBox;
                    cGp.ddl.SelectedIndexChanged += ddl_SelectedIndexChanged;
                }
                else if (ctrl is CusButton)
                {
                    cGp.btn = ctrl as CusButton;
                    cGp.btn.Click += btn_Click;
                }
            }
        }
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is ComboBox)
            {
                (ctrl as ComboBox).SelectedIndexChanged -= ddl_SelectedIndexChanged;
            }
            else if (ctrl is CusButton)
            {
                (ctrl as CusButton).Click -= btn_Click;
            }
        }

        /// <summary>
        /// Preset curve tables, one row per combo box index, with the x and y axis values for that
        /// sensor type. Every group in this controller shares them, and each call refills them from
        /// the combo box being handled.
        /// </summary>
        private ushort[][] xx = null;
        private ushort[][] yy = null;
        protected void GetSensorXXYY(Control ctrl)
        {
            List<List<ushort>> xLslsUshorts = ctrlDics[ctrl]["LsLsUshortX"] as List<List<ushort>>;
            List<List<ushort>> yLslsUshorts = ctrlDics[ctrl]["LsLsUshortY"] as List<List<ushort>>;
            // An absent or empty list leaves xx, and likewise yy, as an earlier call set it
            // instead of clearing it.
            if (xLslsUshorts != null && xLslsUshorts.Count > 0)
            {
                xx = new ushort[xLslsUshorts.Count][];
                for (int i = 0; i < xLslsUshorts.Count; i++)
                {
                    xx[i] = xLslsUshorts[i].ToArray();
                }
            }
            if (yLslsUshorts != null && yLslsUshorts.Count > 0)
            {
                yy = new ushort[yLslsUshorts.Count][];
                for (int i = 0; i < yLslsUshorts.Count; i++)
                {
                    yy[i] = yLslsUshorts[i].ToArray();
                }
            }
        }
        private void btn_Click(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrlDics.ContainsKey(ctrl))
            {
                string sGnmeString;
                sGnmeString = ctrlDics[ctrl]["GroupName"] as string;
                if (sGnmeString != null && sGnmeString != "" && htForPairs.Contains(sGnmeString))
                {
                    ControlGroup cGp;
                    cGp = htForPairs[sGnmeString] as ControlGroup;
                    // The presets are read from the combo box's settings. SensorTypeChanged then
                    // loads the axes for the current selection onto the button, and the editor
                    // opens with those axes.
                    GetSensorXXYY(cGp.ddl);
                    this.SensorTypeChanged(cGp.ddl, cGp.btn, xx, yy);
                    IXYUshortsEditor frmCurve = null;
                    // The editor is created by reflection from the type name in CustomCurveDlg.
                    // With no name, or with a type that is not an IXYUshortsEditor, the click only
                    // refreshes the button's axes and no dialog opens.
                    if (ctrlDics[ctrl].Contains("CustomCurveDlg")) frmCurve = CCommon.ReflectionObj(ctrlDics[ctrl]["CustomCurveDlg"].ToString()) as IXYUshortsEditor;
                    if (frmCurve == null) return;
                    List<string> uicunits = UICntDicRef.Dic["曲线单位字典"] as List<string>;
                    // The x-axis caption is built from the combo box's view format and mapped
                    // through the curve-unit dictionary.
                    frmCurve.XCoorName = CCommon.str1CntsStr2Map(new UICntEleParser().ParseCurViewFmt(ctrlDics[cGp.ddl], this.Mems, ""), uicunits, "");
                    GetSensorXXYY(cGp.ddl);
                    this.SensorCurveChanged(cGp.ddl, cGp.btn, frmCurve, xx, yy); 
                }
            }
        }
        protected void SensorCurveChanged(ComboBox ddl, CusButton btn, IXYUshortsEditor frmCurve, ushort[][] sensorX, ushort[][] sensorY)
        {
            frmCurve.XArr = btn.xAxis;
            frmCurve.YArr = btn.yAxis;
            if ((frmCurve as Form).ShowDialog() == DialogResult.OK)
            {
                btn.xAxis = frmCurve.XArr;
                btn.yAxis = frmCurve.YArr;
                // The stored layout is the y values first, then the x values, each widened to
                // ulong. SensorTypeChanged reads this same order back, taking the first 8 values
                // as y and the next 8 as x.
                List<ushort> cal = btn.yAxis.ToList();
                cal.AddRange(btn.xAxis.ToList());
                ulong[] valueArr = CCommon.ushortLs2ulongLs(cal).ToArray();
                List<MemAddress> exAddrs = this.UIElePsr.ParseAddrs(ctrlDics[ddl]);
                // The combo box's addresses must include two curve slots: index 1 for the
                // CusCurve1Index entry and index 2 for the CusCurve2Index entry.
                if (exAddrs.Count > 2)
                {
                    short curveIndex = 0;
                    short customCurveIndex = 0;
                    short.TryParse(ctrlDics[ddl]["CusCurve1Index"].ToString(), out curveIndex);
                    short.TryParse(ctrlDics[ddl]["CusCurve2Index"].ToString(), out customCurveIndex);
                    short curSelIndex = CCommon.GetSelDDLWithValueForObjKeyValuePair(ddl);
                    // Any selection other than the second custom curve saves into the first.
                    // Example: with CusCurve1Index 5 and CusCurve2Index 6, editing while preset 3
                    // is selected writes to exAddrs[1] and selects 5, while editing with 6
                    // selected writes to exAddrs[2].
                    if (curSelIndex != customCurveIndex)
                    {
                        curSelIndex = curveIndex;
                    }
                    MemAddress curveAddr = curSelIndex == curveIndex ? exAddrs[1] : exAddrs[2];
                    Mems.SetAlignmentValues(curveAddr, valueArr);
                    // The curve goes on to the controller at once, with the combo box's link and
                    // function code, ahead of the polling that would read the old one back.
                    byte funCode = 0;
                    if (ctrlDics[ddl]["LinkModelOftenLogic"] is LinkModelOftenLogic && UIElePsr.TryParseFunCode(ctrlDics[ddl], ref funCode))
                        (ctrlDics[ddl]["LinkModelOftenLogic"] as LinkModelOftenLogic).SendCommonModbusReadWriteCmds(
                            ctrlDics[ddl]["LinkModel"] as LinkModel, new List<MemAddress>() { curveAddr.MakeACopy() }, null, true, null, funCode, true);
                    // Selecting the slot shows which custom curve now holds the edit, and BCustom
                    // is set to 1 to record that one was saved.
                    CCommon.SelectDDLWithValueForObjKeyValuePair(ddl, (ulong)curSelIndex);
                    ctrlDics[ddl]["BCustom"] = "1";
                }
            }
        }
        protected void SensorTypeChanged(ComboBox ddl, CusButton btn, ushort[][] sensorX, ushort[][] sensorY)
        {
            if (!bLoading)
            {
                short curveIndex = 0;
                short customCurveIndex = 0;
                short.TryParse(ctrlDics[ddl]["CusCurve1Index"].ToString(), out curveIndex);
                short.TryParse(ctrlDics[ddl]["CusCurve2Index"].ToString(), out customCurveIndex);

                bool isCustom = false;
                if (ctrlDics[ddl].Contains("BCustom") && ctrlDics[ddl]["BCustom"].ToString() == "1") isCustom = true;

                short index = CCommon.GetSelDDLWithValueForObjKeyValuePair(ddl);
                // Nothing happens while bLoading is set. A custom-curve selection reads its slot
                // from memory, and any other non-zero index takes the matching preset row. Index
                // 0, or an index beyond the tables, leaves the button's axes unchanged.
                if (index == curveIndex || index == customCurveIndex)
                {
                    List<MemAddress> exAddrs = this.UIElePsr.ParseAddrs(ctrlDics[ddl]);
                    if (exAddrs.Count > 2)
                    {
                        ulong[] valueArr = null;
                        if (index == curveIndex)
                            valueArr = Mems.GetAlignmentValues(exAddrs[1]) as ulong[];
                        else
                            valueArr = Mems.GetAlignmentValues(exAddrs[2]) as ulong[];
                        // A slot that holds no array, or not exactly 16 values, is ignored, so the
                        // button keeps its previous axes.
                        if (valueArr == null || valueArr.Length != 16) return;
                        ushort[] xArr = CCommon.ULongLs2UshortLs(valueArr.ToList().GetRange(8, 8)).ToArray();
                        btn.yAxis = CCommon.ULongLs2UshortLs(valueArr.ToList().GetRange(0, 8)).ToArray();
                        btn.xAxis = xArr;
                    }
                }
                else if (index != 0 && sensorX != null && sensorY != null && index < sensorX.Length)
                {
                    btn.xAxis = sensorX[index];
                    btn.yAxis = sensorY[index];
                }
            }
        }
        private void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrlDics.ContainsKey(ctrl))
            {
                string sGnmeString;
                sGnmeString = ctrlDics[ctrl]["GroupName"] as string;
                if (sGnmeString != null && sGnmeString != "" && htForPairs.Contains(sGnmeString))
                {
                    ControlGroup cGp;
                    cGp = htForPairs[sGnmeString] as ControlGroup;
                    // A selection change only refreshes the preset tables; the button's axes are
                    // updated on the next click.
                    GetSensorXXYY(cGp.ddl);
                }
            }
        }
        /// <summary>
        /// Pairs the combo box and the button registered under one group name.
        /// </summary>
        internal class ControlGroup
        {
            public ComboBox ddl;
            public CusButton btn;
        }
    }
}
