/*
 * Loads an image once, when an element is registered, and assigns it to a ToolStripItem, Button or
 * PictureBox; this controller has no memory binding.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using System.Collections;

using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;


namespace VelriFen.ControllerFrame.Controllers
{
    public class ImageCon : ControllerBase
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            string fileStr = "";
            string root = CCommon.GetExeDirPath();
            Image img = null;
            if(ctrlDic.Contains("Image"))
            {
                // The "Image" value is appended to the executable directory path with no separator
                // added. If the resulting file does not exist, img stays null and nothing is
                // assigned.
                fileStr = root + ctrlDic["Image"].ToString();
                if (System.IO.File.Exists(fileStr))
                {
                    img = Image.FromFile(fileStr);
                }
            }
            if (img == null)
                return;
            // Element types other than these three are registered but get no image.
            if (ctrl is ToolStripItem)
                (ctrl as ToolStripItem).Image = img;
            else if (ctrl is Button)
                (ctrl as Button).Image = img;
            else if (ctrl is PictureBox)
                (ctrl as PictureBox).Image = img;
        }
    }
}
