using System;

namespace VelriFen.Xml
{
    /// <summary>
    /// Base of the units that are written to XML; ID tells one unit from another.
    /// </summary>
    [Serializable]
    public class XmlSerializeBase
    {
        public string ID = "";
    }
}
