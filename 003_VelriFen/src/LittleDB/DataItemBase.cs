/*
 * Holds the simplest record the LittleDB store reads and writes: an ID and a type name, turned
 * into a list of strings for one file line and filled back from such a list.
 */
namespace VelriFen.LittleDB
{
    using VelriFen.Globals;
    using System;
    using System.Collections.Generic;

    public class DataItemBase : IDataItem
    {
        protected string id;
        protected string type;

        public DataItemBase()
        {
            this.id = "";
            this.type = "";
        }

        public virtual IDataItem MakeACopy()
        {
            return (CCommon.MakeACopy(this) as IDataItem);
        }

        public virtual List<string> Object2Lstr()
        {
            return new List<string> { this.ID, this.Type };
        }

        /// <summary>
        /// Fields past the second are ignored, so subclasses can append their own. A list with
        /// fewer than two entries leaves ID and Type unchanged.
        /// </summary>
        public virtual void Lstr2Object(List<string> ls)
        {
            if (ls.Count >= 2)
            {
                this.ID = ls[0];
                this.Type = ls[1];
            }
        }

        public virtual string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public virtual string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }
    }
}
