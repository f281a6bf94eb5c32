/*
 * Data holder for one calibration step: the current and target values with their addresses, the
 * parameter before and after, curve tables and curve index pairs for temperature, oil pressure and
 * fuel level, and two WinForms labels. It has no methods, so callers set and read each field
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LControllerCommonCls.CusCls
{
    /*校准流程对应的控件属性*/
    public class JiaoZhunFlowEle
    {
        public double curValue = 0;
        /// <summary>
        /// Starts at -1 until a caller assigns an address.
        /// </summary>
        public int coodiParaAddr = -1;
        /*要校准的值*/
        public double coodiValue=0;
        /*修改前后的校准参数*/
        public UInt16 uOldCoPara = 0;
        public UInt16 uNewCoPara = 0;
        public bool bWriteCfgFile = true;
        public int curValueAddr = -1;
        public int coResult = 0;
        public String CoParaName = "";
        public String ViewName = "";

        public String coordiType = "";

        /// <summary>
        /// Each table pair starts null and must be assigned before use.
        /// </summary>
        public List<List<UInt16>> ysTemp=null, xsTemp = null;
        public List<List<UInt16>> ysOilLevel = null, xsOilLevel = null;
        public List<List<UInt16>> ysOilPa = null, xsOilPa = null;

        public int cusTempCurveIndex1 = 9;
        public int cusTempCurveIndex2 = 10;

        public int cusOilPaCurveIndex1 = 8;
        public int cusOilPaCurveIndex2 = 9;

        public int cusFuelLevelCurveIndex1 = 4;
        public int cusFuelLevelCurveIndex2 = 5;

        public int addrOfCfgSensorType;
        public int addrOfCfgSensorCurveType;
        public int addrOfCusSensorCurve;

        public Label old=null, newL=null;
    }
}
