/*
 * Checks that a TextBox's text has exactly the number of characters given by UIValiLen. It fails
 * without a message when UIValiUIEle is not a TextBox or UIValiLen is missing or not an integer.
 * On a length mismatch it shows a localized message unless silent is set.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections;

namespace VelriFen.ControllerFrame.UIValidate.UIValidator
{
    public class UIInputEqualLenValidator : ValidateProcessorBase
    {

        public override bool Validate(Hashtable paras, bool silent = false)
        {
            Object rawUIEleObj = GetPara("UIValiUIEle", paras);
            if (rawUIEleObj == null || !(rawUIEleObj is TextBox)) return false;

            TextBox validatedUIEle = rawUIEleObj as TextBox;

            Hashtable ctrlDic = paras;
            int con_int = -1;
            if (!(ctrlDic.Contains("UIValiLen")
                  && int.TryParse(ctrlDic["UIValiLen"].ToString(), out con_int)))
                return false;


            // Example: UIValiLen "6" and the text "12345" give 5 ≠ 6. The "{0}必须输入{1}个字符" message
            // is filled with the parameter name and 6, and the method returns false.
            if (validatedUIEle.TextLength != con_int)
            {
                if (!silent)
                {
                    //添加本地语言支持
                    rawUIEleObj = GetPara("UIValiParaName", ctrlDic);
                    // A missing UIValiParaName leaves the name in the message empty.
                    string paraName = (rawUIEleObj == null) ? "" : rawUIEleObj.ToString();
                    paraName = env.StrRes.GetString(paraName);
                    MessageBox.Show(string.Format(env.StrRes.GetString("{0}必须输入{1}个字符"), paraName, con_int));
                }
                return false;
            }

            return true;
        }



    }

}
