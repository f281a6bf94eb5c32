
/*
 * Stores a DTU id and alias, shows them together as one display string, and counts two instances
 * as equal when their id strings match.
 */
namespace PeldeZa.CusClass
{
    public class DTUInfoForDCSimpleVersion
    {
        
        public string id = "";
        public string Alias = "";
        public string ViewStr
        {
            // Example: Alias "Pump" and id "07" give "Pump(07)".
            get { return Alias + "(" + id + ")"; }
        }
        public DTUInfoForDCSimpleVersion ID
        {
            get { return this; }
        }

        public override bool Equals(object obj)
        {
            DTUInfoForDCSimpleVersion temp = (DTUInfoForDCSimpleVersion)obj;
            if (temp == null)
                return false;
            if (temp.id == id)
                return true;
            else
                return false;
        }

    }
}
