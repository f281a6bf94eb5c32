/*
 * Watches the messages of the window handle it is attached to and raises DeActivate on each left
 * mouse-button press.
 */
using System.Windows.Forms;

namespace MelleTor.UCs
{
    /// <summary>
    /// Listen to the Windows message
    /// </summary>
    class MessageTool : NativeWindow
    {
        /// <summary>
        /// 鼠标左键事件
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;
        event DeActivateEventHandler mDeActivate;

        public event DeActivateEventHandler DeActivate
        {
            add { mDeActivate += value; }
            remove { mDeActivate -= value; }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN)
            {
                System.Diagnostics.Debug.WriteLine(m);
                // Raised only when a handler is attached; the event passes no arguments.
                if (mDeActivate != null)
                {
                    mDeActivate();
                }
            }

            // The message is then passed on, so the window still handles the click normally.
            base.WndProc(ref m);


        }
    }
}
