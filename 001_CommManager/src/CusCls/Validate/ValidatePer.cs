/*
 * Validation processor on ValidateProcessorBase whose Validate override accepts every request,
 * returning true without reading its arguments, and which exposes a LinkModel and a
 * LinkModelOftenLogic as overridable settable properties.
 */
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using VelriFen.ControllerFrame.UIValidate;
using System.Windows.Forms;
using CommManager.CusCls;

namespace CommManager.CusCls.Validate
{
    /// <summary>
    /// 默认登录处理器
    /// </summary>
    public class ValidatePer : ValidateProcessorBase
    {
        /// <summary>
        /// Virtual with auto-implemented accessors, so a subclass can change how the link model is
        /// stored or supplied.
        /// </summary>
        public virtual LinkModel LinkModel
        {
            get;
            set;
        }

        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get;
            set;
        }

        /// <summary>
        /// 默认登录过程
        /// </summary>
        public override bool Validate(Hashtable paras, bool silent = false)
        {
            // Succeeds for any input, including a null or empty Hashtable, because neither paras
            // nor silent is read.
            return true;
        }

        protected void logonDefault(Hashtable paras, List<ushort> lsPwds, int idx, ManualResetEvent evt)
        {
        }

        private void afterSucceed(object para, object retPara)
        {
        }

        private void afterFailed(object para, object retPara)
        {
        }

        protected void afterLogon(object para, object retPara)
        {
        }
    }
}
