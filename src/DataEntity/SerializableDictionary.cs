/*
 * Lets a string-keyed dictionary go through XmlSerializer. Each entry is written as an Item
 * element with a Key attribute, and its value is a nested Value element handled by one shared
 * serializer per value type. ReadXml reads back exactly that shape inside whatever wrapper element
 * the caller's serializer opened.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Jalnovik.EDS.ExcelAddIn.DataEntityBase
{
    /// <summary>
    /// A dictionary by name that XmlSerializer can write and read, as Item elements with a Key.
    /// </summary>
    public class SerializableDictionary<TValue> : Dictionary<string, TValue>, IXmlSerializable
    {
        /// <summary>
        /// Static, so each closed TValue type builds its serializer only once, and every entry
        /// reuses it.
        /// </summary>
        static readonly XmlSerializer ValueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute("Value"));

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Must be read before ReadStartElement. For an empty wrapper such as <Data/> there is
            // no end tag, and the ReadEndElement at the end would fail.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }
            // MoveToContent skips whitespace. The loop ends at the wrapper's end tag, so any
            // element found here is taken to be an Item.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                var key = reader.GetAttribute("Key");
                reader.ReadStartElement("Item");
                // A duplicate Key in the XML makes Add throw, and the read stops.
                Add(key, (TValue)ValueSerializer.Deserialize(reader));
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// No wrapper element is written here, because XmlSerializer writes the property's own
        /// element around this content.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (var pair in this)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("Key", pair.Key);
                ValueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
            }
        }
    }
}
