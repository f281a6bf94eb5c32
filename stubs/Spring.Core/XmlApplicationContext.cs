// Stands in for Spring.NET's Spring.Core (not served by NuGet): a small object container. It reads Spring's
// objects XML (<objects xmlns="http://www.springframework.net">: object id/type/init-method/singleton,
// property (or public field) value/ref, nested list, dictionary and object; a dotted property name; a list given
// to a collection property without a setter is added to it) and builds the objects by reflection. Singletons are
// created on first request and kept; a child context looks up in its parent what it does not define itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Spring.Objects.Factory;

namespace Spring.Context
{
    public interface IApplicationContext
    {
        bool ContainsObject(string name);
        object GetObject(string name);
        object this[string name] { get; }
    }
}

namespace Spring.Objects.Factory
{
    /// <summary>
    /// Thrown by GetObject for a name that neither the context nor its parents define.
    /// </summary>
    public class NoSuchObjectDefinitionException : Exception
    {
        public NoSuchObjectDefinitionException(string name)
            : base("No object named '" + name + "' is defined")
        {
        }
    }
}

namespace Spring.Context.Support
{
    public class XmlApplicationContext : IApplicationContext
    {
        private readonly IApplicationContext parent;
        private readonly Dictionary<string, XElement> definitions = new Dictionary<string, XElement>();
        private readonly Dictionary<string, object> singletons = new Dictionary<string, object>();
        private readonly object lockObj = new object();

        public XmlApplicationContext(string path)
            : this(null, path)
        {
        }

        /// <summary>
        /// The path is a plain file path; '\' separators are taken as '/' where the system uses '/'.
        /// </summary>
        public XmlApplicationContext(IApplicationContext parent, string path)
        {
            this.parent = parent;
            if (Path.DirectorySeparatorChar == '/')
                path = path.Replace('\\', '/');
            foreach (XElement obj in XDocument.Load(path).Root.Elements().Where(e => e.Name.LocalName == "object"))
                definitions[(string)obj.Attribute("id")] = obj;
        }

        public bool ContainsObject(string name)
        {
            return definitions.ContainsKey(name) || (parent != null && parent.ContainsObject(name));
        }

        public object this[string name]
        {
            get { return GetObject(name); }
        }

        public object GetObject(string name)
        {
            lock (lockObj)
            {
                XElement def;
                if (!definitions.TryGetValue(name, out def))
                {
                    if (parent != null && parent.ContainsObject(name))
                        return parent.GetObject(name);
                    throw new NoSuchObjectDefinitionException(name);
                }
                object obj;
                if (singletons.TryGetValue(name, out obj))
                    return obj;
                return CreateObject(def, name);
            }
        }

        /// <summary>
        /// A singleton is kept before its properties are set, so two objects may refer to each other.
        /// </summary>
        private object CreateObject(XElement def, string name)
        {
            Type type = ResolveType((string)def.Attribute("type"));
            object obj = Activator.CreateInstance(type);
            if (name != null && (string)def.Attribute("singleton") != "false")
                singletons[name] = obj;
            foreach (XElement prop in def.Elements().Where(e => e.Name.LocalName == "property"))
            {
                // A dotted name reaches a property's property ("ContentPanel.Controls").
                string[] path = ((string)prop.Attribute("name")).Split('.');
                object target = obj;
                for (int i = 0; i < path.Length - 1; i++)
                {
                    MemberInfo step = FindProperty(target.GetType(), path[i]);
                    target = step is FieldInfo ? ((FieldInfo)step).GetValue(target) : ((PropertyInfo)step).GetValue(target, null);
                }
                MemberInfo member = FindProperty(target.GetType(), path[path.Length - 1]);
                if (member is FieldInfo)
                {
                    ((FieldInfo)member).SetValue(target, PropertyValue(prop, ((FieldInfo)member).FieldType));
                    continue;
                }
                PropertyInfo pi = (PropertyInfo)member;
                // A collection without a setter (Controls, Items, DropDownItems) takes the list's elements.
                if (!pi.CanWrite && typeof(IList).IsAssignableFrom(pi.PropertyType))
                    foreach (object item in (IList)PropertyValue(prop, typeof(List<object>)))
                        ((IList)pi.GetValue(target, null)).Add(item);
                else
                    pi.SetValue(target, PropertyValue(prop, pi.PropertyType), null);
            }
            string initMethod = (string)def.Attribute("init-method");
            if (!string.IsNullOrEmpty(initMethod))
                type.GetMethod(initMethod, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null, Type.EmptyTypes, null).Invoke(obj, null);
            return obj;
        }

        /// <summary>
        /// The most derived property of that name, so a property hidden with "new" is not ambiguous; else a public
        /// field of that name.
        /// </summary>
        private static MemberInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (pi != null)
                    return pi;
            }
            FieldInfo fi = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (fi != null)
                return fi;
            throw new MissingMemberException(type.FullName, name);
        }

        /// <summary>
        /// "Full.Type.Name, Assembly" through Type.GetType, else the name searched in every loaded assembly.
        /// </summary>
        private static Type ResolveType(string typeName)
        {
            Type type = Type.GetType(typeName);
            if (type != null)
                return type;
            string fullName = typeName.Split(',')[0].Trim();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = asm.GetType(fullName);
                if (type != null)
                    return type;
            }
            throw new TypeLoadException("Cannot resolve type '" + typeName + "'");
        }

        /// <summary>
        /// A property or entry gives its value by a value attribute, a ref attribute or one child element.
        /// </summary>
        private object PropertyValue(XElement el, Type target)
        {
            if (el.Attribute("value") != null)
                return ConvertValue((string)el.Attribute("value"), target);
            if (el.Attribute("ref") != null)
                return GetObject((string)el.Attribute("ref"));
            return ElementValue(el.Elements().First(), target);
        }

        private object ElementValue(XElement el, Type target)
        {
            switch (el.Name.LocalName)
            {
                case "value":
                    return ConvertValue(el.Value, target);
                case "ref":
                    return GetObject((string)el.Attribute("object"));
                case "object":
                    return CreateObject(el, null);
                case "list":
                    return BuildList(el, target);
                case "dictionary":
                    return BuildDictionary(el, target);
            }
            throw new NotSupportedException("<" + el.Name.LocalName + "> in objects XML");
        }

        /// <summary>
        /// Strings go through the type's TypeDescriptor converter (numbers, bool, enums, Color, Size, Point ...).
        /// </summary>
        private static object ConvertValue(string text, Type target)
        {
            if (target == typeof(string) || target == typeof(object))
                return text;
            Type type = Nullable.GetUnderlyingType(target) ?? target;
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        /// <summary>
        /// The generic argument of IEnumerable&lt;T&gt; (or IDictionary&lt;K,V&gt;) that the target is or implements.
        /// </summary>
        private static Type[] GenericArgs(Type target, Type genericDef)
        {
            if (target.IsGenericType && target.GetGenericTypeDefinition() == genericDef)
                return target.GetGenericArguments();
            Type iface = target.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericDef);
            return iface == null ? null : iface.GetGenericArguments();
        }

        /// <summary>
        /// An array, or a List&lt;T&gt; / ArrayList for an interface target, or the target's own collection type.
        /// </summary>
        private object BuildList(XElement el, Type target)
        {
            Type[] args = target.IsArray ? new[] { target.GetElementType() } : GenericArgs(target, typeof(IEnumerable<>));
            Type elemType = args == null ? typeof(object) : args[0];
            List<object> items = el.Elements().Select(e => ElementValue(e, elemType)).ToList();
            if (target.IsArray)
            {
                Array arr = Array.CreateInstance(elemType, items.Count);
                for (int i = 0; i < items.Count; i++)
                    arr.SetValue(items[i], i);
                return arr;
            }
            IList list;
            if (target.IsInterface || target.IsAbstract)
                list = args == null ? new ArrayList() : (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elemType));
            else
                list = (IList)Activator.CreateInstance(target);
            foreach (object item in items)
                list.Add(item);
            return list;
        }

        /// <summary>
        /// &lt;entry key=".." value=".."/&gt;, or an entry whose one child element (ref, value, object, list ...) is the value.
        /// </summary>
        private object BuildDictionary(XElement el, Type target)
        {
            Type[] args = GenericArgs(target, typeof(IDictionary<,>));
            IDictionary dic;
            if (target.IsInterface || target.IsAbstract)
                dic = args == null ? new Hashtable() : (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
            else
                dic = (IDictionary)Activator.CreateInstance(target);
            foreach (XElement entry in el.Elements().Where(e => e.Name.LocalName == "entry"))
                dic.Add(ConvertValue((string)entry.Attribute("key"), args == null ? typeof(object) : args[0]),
                        PropertyValue(entry, args == null ? typeof(object) : args[1]));
            return dic;
        }
    }
}
