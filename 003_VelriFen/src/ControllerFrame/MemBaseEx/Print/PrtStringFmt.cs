/*
 * Expands the template in strFmt. Each {name} placeholder is renumbered to a positional index. Its
 * value comes from the element's own dictionary first. Otherwise it comes from the first
 * controller of the same-named UI entry that implements IGetTextFromHashTable. If neither source
 * exists, the placeholder text stays as written. The template is localized through StrRes before
 * renumbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Interface;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrtStringFmt : LabelViewCon
    {
        protected Regex rgx = new Regex("{.+}");
        protected override string GetText(Hashtable ctrlDic)
        {
            string strfmt = "";
            if (ctrlDic.Contains("strFmt"))
                strfmt = ctrlDic["strFmt"].ToString();
            // Placeholders are matched on the raw strFmt, and only those without nested braces
            // count. Renumbering, though, is applied to the localized text, so a placeholder is
            // renumbered only if it survives localization unchanged.
            MatchCollection vMatchs = Regex.Matches(strfmt, "{[^{}]+}");
            List<string> vCtrlNames = new List<string>();
            string vValStrFmt = strfmt;
            if (StrRes != null)
                vValStrFmt = StrRes.GetString(vValStrFmt);
            foreach (Match vMathch in vMatchs)
            {
                vCtrlNames.Add(vMathch.Value.Replace("{", "").Replace("}",""));
                // Example: "{Temp} C / {Press}" becomes "{0} C / {1}" with the names [Temp,
                // Press]. A repeated placeholder adds a second name, but its text was already
                // replaced, so that extra argument goes unused.
                vValStrFmt = vValStrFmt.Replace(vMathch.Value,"{"+(vCtrlNames.Count-1).ToString()+"}");
            }

            List<object> vParaLs = new List<object>();
            foreach (string var in vCtrlNames)
            {
                // The default keeps the braces, so an unresolved name prints as it was written.
                string val = "{"+var+"}";
                if (ctrlDic.Contains(var))
                    val = ctrlDic[var].ToString();
                else if (UICntDicRef.Dic.Contains(var) && UICntDicRef.Dic[var] != null && UICntDicRef.Dic[var] is Hashtable)
                {
                    Hashtable vTempDic = UICntDicRef.Dic[var] as Hashtable;
                    if (vTempDic.Contains("Controllers"))
                    {
                        List<ControllerBase> vCons = vTempDic["Controllers"] as List<ControllerBase>;
                        // The first controller that implements the interface supplies the text,
                        // and the rest are skipped.
                        foreach (var vCon in vCons)
	                    {
                            if (vCon is IGetTextFromHashTable)
                            {
                                val = (vCon as IGetTextFromHashTable).GetTextFromCtrlDic(vTempDic);
                                break;
                            }
	                    }
                    }
                }
                vParaLs.Add(val);
            }
            return string.Format(vValStrFmt, vParaLs.ToArray());
        }
    }
}
