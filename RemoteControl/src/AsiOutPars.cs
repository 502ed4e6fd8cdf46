using System;
using System.Xml;

namespace RemoteControl
{
    /// <summary>
    /// Struct containing the parameters of a ASI output.
    /// </summary>
    public struct AsiOutPars : ITsOutPars
    {
        #region Fields
        Int32 m_Bitrate;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the bitrate of the output [bit/s].
        /// </summary>
        public Int32 Bitrate
        {
            get
            {
                return m_Bitrate;
            }
            set
            {
                m_Bitrate = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize the struct.
        /// </summary>
        /// <param name="bitrate">The bitrate of the output [bit/s].</param>
        public AsiOutPars(Int32 bitrate)
        {
            m_Bitrate = bitrate;
        }

        /// <summary>
        /// Parses the content of the specified XML node.
        /// </summary>
        public ResultCode ParseXml(XmlNode node, RcDeserializer deser)
        {
            if (node != null && deser != null)
            {
                Object val = null;

                if (!deser.GetAttributeValue(node, "Bitrate", typeof(Int32),
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_Bitrate = (Int32)val;

                return node.Attributes.Count != 1 ?
                    ResultCode.SuccessParsSkipped : ResultCode.Success;
            }
            return ResultCode.FormatError;
        }

        /// <summary>
        /// Serializes the content of the current instance.
        /// </summary>
        public void ToXml(String name, RcSerializer ser)
        {
            ser.StartElement(name);
            ser.AddAttribute("Bitrate", m_Bitrate);
            ser.EndElement();
        }
        #endregion
    }
}
