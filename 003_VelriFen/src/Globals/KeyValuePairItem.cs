/*
 * Wraps a KeyValuePair so it is displayed as its value text and compared on key and value
 * together.
 */
using System;
using System.Collections.Generic;

namespace VelriFen.Globals
{
    public class KeyValuePairItem<TKey, TValue>
    {
        protected KeyValuePair<TKey, TValue> item;

        public KeyValuePairItem(TKey key,TValue value){
             item = new KeyValuePair<TKey,TValue>(key,value);
        }
        public KeyValuePairItem()
        {
            item = default(KeyValuePair<TKey, TValue>);
        }

        public override bool Equals(Object obj)
        {
            if (!(obj is KeyValuePairItem<TKey, TValue>))
                return false;
            KeyValuePairItem<TKey, TValue> tempItem = (KeyValuePairItem<TKey, TValue>)obj;
            // Equal only when the other object is the same generic instantiation and both key and
            // value compare equal through KeyValuePair's value-type equality.
            return item.Equals(tempItem.item);
        }

        public override string ToString()
        {
            // The key is never shown; only the value's text is returned.
            return item.Value.ToString();
        }
    }
}
