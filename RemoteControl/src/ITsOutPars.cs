using System;
using System.Xml;

namespace RemoteControl
{
    /// <summary>
    /// Parameters of one kind of transport stream output (ASI, SPI, J.83,
    /// DVB-H/S/T, IP).
    /// </summary>
    public interface ITsOutPars
    {
        /// <summary>
        /// Parses the content of the specified XML node.
        /// </summary>
        ResultCode ParseXml(XmlNode node, RcDeserializer deser);

        /// <summary>
        /// Serializes the content of the current instance.
        /// </summary>
        void ToXml(String name, RcSerializer ser);
    }
}
