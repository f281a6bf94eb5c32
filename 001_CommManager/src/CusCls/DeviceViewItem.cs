/*
 * Holds one device entry for display, with an ID, an ordinal and a display string, each a plain
 * property over a protected field, plus a shared static table of 255 USB number flags.
 */
using System.Data.OleDb;

using System.Windows.Forms;

namespace CommManager.CusCls
{
    /// <summary>
    /// 设备显示项
    /// </summary>
    public class DeviceViewItem
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        protected string id = "";
        /// <summary>
        /// 设备序号
        /// </summary>
        public uint Ordinal
        {
            get { return ordinal; }
            set { ordinal = value; }
        }
        protected uint ordinal = 0;
        /// <summary>
        /// 显示字符串
        /// </summary>
        public string ViewStr
        {
            get { return viewStr; }
            set { viewStr = value; }
        }
        protected string viewStr = "";

        /// <summary>
        /// USB编号，每个USB在主窗体接口中都有唯一的ID。
        /// </summary>
        public static bool[] usbOrdinal = new bool[255];

        /// <summary>
        /// Leaves every field at its declared default: empty ID and ViewStr, ordinal zero.
        /// </summary>
        public DeviceViewItem()
        {
        }

        /// <summary>
        /// Releases nothing, since the item holds only its strings and ordinal.
        /// </summary>
        public void Dispose()
        {
            
        }
        

    }  
    
}
