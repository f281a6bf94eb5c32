/*
 * Connects the application's file menu and toolbar commands (new, open, open recent, close, save,
 * save as, exit) to loading and saving configuration files, and keeps the UI dictionaries, memory
 * mirror and Spring context in step with the loaded module. Each registered control carries a
 * Hashtable of settings in ctrlDics whose "FileAction" entry picks the branch in
 * GeneralFileCon_Click and whose "FileActionPara" supplies a path. Loading goes through
 * LoadDesignateCfgFile, which builds ConfigFileManager.Current, pushes it into Mems, records a
 * snapshot in oriCfgMemMirror and then rebuilds the UI dictionaries for each module path.
 * NeedToSaveCurrent compares that snapshot with a fresh extraction, and AfterSaveQuery uses the
 * result to offer a save before any action that would discard changes, including closing the main
 * form. Module version changes reported through MemChanged messages can reload the default file
 * mapped to the new version.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using VelriFen.ControllerFrame;
using System.Windows.Forms;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.LittleDB;
using Spring.Context.Support;
using Spring.Context;
using Spring.Objects.Factory;

namespace CommManager.Controllers
{
    /// <summary>
    /// 打开文件控制器
    /// </summary>
    public class OpenFileCon:ControllerBase
    {
        public override void Initial()
        {
           
            base.Initial();
            // The main form is kept so the "ExitApp" action can close it and so its FormClosing
            // event can run the unsaved-changes prompt.
            parentFrm = this.env.MFrm;
            parentFrm.FormClosing += new FormClosingEventHandler(parentFrm_FormClosing);
        }

        /// <summary>
        /// 增加控制控件
        /// </summary>
        /// <param name="ctrl"></param>
        public override void AddUIEle(object ctrl,Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl,ctrlDic);
            string fileAction=GetFileAction(ctrl);
            // A menu item whose action is "ReccentFiles" is hooked on MouseHover rather than
            // Click, so its submenu is rebuilt from the stored list each time it is hovered; every
            // other control kind runs GeneralFileCon_Click on click.
            if( fileAction == "ReccentFiles" && ctrl is ToolStripMenuItem )
            {
               (ctrl as ToolStripMenuItem).MouseHover += new EventHandler(OpenFileCon_MouseHover);
            }
            else if (ctrl is ToolStripMenuItem)             
            {
                (ctrl as ToolStripMenuItem).Click += new EventHandler(GeneralFileCon_Click);
            }
            else if (ctrl is ToolStripItem)
            {
                (ctrl as ToolStripItem).Click += new EventHandler(GeneralFileCon_Click);
            }
            else  if( ctrl is Control )
            {
                (ctrl as Control).Click+=new EventHandler(GeneralFileCon_Click);
            }
        }

        /// <summary>
        /// 移除控制控件
        /// </summary>
        /// <param name="ctrl"></param>
        public override void RemoveUIEle(object ctrl)
        {
            // Handlers are detached the same way they were attached: MouseHover for the
            // recent-files item, Click for the rest.
            base.RemoveUIEle(ctrl);
            if (ctrl is ToolStripItem)
            {
               string fileAction= this.GetFileAction((ctrl as ToolStripItem).Tag as Hashtable);
               if (fileAction == "ReccentFiles")
                   (ctrl as ToolStripItem).MouseHover -= new EventHandler(OpenFileCon_MouseHover);
                else
                   (ctrl as ToolStripItem).Click -= new EventHandler(GeneralFileCon_Click);
            }
            else  if( ctrl is Control )
            {
                (ctrl as Control).Click -= new EventHandler(GeneralFileCon_Click);
            }
        }


        /// <summary>
        /// Runs the save prompt before the main form closes, and cancels the close when
        /// AfterSaveQuery returns false (the user chose Cancel).
        /// </summary>
        private void parentFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Hashtable ht = new Hashtable();
            ht["NoSaveQuery"] = "0";
            // The default table carries NoSaveQuery "0", so the prompt runs unless the form's own
            // Tag Hashtable has a NoSaveQuery entry, which then replaces it; a value of "1" there
            // skips the prompt.
            if (sender is Control && (sender as Control).Tag != null && (sender as Control).Tag is Hashtable && ((sender as Control).Tag as Hashtable).Contains("NoSaveQuery"))
                ht = (sender as Control).Tag as Hashtable;
            if (AfterSaveQuery(ht))
            {
            }
            else
                e.Cancel = true;        
        }

        /// <summary>
        /// Rebuilds the recent-files submenu from AppCfg["RecentOpenFiles"], a semicolon-separated
        /// list kept by OpenRecentRocord.
        /// </summary>
        private void OpenFileCon_MouseHover(object sender, EventArgs e)
        {
            ToolStripMenuItem parentItems = sender as ToolStripMenuItem;
            foreach (ToolStripMenuItem item in parentItems.DropDownItems)
            {
                // The old child items are removed from ctrlDics before the submenu is cleared, so
                // entries for items that no longer exist do not stay behind and do not collect
                // across repeated hovers.
                if (this.ctrlDics.ContainsKey(item))
                    this.ctrlDics.Remove(item);
            }
            parentItems.DropDownItems.Clear();
            List<string> filePaths = CCommon.StrSplitToList(AppCfg["RecentOpenFiles"], ";");
            foreach (string filePath in filePaths)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(filePath);
                item.Click += new EventHandler(GeneralFileCon_Click);
                Hashtable dic = new Hashtable();
                dic["FileAction"] = "OpenRecent";
                dic["FileActionPara"] = filePath;
                // Each generated item is registered with action "OpenRecent" and its path as the
                // parameter, so the shared click handler can load that file.
                this.ctrlDics.Add(item, dic);
                parentItems.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Returns null when the trigger has no settings table, and an empty string when the table
        /// lacks "FileAction"; both fall through to the default branch in GeneralFileCon_Click.
        /// </summary>
        private string GetFileAction(object trigger)
        {
            Hashtable dic =this.ctrlDics[trigger];
            if (dic == null)
                return null;
            string fileAction = "";
            if (dic.Contains("FileAction"))
            {
                fileAction = dic["FileAction"].ToString();
            }
            return fileAction;
        }

        /// <summary>
        /// Same lookup as GetFileAction for the "FileActionPara" entry: null without a table, empty
        /// string without the key.
        /// </summary>
        private string GetFileAcitonPara(object trigger)
        {
            Hashtable dic = this.ctrlDics[trigger];
            if (dic == null)
                return null;
            string fileActionPara = "";
            if (dic.Contains("FileActionPara"))
            {
                fileActionPara = dic["FileActionPara"].ToString();
            }
            return fileActionPara;
        }

        /// <summary>
        /// The setter also mirrors the version into env.Vars["CurVerBuffer"] and, only when the
        /// version has a default-file entry, records it as AppCfg["DefaultLXCVer"] for
        /// LoadDefaultLXCVer.
        /// </summary>
        public ushort CurModuleVer
        {
            set
            {
                curModuleVer = value;
                if (env != null && env.Vars != null)
                    env.Vars["CurVerBuffer"] = value;
                // The table read here maps module version strings to configuration file paths
                // relative to the executable directory; version 3, for example, is looked up under
                // the key "3".
                Hashtable filePaths = (Hashtable)UICntDicRef.Dic.UICnts["默认配置文件相对路径"].cnt;
                if (filePaths.Contains(value.ToString()))
                    env.AppCfg["DefaultLXCVer"] = value.ToString();
            }
            get
            {
                return curModuleVer;
            }
                
        }

        #region 加载默认的ver

        /// <summary>
        /// Loads the default file mapped to AppCfg["DefaultLXCVer"]; nothing happens when that
        /// value has no entry in the version table.
        /// </summary>
        public void LoadDefaultLXCVer()
        {
            string defVer = env.AppCfg["DefaultLXCVer"];
            Hashtable filePaths = (Hashtable)UICntDicRef.Dic.UICnts["默认配置文件相对路径"].cnt;
            if (filePaths.Contains(defVer))
            {
                LoadDesignateCfgFile(CCommon.GetExeDirPath() + filePaths[defVer].ToString());
                // The path is left empty so that a later Save opens a dialog instead of writing
                // over the default file.
                this.CfgFilePath = "";
            }
                
        }

        #endregion

        public override void MsgHandlerBody(CMsg msg)
        {
            EMsgType msgType = msg.MsgType;
            switch (msgType)
			{
			    case EMsgType.MemChg_DirectAssignOnly:
                    if (this.parentFrm != null)
                    {
                        this.CfgFilePath = this.CfgFilePath;
                    }
			        break;
			    // Reacts to memory changes: a new module version can switch to that version's
			    // default file, and a password status change is also handled here.
			    case EMsgType.MemChanged:
			        try
			        {                        
                        MemAddress moduleVer = env.GeneralRefCon.GetAddrFrmUIRef("Module Version");
                        List<MemRange> mrs = msg.MsgContent as List<MemRange>;
                        // Para3 set to "mustReloadVer" forces the reload branch even when the
                        // version address is not among the changed ranges or its value matches
                        // CurModuleVer.
                        bool mustReloadVer = (msg.Para3 != null && msg.Para3 is string && (msg.Para3).ToString() == "mustReloadVer") ? true : false;
                        // Without the force flag, a reload needs all of these: the "Module
                        // Version" address resolves, lies inside the changed ranges, reads
                        // successfully from Mems, and differs from CurModuleVer.
                        if ((moduleVer != null && UIElePsr.addrsInMemRanges(new List<MemAddress> { moduleVer }, mrs) && Mems.GetAlignmentOrBitLenValue(moduleVer) && moduleVer.addrValue.u16 != CurModuleVer) || mustReloadVer)
                        {
                            Hashtable filePaths = (Hashtable)UICntDicRef.Dic.UICnts["默认配置文件相对路径"].cnt;
                            // When the new version has a mapped default file, that file is loaded,
                            // and loading sets CurModuleVer again through
                            // LoadUIAccording2ModulePaths; otherwise only the stored version is
                            // updated.
                            if(filePaths.Contains(moduleVer.addrValue.u16.ToString()))
                            {
                                LoadDesignateCfgFile(CCommon.GetExeDirPath() + filePaths[moduleVer.addrValue.u16.ToString()].ToString());
                                this.CfgFilePath = "";
                            }
                            else
                            {
                                this.CurModuleVer = moduleVer.addrValue.u16;
                                this.CfgFilePath = this.CfgFilePath;
                            }
                        }
                        // A change that touches the "Password status" address also leads to the
                        // path reassignment below.
                        MemAddress psMa = env.GeneralRefCon.GetAddrFrmUIRef("Password status");
                        if (psMa != null && UIElePsr.addrsInMemRanges(new List<MemAddress> { psMa }, mrs))
                        {
                           this.CfgFilePath = this.CfgFilePath;
                        }
			        }
			        catch (Exception)
			        {
			        }
			        break;
			    // Both messages re-evaluate which file commands are enabled.
			    case EMsgType.AfterFileOperation:
			    case EMsgType.LoadFileChanged:
                    EnableOrDisableFileOption();
                    break;
			    default:
			        base.MsgHandlerBody(msg);
			        break;
			}
            
        }

        /// <summary>
        /// 文件打开的状况下才能保存、另存或者关闭文件。
        /// 文件没打开的状况下不能保存和另存文件。
        /// </summary>
        private void EnableOrDisableFileOption()
        {
            // Save, SaveAs and Close controls are enabled only while ConfigFileManager.Current is
            // non-null; other registered controls are left as they are.
            bool canSaveFile = ConfigFileManager.Current != null ? true : false;
            IEnumerator enu = this.ctrlDics.GetEnumerator();
            while (enu.MoveNext())
            {
                KeyValuePair<object, Hashtable> pareis=(KeyValuePair<object,Hashtable>)enu.Current;
                string fileAction = GetFileAction(pareis.Key);
                if (fileAction == "Save" || fileAction == "SaveAs" || fileAction == "Close")
				{
                    if (pareis.Key is ToolStripItem)
                        (pareis.Key as ToolStripItem).Enabled = canSaveFile;
                    else
                        (pareis.Key as Control).Enabled = canSaveFile;
				} 				
            }
        }

        /// <summary>
        /// The main form, taken from env.MFrm in Initial.
        /// </summary>
        protected Form parentFrm = null;

        /// <summary>
        /// Last known module version, read from the "Module Version" address after each load and
        /// compared against new values in MemChanged.
        /// </summary>
        public ushort curModuleVer=0;

        /// <summary>
        /// Path the current configuration was opened from or saved to; empty means a Save must ask
        /// for a location.
        /// </summary>
        private string cfgFilePath = "";
        public string CfgFilePath
        {
            get { return cfgFilePath; }
            set { cfgFilePath = value; }
        }

        /// <summary>
        /// Filter string for the open and save dialogs.
        /// </summary>
        protected string cfgFileFilter = "所有文件(*.*)|*.*";

        public string CfgFileFilter
        {
            get { return cfgFileFilter; }
            set { cfgFileFilter = value; }
        }

        /// <summary>
        /// Extension forced onto saved file names by SaveCurrentCfg.
        /// </summary>
        protected string cfgFileExt = ".*";

        public string CfgFileExt
        {
            get { return cfgFileExt; }
            set { cfgFileExt = value; }
        }

        /// <summary>
        /// Value a file's "ModuleTypeId" entry must match for IsLocalCfgFile to accept it.
        /// </summary>
        protected string cfgFileTypeId = "AVR";

        public string CfgFileTypeId
        {
            get { return cfgFileTypeId; }
            set { cfgFileTypeId = value; }
        }

        /// <summary>
        /// Returns true only when the file exists, opens without decryption, and holds a
        /// "ModuleTypeId" string item equal to cfgFileTypeId.
        /// </summary>
        protected virtual bool IsLocalCfgFile(string filePath)
        {
            bool result = false;
            if (!File.Exists(filePath))
                return false;
            ConfigFile cfgFile = new ConfigFile();
            if (cfgFile.Open(filePath, false) 
                && cfgFile.Contains("ModuleTypeId") 
                && cfgFile["ModuleTypeId"] is DataItemString 
                && (((DataItemString)cfgFile["ModuleTypeId"]).Str == this.cfgFileTypeId) )
                return true;
            return false;
        }

        /// <summary>
        /// 处理菜单的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GeneralFileCon_Click(object sender, EventArgs e)
        {
            try
            {
                // Dispatches on the sender's "FileAction". New, Open, OpenRecent and Close first
                // run AfterSaveQuery with the sender's own settings table, so a "NoSaveQuery" of
                // "1" there skips the prompt for that control.
                string fileAction = GetFileAction(sender);
                string fileActionPara = GetFileAcitonPara(sender);

                Hashtable ctrlDic = ctrlDics[sender];
                switch (fileAction)
                {
                    case "New":
                        if (AfterSaveQuery(ctrlDic))
                        {
                            // For "New" the parameter is a template path relative to the
                            // executable directory, and the path stays empty so the first Save
                            // asks where to write.
                            string filePath=CCommon.GetExeDirPath()+fileActionPara;
                            LoadDesignateCfgFile(filePath);
                            this.CfgFilePath = "";
                        }
                        break;
                    case "Open":
                        if (AfterSaveQuery(ctrlDic))
                        {
                            OpenFileDialog ofd = new OpenFileDialog();
                            ofd.Filter = CfgFileFilter;
                            ofd.FilterIndex = 1;
                            ofd.RestoreDirectory = true;
                            if (ofd.ShowDialog() == DialogResult.OK)
                            {
                                string filePath = ofd.FileName.ToString();
                                // The path is recorded and added to the recent list only when
                                // every listed file loaded.
                                if (LoadDesignateCfgFile(filePath))
                                {
                                    this.CfgFilePath = filePath;
                                    OpenRecentRocord(CfgFilePath);
                                }
                                
                            }
                        }
                        break;
                    // Loading a recent file does not move it within the recent list;
                    // OpenRecentRocord runs only from the Open and save-dialog paths.
                    case "OpenRecent":
                        if (AfterSaveQuery(ctrlDic))
                        {
                            if(LoadDesignateCfgFile(fileActionPara))
                                this.CfgFilePath =fileActionPara;
                        }
                        break;
                    case "Close":
                        if (AfterSaveQuery(ctrlDic))
                        {
                            TreeViewSwitchCon treeCon = SpringIoc.Cxt["treeCon"] as TreeViewSwitchCon;
                            // Closing resets the tree view, then drops both the working
                            // configuration and its backup, which turns off Save, SaveAs and Close
                            // once the message below is handled.
                            treeCon.SwitchToTreeView(null);
                            ConfigFileManager.Backup = null;
                            ConfigFileManager.Current = null;
                            this.CfgFilePath = "";
                        }
                        break;
                    case "Save":
                        if (ConfigFileManager.Current != null)
                        {
                            // With no path yet, Save behaves like SaveAs; SaveCurrentCfg refreshes
                            // oriCfgMemMirror itself, so only the backup is renewed here.
                            if (CfgFilePath == "")
                            {
                                string newSavedPath = "";
                                DialogResult result = SaveCurrentCfg(ref newSavedPath);
                                if (result == DialogResult.OK)
                                {
                                    CfgFilePath = newSavedPath;
                                    ConfigFileManager.Backup= ConfigFileManager.Current.MakeACopy() as IConfigBase;
                                }
                            }
                            else
                            {
                                // After writing to the known path, the backup and the memory
                                // snapshot are both renewed, so NeedToSaveCurrent reports no
                                // changes until memory changes again.
                                SaveCurrentCfgTo(CfgFilePath);
                                ConfigFileManager.Backup = ConfigFileManager.Current.MakeACopy() as IConfigBase;
                                oriCfgMemMirror = MemAndCfgFileInteract.ExactMemsDependingCfg(ConfigFileManager.Current as ConfigFile, Mems);
                            }
                        }
                        break;
                    case "SaveAs":
                        string newSavedPath2 = "";
                        DialogResult result2 = SaveCurrentCfg(ref newSavedPath2);
                        if (result2 == DialogResult.OK)
                        {
                            CfgFilePath = newSavedPath2;
                            ConfigFileManager.Backup = ConfigFileManager.Current.MakeACopy() as IConfigBase;
                        }
                        break;
                    // Closing the form raises FormClosing, where the save prompt runs, so no
                    // prompt is issued here.
                    case "ExitApp":
                        if (parentFrm != null)
                            parentFrm.Close();
                        break;
                    default:
                        break;
                }
                // The AfterFileOperation message is broadcast after every branch, including
                // cancelled or failed ones, so other controllers can refresh their state.
                CMsg msgVal = new CMsg();
                msgVal.MsgType = EMsgType.AfterFileOperation;
                BroadMsgToOtherControllers(msgVal);
            }
            catch (Exception ex)
            {
                // Exceptions from any action are logged and not rethrown, so the menu handler
                // never fails outward.
                Log.WriteLogWithTime("GeneralFileCon_Click:" + ex.Message);
            }
        }

        /// <summary>
        /// Loads one or more comma-separated configuration files as a single configuration and
        /// returns false, before ConfigFileManager.Current is replaced, if any file is missing or
        /// fails to open.
        /// </summary>
        private bool LoadDesignateCfgFile(string filePaths)
        {
            ConfigFile cfg=new ConfigFile();
            bool encry = false;
            // The flag for encrypted .uiref and LocalAppCfg.dat files stays false when the setting
            // is absent or not a boolean.
            bool.TryParse(AppCfg["UIDicEncrypt"], out encry);

            // Before switching, the last module path of the current configuration is resolved, and
            // every .uiref file under its UIRef2Mem2Cfg folder (searching subfolders) is opened,
            // passed to Mem2Cfg with Mems and saved back. This runs before the new files are
            // checked, so it also happens when the load then fails.
            List<string> modulePaths = ConfigFileManager.Current != null ? CCommon.StrSplitToList((ConfigFileManager.Current as ConfigFile).ModulePath, ",") : null;
            if (modulePaths != null && modulePaths.Count > 0 && modulePaths[modulePaths.Count - 1].Trim() != "")
            {
                string modulePath = "";
                modulePath = CCommon.GetAbsolutePath(modulePaths[modulePaths.Count - 1], "") + "\\UIRef2Mem2Cfg";

                if (Directory.Exists(modulePath))
                {

                    if (Directory.Exists(modulePath))
                    {
                        string[] files = Directory.GetFiles(modulePath, "*.uiref", SearchOption.AllDirectories);
                        foreach ( string s in files)
                        {
                            cfg = new ConfigFile();
                            cfg.Open(s, encry);
                            MemAndCfgFileInteract.Mem2Cfg(cfg,Mems);
                            cfg.Save(s, encry);
                        }
                    }
                }
            }


            List<string> filePathList=CCommon.StrSplitToList(filePaths,",");
            List<ConfigFile> cfgs = new List<ConfigFile>();
            foreach (string fp in filePathList)
            {
                string theFilePath =fp;//子配置文件加载
                // A path without a colon is resolved through CCommon.GetAbsolutePath; a path with
                // one, such as a drive-letter path, is used as given.
                if( !theFilePath.Contains(":" ))
                {
                    theFilePath= CCommon.GetAbsolutePath(theFilePath,"");
                }
                if (File.Exists(theFilePath))
                {
                    try
                    {
                        cfg = new ConfigFile();
                        if (!cfg.Open(theFilePath,false))
                            return false;
                        cfgs.Add(cfg);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                else
                    return false;
            }

            // The new configuration starts from a copy of Backup2, and each opened file is applied
            // over it with OverWrite in list order.
            ConfigFileManager.Current = ConfigFileManager.Backup2.MakeACopy() as IConfigBase;
            foreach (ConfigFile c in cfgs)
            {
                (ConfigFileManager.Current as DbBase).OverWrite(c);
            }
            // The backup is a separate copy of the freshly loaded state.
            ConfigFileManager.Backup = ConfigFileManager.Current.MakeACopy() as IConfigBase;
            List<string> modulePathList = CCommon.StrSplitToList((ConfigFileManager.Current as ConfigFile).ModulePath, ",");
            foreach (string s in modulePathList)
            {
                // Each module path of the new configuration is checked for LocalAppCfg.dat, joined
                // as given rather than to the executable directory, and its content is merged into
                // AppCfg.
                if (File.Exists(s + "\\LocalAppCfg.dat"))
                {
                    this.env.AppCfg.OverWriteJustCnt(s + "\\LocalAppCfg.dat",encry);
                }
            }
            // Cfg2Mem runs on the merged configuration, and the snapshot taken right after it is
            // the baseline NeedToSaveCurrent compares against.
            MemAndCfgFileInteract.Cfg2Mem(ConfigFileManager.Current as ConfigFile, Mems);
            oriCfgMemMirror=MemAndCfgFileInteract.ExactMemsDependingCfg(ConfigFileManager.Current as ConfigFile, Mems);
            // UI dictionaries, the Spring context and CurModuleVer are rebuilt last, from the
            // module paths of the configuration just loaded.
            LoadUIAccording2ModulePaths((ConfigFileManager.Current as ConfigFile).ModulePath);
            return true;
        }
        /// <summary>
        /// 保存提问
        /// </summary>
        /// <returns>是否已经处理，以执行下一步操作。</returns>
        private bool AfterSaveQuery(Hashtable ctrlDic)
        {
            // Returns true when the caller may go on. A null table, or a "NoSaveQuery" entry of
            // "1", skips the prompt entirely.
            if(ctrlDic == null || ctrlDic.Contains("NoSaveQuery")&&ctrlDic["NoSaveQuery"].ToString() == "1")
                return true;
            bool bIsHandled=true;
            // With no unsaved changes the result stays true. Otherwise No gives true and discards
            // the changes, and Cancel gives false.
            if (NeedToSaveCurrent())
            {
                DialogResult result = MessageBox.Show(StrRes.GetString("配置已经修改，要保存吗？"), StrRes.GetString("保存修改"), MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Cancel)
                    bIsHandled = false;
                else if (result == DialogResult.Yes)
                {
                    if (CfgFilePath == "")
                    {
                        string newSavedPath = "";
                        // Yes with no path opens the save dialog, and cancelling that dialog also
                        // stops the caller.
                        bIsHandled=SaveCurrentCfg(ref newSavedPath)==DialogResult.Cancel?false:true;

                    }
                    else
                    {
                        // Yes with a known path writes straight to it.
                        SaveCurrentCfgTo(CfgFilePath);
                    }
                    
                }
            }
            return bIsHandled;
        }

        /// <summary>
        /// 打开记录
        /// </summary>
        /// <param name="filePath"></param>
        private void OpenRecentRocord(string filePath)
        {
            // Missing files are not recorded. A new path goes to the front, and the list is capped
            // at ten: with ten stored paths, inserting an eleventh gives Count 11 and
            // RemoveRange(10, 1) drops the oldest.
            if (!File.Exists(filePath))
                return;
            List<string> filePaths = CCommon.StrSplitToList(AppCfg["RecentOpenFiles"], ";");
            // A path already in the list is left where it is and AppCfg is not rewritten.
            if (!filePaths.Contains(filePath))
            {
                filePaths.Insert(0, filePath);
                if (filePaths.Count > 10)
                    filePaths.RemoveRange(10, filePaths.Count - 10);
                AppCfg["RecentOpenFiles"] = CCommon.StrListToStr(filePaths, ";", null, false);
            }
        }
        /// <summary>
        /// 保存当前提示
        /// </summary>
        /// <returns></returns>
        private DialogResult SaveCurrentCfg(ref string savedPath)
        {
            // Asks for a target file and saves there; savedPath is set only when the result is OK,
            // and the dialog result is returned so callers can tell a cancel.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = CfgFileFilter;
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;
            sfd.Title = StrRes.GetString("保存配置");
            DialogResult result=sfd.ShowDialog();
            if (result == DialogResult.OK)
            {
                string filePath = sfd.FileName.ToString();
                // The configured extension is added whenever the chosen name's extension differs:
                // with CfgFileExt ".cfg", "settings" becomes "settings.cfg" and "settings.txt"
                // becomes "settings.txt.cfg".
                if (Path.GetExtension(filePath) != CfgFileExt)
                    filePath += CfgFileExt;
                SaveCurrentCfgTo(filePath);
                // The memory snapshot is renewed after writing, so the saved state becomes the new
                // baseline, and the file joins the recent list.
                oriCfgMemMirror = MemAndCfgFileInteract.ExactMemsDependingCfg(ConfigFileManager.Current as ConfigFile, this.Mems);
                OpenRecentRocord(filePath);
                savedPath = filePath;
            }
            return result;
        }

        /// <summary>
        /// Writes the current configuration to filePath through filePath.tmp, so a write that fails leaves the file
        /// that was there.
        /// </summary>
        private void SaveCurrentCfgTo(string filePath)
        {
            // Mem2Cfg runs with the current configuration and Mems before the write, so the file
            // reflects current memory values.
            MemAndCfgFileInteract.Mem2Cfg(ConfigFileManager.Current as ConfigFile, Mems);
            (ConfigFileManager.Current as ConfigFile).Save(filePath + ".tmp", false);
            if (File.Exists(filePath))
                File.Delete(filePath);
            File.Move(filePath + ".tmp", filePath);
        }

        /// <summary>
        /// Snapshot of the memory values the configuration depends on, taken after each load or
        /// save; null until the first load.
        /// </summary>
        private MemsManager oriCfgMemMirror = null;
        /// <summary>
        /// 是否需要保存当前的配置.
        /// </summary>
        /// <returns></returns>
        private bool NeedToSaveCurrent()
        {
            // No configuration, or no snapshot yet, counts as nothing to save.
            if (ConfigFileManager.Current == null||oriCfgMemMirror==null )
                return false;
            MemsManager curMirror = MemAndCfgFileInteract.ExactMemsDependingCfg((ConfigFileManager.Current as ConfigFile), this.Mems);
            // Changes are detected by extracting the current dependent memory again and comparing
            // it with the snapshot through Equals.
            return !(curMirror.Equals(oriCfgMemMirror));
        }

        /// <summary>
        /// Names of Mems entries that get a change message over their whole range after each UI
        /// rebuild.
        /// </summary>
        protected List<string> informsMems = new List<string>();
        public List<string> InformsMems
        {
            get { return informsMems; }
            set { informsMems = value; }
        }

        /// <summary>
        /// Replaces SpringIoc.Cxt with a context read from &lt;exe
        /// dir&gt;\&lt;modulePath&gt;\ObjXml\Objects.xml with SpringIoc.Cxt2 as parent, so when
        /// several modules load, the last one's context is the one left in place.
        /// </summary>
        private void LoadModuleCfgStaticObjs(string modulePath)
        {
            if (modulePath == null || modulePath == "")
                return;
            IApplicationContext dymcContext = new XmlApplicationContext(SpringIoc.Cxt2, CCommon.GetExeDirPath() + "\\" + modulePath + "\\ObjXml\\Objects.xml");
            SpringIoc.Cxt = dymcContext;
        }

        /// <summary>
        /// Applies one module folder under the executable directory. Folders are handled in a fixed
        /// order: UIRef is merged only, UIRef2Mem2Cfg is merged then given Mem2Cfg, UIRef2MemAndRef
        /// is merged then given Cfg2Mem, UIRef2Mem only gets Cfg2Mem, and UIDics is merged last.
        /// </summary>
        private void LoadUIAccording2ModulePath(string modulePath)
        {
            
            // A blank path is skipped; otherwise it is trimmed, so " modA" and "modA" load the
            // same folder.
            if (modulePath == null || modulePath.Trim() == "")
                return;
            
            bool encry = false;
            bool.TryParse(AppCfg["UIDicEncrypt"], out encry);
            modulePath = modulePath.Trim();           
            // The Spring context is replaced before any folder is read, so objects the new module
            // defines are already available.
            LoadModuleCfgStaticObjs(modulePath);
            List<DbBase> uiRefs = new List<DbBase>();
            
            string dicPath = CCommon.GetExeDirPath() + "\\" + modulePath + "\\UIRef";

            if (Directory.Exists(dicPath))
            {
                uiRefs = MemAndCfgFileInteract.GetUIRefFromDir(dicPath, encry);
                foreach (DbBase uiRef in uiRefs)
                    UICntDicRef.Dic3.UIRefs.OverWriteJustCnt(uiRef);
            }

            // These references are merged into Dic3 and given Mem2Cfg with Mems.
            dicPath = CCommon.GetExeDirPath() + "\\" + modulePath + "\\UIRef2Mem2Cfg";
            if (Directory.Exists(dicPath))
            {
                uiRefs = MemAndCfgFileInteract.GetUIRefFromDir(dicPath, encry);                
                foreach (DbBase uiRef in uiRefs)
                {
                    UICntDicRef.Dic3.UIRefs.OverWriteJustCnt(uiRef);
                    MemAndCfgFileInteract.Mem2Cfg(uiRef as ConfigFile, Mems);
                }
            }        

            // These references are merged into Dic3 and given Cfg2Mem with Mems.
            dicPath = CCommon.GetExeDirPath() + "\\" + modulePath + "\\UIRef2MemAndRef";

            if (Directory.Exists(dicPath))
            {
                uiRefs = MemAndCfgFileInteract.GetUIRefFromDir(dicPath, encry);
                foreach (DbBase uiRef in uiRefs)
                {
                    UICntDicRef.Dic3.UIRefs.OverWriteJustCnt(uiRef);
                    MemAndCfgFileInteract.Cfg2Mem(uiRef as ConfigFile, Mems);
                }
            }

            // These references are not merged into Dic3 and are only given Cfg2Mem with Mems.
            dicPath = CCommon.GetExeDirPath() + "\\" + modulePath + "\\UIRef2Mem";

            if (Directory.Exists(dicPath))
            {
                List<DbBase> refs = MemAndCfgFileInteract.GetUIRefFromDir(dicPath, encry);
                if(refs != null && refs.Count  > 0 )
                {
                        foreach (IConfigBase uiref in refs) MemAndCfgFileInteract.Cfg2Mem(uiref as ConfigFile, Mems);
                }
            }

            // Dictionary files overwrite entries in Dic3 as a whole folder.
            dicPath = CCommon.GetExeDirPath() + "\\" + modulePath + "\\UIDics";
            if (Directory.Exists(dicPath))
            {
                UICntDicRef.Dic3.OverWrite(dicPath, encry, false);
            }
        }

        /// <summary>
        /// Rebuilds the working UI dictionaries from the Dic2 base for the given comma-separated
        /// module paths, then tells other parts that the version may have changed.
        /// </summary>
        private void LoadUIAccording2ModulePaths(string modulePaths)
        {
           
            // Starting from a fresh copy of Dic2 each time keeps overlays from a previously loaded
            // module from building up.
            UICntDicRef.Dic3 = UICntDicRef.Dic2.MakeACopy() ;

            if (modulePaths != null && modulePaths != "")
            {
                // Modules are applied in list order, so for "modA,modB" any entry both define ends
                // with modB's content.
                List<string> moduleEd=CCommon.StrSplitToList(modulePaths, ",");
                foreach (string path in moduleEd)
                    LoadUIAccording2ModulePath(path);
            }

            // Dic is set from a copy of the finished Dic3 and parsed, and only then can Module
            // Version and the version table be read from it.
            UICntDicRef.Dic = UICntDicRef.Dic3.MakeACopy();
            UICntDicRef.Dic.ParseUICntsDeeper();

            // CurModuleVer is updated only when the address value reads successfully; otherwise
            // the previous version stays.
            MemAddress ma = base.GetAddrFrmUIRef("Module Version");
            if (Mems.GetAlignmentOrBitLenValue(ma))
                CurModuleVer = ma.addrValue.u16;

            //通知重定位模块的版本。
            CMsg msg = new CMsg();
            // The "VerChange" message goes through the UI pipe and is also passed directly to the
            // "treeCon" controller when the current Spring context defines one.
            msg.MsgType = EMsgType.Custom;            
            msg.MsgTypeStr = "VerChange";
            env.UIMsgInPipe.BroadcastMsg(msg);
            //访问特殊的控件进行消息处理。
            if (SpringIoc.Cxt.ContainsObject("treeCon"))
            {
                (SpringIoc.Cxt["treeCon"] as ControllerBase).MsgHandlerBody(msg);
            }
            // Each listed memory gets a change message over its full range: a memory of Len 16
            // sends range 0 to 15.
            foreach (string s in informsMems)
            {
                SendMemChangeMsg(UIElePsr.ConsMmRange(s, 0, Mems[s].Len - 1), null, null, null);
               
            }
        }

        /// <summary>
        /// 检查指定的菜单项
        /// </summary>
        protected void CheckMenuItem()
        {
            //检测当前版本号的配置文件菜单。            
            Hashtable filePaths = (Hashtable)UICntDicRef.Dic.UICnts["默认配置文件相对路径"].cnt;
            // Looks up the file mapped to the current version, using its string form as the key,
            // so CurModuleVer 5 is looked up as "5".
            if (filePaths.Contains(CurModuleVer.ToString()))
            {
                string filePath=filePaths[CurModuleVer.ToString()].ToString();
                foreach(object item in this.ctrlDics.Keys)
                {
                    Hashtable dic = this.ctrlDics[item];
                    
                }
            }
        }
    }
}
