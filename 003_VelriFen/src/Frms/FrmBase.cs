using System;
using System.Windows.Forms;
using VelriFen.Globals;

namespace VelriFen.Frms
{
    /// <summary>
    /// Plain base form. With bOpenCulture set and res given, the texts of the form and its
    /// controls are looked up in res when the form loads, before the Load handlers run.
    /// </summary>
    public class FrmBase : Form
    {
        protected bool bOpenCulture = false;
        protected ResourceCulture res = null;

        protected override void OnLoad(EventArgs e)
        {
            if (bOpenCulture && res != null)
                CultureControl(this);
            base.OnLoad(e);
        }

        /// <summary>
        /// Only captions are looked up: labels, buttons, check and radio boxes, group boxes, tab
        /// pages and the form. Text of input controls is data and stays as it is.
        /// </summary>
        protected void CultureControl(Control ctrl)
        {
            if ((ctrl is Label || ctrl is ButtonBase || ctrl is GroupBox || ctrl is TabPage || ctrl is Form)
                && ctrl.Text != "")
                ctrl.Text = res.GetString(ctrl.Text);
            foreach (Control c in ctrl.Controls)
                CultureControl(c);
        }
    }
}
