/*
 * Holds one printable line: its text and the font to draw it with, which defaults to 黑体 at size 12
 * when no font is given.
 */
using System.Drawing;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintItemInfo
    {
        public string txt = "";
        public Font ft = new Font("黑体", 12);
        public PrintItemInfo(string txt="", Font font=null)
        {
            this.txt=txt;
            if(font!=null)ft=font;
        }
    }
}
