using System;
using System.IO;
using System.Xml.Serialization;

namespace PeldeZa.CusClass
{
    /// <summary>
    /// 服务配置: the server options, kept as XML (root element DCConfigXmlReader, one element per
    /// option) in the file that App.config's configFileName names. LoadXml remembers the file and
    /// SaveXml writes back to it; options missing from the file keep the values below. The console
    /// gets and returns the options as this object.
    /// </summary>
    [Serializable]
    public class DCConfigXmlReader
    {
        #region DTU
        public ushort DTUListeningPort = 9001;
        public int DTULinkAmounts = 1000;
        /// <summary>
        /// DTU登录口令
        /// </summary>
        public string DTULogonPwd = "";
        /// <summary>
        /// How many heartbeats in a row must show the same new interval before it is taken.
        /// </summary>
        public int IntervalDetectedNoChangeTimes = 3;
        #endregion

        #region DCC
        public bool BListenDCC = true;
        public ushort DCCListeningPort = 9002;
        public int DCCLinkAmounts = 100;
        /// <summary>
        /// When false every DCC logon is taken.
        /// </summary>
        public bool BValidatingDCC = true;
        public string DCCUserName = "";
        public string DCCLogonPwd = "";
        #endregion

        /// <summary>
        /// 网络服务随服务启动
        /// </summary>
        public bool BNetServicesBootedWithServer = true;

        [XmlIgnore]
        public string xmlPath = "";

        public void LoadXml(string path)
        {
            xmlPath = path;
            XmlSerializer xs = new XmlSerializer(typeof(DCConfigXmlReader));
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                ((DCConfigXmlReader)xs.Deserialize(fs)).CopyTo(this);
            }
        }

        public void SaveXml()
        {
            XmlSerializer xs = new XmlSerializer(typeof(DCConfigXmlReader));
            using (FileStream fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write))
            {
                xs.Serialize(fs, this);
            }
        }

        /// <summary>
        /// Copies the options, not the file path.
        /// </summary>
        public void CopyTo(DCConfigXmlReader cfg)
        {
            cfg.DTUListeningPort = DTUListeningPort;
            cfg.DTULinkAmounts = DTULinkAmounts;
            cfg.DTULogonPwd = DTULogonPwd;
            cfg.IntervalDetectedNoChangeTimes = IntervalDetectedNoChangeTimes;
            cfg.BListenDCC = BListenDCC;
            cfg.DCCListeningPort = DCCListeningPort;
            cfg.DCCLinkAmounts = DCCLinkAmounts;
            cfg.BValidatingDCC = BValidatingDCC;
            cfg.DCCUserName = DCCUserName;
            cfg.DCCLogonPwd = DCCLogonPwd;
            cfg.BNetServicesBootedWithServer = BNetServicesBootedWithServer;
        }
    }
}
