/*
 * Keeps the application's language choice in step with a set of menu items and radio buttons that
 * each carry a Lan_choice value. Binding checks whichever control matches the configured choice. A
 * click stores the clicked control's choice in env.AppCfg, loads that language's string file and
 * re-checks the controls. It then broadcasts LanguageChanged so other controllers can refresh
 * their text.
 */
#define _Diag

using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen;
using System.Xml.XPath;
using System.IO;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ChangeLan : ControlClickCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // Only menu items and radio buttons with a Lan_choice entry are touched; a string
            // compare against the configured choice decides each one's Checked state, so only the
            // matching entries end up checked.
            if (ctrl is ToolStripMenuItem && ctrlDic.Contains("Lan_choice") )
            {
                if(ctrlDic["Lan_choice"].ToString() == env.AppCfg["Lan_choice"])
                    (ctrl as ToolStripMenuItem).Checked = true;
                else
                    (ctrl as ToolStripMenuItem).Checked = false;
            }
            else if (ctrl is RadioButton && ctrlDic.Contains("Lan_choice"))
            {
                if (ctrlDic["Lan_choice"].ToString() == env.AppCfg["Lan_choice"])
                    (ctrl as RadioButton).Checked = true;
                else
                    (ctrl as RadioButton).Checked = false;
            }
        }


        public override void ControlClickCon_Click(object sender, System.EventArgs e)
        {
            base.ControlClickCon_Click(sender, e);
            Hashtable ctrlDic = ctrlDics[sender] as Hashtable;
            // The config must be updated first, because both ChangeLanValue and CheckMenuItem read
            // Lan_choice back from env.AppCfg. A bound control without a Lan_choice entry gives
            // null here, and ToString throws.
            env.AppCfg["Lan_choice"] = ctrlDic["Lan_choice"].ToString();
            ChangeLanValue();
            CheckMenuItem();
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.LanguageChanged;
            env.UIMsgInPipe.BroadcastMsg(msg);
        }

       public void  CultureMsgBox()
       {
           // Each caption is fetched from StrRes by key, so this must run after SetCurrentCulture
           // has switched the string source.
           MessageBoxManager.OK = StrRes.GetString("确定");
           MessageBoxManager.Abort= StrRes.GetString("终止");
           MessageBoxManager.Retry = StrRes.GetString("重试");
           MessageBoxManager.Ignore = StrRes.GetString("忽略");
           MessageBoxManager.Cancel = StrRes.GetString("取消");
           MessageBoxManager.Yes = StrRes.GetString("是");
           MessageBoxManager.No = StrRes.GetString("否");
       }

       public void ChangeLanValue() 
       {

           if (UICntDicRef.Dic.UICnts.ContainsKey("LanFileIdxTable"))
           {
               // The chosen language is looked up in the LanFileIdxTable content to get a file
               // name, which is appended to the executable's directory. If the table entry or the
               // file is absent, nothing is reloaded, yet the click still broadcasts
               // LanguageChanged.
               string newLanPath = CCommon.GetExeDirPath() + CCommon.GetStrInStrPairs(env.AppCfg["Lan_choice"], UICntDicRef.Dic.UICnts["LanFileIdxTable"].cnt.ToString());
               if (File.Exists(newLanPath))
               {
                   StrRes.SetCurrentCulture(newLanPath,env.AppCfg["Lan_choice"]);
                   CultureMsgBox();
               }

           }



       }

         public void  CheckMenuItem()
        {
 
        System.Collections.IEnumerator myEnumerator = 
           ctrlDics.Keys.GetEnumerator();
 
        while ( myEnumerator.MoveNext() )            
        {
        object i = myEnumerator.Current;
          
            Hashtable ctrlDic = ctrlDics[i] as Hashtable;

            // Applies the same rule as AddUIEle to every bound control, so the previously selected
            // entry is unchecked and the new one checked.
            if (i is ToolStripMenuItem && ctrlDic.Contains("Lan_choice"))
            {

                if (ctrlDic["Lan_choice"].ToString() == env.AppCfg["Lan_choice"])
                    (i as ToolStripMenuItem).Checked = true;
                else
                    (i as ToolStripMenuItem).Checked = false;
            }
            else if (i is RadioButton && ctrlDic.Contains("Lan_choice"))
            {
                if (ctrlDic["Lan_choice"].ToString() == env.AppCfg["Lan_choice"])
                    (i as RadioButton).Checked = true;
                else
                    (i as RadioButton).Checked = false;
            }
        }

        }

    }
}
