/*
 * Gives the application's shared services one place to be found. Each property looks in the
 * Spring.NET context for an object with a fixed name, and most of them do so only while their
 * field is still null. If the context is missing, lacks the name, or holds an object of another
 * type, the getter returns the current field, which is null unless a setter filled it. Setters
 * replace a service directly, and most of those values then stop any context lookup. KVMems is the
 * exception: it is fetched again on every read. CWorkEnvRef holds one static instance for shared
 * use.
 */
using System.Collections.Generic;
using Spring.Context;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using System.Windows.Forms;
using VelriFen.ControllerFrame.UIValidate;


namespace VelriFen.ControllerFrame.WorkEnvironment
{
    public class CWorkEnvironment
    {
        /// <summary>
        /// Caches for the context objects. After the first successful lookup, these fields are
        /// returned without asking the context again.
        /// </summary>
        protected CusStrResourceCulture strRes = null;
        protected SimpleCfgFile appCfg = null;
        protected MsgDispatcher uiMsgInPipe = null;
        protected LogFileWraper logWraper = null;        
        protected ControllerBase generalRefCon = null;
        protected UIControllerBinderBase uiControllerBinder = null;
        protected Form mFrm = null;
        protected ValidateProcessMan uiValidateMan = null;
        protected Dictionary<string, object> vars = null;
        protected KVMemsManager kvMems = null;

        /// <summary>
        /// Looks up the name "CulRes". Because of the as cast, an object of the wrong type leaves
        /// the field null, so the next read tries again.
        /// </summary>
        public virtual CusStrResourceCulture StrRes 
        {
            get {
                if (strRes == null && SpringIoc.Cxt != null
                    && SpringIoc.Cxt.ContainsObject("CulRes"))
                    strRes = SpringIoc.Cxt["CulRes"] as CusStrResourceCulture;
                return strRes;
            }
            set
            {
                strRes = value;
            }
        }

        public virtual SimpleCfgFile AppCfg
        {
            get
            {
                if (appCfg == null && SpringIoc.Cxt != null
                    && SpringIoc.Cxt.ContainsObject("AppCfg"))
                    appCfg = SpringIoc.Cxt["AppCfg"] as SimpleCfgFile;
                return appCfg;
            }
            set
            {
                appCfg = value;
            }
        }

        public virtual MsgDispatcher UIMsgInPipe
        {
            get
            {
                // The context name here is "UIMsgDispather", spelled as shown. A context object
                // registered under any other spelling will not be found.
                if (uiMsgInPipe == null && SpringIoc.Cxt != null
                    && SpringIoc.Cxt.ContainsObject("UIMsgDispather"))
                    uiMsgInPipe = SpringIoc.Cxt["UIMsgDispather"] as MsgDispatcher;
                return uiMsgInPipe;
            }
            set
            {
                uiMsgInPipe = value;
            }
        }

        public virtual LogFileWraper LogWraper
        {
            get
            {
                if (logWraper == null && SpringIoc.Cxt != null
                    && SpringIoc.Cxt.ContainsObject("LogWraper"))
                    logWraper = SpringIoc.Cxt["LogWraper"] as LogFileWraper;
                return logWraper;
            }
            set
            {
                logWraper = value;
            }
        }

        public virtual ControllerBase GeneralRefCon
        {
            get
            {
                if (generalRefCon == null && SpringIoc.Cxt != null
                    && SpringIoc.Cxt.ContainsObject("GeneralRefCon"))
                    generalRefCon = SpringIoc.Cxt["GeneralRefCon"] as ControllerBase;
                return generalRefCon;
            }
            set
            {
                generalRefCon = value;
            }
        }

        public virtual UIControllerBinderBase UIControllerBinder
        {
            get
            {
                if (uiControllerBinder == null && SpringIoc.Cxt != null
                        && SpringIoc.Cxt.ContainsObject("UIControllerBinder"))
                    uiControllerBinder = SpringIoc.Cxt["UIControllerBinder"] as UIControllerBinderBase;
                return uiControllerBinder;
            }
            set
            {
                uiControllerBinder = value;
            }
        }

        public virtual Form MFrm
        {
            get
            {
                // The main form comes from the context name "applicationMForm", not from the
                // property name.
                if (mFrm == null && SpringIoc.Cxt != null
                        && SpringIoc.Cxt.ContainsObject("applicationMForm"))
                    mFrm = SpringIoc.Cxt["applicationMForm"] as Form;
                return mFrm;
            }
            set
            {
                mFrm = value;
            }
        }

        public virtual ValidateProcessMan UIValidateMan
        {
            get
            {
                if (uiValidateMan == null && SpringIoc.Cxt != null
                        && SpringIoc.Cxt.ContainsObject("UIValidateMan"))
                    uiValidateMan = SpringIoc.Cxt["UIValidateMan"] as ValidateProcessMan;
                return uiValidateMan;
            }
            set
            {
                uiValidateMan = value;
            }
        }
        public virtual Dictionary<string, object> Vars
        {
            get
            {
                // The same dictionary instance is returned on every later read, so entries added
                // by one caller are seen by all callers of this environment instance.
                if (vars == null && SpringIoc.Cxt != null
                        && SpringIoc.Cxt.ContainsObject("Vars"))
                    vars = SpringIoc.Cxt["Vars"] as Dictionary<string, object>;
                return vars;
            }
            set
            {
                vars = value;
            }
        }

        public virtual KVMemsManager KVMems
        {
            get
            {
                // Unlike the other getters, this one does not check the cached field. Whenever the
                // context has "KVMems", each read fetches it again and overwrites any value given
                // to the setter. The cache is used only when the context is absent or lacks the
                // name.
                if (SpringIoc.Cxt != null
                        && SpringIoc.Cxt.ContainsObject("KVMems"))
                    kvMems = SpringIoc.Cxt.GetObject("KVMems") as KVMemsManager;
                return kvMems;
            }
            set
            {
                kvMems = value;
            }
        }

    }

    public class CWorkEnvRef
    {
        /// <summary>
        /// Made once when the class is first used and never replaced. It is a separate instance
        /// from the env fields in the workflow classes, so each keeps its own cached lookups.
        /// </summary>
        public static readonly CWorkEnvironment env = new CWorkEnvironment();

        public CWorkEnvRef()
        {
        }


    }

    
}
