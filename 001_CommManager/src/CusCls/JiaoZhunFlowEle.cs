/*
 * Plain field holder with no behaviour: register addresses, old and new ushort parameter values,
 * curve point lists, default curve indexes and two WinForms Labels.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommManager.CusCls
{
    public class JiaoZhunFlowEle
    {
        public int addrOfCfgSensorType;
        public int addrOfCfgSensorCurveType;
        public int addrOfCusSensorCurve;
        public double curValue = 0;
        /// <summary>
        /// Starts at -1, as does curValueAddr, while the other address fields start at 0.
        /// </summary>
        public int coodiParaAddr = -1;
        public double coodiValue = 0;
        public ushort uOldCoPara = 0;
        public ushort uNewCoPara = 0;
        public bool bWriteCfgFile = true;
        public int curValueAddr = -1;//当前值
        public int coResult = 0;
        public string CoParaName = "";
        public string ViewName = "";
        public string coordiType = "";

        /// <summary>
        /// All six curve lists stay null until a caller assigns them.
        /// </summary>
        public List<List<ushort>> ysTemp = null;
        public List<List<ushort>> xsTemp = null;
        public List<List<ushort>> ysOilLevel = null;
        public List<List<ushort>> xsOilLevel = null;
        public List<List<ushort>> ysOilPa = null;
        public List<List<ushort>> xsOilPa = null;
        public int cusTempCurveIndex1 = 9;
        public int cusTempCurveIndex2 = 10;
        public int cusOilPaCurveIndex1 = 8;
        public int cusOilPaCurveIndex2 = 9;
        public int cusFuelLevelCurveIndex1 = 4;
        public int cusFuelLevelCurveIndex2 = 5;
        public Label old = null;
        public Label newL = null;
    }
}
