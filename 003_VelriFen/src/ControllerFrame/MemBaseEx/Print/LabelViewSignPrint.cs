/*
 * Builds a printable "name(unit)=value" line for one configured memory value. GetText works on a
 * MemUnit taken from the control dictionary and applies optional ScalingFactor and Unit overrides
 * to it. It builds the localized left-hand label and then calls the overridable GetStrAfterEqual
 * for the text after "=". Subclasses keep this label and replace GetStrAfterEqual, and optionally
 * GetUnit, to print other kinds of values.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class LabelViewSignPrint : LabelViewCon
    {

        protected override string GetText(Hashtable ctrlDic)
        {
            string rst = "";
            MemUnit unit = UIElePsr.ParseFirstCfgRefObj(ctrlDic) as MemUnit;
            // When no referenced object parses to a MemUnit, an empty MemUnit is used, so the
            // label falls back to its ID and has no unit.
            if (unit == null) unit = new MemUnit();
            else unit = unit.MakeACopy() as MemUnit;//复制一份,避免在ui的参数类里面修改

            double fltTmp = 0.0;
            // A ScalingFactor entry that does not parse as a double is ignored, and the referenced
            // unit's own factor stays.
            if (ctrlDic.Contains("ScalingFactor"))
            {
                if (double.TryParse(ctrlDic["ScalingFactor"].ToString(), out fltTmp))
                    unit.ScalingFactor = fltTmp;
            }

            GetUnit(ctrlDic, unit);


            string name = unit.ID;
            if (ctrlDic.Contains("Name"))
            {
                name = ctrlDic["Name"].ToString();
            }


            // The name defaults to the unit's ID and is localized through StrRes. A blank or
            // whitespace-only unit gives "Name=", otherwise the result is "Name(Unit)=".
            rst = StrRes.GetString(name);
            if (unit.Unit == "" || unit.Unit.Trim() == "") rst += "=";
            else rst += "(" + StrRes.GetString(unit.Unit) + ")=";
            // Records the length of the label up to and including "=". For example, "Temp(C)="
            // gives 8.
            leftEqualLen = rst.Length;
            rst += GetStrAfterEqual(ctrlDic, unit);
            return rst;
        }


        protected virtual void GetUnit(Hashtable ctrlDic, MemUnit unit)
        {
            if (ctrlDic.Contains("Unit"))
            {
                unit.Unit = ctrlDic["Unit"].ToString();
            }
        }


        protected virtual string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            string rst = "";
            double tmpValue = MemAndCfgFileInteract.GetMemUnitValue(Mems, unit, true);
            // A NaN value from memory prints nothing after "=".
            if (!Double.IsNaN(tmpValue))
            {
                // The zero check keeps the loop below from running forever. The loop adds one
                // decimal place per factor of ten until the scaling reaches 1. For example, 0.01
                // goes "0." then "0.0" (0.1) then "0.00" (1.0), so the value gets two decimals; a
                // scaling of 1 or more keeps "0.", which prints no decimals.
                if (unit.ScalingFactor != 0)
                {
                    string fmtTmp = "0.";
                    double scTmp = Math.Abs(unit.ScalingFactor);
                    while (scTmp < 1)
                    {
                        fmtTmp += "0";
                        scTmp *= 10;
                    }
                    return tmpValue.ToString(fmtTmp);
                }
                else
                {
                    // With no scaling factor, the value is rounded to a whole number.
                    return tmpValue.ToString("0.");
                }
            }
            return rst;
        }



        protected int leftEqualLen = 0;

    }
}
