/*
 * Holds one input record's display strings, instruction text and five raw shorts, two of which are
 * packed into Value.
 */
namespace LControllerCommonCls.CusCls
{
    public class InputRecordDefine
    {

        private string viewStrOri;
        public string ViewStr { get { return viewStr; } set { viewStr = value; } }
        public string ViewStrOri { get { return viewStrOri; } set { viewStrOri = value; } }

        public short Value
        {
            get
            {
                // Shifts values[0] left four bits and ORs in values[4], so 3 and 5 give 0x35,
                // which is 53.
                return (short)((values[0] << 4) | values[4]);
            }
        }
        public short[] values = new short[5];
        protected string viewStr = "";
        public string inst = "";
    }
}
