/*
 * Reads and changes, at run time, whether a named property is browsable or read-only, as a
 * PropertyGrid shows it. Each method looks up the property's descriptor, takes the attribute of
 * the wanted type from its collection, and reads or writes that attribute's private flag through
 * reflection. The change is made on the attribute object returned by TypeDescriptor, not on obj.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace VelriFen.Globals
{
    public class PPGridOp
    {

        /// <summary>
        /// Writes the private "browsable" field of the BrowsableAttribute returned for
        /// propertyName. Passing true shows the property and false hides it.
        /// </summary>
        public static void SetPropertyVisibility(object obj, string propertyName, bool visible)
        {
            // Obtain type of BrowsableAttribute  
            Type browsable = typeof(BrowsableAttribute);
            // Obtain the PropertyDescriptorCollection  
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(obj);
            // Get the original AttributeCollection  
            AttributeCollection attrs = props[propertyName].Attributes;
            // Get the field "browsable"  
            FieldInfo field = browsable.GetField(
                "browsable", BindingFlags.NonPublic | BindingFlags.Instance);
            // Set visibility  
            field.SetValue(attrs[browsable], visible);
        }

        public static bool GetPropertyVisibility(object obj, string propertyName)
        {
            Type browsable = typeof(BrowsableAttribute);
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(obj);
            // An unknown propertyName gives a null descriptor, so this line throws
            // NullReferenceException.
            AttributeCollection attrs = props[propertyName].Attributes;
            // If the framework's private field is not found under this name, GetField returns null
            // and the next line throws.
            FieldInfo field = browsable.GetField(
                "browsable", BindingFlags.NonPublic | BindingFlags.Instance);
            // Unboxes the private flag; true means the property is shown.
            bool ret = (bool)field.GetValue(attrs[browsable]);
            return ret;
        }

        /// <summary>
        /// Same technique as SetPropertyVisibility, using ReadOnlyAttribute's private "isReadOnly"
        /// field.
        /// </summary>
        public static void SetPropertyReadOnly(object obj, string propertyName, bool readOnly)
        {
            // Obtain type of ReadOnlyAttribute  
            Type browsable = typeof(ReadOnlyAttribute);
            // Obtain the PropertyDescriptorCollection  
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(obj);
            // Get the original AttributeCollection  
            AttributeCollection attrs = props[propertyName].Attributes;
            // Get the field "isReadOnly"  
            FieldInfo field = browsable.GetField(
                "isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance);
            // Set read-only state  
            field.SetValue(attrs[browsable], readOnly);
        }

        public static bool GetPropertyReadOnly(object obj, string propertyName)
        {
            Type browsable = typeof(ReadOnlyAttribute);
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(obj);
            AttributeCollection attrs = props[propertyName].Attributes;
            FieldInfo field = browsable.GetField(
                "isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance);
            // true means the property is treated as read-only.
            bool ret = (bool)field.GetValue(attrs[browsable]);
            return ret;
        }
    }
}
