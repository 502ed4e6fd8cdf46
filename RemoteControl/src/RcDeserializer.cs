using System;
using System.Globalization;
using System.Net;
using System.Xml;

namespace RemoteControl
{
	/// <summary>
	/// Reads a message written by RcSerializer.
	/// </summary>
	public class RcDeserializer
	{
		private XmlDocument m_Doc;

		public XmlNode RootNode
		{
			get { return m_Doc.DocumentElement; }
		}

		/// <summary>
		/// Loads the xml text; throws XmlException if it is not well formed.
		/// </summary>
		public void Start(string xml)
		{
			m_Doc = new XmlDocument();
			m_Doc.LoadXml(xml);
		}

		public string GetElementName()
		{
			return m_Doc.DocumentElement.Name;
		}

		/// <summary>
		/// Reads the attribute as the given type into value. If the attribute is missing or
		/// does not hold a value of that type, value is set to defaultValue and false returned.
		/// </summary>
		public bool GetAttributeValue(XmlNode node, string name, Type type, ref object value,
			object defaultValue = null)
		{
			value = defaultValue;
			XmlAttribute attr = node.Attributes[name];
			if (attr == null)
			{
				return false;
			}
			try
			{
				if (type.IsEnum)
					value = Enum.Parse(type, attr.Value);
				else if (type == typeof(IPAddress))
					value = IPAddress.Parse(attr.Value);
				else
					value = Convert.ChangeType(attr.Value, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				value = defaultValue;
				return false;
			}
			return true;
		}
	}
}
