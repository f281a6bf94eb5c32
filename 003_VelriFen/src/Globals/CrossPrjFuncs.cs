/*
 * Checks device ID text and shows a localized message box when it is rejected. An ID must be 15
 * digits that pass CCommon.ValidateYanZhengCode.
 */
using System.Text;
using System.Windows.Forms;

namespace VelriFen.Globals
{
    public class CrossPrjFuncs
    {
        public static bool ValidateDTUID(string str, ResourceCulture res)
        {
            if (str == null || str.ToString() == "" || str.ToString().Length != 15 || !CDataValidator.isNumberic(str))
            {
                MessageBox.Show(res.GetString("ID长度不符合规范，ID长度15个数字字符。"));
                return false;
            }
            string tmpCheckCode = str.ToString();

            if (!CCommon.ValidateYanZhengCode(tmpCheckCode))
            {
                MessageBox.Show(res.GetString("ID编码不符合规则。"));
                return false;
            }

            return true;
        }

        public static bool ValidateDtuIdOrConSNo(ref string str, ResourceCulture res)
        {
            if (str == null || str.ToString() == "")
            {
                MessageBox.Show(res.GetString("ID不能为空！"));
                return false;
            }

            // A valid module serial number is accepted instead and written back through ref,
            // zero-padded and cut to its last nine characters, so "12345" becomes "000012345".
            if (IDOrSerNO.GenModuleMather.ValidModuleSNo(str))
            {
                str = "000000000" + str;
                str = str.Substring(str.Length - 9, 9);
                return true;
            }

            // Otherwise the text must meet the same 15-digit rules as ValidateDTUID and stays
            // unchanged.
            if (str.ToString().Length == 15 &&  CDataValidator.isNumberic(str) && CCommon.ValidateYanZhengCode(str))
                return true;

            MessageBox.Show(res.GetString("ID编码不符合规则。"));
            return false;
        }
    }
}
