using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelriFen.Globals;
using System.Windows.Forms;
using System.Drawing;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame.Controllers;
using CommManager.CusCls;
using CommManager.CusCls.Validate;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using LabelViewCon = VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon;
using CommManager.Frms;
using VelriFen;
using VelriFen.UCs;
using VelriFen.WorkFlow;
using VelriFen.LittleDB;
using Spring.Objects.Factory;


namespace CommManager.Controllers.DORTALIA7xxx
{
    public class CoordinateCon : MemChangedCon
    {
        public class GroupEle
        {
            public object CurValueCtrl;
            public object TarValueCtrl;
            public object OldParaCtrl;
            public object NewParaCtrl;
        }

        //在spring.net中以组名为键保存的所有校准组的控件集合。
        public Hashtable htGroups = new Hashtable();

        //在spring.net中以控件显示的key值标识的所有显示控件的集合。
        public Hashtable htViewLabels = new Hashtable();


        //键值为LinkModel到ControllerBase时发生强制转化错误。
        public virtual LinkModel LinkModel
        {
            get
            {
                if ((linkModel == null) && (SpringIoc.Cxt != null))
                    if (SpringIoc.Cxt.ContainsObject("LinkModel"))
                        linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;

                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }

        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                if ((linkModelOftenLogic == null) && (SpringIoc.Cxt != null))
                    if (SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                        linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;

                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }

        }
        protected LinkModel linkModel = null;
        protected LinkModelOftenLogic linkModelOftenLogic = null;




        protected int cusTempCurveIndex1 = 9;
        protected int cusTempCurveIndex2 = 10;
        protected int cusOilPaCurveIndex1 = 8;
        protected int cusOilPaCurveIndex2 = 9;
        protected int cusFuelLevelCurveIndex1 = 4;
        protected int cusFuelLevelCurveIndex2 = 5;


        public override void AddUIEle(object ctrl, Hashtable ctrlDic)       
        {
            base.AddUIEle(ctrl, ctrlDic);

            //对于按钮触发和传感器校准，不同于只接收一个非唯一标示的当前值的其他UI控件。
            //传感器校准需要以组的形式添加控件，把当前值放在一组一组控件的中间。
            //而按钮触发的用法只需要为其添加GroupName 和 GroupNo标识。
            string Name = "";
            string groupNo = "";
            if (ctrlDic.Contains("GroupName") && ctrlDic.Contains("GroupNo"))
            {
                Name = ctrlDic["GroupName"].ToString();
                groupNo = ctrlDic["GroupNo"].ToString();

                if (groupNo == "Trigger")
                {
                    if (ctrl is Button)
                        (ctrl as Button).Click += new EventHandler(CoordinateCon_Click);
                    return;
                }

                GroupEle group = new GroupEle();
                if (htGroups.Contains(Name))                
                    group = htGroups[Name] as GroupEle;                
                else 
                    htGroups[Name] = group;

                //添加控件使用的状况。
                if (groupNo == "当前值")
                {
                    group.CurValueCtrl = ctrl;
                    if (ctrl is Label)
                    {
                        Label lbl = ctrl as Label;
                        if (ctrlDic["Controllers"] is List<ControllerBase>)
                        {
                            List<ControllerBase> list = (List<ControllerBase>)ctrlDic["Controllers"];
                            if (list.Count > 1)
                                if (list[list.Count - 1] is LabelViewCon)              //当前值非唯一标示
                                    lbl.Text = (list[list.Count - 1] as LabelViewCon).GetTextFromCtrlDic(ctrlDic);
                        }

                        if ((group.CurValueCtrl != null) && (group.TarValueCtrl != null))
                            CoordinateClr(group.CurValueCtrl as Label, group.TarValueCtrl as CusTextBoxDouble);
                    }
                }
                else if (groupNo == "目标值")
                {
                    group.TarValueCtrl = ctrl;
                    LinkModelOftenLogic.TryLoadControlCfgDataEach(ctrl as System.Windows.Forms.Control);

                    if ((group.CurValueCtrl != null) && (group.TarValueCtrl != null))
                        CoordinateClr(group.CurValueCtrl as Label, group.TarValueCtrl as CusTextBoxDouble);

                    ((ctrl as CusTextBoxDouble) as Control).TextChanged += new EventHandler(CoordinateCon_TextChanged);
                }
                else if (groupNo == "旧系数显示")
                {
                    group.OldParaCtrl = ctrl;

                }
                else if (groupNo == "新系数显示")
                {
                    group.NewParaCtrl = ctrl;
                }
            }
            else if (ctrlDic.Contains("ResultView"))
            {
                htViewLabels[ctrlDic["ResultView"].ToString()] = ctrl;
            }
        }


        public override void RemoveUIEle(object ctrl)
        {
            Hashtable ctrlDic = ctrlDics[ctrl];

            base.RemoveUIEle(ctrl);

            string Name = "";
            string groupNo = "";
            if (ctrlDic.Contains("GroupName") && ctrlDic.Contains("GroupNo"))
            {
                groupNo = ctrlDic["GroupNo"].ToString();

                if (groupNo == "Trigger")
                {
                    if (ctrl is Button)
                        (ctrl as Button).Click -= new EventHandler(CoordinateCon_Click);
                    return;
                }

                if (groupNo == "目标值")
                {
                    ((ctrl as CusTextBoxDouble) as Control).TextChanged -= new EventHandler(CoordinateCon_TextChanged);
                    return;
                }
            }
        }

        public override void Initial()
        {
            //因为在多个客户端的情况下是同步启动 的，所以要对客户端使用的数据库进行初始化。
            if (UICntDicRef.Dic == null)
                return;

            object obj = new object();

            if (UICntDicRef.Dic.ContainsObjInUIRefs("cusTempCurveIndex1", ref obj))
                int.TryParse((obj as DataItemString).Str, out cusTempCurveIndex1);
            if (UICntDicRef.Dic.ContainsObjInUIRefs("cusTempCurveIndex2", ref obj))
                int.TryParse((obj as DataItemString).Str, out cusTempCurveIndex2);
            if (UICntDicRef.Dic.ContainsObjInUIRefs("cusOilPaCurveIndex1", ref obj))
                int.TryParse((obj as DataItemString).Str, out cusOilPaCurveIndex1);
            if (UICntDicRef.Dic.ContainsObjInUIRefs("cusOilPaCurveIndex2", ref obj))
                int.TryParse((obj as DataItemString).Str, out cusOilPaCurveIndex2);
            if (UICntDicRef.Dic.ContainsObjInUIRefs("cusFuelLevelCurveIndex1", ref obj))
                int.TryParse((obj as DataItemString).Str, out cusFuelLevelCurveIndex1);
            if (UICntDicRef.Dic.ContainsObjInUIRefs("cusFuelLevelCurveIndex2", ref obj))
                int.TryParse((obj as DataItemString).Str, out cusFuelLevelCurveIndex2);

        }



        void CoordinateCon_TextChanged(object sender, EventArgs e)
        {
            LinkModelOftenLogic.TrySaveControlCfgDataEach(sender as System.Windows.Forms.Control);

            GroupEle group = htGroups[ctrlDics[sender]["GroupName"].ToString()] as GroupEle;
            CoordinateClr(group.CurValueCtrl as Label, group.TarValueCtrl as CusTextBoxDouble);
        }

        public void CoordinateClr(Label lbl, CusTextBoxDouble cusTxt)
        {
            if (cusTxt.Enabled == false)
                return;

            //common: 0.00 - 1.00 但是Double.TryParse(lbl.Text, out cur)的结果却为1.00，所以使用GetFirstDouble.
            double cur = 0;
            string name = ctrlDics[cusTxt]["DefaultTarValueCfgName"].ToString();
            if (!CCommon.GetFirstDouble(lbl.Text, ref cur))
            {
                lbl.BackColor = Color.Red;
            }
            else
            {

                string str = AppCfg.GetValue("all_CoPer_Normal");
                double value = 0;
                if (double.TryParse(str, out value))
                {
                    value = value / 100;
                    if ((Math.Abs(cusTxt.Value - cur) > Math.Abs(cusTxt.Value * value)) && (cusTxt.Enabled == true))
                        lbl.BackColor = Color.Red;
                    else
                        lbl.BackColor = Color.GreenYellow;
                }
            }
        }

        void CoordinateCon_Click(object sender, EventArgs e)
        {
            Hashtable ctrlDic = ctrlDics[sender];

            if ((SpringIoc.Cxt != null) && SpringIoc.Cxt.ContainsObject("ValidatePer"))
                if (ctrlDic.Contains("验证级别"))
                {
                    Hashtable ht = CCommon.DeepCloneHash(ctrlDic);
                    ht["验证级别"] = "3";

                    if (!(SpringIoc.Cxt["ValidatePer"] as ValidatePer).Validate(ht, true))
                        return;
                }

            List<string> strLst = CCommon.StrSplitToList(ctrlDic["GroupName"] as string, "@");
            if (strLst.Count > 0)
            {
                List<JiaoZhunFlowEle> coEles = new List<JiaoZhunFlowEle>();
                foreach (string str in strLst)
                {
                    if (htGroups.Contains(str) == false)
                    {
                        continue;
                    }
                    GroupEle group = htGroups[str] as GroupEle;


                    List<MemAddress> coParaAddrs = UIElePsr.ParseAddrs(ctrlDics[group.TarValueCtrl]);
                    if (coParaAddrs.Count <= 0)
                    {
                        continue;
                    }

                    AddCoEle(coEles, group.CurValueCtrl as Label, group.TarValueCtrl as CusTextBoxDouble, coParaAddrs, false, this.StrRes.GetString(str),
                        group.OldParaCtrl as Label, group.NewParaCtrl as Label);
                }
                SendCoMsg(coEles, AfterCoordinateSaving, ctrlDic["ResultView"].ToString());
            }
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            EMsgType type = msg.MsgType;

            switch (type)
            {
                case EMsgType.RefreshAll:
                    {
                        base.MsgHandlerBody(msg);

                        break;
                    }
            }
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            //非手动校准时，只有当前值和开机时间两个元素。
            if (ctrl is Label)
            {
                Label lbl = ctrl as Label;
                if (ctrlDic["Controllers"] is List<ControllerBase>)
                {
                    List<ControllerBase> list = (List<ControllerBase>)ctrlDic["Controllers"];
                    if (list.Count > 1)
                        if (list[list.Count - 1] is LabelViewCon)
                            lbl.Text = (list[list.Count - 1] as LabelViewCon).GetTextFromCtrlDic(ctrlDic);
                }

                GroupEle group = htGroups[ctrlDic["GroupName"].ToString()] as GroupEle;
                CoordinateClr(group.CurValueCtrl as Label, group.TarValueCtrl as CusTextBoxDouble);
            }
        }
        //只能用于双Box选择项目进行校准的情况。
        public void AddCoEle(List<JiaoZhunFlowEle> list, Label lbl, CusTextBoxDouble cusTxt, List<MemAddress> coParaAddr, bool bWriteCfgfile, string viewName,
            Label oldParaView = null, Label newParaView = null)
        {
            if (cusTxt.Enabled == false)
                return;

            double cur = 0;
            JiaoZhunFlowEle ele;
            string name = ctrlDics[cusTxt]["DefaultTarValueCfgName"].ToString();

            if (AppCfg.GetValue("不检验当前值") == "Yes")
            {
                CCommon.GetFirstDouble(lbl.Text, ref cur);
                ele = ConstructCoordiEle(cur, coParaAddr, cusTxt.Value, bWriteCfgfile);
                ele.CoParaName = name;
                ele.ViewName = viewName;
                ele.old = oldParaView;
                ele.newL = newParaView;
                list.Add(ele);
            }
            else
            {
                ele = ConstructCoordiEle(cur, coParaAddr, cusTxt.Value, bWriteCfgfile);
                ele.CoParaName = name;
                ele.ViewName = viewName;
                ele.old = oldParaView;
                ele.newL = newParaView;
                list.Add(ele);

                if (CCommon.GetFirstDouble(lbl.Text, ref cur))
                {
                    string str1 = AppCfg.GetValue("all_CoPer");
                    string str2 = AppCfg.GetValue(name + "_CoPer");
                    double data1 = 0;
                    double data2 = 0;
                    if (double.TryParse(str1, out data1) && double.TryParse(str2, out data2))
                    {
                        data1 = data1 / 100;
                        data2 = data2 / 100;
                        if (Math.Abs(cusTxt.Value - cur) > Math.Abs(cusTxt.Value * (data1 + data2)))
                        {
                            ele.coResult = 4;
                            ele.uNewCoPara = (ushort)((data1 + data2) * 100);
                        }
                        else
                        {
                            ele.curValue = cur;
                            ele.coodiValue = cusTxt.Value;   

                        }
                    }
                }
                else
                {
                    ele.coResult = 3;
                }
            }

            ele.coordiType = ctrlDics[cusTxt]["CoordiType"].ToString();

            if ((ele.coordiType != "电参量校准") && (ele.coordiType != "附加电池校准"))
            {
                //如果增加的是传感器校准元素，则设置传感器校准的”6个UL软件传感器曲线值“文本框引导
                //起始地址列表，为后面的写曲线数据做准备。默认为NULL。
                ele.ysTemp = ctrlDics[cusTxt]["LsLsUshortY温度"] as List<List<ushort>>;
                ele.xsTemp = ctrlDics[cusTxt]["LsLsUshortX温度"] as List<List<ushort>>;
                ele.ysOilLevel = ctrlDics[cusTxt]["LsLsUshortY燃油"] as List<List<ushort>>;
                ele.xsOilLevel = ctrlDics[cusTxt]["LsLsUshortX燃油"] as List<List<ushort>>;
                ele.ysOilPa = ctrlDics[cusTxt]["LsLsUshortY油压"] as List<List<ushort>>;
                ele.xsOilPa = ctrlDics[cusTxt]["LsLsUshortX油压"] as List<List<ushort>>;
            }


            LinkModelOftenLogic.TrySaveControlCfgDataEach(cusTxt);
        }

        public JiaoZhunFlowEle ConstructCoordiEle(double curValue, List<MemAddress> coodiParaAddr,
            double coodiValue, bool bWriteCfgFile)
        {
            JiaoZhunFlowEle ret = new JiaoZhunFlowEle();
            ret.curValue = curValue;

            ret.coodiParaAddr = coodiParaAddr[0].Addr;

            if (coodiParaAddr.Count >= 3)
            {
                ret.addrOfCfgSensorCurveType = coodiParaAddr[1].Addr;
                ret.addrOfCusSensorCurve = coodiParaAddr[2].Addr;
            }

            if (coodiParaAddr.Count >= 4)
                ret.addrOfCfgSensorType = coodiParaAddr[3].Addr;

            ret.coodiValue = coodiValue;
            ret.bWriteCfgFile = bWriteCfgFile;

            ret.cusFuelLevelCurveIndex1 = cusFuelLevelCurveIndex1;
            ret.cusFuelLevelCurveIndex2 = cusFuelLevelCurveIndex2;
            ret.cusOilPaCurveIndex1 = cusOilPaCurveIndex1;
            ret.cusOilPaCurveIndex2 = cusOilPaCurveIndex2;
            ret.cusTempCurveIndex1 = cusTempCurveIndex1;
            ret.cusTempCurveIndex2 = cusTempCurveIndex2;

            return ret;
        }



        public void SendCoMsg(List<JiaoZhunFlowEle> list, VelriFen.WorkFlow.afterProcess postProc, object para)
        {
            CMsg msg = new CMsg();

            msg.MsgType = EMsgType.CoordinatePara;
            msg.MsgContent = list;
            msg.PostProcessor = postProc;
            msg.Para = para;
            (LinkModel as CWorkFlow).ExeInstructionPrior(msg);
        }


        protected void AfterCoordinateSaving(object para, object retParas)
        {
            EModbusCmdResult rslt = (EModbusCmdResult)(retParas as object[])[1];
            ModbusSlaveCmd cmdAddr = (ModbusSlaveCmd)(retParas as object[])[2];
            int cmdIndex = (int)(retParas as object[])[3];      //第几次命令
            int cmdTypeIndex = (int)(retParas as object[])[4];

            List<JiaoZhunFlowEle> ret = (retParas as object[])[0] as List<JiaoZhunFlowEle>;
            bool doneAll = false;

            foreach (JiaoZhunFlowEle ele in ret)
            {
                if (ele.old != null && ele.newL != null)
                {
                    ele.old.Text = ele.uOldCoPara.ToString();
                    ele.newL.Text = ele.uNewCoPara.ToString();
                }
            }

            Label lbl = new Label();
            if (htViewLabels.Contains(para.ToString()))
                lbl = htViewLabels[para.ToString()] as Label;

            if (rslt == EModbusCmdResult.OK)
            {
                lbl.Text = string.Format(StrRes.GetString("{0} 校准成功。"), DateTime.Now.ToString("H:mm:ss"));
                doneAll = true;
            }
            else
            {
                if (cmdIndex == 1)
                {
                    lbl.Text = string.Format(StrRes.GetString("{0} 获取原校准系数失败。"), DateTime.Now.ToString("H:mm:ss"));
                    return;
                }

                if (cmdIndex == 3)
                {
                    lbl.Text = string.Format(StrRes.GetString("{0} 校准系数修改失败。"), DateTime.Now.ToString("H:mm:ss"));
                }
                else if (cmdIndex == 4)
                {
                    lbl.Text = lbl.Text = DateTime.Now.ToString("H:mm:ss");
                    doneAll = true;
                }
            }

            if (doneAll)
            {
                foreach (JiaoZhunFlowEle ele in ret)
                {
                    if (ele.coResult == 1)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 原校准系数为0。"), ele.ViewName, ele.coodiValue);
                    }
                    else if (ele.coResult == 2)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 输入量为0。"), ele.ViewName, ele.coodiValue);
                    }
                    else if (ele.coResult == 3)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0}当前值不能用于计算校准参数。"), ele.ViewName);
                    }
                    else if (ele.coResult == 4)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 的当前值与标准值偏差超过{1}%，请检查。"), ele.ViewName, ele.uNewCoPara);
                    }
                    else if (ele.coResult == 5)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 计算校准参数失败。"), ele.ViewName);
                    }
                    else if (ele.coResult == 6)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 获取传感器曲线参数失败。"), ele.ViewName);
                    }
                    else if (ele.coResult == 7)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 未使用传感器。"), ele.ViewName);
                    }
                    else if (ele.coResult == 8)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 当前值不在传感器的测量范围内。"), ele.ViewName);
                    }
                    else if (ele.coResult == 9)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 目标值不在传感器的测量范围内。"), ele.ViewName);
                    }
                    else if (ele.coResult == 10)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 计算所得新校准系数小于1000，停止校准。"), ele.ViewName);
                    }
                    else if (ele.coResult == 11)
                    {
                        lbl.Text += "\r\n" + string.Format(StrRes.GetString("{0} 计算所得新校准系数大于60000，停止校准。"), ele.ViewName);
                    }
                }
            }
        }     
    }

}
