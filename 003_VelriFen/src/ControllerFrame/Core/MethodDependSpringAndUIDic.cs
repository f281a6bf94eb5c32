/*
 * Builds the module-version text for a status label from two objects in the Spring context. The
 * label's Tag holds its ctrlDic, and a LabelViewParaInStr controller turns that dictionary into
 * text. When either Spring object is missing, the result is "".
 */
using VelriFen.Globals;
using System.Collections;
using Spring.Context.Support;
using Spring.Objects.Factory;
using System.Windows.Forms;
using System.IO.Ports;
using VelriFen.UCs;
using System.Data.SqlServerCe;
using VelriFen.LittleDB.MemDB;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.Core
{
    /// <summary>
    /// 非static类,意义在于namespace。既依赖于Spring中的object,又依赖于ctrlDic中的键值对。
    /// </summary>
    public class MethodDependSpringAndUIDic
    {
        /// <summary>
        /// 106013,目前该方法是给ToolStripStatusLabel用的，但其优化的方式是按特定格式解析ctrlDic,应该抽象出针对一般controller控件的方法。
        /// "Format" is stored in ctrlDic, "detail" is stored in an external reference dic.
        /// </summary>
        public static string GetModuleVersionTxt()
        {
            string strVer = "";
            // Both names are checked before indexing the context, so a missing object gives ""
            // instead of an exception.
            if (SpringIoc.Cxt.ContainsObject("lblModuleVer")
                  && SpringIoc.Cxt.ContainsObject("LabelViewParaInStr"))
            {
                ToolStripStatusLabel ts = SpringIoc.Cxt["lblModuleVer"] as ToolStripStatusLabel;
                // The label's Tag must hold its Hashtable ctrlDic; the text is built from that
                // dictionary.
                strVer = (SpringIoc.Cxt["LabelViewParaInStr"] as VelriFen.ControllerFrame.MemBaseEx.Controllers.LabelViewParaInStr).GetTextFromCtrlDic(ts.Tag as Hashtable);
            }
            return strVer;
        }
    }
}
