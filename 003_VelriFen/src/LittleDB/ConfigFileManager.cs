/*
 * Holds three process-wide IConfigBase references, a current configuration and two backup slots,
 * as static fields behind plain get/set properties; assignment stores the reference as given, and
 * each slot is null until something sets it.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace VelriFen.LittleDB
{
    /// <summary>
    /// 配置文件的管理类
    /// </summary>
    public class ConfigFileManager
    {
        #region 全局引用
        protected static IConfigBase current = null;
        public static IConfigBase Current
        {
            get { return current; }
            set { current = value; }
        }

        protected static IConfigBase backup = null;
        public static IConfigBase Backup
        {
            get { return backup; }
            set { backup = value; }
        }
        protected static IConfigBase backup2 = null;
        public static IConfigBase Backup2
        {
            get { return backup2; }
            set { backup2 = value; }
        }
        #endregion
    }
}
