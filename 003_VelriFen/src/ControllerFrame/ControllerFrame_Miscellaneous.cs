/*
 * Defines a serialisable address/value record, a language-switching controller, a binder that
 * attaches per-control setting dictionaries to controllers, a small list/dictionary holder, and
 * memory-address and memory-range value types. Binding starts in GetCtrlDicAndParseController.
 * GetCtrlDic builds a control's Hashtable from its Tag and any referenced template, and
 * BindCtrlToController stores that Hashtable back in Tag and hands it to each controller's
 * AddUIEle. CultureCon keeps each element's untranslated text and tooltip in that same Hashtable,
 * then rewrites them from StrRes when it is bound and again on every LanguageChanged message.
 * Update methods later re-read templates into the existing Hashtables, and can optionally
 * unregister and rebind the elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using VelriFen.WorkFlow;
using VelriFen.Xml;
using VelriFen.Globals;
using VelriFen.UCs;
using VelriFen.UCs.Inherit;
using VelriFen.ControllerFrame.WorkEnvironment;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// XML-serialisable pair of an address string and a value string, also identified by the ID it
    /// inherits from XmlSerializeBase.
    /// </summary>
    [System.Serializable,XmlRoot]
    public class MemAddrCfgUnit : XmlSerializeBase
    {
        public string AddrStr="";
        public string ValueStr="";

        /// <summary>
        /// Another object equals this one only if it is a MemAddrCfgUnit with the same AddrStr,
        /// ValueStr and ID. The strings are compared with ==, which is ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            MemAddrCfgUnit cfgUnit = obj as MemAddrCfgUnit;
            // A null argument or an object of another type is never equal.
            if (cfgUnit == null) return false;
            if (this.AddrStr == cfgUnit.AddrStr && this.ValueStr == cfgUnit.ValueStr && this.ID ==cfgUnit.ID) return true;
            else return false;
        }
    }

    /// <summary>
    /// 多语言切换控制器
    /// 装载控件时记录控件的原始文本，语言切换时按资源替换
    /// </summary>
    public class CultureCon : ControllerBase
    {
        /// <summary>
        /// One ToolTip serves every Control-based element this controller translates. ToolStripItem
        /// and tree-node tooltips go through their own ToolTipText instead.
        /// </summary>
        protected ToolTip t = new ToolTip();
        /// <summary>
        /// A dictionary that contains the "NoCulture" key, whatever its value, keeps the element
        /// out of this controller entirely. The order matters: register, then record the originals,
        /// then translate, so the recorded text is the one the control had before CultureControl
        /// overwrote it.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            if (ctrlDic.Contains("NoCulture"))//忽略中文切换
                return;
            base.AddUIEle(ctrl, ctrlDic);
            RecordCultureOriginal(ctrl, ctrlDic);
            // A control bound after the language was chosen (at the start, or a page docked later) takes it at once.
            CultureControl(ctrl, ctrlDic);
        }
        /// <summary>
        /// Originals go under ViewOri and ToolTipOri only when those keys are missing. Calling this
        /// again with the same dictionary keeps the first recorded, untranslated text and does not
        /// capture a translated one.
        /// </summary>
        protected virtual void RecordCultureOriginal(object ctrl, Hashtable ctrlDic)
        {
            //初始化时记录原始值
            if (!ctrlDic.Contains(ECon.ViewOri))
            {
                // A LabelOri gets no ViewOri entry, so CultureControl never replaces its text.
                if (ctrl is LabelOri)
                {
                }
                else if (ctrl is Label || ctrl is Button || ctrl is TabPage || ctrl is CheckBox
                    || ctrl is RadioButton || ctrl is GroupBox || ctrl is Form)
                {
                    // These are the same Control types whose Text CultureControl later replaces
                    // with StrRes.GetString of this stored value.
                    ctrlDic[ECon.ViewOri] = (ctrl as Control).Text;
                }
                else if (ctrl is ToolStripItem)
                {
                    ctrlDic[ECon.ViewOri] = (ctrl as ToolStripItem).Text;
                }
                else if (ctrl is DataGridView)
                {
                    // Each column object is mapped to its header text at bind time. Columns added
                    // after binding are not in the map and keep their header.
                    DataGridView dgv = (DataGridView)ctrl;
                    Dictionary<DataGridViewColumn, string> dicTemp = new Dictionary<DataGridViewColumn, string>();
                    foreach (DataGridViewColumn dgvCol in dgv.Columns)
                    {
                        dicTemp.Add(dgvCol, dgvCol.HeaderText);
                    }
                    ctrlDic[ECon.ViewOri] = dicTemp;
                }
                else if (ctrl is ListView)
                {
                    // Works the same way as the DataGridView case: each ColumnHeader object is
                    // mapped to its text as it was when bound.
                    ListView lv = (ListView)ctrl;
                    Dictionary<ColumnHeader, string> dicTemp = new Dictionary<ColumnHeader, string>();
                    foreach (ColumnHeader lvCol in lv.Columns)
                    {
                        dicTemp.Add(lvCol, lvCol.Text);
                    }
                    ctrlDic[ECon.ViewOri] = dicTemp;
                }
                else if (ctrl is ToolStripItem)
                {
                    ctrlDic[ECon.ViewOri] = (ctrl as ToolStripItem).Text;
                }
                else if (ctrl is TreeViewNodeToUC)
                {
                    // A tree bound before its node has recorded the node's text and may have translated it since.
                    ctrlDic[ECon.ViewOri] = (ctrl as TreeViewNodeToUC).Text;
                    // Searches every bound dictionary for a TreeView original map that contains
                    // this node. If one is found, the node's original is taken from there rather
                    // than from its current, possibly translated, Text. If several maps contain
                    // the node, the last one enumerated wins.
                    foreach (Hashtable d in ctrlDics.Values)
                    {
                        Dictionary<TreeNode, string> treeOri = d[ECon.ViewOri] as Dictionary<TreeNode, string>;
                        if (treeOri != null && treeOri.ContainsKey(ctrl as TreeNode))
                            ctrlDic[ECon.ViewOri] = treeOri[ctrl as TreeNode];
                    }
                }
                else if (ctrl is TreeView)
                {
                    // Takes a snapshot of all nodes returned by CCommon.GetAllTreeNodes. Nodes
                    // added to the tree later are not in the map and are not translated.
                    TreeView treeView = (TreeView)ctrl;
                    List<TreeNode> lstNodes = CCommon.GetAllTreeNodes(treeView);
                    Dictionary<TreeNode, string> dicTemp = new Dictionary<TreeNode, string>();
                    foreach (TreeNode tn in lstNodes)
                    {
                        dicTemp.Add(tn, tn.Text);
                    }
                    ctrlDic[ECon.ViewOri] = dicTemp;
                }
            }
            // Tooltip originals are only recorded here for ToolStripItem and TreeViewNodeToUC. A
            // Control gets a translated tooltip only if its dictionary already had ToolTipOri, for
            // example from its Tag or template.
            if (!ctrlDic.Contains(ECon.ToolTipOri))
            {
                if (ctrl is ToolStripItem)
                {
                    ctrlDic[ECon.ToolTipOri] = (ctrl as ToolStripItem).ToolTipText;
                }
                else if (ctrl is TreeViewNodeToUC)
                {
                    ctrlDic[ECon.ToolTipOri] = (ctrl as TreeViewNodeToUC).ToolTipText;
                }
            }
        }
        /// <summary>
        /// 设置消息行为
        /// </summary>
        /// <param name="msg">消息对象，可根据类型处理</param>
        public override void MsgHandlerBody(CMsg msg)
        {
            // Only LanguageChanged is handled here; every other message type goes to the base
            // handler.
            switch (msg.MsgType)
            {
                case EMsgType.LanguageChanged:
                    // MsgContent is the root control to retranslate. A null value means every
                    // registered element.
                    Control ctrlSelected = (Control)msg.MsgContent;
                    if (ctrlSelected != null)
                    {
                        // Gathers the objects under the root with
                        // CCommon.EnmuCommonUIObjsExcludeUC. Only those that were registered with
                        // this controller get retranslated.
                        List<object> lstCtrl = CCommon.EnmuCommonUIObjsExcludeUC(ctrlSelected);
                        foreach (object ctrl in lstCtrl)
                        {
                            if (this.ctrlDics.ContainsKey(ctrl))
                            {
                                CultureControl(ctrl, this.ctrlDics[ctrl]);
                            }
                        }
                    }
                    else
                    {
                        // Walks every registered element. CultureControl only writes texts and
                        // never adds or removes entries, so ctrlDics does not change during this
                        // enumeration.
                        IEnumerator iter = (IEnumerator)this.ctrlDics.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            KeyValuePair<object, Hashtable> item = (KeyValuePair<object, Hashtable>)iter.Current;
                            CultureControl(item.Key, item.Value);
                        }
                    }
                    break;
                default:
                    base.MsgHandlerBody(msg);
                    break;
            }
            return;
        }
        /// <summary>
        /// Replaces an element's text and tooltip with StrRes lookups of the stored originals.
        /// Until StrRes is set, nothing happens. A null ViewOri value returns from the whole
        /// method, so that element's tooltip is skipped too.
        /// </summary>
        protected virtual void CultureControl(object ctrl, Hashtable ctrlDic)
        {
            if (StrRes == null) return;
            //控件的Text改称资源
            if (ctrlDic.Contains(ECon.ViewOri))
            {
                object objContComp = ctrlDic[ECon.ViewOri];
                if (objContComp == null) return;
                string strControlText = "";
                if (ctrl is Label || ctrl is Button || ctrl is TabPage || ctrl is CheckBox
                    || ctrl is RadioButton  || ctrl is GroupBox || ctrl is Form)
                {
                    (ctrl as Control).Text = StrRes.GetString(objContComp.ToString());
                }
                else if (ctrl is DataGridView)
                {
                    Dictionary<DataGridViewColumn, string> dictsTemp = (Dictionary<DataGridViewColumn, string>)objContComp;
                    IEnumerator iterator = ((IEnumerator)dictsTemp.GetEnumerator());
                    while (iterator.MoveNext())
                    {
                        KeyValuePair<DataGridViewColumn, string> item = (KeyValuePair<DataGridViewColumn, string>)iterator.Current;
                        DataGridViewColumn dgvCol = item.Key;
                        dgvCol.HeaderText = StrRes.GetString(item.Value.ToString());
                    }
                }
                else if (ctrl is ListView)
                {
                    Dictionary<ColumnHeader, string> dictsTemp = (Dictionary<ColumnHeader, string>)objContComp;
                    IEnumerator iterator = ((IEnumerator)dictsTemp.GetEnumerator());
                    while (iterator.MoveNext())
                    {
                        KeyValuePair<ColumnHeader, string> item = (KeyValuePair<ColumnHeader, string>)iterator.Current;
                        ColumnHeader lvCol = item.Key;
                        lvCol.Text = StrRes.GetString(item.Value.ToString());
                    }
                }
                else if (ctrl is ToolStripItem)
                {
                    // A hosted NumericUpDown is left untouched, both its text and its tooltip.
                    if (ctrl is ToolStripControlHost && (ctrl as ToolStripControlHost).Control is NumericUpDown)
                        return;
                    strControlText = ctrlDic[ECon.ViewOri].ToString();
                    // An empty original leaves the item's current text unchanged.
                    if (strControlText != "")
                    {
                        // Only the part before the first "(" is translated, and the rest is
                        // appended again after a "(". Example: "Open(O)" splits into "Open" and
                        // "O)", giving GetString("Open") + "(O)". For "A(b(c)" only "(b" is
                        // appended back. For "Save(" the second part is empty, so the result is
                        // just GetString("Save").
                        string[] strStatu = strControlText.Split("(".ToCharArray()); 
                        if (strStatu.Length < 2)
                        {
                            (ctrl as ToolStripItem).Text = StrRes.GetString(strControlText);
                        }
                        else 
                        {
                            (ctrl as ToolStripItem).Text = StrRes.GetString(strStatu[0]);
                            if (strStatu[1] != null && strStatu[1]!="")
                                (ctrl as ToolStripItem).Text = (ctrl as ToolStripItem).Text + "(" + strStatu[1]; 
                        }
                    }
                }
                else if (ctrl is TreeViewNodeToUC)
                {
                    // A node whose original is empty keeps its current text.
                    strControlText = ctrlDic[ECon.ViewOri].ToString();
                    if (strControlText != "")
                    {
                        (ctrl as TreeViewNodeToUC).Text = StrRes.GetString(strControlText);
                    }
                }
                else if (ctrl is TreeView)
                {
                    // Each node captured at bind time gets the translation of its own recorded
                    // original.
                    Dictionary<TreeNode, string> dictsTemp = (Dictionary<TreeNode, string>)objContComp;
                    IEnumerator iterator = ((IEnumerator)dictsTemp.GetEnumerator());
                    while (iterator.MoveNext())
                    {
                        KeyValuePair<TreeNode, string> item = (KeyValuePair<TreeNode, string>)iterator.Current;
                        TreeNode tn = item.Key;
                        tn.Text = StrRes.GetString(item.Value.ToString());
                    }
                }
            }
            if (ctrlDic.Contains(ECon.ToolTipOri))
            {
                object objContComp = ctrlDic[ECon.ToolTipOri];
                // A null tooltip original also ends the method here.
                if (objContComp == null) return;
                string strControlText=StrRes.GetString(objContComp.ToString());

                if (ctrl is Label || ctrl is Button || ctrl is TabPage || ctrl is CheckBox
                    || ctrl is RadioButton || ctrl is GroupBox || ctrl is Form)
                {
                    // Control tooltips are attached through the shared ToolTip t, so setting a
                    // control again replaces its earlier tooltip text.
                    t.SetToolTip(ctrl as Control, strControlText);
                }
                else if (ctrl is ToolStripItem)
                {
                    (ctrl as ToolStripItem).ToolTipText = strControlText;
                }
                else if (ctrl is TreeViewNodeToUC)
                {
                    (ctrl as TreeViewNodeToUC).ToolTipText = strControlText;
                }
            }
        }
    }

    /// <summary>
    /// UI对象与控制器绑定的基类，
    /// 子类可根据具体情况重写
    /// </summary>
    public class UIControllerBinderBase
    {
        /// <summary>
        /// Both fields cache what the properties below resolve.
        /// </summary>
        protected ControllersManager conMan = null;
        protected UICntDic uiDic = null;

        /// <summary>
        /// The first read looks the manager up in SpringIoc.Cxt under ECon.ConManager and caches
        /// it. If that lookup yields null, the next read tries again. The setter replaces the
        /// cached manager.
        /// </summary>
        public virtual ControllersManager ConMan
        {
            get
            {
                if (conMan == null)
                {
                    conMan = SpringIoc.Cxt.GetObject(ECon.ConManager) as ControllersManager;
                }
                return conMan;
            }
            set
            {
                conMan = value;
            }
        }
        /// <summary>
        /// The getter re-reads UICntDicRef.Dic on every access, so a value given to the setter is
        /// overwritten by the next read.
        /// </summary>
        public virtual UICntDic UIDic
        {
            get
            {
                uiDic = UICntDicRef.Dic;
                return uiDic;
            }
            set
            {
                uiDic = value;
            }
        }

        /// <summary>
        /// 把控件字典写入控件的Tag，
        /// 并把控件加入缺省、显示、有效性及字典中指定的控制器
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="ctrlDic"></param>
        public virtual void BindCtrlToController(object ctrl, Hashtable ctrlDic)
        {
            // Tag is written through reflection, so any object with a public Tag property gets the
            // dictionary, including controls, tool-strip items and tree nodes. Objects without a
            // Tag property are skipped. A null ctrlDic still clears Tag, but then no controller
            // registration happens.
            if (ctrl != null)
            {
                Type ctrlType = ctrl.GetType();
                PropertyInfo pi = ctrlType.GetProperty("Tag");
                if (pi != null)
                    pi.SetValue(ctrl, ctrlDic, null);
            }

            // Registration runs in a fixed order: all default controllers, then the ConVi
            // controller if the dictionary has Vi, then ConEna if it has Ena, then any listed
            // controllers, then validation.
            if (ConMan != null && ctrlDic!=null )
            {
                //增加到缺省处理函数
                foreach (ControllerBase conBase in ConMan.DefaultControllers)
                {
                    conBase.AddUIEle(ctrl, ctrlDic);
                }
                //增加到显示函数
                if(ctrlDic.Contains(ECon.Vi) && ConMan.Contains(ECon.ConVi))
                {
                    ConMan[ECon.ConVi].AddUIEle(ctrl, ctrlDic);
                }
                //增加到有效性的
                if (ctrlDic.Contains(ECon.Ena) && ConMan.Contains(ECon.ConEna))
                {
                    ConMan[ECon.ConEna].AddUIEle(ctrl, ctrlDic);
                }
                //增加到其它控制器
                if (ctrlDic.Contains(ECon.Controllers))
                {
                    // The Controllers entry counts only if it is a List<ControllerBase>; any other
                    // type is ignored.
                    if (ctrlDic[ECon.Controllers] is List<ControllerBase>)
                    {
                        List<ControllerBase> conList = (List<ControllerBase>)ctrlDic[ECon.Controllers];
                        foreach(ControllerBase conBase in conList)
                        {
                            // A controller the manager does not yet hold is appended with AddTail
                            // before the element is added to it, and the Contains check keeps it
                            // from being appended twice.
                            if (!ConMan.Controllers.Contains(conBase))
                                ConMan.AddTail(conBase);
                            conBase.AddUIEle(ctrl, ctrlDic);
                        }
                    }
                }

                //有校验属性加入表格
                if (ctrlDic.Contains(ECon.UIValiPara))
                {
                    // Dictionaries that carry validation parameters are also handed to the
                    // environment's UIValidateMan.
                    CWorkEnvRef.env.UIValidateMan.AddValidateProcessNote(ctrlDic, ctrl);
                }
            }
        }

        /// <summary>
        /// Builds and binds the dictionary of a control and then of its sub-items. Those sub-items
        /// are menu items, tool-strip items together with the controls inside any
        /// CusToolStripPanel, or the nodes of a TreeViewSwitch or TreeView. TreeViewSwitch is
        /// tested before TreeView, so its nodes come from GetAllNodes.
        /// </summary>
        public virtual void GetCtrlDicAndParseController(Control ctrl)
        {
            // Any exception is swallowed. Items after the failing one in the same walk stay
            // unbound, and no click handler is attached.
            try
            {
                Hashtable ctrlDic = GetCtrlDic(ctrl);
                BindCtrlToController(ctrl, ctrlDic);
                if (ctrl is MenuStrip)
                {           
                    List<ToolStripMenuItem> lstMenuItems =CCommon.GetAllMenuItems(ctrl as MenuStrip);
                    foreach (ToolStripMenuItem mnu in lstMenuItems)
                    {
                        ctrlDic = GetCtrlDic(mnu);
                        BindCtrlToController(mnu, ctrlDic);
                    }
                }
                else if (ctrl is ToolStrip)
                {
                    List<ToolStripItem> lstMenuItems = CCommon.GetAllToolStripItems(ctrl as ToolStrip);
                    foreach (ToolStripItem tsItem in lstMenuItems)
                    {
                        ctrlDic = GetCtrlDic(tsItem);
                        BindCtrlToController(tsItem, ctrlDic);

                        if (tsItem is CusToolStripPanel)
                        {
                            foreach (Control ctrlSearch in (tsItem as CusToolStripPanel).Children)
                            {
                                ctrlDic = GetCtrlDic(ctrlSearch);
                                BindCtrlToController(ctrlSearch, ctrlDic);
                            }
                        }
                    }
                }
                else if (ctrl is TreeViewSwitch)
                {
                    List<TreeViewNodeToUC> lstNodes=(ctrl as TreeViewSwitch).GetAllNodes();
                    foreach (TreeViewNodeToUC tn in lstNodes)
                    {
                        ctrlDic = GetCtrlDic(tn);
                        BindCtrlToController(tn, ctrlDic);
                    }
                }
                else if (ctrl is TreeView)
                {
                    List<TreeNode> lstNodes = CCommon.GetAllTreeNodes(ctrl as TreeView);
                    foreach (TreeNode tn in lstNodes)
                    {
                        ctrlDic = GetCtrlDic(tn);
                        BindCtrlToController(tn, ctrlDic);
                    }
                }

                // Every call attaches another click handler, so calling this twice on the same
                // panel makes it focus twice per click.
                if (ctrl is Panel || ctrl is GroupBox || ctrl is BorderClrGroupPannel)
                    ctrl.Click += new System.EventHandler(this.panelCtrl_Click);
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Clicking a panel or group box moves keyboard focus to it.
        /// </summary>
        private void panelCtrl_Click(object sender, EventArgs e)
        {
            if (sender is Panel || sender is GroupBox || sender is BorderClrGroupPannel)
                (sender as Control).Focus();
        }

        /// <summary>
        /// Re-reads the template named under ECon.CntName in UIDic.UICnts and copies every one of
        /// its keys into ctrlDic, using string keys and letting the template values win. If the
        /// template has UIDicReplace equal to "1", ctrlDic is cleared first. That also drops
        /// recorded originals such as ViewOri, and CntName itself unless the template contains it.
        /// A dictionary without CntName, or a template that is not a Hashtable, is left as it is.
        /// </summary>
        public virtual void UpdateCtrlDicAtom(Hashtable ctrlDic)
        {
            string strName = ECon.CntName;
            if (ctrlDic != null && ctrlDic.Contains(strName))
            {
                string strKeyName = ctrlDic[strName].ToString();
                Hashtable cntDic = null;
                if (UIDic.UICnts.ContainsKey(strKeyName) && UIDic.UICnts[strKeyName].cnt is Hashtable)
                    cntDic=(Hashtable) UIDic.UICnts[strKeyName].cnt;
                if (cntDic != null)
                {
                    if (cntDic.Contains(ECon.UIDicReplace) && cntDic[ECon.UIDicReplace].ToString() == "1")
                    {
                        ctrlDic.Clear();
                    }
                    // Example: ctrlDic {CntName: "M", Vi: a, X: 1} and template {Vi: b, Ena: c}
                    // give {CntName: "M", Vi: b, X: 1, Ena: c}. With UIDicReplace "1" the result
                    // is {Vi: b, Ena: c, UIDicReplace: "1"}.
                    IEnumerator iter = cntDic.Keys.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        ctrlDic[iter.Current.ToString()] = cntDic[iter.Current];
                    }
                }
            }
        }

        /// <summary>
        /// 给菜单条上增加了一个菜单项，可以直接调用本函数进行单项菜单项的更新
        /// 不更新类似subitem的更新。
        /// </summary>
        /// <param name="ctrl"></param>
        public virtual Hashtable UpdateCtrlDicAtom(object ctrl, bool bRemoveFromCons = false)
        {
            // If the object's Tag already holds a Hashtable, that same instance is returned and
            // updated in place.
            Hashtable ctrlDic = GetCtrlDic(ctrl);
            // The element is unregistered while ctrlDic still holds the old Controllers list,
            // because the merge below may replace that list.
            if (bRemoveFromCons) RemoveObjFromControllers(ctrl, ctrlDic);
            UpdateCtrlDicAtom(ctrlDic);
            return ctrlDic;
        }
        /// <summary>
        /// 比较完整的从模板单元更新一个字典，包含子栏目之类
        /// 用于运行时更新字典条目
        /// </summary>
        /// <param name="ctrl"></param>
        public virtual void UpdateCtrlDic(object ctrl)
        {
            // Only refreshes dictionaries for the object and its sub-items. Unlike
            // UpdateCtrlDicAndParseController, no controller is removed or rebound.
            Hashtable ctrlDic = UpdateCtrlDicAtom(ctrl);
            if (ctrl is MenuStrip)
            {
                List<ToolStripMenuItem> lstMenuItems = CCommon.GetAllMenuItems(ctrl as MenuStrip);
                foreach (ToolStripMenuItem mnu in lstMenuItems)
                {
                    ctrlDic = UpdateCtrlDicAtom(mnu);
                }
            }
            else if (ctrl is ToolStrip)
            {
                List<ToolStripItem> lstMenuItems = CCommon.GetAllToolStripItems(ctrl as ToolStrip);
                foreach (ToolStripItem tsItem in lstMenuItems)
                {
                    ctrlDic = UpdateCtrlDicAtom(tsItem);
                }
            }
            else if (ctrl is TreeViewSwitch)
            {
                List<TreeViewNodeToUC> lstNodes = (ctrl as TreeViewSwitch).GetAllNodes();
                foreach (TreeViewNodeToUC tn in lstNodes)
                {
                    ctrlDic = UpdateCtrlDicAtom(tn);
                }
            }
            else if (ctrl is TreeView)
            {
                List<TreeNode> lstNodes = CCommon.GetAllTreeNodes(ctrl as TreeView);
                foreach (TreeNode tn in lstNodes)
                {
                    ctrlDic = UpdateCtrlDicAtom(tn);
                }
            }
        }

        /// <summary>
        /// Removes the element only from the controllers named in its Controllers list. Default,
        /// ConVi and ConEna controllers keep it.
        /// </summary>
        public virtual void RemoveObjFromControllers(object ctrl, Hashtable ctrlDic=null)
        {
            if (ctrlDic == null)
                ctrlDic = GetCtrlDic(ctrl);
            // An object without a Tag property gives a null dictionary, and there is then nothing
            // to remove.
            if (ctrlDic == null) return;
            if (!ctrlDic.Contains(ECon.Controllers)) return;
            List<ControllerBase> lstCons = ctrlDic[ECon.Controllers] as List<ControllerBase>;

            if (lstCons != null && lstCons.Count>0)
            {
                foreach(ControllerBase conBase in lstCons)
                {
                    conBase.RemoveUIEle(ctrl);
                }
            }
        }

        /// <summary>
        /// 比较复杂的菜单结构更新操作，把下属菜单项都更新
        /// 即菜单项下属结构有操作了
        /// </summary>
        /// <param name="ctrl"></param>
        public virtual void UpdateCtrlDicAndParseController(object ctrl)
        {
            //更新菜单对象
            Hashtable ctrlDic = UpdateCtrlDicAtom(ctrl, true);
            // For the object and every sub-item, this unregisters from the listed controllers,
            // re-merges the template, and binds again. Unlike GetCtrlDicAndParseController, it has
            // no try/catch, it does not descend into CusToolStripPanel children, and it attaches
            // no click handler.
            BindCtrlToController(ctrl, ctrlDic);
            if (ctrl is MenuStrip)
            {
                List<ToolStripMenuItem> lstMenuItems = CCommon.GetAllMenuItems(ctrl as MenuStrip);
                foreach (ToolStripMenuItem mnu in lstMenuItems)
                {
                    ctrlDic = UpdateCtrlDicAtom(mnu, true);
                    BindCtrlToController(mnu, ctrlDic);
                }
            }
            else if (ctrl is ToolStrip)
            {
                List<ToolStripItem> lstMenuItems = CCommon.GetAllToolStripItems(ctrl as ToolStrip);
                foreach (ToolStripItem tsItem in lstMenuItems)
                {
                    ctrlDic = UpdateCtrlDicAtom(tsItem, true);
                    BindCtrlToController(tsItem, ctrlDic);
                }
            }
            else if (ctrl is TreeViewSwitch)
            {
                List<TreeViewNodeToUC> lstNodes = (ctrl as TreeViewSwitch).GetAllNodes();
                foreach (TreeViewNodeToUC tn in lstNodes)
                {
                    ctrlDic = UpdateCtrlDicAtom(tn, true);
                    BindCtrlToController(tn, ctrlDic);
                }
            }
            else if (ctrl is TreeView)
            {
                List<TreeNode> lstNodes = CCommon.GetAllTreeNodes(ctrl as TreeView);
                foreach (TreeNode tn in lstNodes)
                {
                    ctrlDic = UpdateCtrlDicAtom(tn, true);
                    BindCtrlToController(tn, ctrlDic);
                }
            }
        }

        /// <summary>
        /// A Tag that already holds a Hashtable is returned as it is, so repeated calls share one
        /// dictionary per object. An object with no Tag property returns null. A null ctrl skips
        /// the Tag check and goes straight to EnumTag2Hash.
        /// </summary>
        public Hashtable GetCtrlDic(Object ctrl)
        {
            Type ctrlType = null;
            PropertyInfo pi = null;
            Hashtable ctrlDic;
            string strCnt;
            if (ctrl != null)
            {
                ctrlType = ctrl.GetType();
                pi = ctrlType.GetProperty(ECon.Tag);
                if (pi != null)
                {
                    object objtmp = pi.GetValue(ctrl, null);
                    if (objtmp is Hashtable)
                    {
                        return objtmp as Hashtable;
                    }
                }
                else
                    return null;
            }

            // Otherwise the Tag content is parsed into a new Hashtable by CCommon.EnumTag2Hash,
            // and references in it are resolved through UIDic.
            ctrlDic = CCommon.EnumTag2Hash(ctrl);

            strCnt = "Cnt";

            if (UIDic != null)
            {
                UIDic.ResolveHashtableRef(ctrlDic);
                // The "Cnt" entry is either an inline Hashtable or the name of a template in
                // UIDic.UICnts. Its keys are copied over the Tag's own keys, and the template wins
                // on a clash.
                if (ctrlDic.Contains(strCnt))
                {
                    Hashtable cntDic = null;
                    if (ctrlDic[strCnt] is Hashtable)
                        cntDic = (Hashtable)ctrlDic[strCnt];
                    else
                    {
                        string CntRef = ctrlDic[strCnt].ToString();
                        // The template name is recorded so that UpdateCtrlDicAtom can later find
                        // the same template again.
                        ctrlDic[ECon.CntName] = CntRef;
                        if (UIDic.UICnts.ContainsKey(CntRef) && UIDic.UICnts[CntRef].cnt is Hashtable)
                            cntDic = (Hashtable)UIDic.UICnts[CntRef].cnt;
                    }
                    // Example: a Tag parsed to {Cnt: "MenuA", Vi: x} with template MenuA {Vi: y,
                    // Ena: z} gives {Cnt: "MenuA", CntName: "MenuA", Vi: y, Ena: z}. An unknown
                    // name adds only CntName.
                    if (cntDic != null)
                    {
                        IEnumerator iter = cntDic.Keys.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            ctrlDic[iter.Current.ToString()] = cntDic[iter.Current];
                        }
                    }
                }
            }
            return ctrlDic;
        }

        /// <summary>
        /// Empty hook that subclasses can override to react to messages.
        /// </summary>
        public virtual void MsgHandlerBody(CMsg msg)
        {
        }

        /// <summary>
        /// Registers the element with the controller stored under "UpdateDicCon", appending that
        /// controller to the manager first if the manager does not hold it yet.
        /// </summary>
        public virtual void AddCtrlDic2Con(object ctrl, Hashtable ctrlDic)
        {
            ControllerBase conBase = ctrlDic["UpdateDicCon"] as ControllerBase;
            if (!ConMan.Controllers.Contains(conBase))
                ConMan.AddTail(conBase);
            conBase.AddUIEle(ctrl, ctrlDic);
        }
    }

    /// <summary>
    /// Holds an object list and a string-keyed dictionary. The indexers read straight through them,
    /// so an unset collection, a bad index or a missing key fails exactly as the underlying
    /// collection does.
    /// </summary>
    public class GenericListHolder
    {
        private IList<object> list;
        private IDictionary<string, object> dictionary;

        public IList<object> List
        {
            set { list = value; }
            get { return list; }
        }

        public IDictionary<string, object> Dictionary
        {
            set { dictionary = value; }
            get { return dictionary; }
        }

        public object this[int index]
        {
            get { return list[index]; }
        }

        public object this[string key]
        {
            get { return dictionary[key]; }
        }
    }
    /// <summary>
    /// Describes a named memory location by alignment type, address, bit address and length, where
    /// -1 means unset. ToString writes the five values as comma-separated fields in the order
    /// StrToMemAddr reads them, for example "D,3,100,5,1". AddrAlias is not part of that text.
    /// </summary>
    public class MemAddress
    {
        public string AddrAlias {get; set;}
        /// <summary>
        /// These numeric values are the integers that ToString writes and that StrToMemAddr accepts
        /// (1 to 3).
        /// </summary>
        public enum AddressType
        {
            SingleAlignment = 1,
            MultiAlignment = 2,
            BitAlignment = 3
        }

        protected string memName = "";
        public string MemName
        {
            get { return memName; }
            set { memName = value; }
        }
        protected AddressType addrType = AddressType.SingleAlignment;
        public AddressType AddrType
        {
            get { return addrType; }
            set { addrType = value; }
        }

        protected int addr = -1;
        public int Addr
        {
            get { return addr; }
            set { addr = value; }
        }
        protected int bitAddr = -1;
        public int BitAddr
        {
            get { return bitAddr; }
            set { bitAddr = value; }
        }
        protected int len = -1;
        public int Len
        {
            get { return len; }
            set { len = value; }
        }

        /// <summary>
        /// Every instance starts with its own MemAddressValue.
        /// </summary>
        public MemAddressValue addrValue = new MemAddressValue();

        public MemAddress()
        {
        }

        /// <summary>
        /// A string that StrToMemAddr rejects leaves the defaults: empty name, SingleAlignment, and
        /// -1 for the address, bit address and length.
        /// </summary>
        public MemAddress(string addr)
        {
            StrToMemAddr(addr);
        }

        public override string ToString()
        {
            return MemName + "," + ((int)AddrType).ToString() + "," +Addr.ToString() + 
                "," + BitAddr.ToString() + "," + Len.ToString();
        }

        /// <summary>
        /// Applies all fields or none. The input needs exactly five comma-separated fields, a
        /// non-empty name, a type from 1 to 3, and the fields that type requires must not be -1.
        /// </summary>
        public void StrToMemAddr(string addr)
        {
            List<string> strAddrs = CCommon.StrSplitToList(addr, ",", StringSplitOptions.None);
            string addrMemName = "";
            int addrAddrType = 0;
            int addrAddr = -1;
            int addrBitAddr = -1;
            int addrLen = -1;
            if (strAddrs.Count == 5)
            {
                addrMemName = strAddrs[0];
                // TryParse stores 0 when a field does not parse. A bad type field therefore fails
                // the range check, while a bad address becomes 0 and passes. Example:
                // "M,1,x,-1,-1" gives Addr 0.
                int.TryParse(strAddrs[1], out addrAddrType);
                int.TryParse(strAddrs[2], out addrAddr);
                int.TryParse(strAddrs[3], out addrBitAddr);
                int.TryParse(strAddrs[4], out addrLen);
            }
            if (addrMemName == null || addrMemName == "") return;
            if (addrAddrType < 1 || addrAddrType > 3) return;
            // Example: "M,2,10,-1,4" is accepted as MultiAlignment with Addr 10, BitAddr -1 and
            // Len 4. "M,2,10,-1,-1" is rejected because the length is missing. SingleAlignment
            // keeps whatever bit and length values were given.
            if (addrAddrType == 1 && addrAddr == -1) return;
            if (addrAddrType == 2 && (addrAddr == -1 || addrLen == -1)) return;
            if (addrAddrType == 3 && (addrAddr == -1 || addrBitAddr == -1 || addrLen == -1)) return;
            memName = addrMemName;
            addrType = (AddressType)addrAddrType;
            this.addr = addrAddr;
            bitAddr = addrBitAddr;
            len = addrLen;            
        }

        /// <summary>
        /// The copy comes from CCommon.MakeACopy and is cast with as, so the result is null if that
        /// call returns something other than a MemAddress.
        /// </summary>
        public MemAddress MakeACopy()
        {
            MemAddress addrCopy = CCommon.MakeACopy(this) as MemAddress;
            return addrCopy;
        }
    }

    /// <summary>
    /// Holds a memory name plus a list of start/end address pairs. The parameterless constructor
    /// leaves the list empty.
    /// </summary>
    public class MemRange
    {
        public string memName="";
        public List<KeyValuePair<int, int>> rangeList = new List<KeyValuePair<int, int>>();

        public MemRange(string memName, int addrStart, int addrEnd = -1)
        {
            this.memName = memName;
            // A negative or omitted end uses the start as the end. Examples: ("D", 100) gives
            // (100,100), ("D", 100, 120) gives (100,120), and ("D", 100, -5) gives (100,100).
            rangeList.Add(new KeyValuePair<int, int>(addrStart, addrEnd >= 0 ? addrEnd : addrStart));
        }
        public MemRange()
        {
        }
    }
}
