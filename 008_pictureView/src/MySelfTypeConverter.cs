/*
 * Lets a property grid expand an object into its own properties, by returning that object's
 * properties from GetProperties and reporting that properties are supported.
 */
using System;
using System.ComponentModel;

namespace pictureView
{
    internal class MySelfTypeConverter : TypeConverter
    {
        public MySelfTypeConverter()
        {
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] filter)
        {
            return TypeDescriptor.GetProperties(value, filter);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
