using System;
using System.Globalization;
using System.Xml;

namespace RemoteControl
{
	/// <summary>
	/// Writes a message as XML: the root element is named after the message class, the values
	/// are attributes, nested parameter sets are child elements.
	/// </summary>
	public class RcSerializer
	{
		private XmlDocument m_Doc;
		private XmlElement m_CurElement;

		public void Start(RcMsg msg)
		{
			m_Doc = new XmlDocument();
			m_CurElement = m_Doc.CreateElement(msg.GetType().Name);
			m_Doc.AppendChild(m_CurElement);
		}

		public void AddAttribute(string name, object value)
		{
			IFormattable formattable = value as IFormattable;
			m_CurElement.SetAttribute(name, formattable != null ?
				formattable.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value));
		}

		public void StartElement(string name)
		{
			m_CurElement = (XmlElement)m_CurElement.AppendChild(m_Doc.CreateElement(name));
		}

		public void EndElement()
		{
			m_CurElement = (XmlElement)m_CurElement.ParentNode;
		}

		public string Finish()
		{
			return m_Doc.OuterXml;
		}
	}
}
