/*
 * Dictionary that XmlSerializer can read and write as item elements, each holding a key and a
 * value written by an XmlSerializer for its own type. The SerializationInfo constructor lets
 * BinaryFormatter rebuild it, because Dictionary deserializes through that constructor.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Runtime.Serialization;
  
  [Serializable]
  [XmlRoot("dictionary")]
  public class SerializableDictionary<TKey, TValue>
  : Dictionary<TKey, TValue>, IXmlSerializable, ISerializable
  {
    public SerializableDictionary(SerializationInfo info, StreamingContext ctxt)
    : base(info, ctxt)
    {
    }
    
    public SerializableDictionary() : base() {}
    
    #region IXmlSerializable Members
    public XmlSchema GetSchema()
    {
        return null;
        }
    
    public void ReadXml(XmlReader reader)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
        
        // A self-closing wrapper holds no items. Read moves past the wrapper's start either way,
        // so the early return leaves the reader after the element.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();

        if (wasEmpty) return;
    
        // Each pass consumes one item, and Add throws on a repeated key. MoveToContent skips
        // whitespace so the loop sees the wrapper's end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();
    
            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();
            
            this.Add(key, value);
            
            reader.ReadEndElement();
            reader.MoveToContent();
        }
        // Consumes the wrapper's end tag so the caller carries on after it.
        reader.ReadEndElement();
    }
    
    /// <summary>
    /// The caller writes the wrapper element; only the items are written here.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        foreach (TKey key in this.Keys)
        {
          writer.WriteStartElement("item");

          writer.WriteStartElement("key");
          keySerializer.Serialize(writer, key);
          writer.WriteEndElement();

          writer.WriteStartElement("value");
          TValue value = this[key];
          valueSerializer.Serialize(writer, value);
          writer.WriteEndElement();

          writer.WriteEndElement();
        }
    }
    #endregion
  }
