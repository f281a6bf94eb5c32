/*
 * Links clickable UI elements (controls, tool strip items and tree nodes) to dock windows
 * described by configuration hashtables, and keeps the dock layout in a file called
 * DockPanel.config beside the executable. When an element is registered, its Click event is routed
 * to ControlWndByDic. That method shows, hides or toggles the window named by the element's
 * FormName, first creating the window if the panel does not hold it yet. A window is created
 * either from the Spring.net container or from a UICntDicRef.Dic entry through reflection. The
 * layout is loaded when the DockPanel is registered and saved when the main form closes. On
 * reload, each persisted string goes through the same creation path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using WeifenLuo.WinFormsUI.Docking;
using System.Collections;
using VelriFen.Frms;
using VelriFen.ControllerFrame;
using VelriFen.Globals;
using VelriFen.ControllerFrame.MemBaseEx;
namespace CommManager.Controllers
{
    public class DockPanelCntsCon : ControllerBase
    {
        /// <summary>
        /// Set only when a DockPanel is passed to AddUIEle. The lookup and show/hide methods below
        /// iterate its Contents directly, so a DockPanel must be registered before any element is
        /// clicked.
        /// </summary>
        protected DockPanel dockPanel = null;
        // 配置；
        // 存储位置：<Name>Tag</Name>
        // Hashtable配置，详细配置结构：
            // FormName,窗體名稱，即LoadShow项中，键名为FormName的项的值；
            // FormText: 窗体tabText，默认为窗体Text;
            // ControlMode,控件模式:Show,Hide,Toggle.    Show表示显示；Hide表示隐藏;Toggle表示切换；

        /// <summary>
        /// 必须实现,初始化措施,重载以添加其他的初始化措施
        /// </summary>
        public override void Initial()
        {
            base.Initial();
            tForLoadXml.Tick += new EventHandler(tForLoadXml_Tick);
            // The timer polls every 200 ms but starts disabled, so its Tick handler runs only
            // after something sets Enabled to true.
            tForLoadXml.Interval = 200;
            tForLoadXml.Enabled = false;

            // Hooks the main form's closing so the layout is written on exit; env.MFrm must
            // already exist when Initial runs.
            env.MFrm.FormClosing += new FormClosingEventHandler(MFrm_FormClosing);
        }


        void MFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (dockPanel != null)
            {
                // Hidden contents are collected first and detached in a second loop, because
                // setting DockPanel to null changes the Contents collection that the first loop
                // enumerates. Detaching them keeps them out of the saved layout.
                List<DockContent> rmLs = new List<DockContent>();
                foreach (DockContent ele in dockPanel.Contents)
                {
                    if (ele.IsHidden)
                        rmLs.Add(ele);
                }
                foreach (DockContent rmEle in rmLs)
                {
                    rmEle.DockPanel = null;
                }

                // Same path that AddUIEle and the timer read from. The old file is deleted before
                // SaveAsXml writes the new one.
                string xmlFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DockPanel.config");
                if (File.Exists(xmlFile))
                    File.Delete(xmlFile);
                dockPanel.SaveAsXml(xmlFile);
            }
        }
        /// <summary>
        /// 增加UI元素
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="ctrlDic"></param>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            // The base call records the element's hashtable; the Click handler later finds that
            // hashtable in ctrlDics using the sender as the key.
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is DockPanel)
            {
                dockPanel = ctrl as DockPanel;
                // Restores the saved layout as soon as the panel is known. Each persisted content
                // is rebuilt by GetContentFromPersistString; when no file exists, the panel keeps
                // its current contents.
                DeserializeDockContent deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);
                string xmlFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DockPanel.config");
                if (File.Exists(xmlFile))
                    dockPanel.LoadFromXml(xmlFile, deserializeDockContent);
            }
            else
            {
                // Elements of any other type are registered with the base but get no Click
                // handler.
                if (ctrl is Control)
                {
                    (ctrl as Control).Click += new EventHandler(DockPanelCntsCon_Click);
                }
                else if (ctrl is ToolStripItem)
                {
                    (ctrl as ToolStripItem).Click += new EventHandler(DockPanelCntsCon_Click);
                }
                else if (ctrl is VelriFen.UCs.TreeViewNodeToUC)
                {
                    (ctrl as VelriFen.UCs.TreeViewNodeToUC).Click += new EventHandler(DockPanelCntsCon_Click);
                }
            }
        }
        Timer tForLoadXml = new Timer();
        void tForLoadXml_Tick(object sender, EventArgs e)
        {
            // Waits until the main form is a FrmBaseController that has finished loading. The
            // timer then disables itself, so the layout is loaded once. For any other kind of main
            // form it keeps ticking.
            if (env.MFrm is VelriFen.Frms.FrmBaseController
                && !(env.MFrm as VelriFen.Frms.FrmBaseController).bLoading)
            {
                tForLoadXml.Enabled = false;
                DeserializeDockContent deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);
                string xmlFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DockPanel.config");
                if (File.Exists(xmlFile))
                    dockPanel.LoadFromXml(xmlFile, deserializeDockContent);
            }
        }

        /// <summary>
        /// 移除UI元素
        /// </summary>
        /// <param name="ctrl"></param>
        public override void RemoveUIEle(object ctrl)
        {
            // Removing with a new delegate instance works because delegates compare equal when
            // they share the same target and method.
            base.RemoveUIEle(ctrl);
            if (ctrl is Control)
            {
                (ctrl as Control).Click -= new EventHandler(DockPanelCntsCon_Click);
            }
            else if (ctrl is ToolStripItem)
            {
                (ctrl as ToolStripItem).Click -= new EventHandler(DockPanelCntsCon_Click);
            }
            else if (ctrl is VelriFen.UCs.TreeViewNodeToUC)
            {
                (ctrl as VelriFen.UCs.TreeViewNodeToUC).Click -= new EventHandler(DockPanelCntsCon_Click);
            }
        }
        /// <summary>
        /// Linear search by the content's Name. It returns the first match, or null when no window
        /// has that name.
        /// </summary>
        protected DockContent GetContentFromDockPanel(string formName)
        {
            DockContent retCnt = null;
            foreach (DockContent content in dockPanel.Contents)
            {
                if (content.Name == formName)
                {
                    retCnt = content;
                    break;
                }
            }
            return retCnt;
        }
        /// <summary>
        /// Uses the same Name test as GetContentFromDockPanel, but reports only whether a match
        /// exists.
        /// </summary>
        protected bool DockPanelContains(string formName)
        {
            foreach (DockContent content in dockPanel.Contents)
            {
                if (content.Name == formName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a window from a full configuration. FormName is required, and FormType must name
        /// a class that reflection can create as a DockContent; otherwise the result is null. The
        /// title comes from FormText, or from the form's default Text. The cast to
        /// FrmBaseController assumes FormType is such a form.
        /// </summary>
        protected virtual DockContent CreateDockContentFromDicInternal(Hashtable ctrlDic)
        {
            string cntText = "";
            string retFormName = "";
            retFormName = UIElePsr.ParseIfStr("FormName", ctrlDic, Mems);
            // An empty FormName means the configuration names no window, so nothing is built.
            if (retFormName == "")
                return null;
            DockContent retCnt = null;
            if (ctrlDic.Contains("FormType"))
                retCnt = CCommon.ReflectionObj(ctrlDic["FormType"].ToString()) as DockContent;
            if (retCnt != null)
            {
                retCnt.Name = retFormName;
                cntText = ctrlDic.Contains("FormText") ? ctrlDic["FormText"].ToString() : retCnt.Text;
                ((retCnt as FrmBaseController)).TextOri = cntText;
                ((retCnt as FrmBaseController)).Text = cntText;
            }
            {
                if (retCnt != null && retCnt is CommManager.Frms.FrmUCContainer)
                {
                    // EditUCName wins over EditUCType, but only when the container actually holds
                    // an object of that name.
                    if (ctrlDic.Contains("EditUCName") && SpringIoc.Cxt.ContainsObject(ctrlDic["EditUCName"].ToString()))
                        (retCnt as CommManager.Frms.FrmUCContainer).Cnt = SpringIoc.Cxt[ctrlDic["EditUCName"].ToString()] as UserControl;
                    else if (ctrlDic.Contains("EditUCType"))
                        (retCnt as CommManager.Frms.FrmUCContainer).Cnt = CCommon.ReflectionObj(ctrlDic["EditUCType"].ToString()) as UserControl;
                }
            }
            if (retCnt != null)
            {
                // The passed hashtable is modified and stored as the window's Tag. Other
                // controllers later read AbsoluteTime, ExAddrs and ViAddr from this Tag.
                ctrlDic["CntName"] = retFormName;
                retCnt.Tag = ctrlDic;
            }
            return retCnt;
        }
        /// <summary>
        ///  按LoadShow项中键名为FormName的值创建窗体<para/>
        ///  首先在Spring.net容器中查找名为FormName的对象，若存在则直接使用<para/>
        ///  否则从UICntDicRef.Dic中取主键为FormName的配置，将其FormName项置为该值后构造窗体。<para/>
        ///  FormText存在时用作窗体标题。
        /// </summary>
        /// <param name="ctrlDic"></param>
        /// <returns></returns>
        protected virtual DockContent CreateDockContentFromDic(Hashtable ctrlDic)
        {
            // Any exception during lookup or construction yields null, which ControlWndByDic and
            // the layout loader treat as no window.
            try
            {

                string cntText = "";

                string retFormName = "";
                retFormName = UIElePsr.ParseIfStr("FormName", ctrlDic, Mems);
                if (retFormName == "")
                    return null;
                DockContent retCnt = null;
                {
                    // 首先搜索Spring.net容器，若容器内有相应的对象，则直接返回；
                    if (SpringIoc.Cxt.ContainsObject(retFormName))
                    {
                        // An object from the container is used as it is; FormType and the EditUC
                        // keys are not applied to it, and only the title is set below.
                        retCnt = SpringIoc.Cxt[retFormName] as DockContent;
                    }
                    else
                    {
                        // 若容器内没有相应对象，则尝试通过UICntDicRef.Dic来构造；
                        if (UICntDicRef.Dic.Contains(retFormName))
                        {
                            // The shared UICntDicRef.Dic entry is itself modified: its FormName is
                            // overwritten with the lookup key before the window is built.
                            Hashtable dicVal = UICntDicRef.Dic[retFormName] as Hashtable;
                            dicVal["FormName"] = retFormName;
                            retCnt = CreateDockContentFromDicInternal(dicVal);
                        }
                    }
                }


                if (retCnt != null)
                {
                    // The caller's FormText overrides the title chosen in
                    // CreateDockContentFromDicInternal. For example, a click configuration with
                    // FormText "A" and a Dic entry with FormText "B" gives the title "A"; without
                    // FormText in the click configuration the title stays "B".
                    cntText = ctrlDic.Contains("FormText") ? ctrlDic["FormText"].ToString() : retCnt.Text;
                    ((retCnt as FrmBaseController)).TextOri = cntText;
                    ((retCnt as FrmBaseController)).Text = cntText;
                }
                return retCnt;
            }
            catch (Exception)
            {
                return null;
            }
        }


        private IDockContent GetContentFromPersistString(string persistString)
        {
            // The persist string is split on "@" into a hashtable, so a restored window is created
            // by the same path as a click.
            Hashtable ht = CCommon.StrSplit2HashTable(persistString, "@");
            return CreateDockContentFromDic(ht);
        }
        //按ctrlDic的定义显示、隐藏或切换窗体
        public void ControlWndByDic(Hashtable ctrlDic)
        {
            string cntName = UIElePsr.ParseIfStr("FormName", ctrlDic, Mems);
            if (cntName == "")
                return;
            DockContent dockCnt = null;
            // A window created here counts as not contained. Toggle therefore shows it, and Hide
            // leaves it unshown.
            bool bContainsCnt = DockPanelContains(cntName);
            if (!bContainsCnt)
                dockCnt = CreateDockContentFromDic(ctrlDic);
            else
                dockCnt = GetContentFromDockPanel(cntName);
            if (dockCnt != null)
            {
                // ControlMode defaults to Show; any value other than Toggle, Show or Hide does
                // nothing.
                string controlMode = ctrlDic.Contains("ControlMode") ? ctrlDic["ControlMode"].ToString() : "Show";
                switch (controlMode)
                {
                    case "Toggle":
                        if (bContainsCnt)
                        {
                            // For a window already in the panel, Toggle flips IsHidden. When the
                            // window becomes visible, Show also activates it in the panel.
                            dockCnt.IsHidden = !dockCnt.IsHidden;
                            if (!dockCnt.IsHidden)
                                dockCnt.Show(dockPanel);
                        }
                        else
                        {
                            dockCnt.Show(dockPanel);
                        }
                        break;
                    case "Show":
                        dockCnt.Show(dockPanel);
                        break;
                    case "Hide":
                        if (bContainsCnt)
                            dockCnt.Hide();
                        break;
                }
            }
        }
        void DockPanelCntsCon_Click(object sender, EventArgs e)
        {
            // Senders with no recorded configuration are ignored.
            if (!ctrlDics.ContainsKey(sender))
                return;
            Hashtable ctrlDic = ctrlDics[sender];
            ControlWndByDic(ctrlDic);
        }


        void DockPanelCntsCon_VisibleChanged(object sender, EventArgs e)
        {
            // Hides the element's window when the element itself becomes invisible. Elements that
            // become visible do not reopen their windows.
            if (!ctrlDics.ContainsKey(sender))
                return;
            DockContent cnt = GetContentFromDockPanel(UIElePsr.ParseIfStr("FormName", ctrlDics[sender], Mems));
            if (cnt == null)
                return;
            if (sender is Control && !(sender as Control).Visible)
            {
                cnt.Hide();
            }
            else if (sender is ToolStripItem && !(sender as ToolStripItem).Visible)
            {
                cnt.Hide();
            }
            else if (sender is VelriFen.UCs.TreeViewNodeToUC && !(sender as VelriFen.UCs.TreeViewNodeToUC).Visible)
            {
                cnt.Hide();
                // 节点不可见时，同时隐藏其子节点对应的窗体；
                List<VelriFen.UCs.TreeViewNodeToUC> subLs = ((sender as VelriFen.UCs.TreeViewNodeToUC).OriginalTree as VelriFen.UCs.TreeViewSwitch).GetSubNodes(sender as VelriFen.UCs.TreeViewNodeToUC);
                foreach (VelriFen.UCs.TreeViewNodeToUC node in subLs)
                {
                    // Child nodes whose Tag has no FormName have no window to hide and are
                    // skipped.
                    if (node.Tag == null || !(node.Tag is Hashtable) || !(node.Tag as Hashtable).Contains("FormName"))
                        continue;
                    cnt = GetContentFromDockPanel(UIElePsr.ParseIfStr("FormName", node.Tag as Hashtable, Mems));
                    if (cnt != null)
                        cnt.Hide();
                }
            }
        }
    }
}
