/*
 * Holds one device entry's identifier, ordinal and display text through plain get/set properties,
 * along with a USB flag table that every entry shares.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
namespace LControllerCommonCls.CusCls
{
    public class DeviceViewItem
    {
        #region members
        /// <summary>
        /// The empty-string defaults mean ID and ViewStr return null only if null is assigned.
        /// </summary>
        protected string id = "";
        protected uint ordinal = 0;
        /// <summary>
        /// 使用USB通信时用到的标示
        /// </summary>
        public static bool[] usbOrdinal = new bool[255];
        protected string viewStr = "";
        #endregion
        #region Properties
        public string ID
        {
            set { id = value; }
            get { return id; }
        }
        public uint Ordinal
        {
            set { ordinal = value; }
            get { return ordinal; }
        }
        public string ViewStr
        {
            set { viewStr = value; }
            get { return viewStr; }
        }
        #endregion
        public DeviceViewItem()
        {
        }

        public void Dispose()
        {
        }
    }
}
