/*
 * Base class for input validators. Its Validate accepts everything. GetPara returns a parameter's
 * value, or null when the key is absent. env supplies StrRes, which subclasses use for localized
 * messages.
 */
using System;
using System.Linq;
using VelriFen.ControllerFrame.WorkEnvironment;
using System.Collections;


namespace VelriFen.ControllerFrame.UIValidate
{
    /// <summary>
    /// 输入检查器虚基类
    /// </summary>
    public class ValidateProcessorBase
    {
        protected CWorkEnvironment env = new CWorkEnvironment();


        public virtual bool Validate(Hashtable paras, bool silent = false)
        {
            return true;
        }

        protected virtual Object GetPara(string paraName, Hashtable paras)
        {
            if (paras.Contains(paraName))
                return paras[paraName];
            else return null;
        }
    }
}
