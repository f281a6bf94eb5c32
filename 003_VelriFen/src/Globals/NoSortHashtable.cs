/*
 * A Hashtable that also records its keys in the order they were first added, so Keys enumerates
 * that order instead of hash order. Add, the indexer setter, Clear and Remove all keep the list in
 * step with the table.
 */
using System;
using System.Collections;  
using System.Collections.Generic;

namespace VelriFen.Globals
{
    public class NoSortHashtable : Hashtable
    {
        private ArrayList keys = new ArrayList();  

        public NoSortHashtable()  
        {  
        } 

        public override void Add(object key, object value)  
        {  
            base.Add (key, value);  
            // base.Add throws ArgumentException on a duplicate key before reaching here, so a key
            // never enters the list twice by this path.
            if (!keys.Contains(key))  
            keys.Add(key);  
        } 

        public override ICollection Keys  
        {  
            get { return keys; }  
        }

        public override object this[object key] 
        {
            get  
            {  
                return base[key];  
            }  
            set  
            {  
                base[key] = value;  
                // Assigning to an existing key replaces only the value and keeps the key's
                // original position. Contains is a linear scan, so each insert costs O(n) in the
                // number of keys.
                if (!keys.Contains(key))  
                    keys.Add(key);  
            }  
        }  

        public override void Clear()  
        {  
            base.Clear ();  
            keys.Clear ();  
        }

        public override void Remove(object key)  
        {  
            base.Remove (key);  
            keys.Remove (key);  
        }  
    }
}
