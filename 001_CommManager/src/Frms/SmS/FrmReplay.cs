/*
 * Message replay form derived from FrmBaseController, holding the designer setup and the dispose
 * pattern.
 */
using VelriFen.Frms;
using System.Windows.Forms;
using AppCommonClassLibrary;
using CommManager.CusCls;
using CommManager.CusCls.SmSModbus;
using VelriFen;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using VelriFen.NetWork;
using VelriFen.UCs;

namespace CommManager.Frms.SmS
{
    /// <summary>
    /// 报文再现    
    /// </summary>
    public class FrmReplay : FrmBaseController
    {
        protected override void Dispose(bool disposing)
        {
            // The null check covers a form whose designer added no components; base disposal runs
            // in either case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        { 
        }
    }
}
