/*
 * Plain data classes with no behaviour: CtrlContent groups a control name, view style and visible
 * code with lists of elements and memory entries, and each element holds format and range strings.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 与控件所对应的存储空间内容方案
    /// </summary>
    public class CtrlContent
    {
        public string CtrlName = "";
        public string viewStyle = "";
        public string visibleCode = "";
        public	List<CtrlContentEle> cnt = new List<CtrlContentEle>();
        public	List<PreMemContent> paraValueAddr = new List<PreMemContent>();
    }

    public class CtrlContentEle
    {
        public string fmtStrDefault = "";
        /// <summary>
        /// Each element starts with its own empty PreMemContent, so fmtStrAddr is not null unless
        /// something replaces it.
        /// </summary>
        public PreMemContent fmtStrAddr = new PreMemContent();
        public string outOfValueRangeStr = "";
        public List<string> paraExpressions = new List<string>();
    }
}
