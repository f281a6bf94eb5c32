/*
 * Keeps named validation processes for UI input. Each process is a set of notes in conditionDic,
 * keyed by order number, and each note pairs a validator with the control dictionary it checks.
 * Notes are registered mostly from UIValiPara strings. Validate by name runs the notes in
 * ascending order and stops at the first failure. The head, tail and insert methods fill
 * validatorDic, and AddValidatePara fills paraDic, but the Validate overloads read only
 * conditionDic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.ControllerFrame.WorkEnvironment;
using System.Collections;

namespace VelriFen.ControllerFrame.UIValidate
{
    /// <summary>
    /// 输入验证过程文件管理
    /// </summary>
    public class ValidateProcessMan
    {
        /// <summary>
        /// Maps a process name to a Dictionary&lt;int, ValidateNote&gt; keyed by note number.
        /// </summary>
        protected Hashtable conditionDic = new Hashtable();
        /// <summary>
        /// Maps a process name to a List&lt;ValidateProcessorBase&gt; kept in head-to-tail order.
        /// </summary>
        protected Hashtable validatorDic = new Hashtable();
        /// <summary>
        /// Maps a validation process name to a table of validation parameters keyed by parameter type.
        /// </summary>
        private Hashtable paraDic = new Hashtable();

        /// <summary>
        /// UIValiPara is read as triples of "process,order,validator object name". For example,
        /// "Save,2,LenCheck,Save,1,RangeCheck" adds two notes to process Save, with orders 2 and 1,
        /// both checking this same ctrlDic.
        /// </summary>
        public virtual void AddValidateProcessNote(Hashtable ctrlDic, object uiEle)
        {
            if (!ctrlDic.Contains("UIValiPara")) return;
            string valiPara = ctrlDic["UIValiPara"].ToString();

            //追加本记录对应的UI对象。
            ctrlDic["UIValiUIEle"] = uiEle;
            List<string> valiParas = Globals.CCommon.StrSplitToList(valiPara, ",");

            // The whole string is ignored unless its item count is a non-zero multiple of 3, so 4
            // items register nothing. Within a valid string, a triple is skipped when its order is
            // not an integer or its validator name is not in the Spring context.
            if (valiParas.Count >= 3 && valiParas.Count % 3 == 0)
            {
                //0 验证程序ID   1  顺序号 2 对应的验证器名称 ，3，4，5，6......
                for (int i = 0; i < valiParas.Count; i += 3)
                {
                    string key = valiParas[i];
                    int order = -1;
                    if (!int.TryParse(valiParas[i + 1], out order))
                    {
                        continue;
                    }
                    Object validator = null;
                    if (SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject(valiParas[i + 2]))
                    {
                        validator = SpringIoc.Cxt[valiParas[i + 2]];
                    }
                    else  continue;

                    // A context object that is not a ValidateProcessorBase is stored as a null
                    // validator, which the list Validate skips.
                    AddValidateProcessNote(key, order, validator as ValidateProcessorBase, ctrlDic);


                }

            }
        }

        /// <summary>
        /// 增加输入验证值对对象
        /// </summary>
        /// <param name="validateProcessName">验证过程名称</param>
        /// <param name="noteNo">值对序号、越小越优先验证</param>
        ///<param name="validator">具体验证器</param>
        ///<param name="ctrlDic">输入表示字典</param>
        public virtual void AddValidateProcessNote(string validateProcessName, int noteNo, ValidateProcessorBase validator, Hashtable ctrlDic)
        {
            // Reusing the same note number in a process replaces the earlier note. For example,
            // two controls that both register "Save,1,..." leave only the later ctrlDic to be
            // checked.
            Dictionary<int, ValidateNote> dicValidate = null;
            if (conditionDic.Contains(validateProcessName))
            {
                dicValidate = (Dictionary<int, ValidateNote>)conditionDic[validateProcessName];
            }
            else
            {
                dicValidate = new Dictionary<int, ValidateNote>();
                conditionDic[validateProcessName] = dicValidate;
            }
            ValidateNote vnote = new ValidateNote();
            vnote.noteNo = noteNo;
            vnote.ctrlDic = ctrlDic;
            vnote.validator = validator;
            if (dicValidate.ContainsKey(noteNo))
            {
                dicValidate[noteNo] = vnote;
            }
            else dicValidate.Add(noteNo, vnote);

        }

        /// <summary>
        /// 增加具体验证参数
        /// </summary>
        /// <param name="validateProcessName">验证过程名称</param>
        ///<param name="paraType">参数类型，如CheckEqualOrMore，</param>
        ///<param name="sender">具体参数对象</param>
        public virtual void AddValidatePara(string validateProcessName, string paraType, object sender)
        {
            // Parameters are kept apart from the notes in conditionDic.
            if (paraDic.Contains(validateProcessName))
            {
                Hashtable rawPara = (Hashtable)paraDic[validateProcessName];
                // A repeated paraType for the same process overwrites the earlier parameter
                // object.
                rawPara[paraType] = sender;
            }
            else
            {
                Hashtable para = new Hashtable();
                para[paraType] = sender;
                paraDic[validateProcessName] = para;

            }
        }

        /// <summary>
        /// 增加整个验证过程头验证器、最优先验证
        /// </summary>
        /// <param name="validateProcessName">验证过程名称</param>
        ///<param name="validator">验证器</param>
        public virtual void AddValidatorHead(string validateProcessName, ValidateProcessorBase validator)
        {
            // The list is created for a new process name. Each head insert goes to index 0, so the
            // validator added last runs first.
            List<ValidateProcessorBase> validators = new List<ValidateProcessorBase>();
            if (validatorDic.Contains(validateProcessName)) validators = (List<ValidateProcessorBase>)validatorDic[validateProcessName];
            else validatorDic[validateProcessName] = validators;
            validators.Insert(0, validator);
        }

        /// <summary>
        /// 增加整个验证过程尾验证器、最后验证
        /// </summary>
        /// <param name="validateProcessName">验证过程名称</param>
        ///<param name="validator">验证器</param>
        public virtual void AddValidatorTail(string validateProcessName, ValidateProcessorBase validator)
        {
            List<ValidateProcessorBase> validators = new List<ValidateProcessorBase>();
            if (validatorDic.Contains(validateProcessName)) validators = (List<ValidateProcessorBase>)validatorDic[validateProcessName];
            else validatorDic[validateProcessName] = validators;
            validators.Add(validator);
        }



        /// <summary>
        /// 插入整个验证过程中间验证器
        /// </summary>
        /// <param name="validateProcessName">验证过程名称</param>
        ///<param name="validator">验证器</param>
        ///<param name="index">插入位置</param>
        public virtual void InsertValidatorTail(string validateProcessName, ValidateProcessorBase validator, int index)
        {
            List<ValidateProcessorBase> validators = new List<ValidateProcessorBase>();
            if (validatorDic.Contains(validateProcessName)) validators = (List<ValidateProcessorBase>)validatorDic[validateProcessName];
            else validatorDic[validateProcessName] = validators;
            // The index must lie between 0 and the list's count, or List.Insert throws
            // ArgumentOutOfRangeException. For a new process name only 0 is valid.
            validators.Insert(index, validator);
        }

        //建议用这个
        public virtual bool Validate(Hashtable ctrlDic, bool silent = false)
        {
            // ctrlDic must contain "UIVali". A missing key gives null from the Hashtable, and
            // ToString then throws NullReferenceException.
            string validateProcessName = ctrlDic["UIVali"].ToString();
            return Validate(validateProcessName, silent);

        }
        public virtual bool Validate(string validateProcessName, bool silent = false)
        {
            // A process name that was never registered gives null here.
            Dictionary<int, ValidateNote> dicValidate = (Dictionary<int, ValidateNote>)conditionDic[validateProcessName];
            if (dicValidate != null && dicValidate.Count > 0)
            {
                // Both lists are sorted by the same key, so validators[i] checks paras[i]. Note
                // numbers 5, 1, 3 run in the order 1, 3, 5, and gaps are allowed.
                List<ValidateProcessorBase> validators = dicValidate.OrderBy(ele => ele.Key).Select(ele => ele.Value.validator).ToList();
                List<Hashtable> paras = dicValidate.OrderBy(ele => ele.Key).Select(ele => ele.Value.ctrlDic).ToList();
                return Validate(paras, validators, silent);
            }
            // A process that is unknown or has no notes passes.
            return true;
        }

        /// <summary>
        /// One registered check: its order number, the validator, and the control dictionary passed
        /// to it.
        /// </summary>
        public class ValidateNote
        {
            public int noteNo = 0;
            public ValidateProcessorBase validator = null;
            public Hashtable ctrlDic = null;
        }




        public virtual bool Validate(System.Collections.Hashtable para, ValidateProcessorBase validator, bool silent = false)
        {
            // A null validator fails here, while the list overload below skips it.
            if (validator != null) return validator.Validate(para, silent);
            else return false;
        }

        /// <summary>
        /// Runs each non-null validator with its matching parameter table and returns false at the
        /// first failure. If no validator runs at all, for example when every note has a null
        /// validator, the result is still false. Otherwise it is true.
        /// </summary>
        public virtual bool Validate(List<System.Collections.Hashtable> paras, List<ValidateProcessorBase> validators, bool silent = false)
        {
            bool bIsValiDone = false;
            for (int i = 0; i < validators.Count; i++)
            {
                if (validators[i] != null && i < paras.Count)
                {
                    bIsValiDone = validators[i].Validate(paras[i], silent);
                    if (!bIsValiDone) return bIsValiDone;
                }
            }
            return bIsValiDone;
        }




    }



}
