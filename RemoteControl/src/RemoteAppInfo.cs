/*
 * Holds a remote application's name and four version numbers, and converts them to and from one
 * XML element whose attributes use the same names. ParseXml requires the name attribute and treats
 * the version attributes as optional. It reports SuccessParsSkipped when the element carries
 * attributes it does not read.
 */
using System.Xml;
using System.Resources;

namespace RemoteControl
{
    public struct RemoteAppInfo
	{
		public RemoteAppInfo(RemoteControl.RemoteAppName remoteAppName, int majorVersion, int minorVersion, int bugFixVersion, int buildNumber)
		{
			this.m_RemoteAppName = remoteAppName;
			this.m_MajorVersion = majorVersion;
			this.m_MinorVersion = minorVersion;
			this.m_BugFixVersion = bugFixVersion;
			this.m_BuildNumber = buildNumber;
		}

		public RemoteControl.RemoteAppName RemoteAppName
		{
			get { return m_RemoteAppName; }
			set { m_RemoteAppName = value; }
		}

		public int MajorVersion
		{
			get { return m_MajorVersion; }
			set { m_MajorVersion = value; }
		}

		public int MinorVersion
		{
			get { return m_MinorVersion; }
			set { m_MinorVersion = value; }
		}

		public int BugFixVersion
		{
			get { return m_BugFixVersion; }
			set { m_BugFixVersion = value; }
		}

		public int BuildNumber
		{
			get { return m_BuildNumber; }
			set { m_BuildNumber = value; }
		}

		/// <summary>
		/// Because this is a struct, calling ParseXml on a copy fills only that copy.
		/// </summary>
		public ResultCode ParseXml(XmlNode node, RcDeserializer deser)
		{
			// A null node or deserializer gives FormatError without touching any field.
			if ((node != null) && (deser != null))
			{
				// foundCount counts the recognised attributes that were present; comparing it with
				// the element's attribute count detects extra ones.
				int foundCount = 0;
				object value = null;

				if (!deser.GetAttributeValue(node, "RemoteAppName", typeof(RemoteAppName), ref value, null))
				{
					return ResultCode.FormatError;
				}
				{
					RemoteAppName remoteAppName = (RemoteAppName)value;
					m_RemoteAppName = remoteAppName;
				}
				++foundCount;

				// A missing version attribute is not an error; the code casts value either way,
				// relying on the 0 default passed in.
				if (deser.GetAttributeValue(node, "MajorVersion", typeof(int), ref value, 0))
				{
					++foundCount;
				}
				int majorVersion = (int)value;
				m_MajorVersion = majorVersion;

				if (deser.GetAttributeValue(node, "MinorVersion", typeof(int), ref value, 0))
				{
					++foundCount;
				}
				int minorVersion = (int)value;
				m_MinorVersion = minorVersion;

				if (deser.GetAttributeValue(node, "BugFixVersion", typeof(int), ref value, 0))
				{
					++foundCount;
				}
				int bugFixVersion = (int)value;
				m_BugFixVersion = bugFixVersion;

				if (deser.GetAttributeValue(node, "BuildNumber", typeof(int), ref value, 0))
				{
					++foundCount;
				}
				int buildNumber = (int)value;
				m_BuildNumber = buildNumber;

				// Example: attributes RemoteAppName, MajorVersion, BuildNumber and one
				// unrecognised attribute give foundCount 3 against a count of 4. The result is
				// SuccessParsSkipped, with MinorVersion and BugFixVersion at 0.
				if (node.Attributes.Count != foundCount)
				{
					return ResultCode.SuccessParsSkipped;
				}
				return ResultCode.Success;
			}
			else
			{
				return ResultCode.FormatError;
			}
		}

		/// <summary>
		/// Writes the five values under the same attribute names that ParseXml reads, so the output
		/// parses back to the same values.
		/// </summary>
		public void ToXml(string name, RcSerializer ser)
		{
			ser.StartElement(name);
			ser.AddAttribute("RemoteAppName", m_RemoteAppName);
			ser.AddAttribute("MajorVersion", m_MajorVersion);
			ser.AddAttribute("MinorVersion", m_MinorVersion);
			ser.AddAttribute("BugFixVersion", m_BugFixVersion);
			ser.AddAttribute("BuildNumber", m_BuildNumber);
			ser.EndElement();
		}

		private RemoteControl.RemoteAppName m_RemoteAppName;
		private int m_MajorVersion;
		private int m_MinorVersion;
		private int m_BugFixVersion;
		private int m_BuildNumber;
	}

}
