/*
 * Holds the connection options for the data-centre link and loads them from the application
 * config, turning one marker value of "defaultDNS" into localized text.
 */
using System;
using System.Text;
using VelriFen.Globals;

namespace CommManager.CusCls.General
{
    public class LinkOptions
    {
        public bool isIpOrDsn = true;
        public string ipAddr = "";
        public string dsn = ""; 
        public string dsnIP = "";
        public string dccPort = "9009";
        public string dccUserName = "";
        public string dccPwd = "";
       public void LoadFromAppCfg(SimpleCfgFile appCfg, CusStrResourceCulture res)
       {
           // IPORDSN equal to "1" gives true and any other value gives false; if the key is
           // missing, the default of true is kept.
           if (appCfg.Contains("IPORDSN")) isIpOrDsn = appCfg["IPORDSN"] == "1";
           ipAddr = appCfg.GetValue("IP地址");
           dccPort = appCfg.GetValue("端口号");
           dccUserName = appCfg.GetValue("用户名");
           dccPwd = appCfg.GetValue("密码");
           string dft=appCfg.GetValue("defaultDNS");
           if (dft != null)
           {
               // The marker value is replaced by its localized string from res. Any other non-null
               // value is used as is, and a null value leaves dsn unchanged.
               if (dft == "连接到厂家数据中心")
               {
                   dsn = res.GetString("连接到厂家数据中心");
               }
               else dsn = dft;
           }
       }
    }
}
