/*
 * Contract for attaching event handlers to a FrmBase form.
 */
using VelriFen.Frms;

namespace VelriFen.NewFrame
{
   public interface IFrmInitializor
    {
        void LoadEventHandler(FrmBase frm);
    }
}
