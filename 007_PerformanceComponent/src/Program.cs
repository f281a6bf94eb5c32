using System;
using System.Windows.Forms;
using PerformanceComponent.BagProClass;
using PerformanceComponent.Frms;

namespace PerformanceComponent
{
    static class Program
    {
        /// <summary>
        /// Listens on 8001 (CNetManager); received event bags go through CServerBagDispatcher to
        /// the main window, which lists the links and the events.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            FrmPerformanceMonitor frm = new FrmPerformanceMonitor();
            CServerBagDispatcher dispatcher = new CServerBagDispatcher();
            dispatcher.msgBroadcastor = frm;
            CNetManager netManager = new CNetManager();
            netManager.msgBroadcastor = dispatcher;
            dispatcher.Start();
            netManager.Start();
            Application.Run(frm);
            netManager.Stop();
            dispatcher.Stop();
        }
    }
}
