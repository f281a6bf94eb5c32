/*
 * Contract for an identified, typed record that round-trips through a string list and copies
 * itself.
 */
using System;
using System.Collections.Generic;

namespace VelriFen.LittleDB
{
    public interface IDataItem
    {
        void Lstr2Object( List<string> ls );
        List<string> Object2Lstr();
        string ID { get;set;}
        string Type { get;set;}
        IDataItem MakeACopy();
    }
}
