/*
 * Label controllers that turn the first configured MemUnit into display text; a missing MemUnit
 * yields an empty string. LabelViewCon picks what to show from ViewPara: the localized ID, the
 * scaled range, the value as a 0–100 percentage, or the scaled current value. LabelViewMmUnitUnit
 * shows only the unit. LabelViewSign shows the current value with a decimal count derived from the
 * scaling factor.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.MemBaseEx.Interface;
using VelriFen.Globals;
using System.Data.SqlServerCe;
using VelriFen.ControllerFrame.Interface;
using VelriFen.ControllerFrame.WorkEnvironment;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    public class LabelViewCon : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        /// <summary>
        /// 根据ctrlDic中ViewPara指引内容，和传输的MemUnit中的内容显示UI文本
        /// </summary>
        /// <param name="ctrlDic">UI配置列表</param>
        protected override string GetText(Hashtable ctrlDic)
        {
            MemUnit mU = UIElePsr.ParseFirstCfgRefObj(ctrlDic) as MemUnit;
            if (mU == null)
                return "";
            if (!ctrlDic.Contains("ViewPara"))
                return "";
            string r = ctrlDic["ViewPara"].ToString();

            if (r == "ID")
            {
                if(StrRes!=null)
                    return StrRes.GetString(mU.ID);
                else
                    return mU.ID;
            }
            else if (r == "Range")
            {
                if (ctrlDic.Contains("AccurateDecimal")
                    && ctrlDic["AccurateDecimal"].ToString() == "1")
                {
                    // The format string itself goes through StrRes, so a translation can change
                    // its layout.
                    r = "({0}-{1}{2})";
                    if(StrRes!=null)
                        r=StrRes.GetString(r);
                    double max0 = mU.Max;
                    double min0 =mU.Min;
                    if (mU.ScalingFactor != 0)
                    {
                        // Min and max are recomputed after scaling because a negative factor swaps
                        // them. For example, Min 0, Max 100 and factor -0.1 give -10 to 0.
                        max0=Math.Max(mU.Min * mU.ScalingFactor, mU.Max * mU.ScalingFactor);
                        min0= Math.Min(mU.Min * mU.ScalingFactor, mU.Max * mU.ScalingFactor);
                    }
                    return string.Format(r, CCommon.GetFmtStrFromScaling(min0, mU.ScalingFactor), CCommon.GetFmtStrFromScaling(max0, mU.ScalingFactor),UnitText(mU.Unit));
                }
                else
                {
                    r = "({0:0.}-{1:0.}{2})";
                    if (StrRes != null)
                        r = StrRes.GetString(r);
                    if (mU.ScalingFactor != 0)
                    {
                        double max0 = Math.Max(mU.Min * mU.ScalingFactor, mU.Max * mU.ScalingFactor);
                        double min0 = Math.Min(mU.Min * mU.ScalingFactor, mU.Max * mU.ScalingFactor);
                        return string.Format(r, min0, max0, UnitText(mU.Unit));
                    }
                    else
                        return string.Format(r, mU.Min, mU.Max, UnitText(mU.Unit));
                }
            }
            else if (r == "Percent")
            {
                MemAddress ma = mU.ToMemAddr();
                if (Mems.GetAlignmentOrBitLenValue(ma))
                {
                    // The raw value is taken as a share of the span and clamped to 0–100. For
                    // example, Min 0, Max 200 and a stored 50 give 25.
                    double d0 = (ma.addrValue.i64 - mU.Min) * 1.0 / (mU.Max - mU.Min) * 100;
                    if (d0 < 0)
                        d0 = 0;
                    if (d0 > 100)
                        d0 = 100;
                    return d0.ToString("0.");
                }
            }
            else if (r == "Original")
            {
                // With a zero ScalingFactor, the unscaled value is shown as is.
                double d0 = MemAndCfgFileInteract.GetMemUnitValue(Mems, mU,false);
                if (mU.ScalingFactor != 0)
                {
                    return CCommon.GetFmtStrFromScaling(d0 * mU.ScalingFactor, mU.ScalingFactor)+UnitText(mU.Unit);
                }
                return d0.ToString()+UnitText(mU.Unit);
            }
            // Unknown ViewPara values, and a Percent read that fails, give an empty string.
            return "";
        }
    }
    /// <summary>
    /// 仅显示单位的控件
    /// </summary>
    public class LabelViewMmUnitUnit : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            MemUnit mU = UIElePsr.ParseFirstCfgRefObj(ctrlDic) as MemUnit;
            if (mU == null)
                return "";
            return mU.Unit;
        }
    }
    /// <summary>
    /// 功率，按精度显示数值和单位
    /// </summary>
    public class LabelViewSign : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            string retVlue = "";
            MemUnit mU = UIElePsr.ParseFirstCfgRefObj(ctrlDic) as MemUnit;
            if (mU == null)
                return "";

            decimal d0 = 0;
            bool bRet = (MemAndCfgFileInteract.GetMemUnitValueDe(Mems, mU, ref d0));
            if (bRet)
            {
                double retC = 1.0;
                // The decimal step defaults to ScalingFactor, and DecimalReserve overrides it. A
                // DecimalReserve value that fails to parse leaves 0, which shows no decimals.
                retC *= mU.ScalingFactor;
                if (ctrlDic.Contains("DecimalReserve"))
                    double.TryParse(ctrlDic["DecimalReserve"].ToString(), out retC);
                if (retC != 0)
                {
                    string fmt0 = "0.";
                    double ww = Math.Abs(retC);
                    // One zero is added per factor of ten below 1. For example, a step of 0.5
                    // gives "0.0", and a step of 1 or more gives "0." with no decimals.
                    while (ww < 1)
                    {
                        fmt0 += "0";
                        ww *= 10;
                    }
                    if (!ctrlDic.Contains("Occur45"))
                        d0 = CCommon.CutDecimalWithN(d0, fmt0.Replace("0.", "").Length);
                    return d0.ToString(fmt0) + UnitText(mU.Unit);
                }
                else
                {
                    return d0.ToString("0.") + UnitText(mU.Unit);
                }
            }
            else return retVlue;         
        }
    }
}
