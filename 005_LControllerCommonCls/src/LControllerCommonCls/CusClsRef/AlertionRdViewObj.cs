using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using LControllerCommonCls.WorkFlow;
using VelriFen.Globals;

namespace LControllerCommonCls.CusClsRef
{
    /// <summary>
    /// 机组历史报警量
    /// </summary>
    public class AlertionRdViewObj:VelriFen.CtrlRelCls.DataObjForDataGridView
    {
               #region 记录当前界面上的值
        /// <summary>
        /// 序号应该从1开始
        /// </summary>
        public byte xuhao = 0;

        #endregion

        #region 继承并实现VelriFen.CtrlRelCls.DataObjForDataGridView

        /// <summary>
        /// 存放历史报警量的信息，和关键参数的值
        /// </summary>
        public ushort[] alertionPara = new ushort[52];

        /// <summary>
        /// 这里的xuhao是moudle的序号，应该从1开始
        /// </summary>
        override public string ID
        {
            get { return xuhao.ToString(); }
            set
            {
                byte val = 0;
                if (byte.TryParse(value, out val))
                {
                    xuhao = val;
                }
            }
        }//ID

        protected override void AddColumns(ref DataTable dt)
        {
            //键值
            DataColumn dc = new DataColumn("序号", typeof(byte));
            dt.Columns.Add(dc);
            dt.PrimaryKey = new DataColumn[] { dc };
            //serverID
            if (dt.Columns.Contains("ID"))
                dt.Columns.Remove("ID");
            //其他列
            dt.Columns.Add("日期时间", typeof(string));
            dt.Columns.Add("报警量", typeof(string));
            dt.Columns.Add("发电机L1-L2", typeof(string));
            dt.Columns.Add("发电机L2-L3", typeof(string));
            dt.Columns.Add("发电机L3-L1", typeof(string));
            dt.Columns.Add("发电机电流L1", typeof(string));
            dt.Columns.Add("发电机电流L2", typeof(string));
            dt.Columns.Add("发电机电流L3", typeof(string));
            dt.Columns.Add("功率因素", typeof(string));
            dt.Columns.Add("温度1(摄氏度)", typeof(string));
            dt.Columns.Add("油压1(Kpa)", typeof(string));
            dt.Columns.Add("发电频率", typeof(string));
            dt.Columns.Add("有功功率总数", typeof(string));
            dt.Columns.Add("视在功率总数", typeof(string));
            dt.Columns.Add("速度", typeof(string));
            dt.Columns.Add("发电机状态", typeof(string));
            
        }//AddColumns

        protected CWorkEnvironment env = null;
        /// <summary>
        /// 调用前，alertionPara必须已经被赋值
        /// </summary>
        public void FillHisParaInTmpMem()
        {
            if (env == null)
            {
                env = CRefEnvironment.GetEnvironment();
            }
            ushort[] desktopValues = alertionPara;
            //DESKTOP_T_PARA3
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 3, 0, desktopValues, 0, 3);
            //DESKTOP_T_PARA4
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 12, 0, desktopValues, 3, 4);
            //temprature1
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 17, 0, desktopValues, 7, 1);
            //waterPressure1
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 19, 0, desktopValues, 8, 1);
            //Hz
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 25, 0, desktopValues, 9, 1);
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 29, 0, desktopValues, 10, 1);
            //DESKTOP_T_PARA5
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 33, 0, desktopValues, 11, 3);
            //DESKTOP_T_PARA6
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 43, 0, desktopValues, 14,3);
            //speed
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 104, 0, desktopValues, 17, 1);
            //PF
            env.model.MemTmp.SetUshortValues(env.model.RAMMemName, 137, 0, desktopValues, 18, 1);
            //状态寄存器
            env.model.MemTmp.SetUshortValues(env.model.StatusRegs, 0, 0, desktopValues, 19, 6);
        }//FillHisParaInTmpMem

        /// <summary>
        /// 将实测量值装入
        /// <param name="dr">必须是本类的结构才可以</param>
        /// <param name="res">资源信息，BYTE采用资源约定来支持多种语言.
        /// 如果不需访问资源，传入null</param>
        /// </summary>
        override protected void ValueToDataRow( ref DataRow dr,
            VelriFen.Globals.ResourceCulture res)
        {
            #region 检查dataRow的操作数
            DataTable dt = dr.Table;
            List<string> strLst = new List<string>();
            if (env == null)
            {
                env = CRefEnvironment.GetEnvironment();
            }
            FillHisParaInTmpMem();
            //序号
            if (dt.Columns.Contains("序号"))
            {
                dr["序号"] = xuhao;
            }//if
            //日期时间
            string datetimeStr = "";
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblModuleDate"), env.model.MemTmp);
            if (strLst.Count > 0)
                datetimeStr = strLst[0];
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblModuleTime"), env.model.MemTmp);
            if (strLst.Count > 0)
                datetimeStr += " " + strLst[0];

            if (dt.Columns.Contains("日期时间"))
            {
                dr["日期时间"] = datetimeStr;
            }//if
            #region 报警量
            string alertionStr = "";
            bool isAlertion = true;
            //几个label合在一起
            //alertion
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lbAlertion"), env.model.MemTmp);
            string alertionSeper = ",\r\n";
            alertionStr = CCommon.StrListToStr(strLst, alertionSeper, null, true);
            //stop
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lbStop"), env.model.MemTmp);
            if (alertionStr == "")
                alertionStr = CCommon.StrListToStr(strLst, alertionSeper, null, true);
            else
                alertionStr += alertionSeper + CCommon.StrListToStr(strLst, alertionSeper, null, false);
            //jump
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lbJump"), env.model.MemTmp);
            if (alertionStr == "")
                alertionStr = CCommon.StrListToStr(strLst, alertionSeper, null, true);
            else
                alertionStr += alertionSeper + CCommon.StrListToStr(strLst, alertionSeper, null, false);

            if (alertionStr.Trim() == "")
            {
                isAlertion = false;
                alertionStr = res.GetString("公共报警");
            }//if
            if (dt.Columns.Contains("报警量"))
            {
                dr["报警量"] = alertionStr;
            }//if
            #endregion
            #region 发电机升压
            //lblPGL1L2
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblPGL1L2"), env.model.MemTmp);
            if (dt.Columns.Contains("发电机L1-L2") && strLst.Count > 0)
            {
                dr["发电机L1-L2"] = strLst[0];
            }//if
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblPGL2L3"), env.model.MemTmp);
            if (dt.Columns.Contains("发电机L2-L3") && strLst.Count > 0)
            {
                dr["发电机L2-L3"] = strLst[0];
            }//if
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblPGL3L1"), env.model.MemTmp);
            if (dt.Columns.Contains("发电机L3-L1") && strLst.Count > 0)
            {
                dr["发电机L3-L1"] = strLst[0];
            }//if
            #endregion
            #region 电流
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblGPC1"), env.model.MemTmp);
            if (dt.Columns.Contains("发电机电流L1") && strLst.Count > 0)
            {
                dr["发电机电流L1"] = strLst[0];
            }//if
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblGPC2"), env.model.MemTmp);
            if (dt.Columns.Contains("发电机电流L2") && strLst.Count > 0)
            {
                dr["发电机电流L2"] = strLst[0];
            }//if
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblGPC3"), env.model.MemTmp);
            if (dt.Columns.Contains("发电机电流L3") && strLst.Count > 0)
            {
                dr["发电机电流L3"] = strLst[0];
            }//if
            #endregion
            //功率因素
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblGLYSL4"), env.model.MemTmp);
            if (dt.Columns.Contains("功率因素") && strLst.Count > 0)
            {
                dr["功率因素"] = strLst[0];
            }//if
            //温度1
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblNoTempratureSensor1"), env.model.MemTmp);
            if (strLst.Count > 0 && strLst[0]!=" ")
            {
                if(dt.Columns.Contains("温度1(摄氏度)"))
                    dr["温度1(摄氏度)"] = strLst[0];
            }
            else
            {
                strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("label259"), env.model.MemTmp);
                if (dt.Columns.Contains("温度1(摄氏度)") && strLst.Count > 0)
                {
                    dr["温度1(摄氏度)"] = strLst[0];
                }//if
            }
            //油压1
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblNoOilPa1Sensor"), env.model.MemTmp);
            if (strLst.Count > 0 && strLst[0]!=" ")
            {
                if(dt.Columns.Contains("油压1(Kpa)"))
                    dr["油压1(Kpa)"] = strLst[0];
            }
            else
            {
                strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("label263"), env.model.MemTmp);
                if (dt.Columns.Contains("油压1(Kpa)") && strLst.Count > 0)
                {
                    dr["油压1(Kpa)"] = strLst[0];
                }//if
            }
            //发电频率
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblPGP"), env.model.MemTmp);
            if (dt.Columns.Contains("发电频率") && strLst.Count > 0)
            {
                dr["发电频率"] = strLst[0];
            }//if
            //有功功率总数
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblGPYouGongP4"), env.model.MemTmp);
            if (dt.Columns.Contains("有功功率总数") && strLst.Count > 0)
            {
                dr["有功功率总数"] = strLst[0];
            }//if
            //视在功率总数
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblGPShiZaiP4"), env.model.MemTmp);
            if (dt.Columns.Contains("视在功率总数") && strLst.Count > 0)
            {
                dr["视在功率总数"] = strLst[0];
            }//if
            //lblVelocity
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblVelocity"), env.model.MemTmp);
            if (dt.Columns.Contains("速度") && strLst.Count > 0)
            {
                dr["速度"] = strLst[0];
            }//if

            ushort value=0;
            if(env.model.MemTmp.GetUshortValue(env.model.RAMMemName,35,ref value))
                env.model.MemTmp.SetUshortValue(env.model.RAMMemName,1010,value);
            //发电机状态
            strLst = env.model.CtrlMemOp.GetFormattedDisplays(
                env.model.MemTmp.GetCtrlCnt("lblPowerGentorStatusHis"), env.model.MemTmp);
            if (dt.Columns.Contains("发电机状态") && strLst.Count > 0)
            {
                dr["发电机状态"] = strLst[0];
            }//if

            #endregion
        }//ValueToDataRow
        #endregion//
    }
}
