/*
 * Writes an object's public read/write properties as child elements of the element the caller has
 * open, and reads them back into an object. Serialize and DeSerialize pick properties through
 * StoredProperties and a serializer through SerializerFor, so for the same type both sides use the
 * same element names and skip the same properties. The serializer cache and the lazily built
 * wrapper map are shared static state, both guarded by a lock on the cache dictionary. DeSerialize
 * expects the reader on the start element that encloses what Serialize wrote.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using SydeMex.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// XML storage of settings objects: each public read/write property (not [XmlIgnore]) becomes
    /// an element named after it. Values of a type that has a TxmlWrapper (Color, Font, Image ...)
    /// are stored through the wrapper and rebuilt with IxmlGetBack.GetBack; properties whose type
    /// XmlSerializer cannot store are left out.
    /// </summary>
    internal static class TxmlSerializator
    {
        /// <summary>
        /// Cache keyed by the type actually serialized (the wrapper type when there is one); this
        /// dictionary instance is also the lock for the wrapper map.
        /// </summary>
        private static readonly Dictionary<Type, XmlSerializer> fSerializers = new Dictionary<Type, XmlSerializer>();
        /// <summary>
        /// Maps a wrapped type to its TxmlWrapper&lt;T&gt; subclass; it stays null until the first
        /// WrapperOf call fills it from this assembly's types.
        /// </summary>
        private static Dictionary<Type, Type> fWrappers;
        private static readonly XmlSerializerNamespaces fNoNamespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

        /// <summary>One serializer per type, made once (XmlSerializer builds an assembly per type).</summary>
        internal static XmlSerializer GetXmlSerializer(Type type)
        {
            lock (fSerializers)
            {
                XmlSerializer s;
                if (!fSerializers.TryGetValue(type, out s))
                {
                    // A type XmlSerializer cannot handle throws InvalidOperationException here
                    // before Add runs, so nothing is cached and the next call tries again.
                    s = new XmlSerializer(type);
                    fSerializers.Add(type, s);
                }
                return s;
            }
        }

        private static Type WrapperOf(Type type)
        {
            lock (fSerializers)
            {
                if (fWrappers == null)
                {
                    fWrappers = new Dictionary<Type, Type>();
                    // Only non-abstract classes whose direct base is TxmlWrapper<T> count; if two
                    // wrappers share one T, the later one in GetTypes order wins.
                    foreach (Type t in typeof(TxmlSerializator).Assembly.GetTypes())
                        if (!t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType
                            && t.BaseType.GetGenericTypeDefinition() == typeof(TxmlWrapper<>))
                            fWrappers[t.BaseType.GetGenericArguments()[0]] = t;
                }
            }
            // Walks up the base types, so a subclass of a wrapped type uses its base's wrapper;
            // interfaces are not looked at.
            for (Type t = type; t != null; t = t.BaseType)
            {
                Type w;
                if (fWrappers.TryGetValue(t, out w)) return w;
            }
            return null;
        }

        /// <summary>
        /// Indexers, properties without a public getter and setter, and those marked [XmlIgnore]
        /// are left out.
        /// </summary>
        private static IEnumerable<PropertyInfo> StoredProperties(object o)
        {
            foreach (PropertyInfo p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
                    && p.GetGetMethod() != null && p.GetSetMethod() != null && !p.IsDefined(typeof(XmlIgnoreAttribute), true))
                    yield return p;
        }

        /// <summary>
        /// Returns null when XmlSerializer rejects the type, which makes both Serialize and
        /// DeSerialize skip the property; wrapper is set either way.
        /// </summary>
        private static XmlSerializer SerializerFor(PropertyInfo p, out Type wrapper)
        {
            wrapper = WrapperOf(p.PropertyType);
            try { return GetXmlSerializer(wrapper ?? p.PropertyType); }
            catch (InvalidOperationException) { return null; }
        }

        internal static void Serialize(XmlWriter writer, object o)
        {
            foreach (PropertyInfo p in StoredProperties(o))
            {
                Type wrapper;
                XmlSerializer s = SerializerFor(p, out wrapper);
                object value = p.GetValue(o, null);
                // A null value writes no element, so reading back leaves that property at whatever
                // value the object already holds.
                if (s == null || value == null) continue;
                // The wrapper needs a public constructor that takes the wrapped value.
                if (wrapper != null) value = Activator.CreateInstance(wrapper, value);
                writer.WriteStartElement(p.Name);
                // Empty namespaces keep xmlns attributes off the nested value element.
                s.Serialize(writer, value, fNoNamespaces);
                writer.WriteEndElement();
            }
        }

        /// <summary>Reads the elements Serialize wrote into o; reads past the end of the enclosing element.</summary>
        internal static void DeSerialize(XmlReader reader, object o)
        {
            Dictionary<string, PropertyInfo> props = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo p in StoredProperties(o)) props[p.Name] = p;
            // This is read before ReadStartElement, because an empty enclosing element has no end
            // tag, and ReadEndElement must not be called for it.
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (empty) return;
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                PropertyInfo p;
                Type wrapper;
                // Elements that match no stored property, or whose type has no serializer, get a
                // null serializer and are skipped whole.
                XmlSerializer s = props.TryGetValue(reader.LocalName, out p) ? SerializerFor(p, out wrapper) : null;
                // An empty property element carries no value, so the property keeps its current
                // value.
                if (s == null || reader.IsEmptyElement)
                {
                    reader.Skip();
                    continue;
                }
                // Steps inside the property element so the serializer starts on the value's own
                // root element.
                reader.ReadStartElement();
                reader.MoveToContent();
                object value = s.Deserialize(reader);
                IxmlGetBack back = value as IxmlGetBack;
                // A value read through a wrapper is turned back into the property's type by
                // GetBack; any other value is set as read.
                p.SetValue(o, back != null ? back.GetBack() : value, null);
                reader.MoveToContent();
                reader.ReadEndElement();
            }
            // Consumes the enclosing end tag, leaving the reader after the whole block.
            reader.ReadEndElement();
        }
    }
}
