using System;
using System.Xml;

using GarleRio.Mux.CommonTypes;


namespace RemuxConfigReader
{
    public partial class CXmlDescriptors
    {
        /// <summary>
        /// ! \brief Gets one new descriptor: its tag, scope, private data specifier, insert mode and data
        /// </summary>
        private static ValueType GetNewDescriptor(XmlNode node)
        {
            return new NewDescriptorType(CXmlAttributes.GetDescrTagAttr(node),
                                         CXmlAttributes.GetPrivDataSpecifierAttr(node, false),
                                         CXmlAttributes.GetDescrTagScopeAttr(node),
                                         CXmlAttributes.GetDescrInsertModeAttr(node),
                                         CXmlAttributes.GetDescrDataAttr(node), null);
        }

        /// <summary>
        /// ! \brief Gets the new descriptors in the NewDescriptors child of a node; none when it has no such child
        /// </summary>
        public static ValueType[] GetChildNewDescriptors(XmlNode gNode)
        {
            XmlNode node = gNode.SelectSingleNode("NewDescriptors");
            return node == null ? new ValueType[0] : GetNewDescriptors(node);
        }

        /// <summary>
        /// ! \brief Set the Node's new descriptor settings in a child node of the given name
        /// </summary>
        public static void SetNewDescriptors(XmlDocument xmlDoc, XmlNode parentNode, ValueType[] newDescrs, string nodeName)
        {
            if (parentNode == null || newDescrs == null)
                return;

            XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, nodeName, "");
            for (int i = 0; i < newDescrs.Length; i++)
            {
                NewDescriptorType descr = (NewDescriptorType)newDescrs[i];
                XmlElement descrNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "Descriptor", "");
                CXmlAttributes.SetDescrTagAttr(descrNode, descr.m_DescrTag);
                CXmlAttributes.SetPrivDataSpecifierAttr(descrNode, descr.m_PrivDataSpecifier);
                CXmlAttributes.SetDescrTagScopeAttr(descrNode, descr.m_TagScope);
                CXmlAttributes.SetDescrInsertModeAttr(descrNode, descr.m_InsertMode);
                CXmlAttributes.SetDescrDataAttr(descrNode, descr.m_gDescrData);
            }
        }
    }
}
