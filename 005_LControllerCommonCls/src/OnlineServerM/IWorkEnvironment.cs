/*
 * Declares the work environment: one initialisation call plus logging and message output, each
 * taking a string, with timestamped variants for some of them.
 */
using System.Net.Sockets;

using System.Windows.Forms;


namespace OnlineServerM
{
    //工作環境：IWorkEnvironment
    public interface IWorkEnvironment
    {
        void InitialEnvironment(); // 初始化環境
        void WirteLog(string strMsg);  //記錄日誌
        void WriteLogWithTime(string strMsg); //带有当前时间的记录日志
        void MsgOut(string strMsg);//立即顯示消息
        void MsgOutAndWriteLog(string strMsg); //顯示消息並且記錄日誌
        void MsgOutAndWriteLogWithTime(string strMsg);//显示消息并且记录日志
    }

}
