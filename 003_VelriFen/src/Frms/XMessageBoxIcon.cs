/*
 * Icon choices for a custom message box: error, question, warning, information and delete.
 */
using System.Windows.Forms;
using System.Resources;

namespace VelriFen.Frms
{
    public enum XMessageBoxIcon
    {
        Error,
        Question,
        Warning,
        Information,Delete
    }



}
