using System;
using System.Xml;

namespace RemoteControl
{
    /// <summary>
    /// Specifies the current error injection parameters.
    /// </summary>
    public struct ErrorInjection
    {
        #region Fields
        double m_LostPacketProbability;
        double m_BitErrorProbability;
        Int32 m_MaxNumBitErrors;
        double m_ByteErrorProbability;
        Int32 m_MaxNumByteErrors;
        #endregion

        #region Properties
        /// <summary>
        /// The probability that one packet is lost.
        /// </summary>
        public Double LostPacketProbability
        {
            get
            {
                return m_LostPacketProbability;
            }
            set
            {
                m_LostPacketProbability = value;
            }
        }

        /// <summary>
        /// Gets or sets the probability that one bit is toggled.
        /// </summary>
        public Double BitErrorProbability
        {
            get
            {
                return m_BitErrorProbability;
            }
            set
            {
                m_BitErrorProbability = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of bit errors per packet.
        /// </summary>
        public Int32 MaxNumBitErrors
        {
            get
            {
                return m_MaxNumBitErrors;
            }
            set
            {
                m_MaxNumBitErrors = value;
            }
        }

        /// <summary>
        /// Gets or sets the probability of one byte error translated in one
        /// byte toggled.
        /// </summary>
        public Double ByteErrorProbability
        {
            get
            {
                return m_ByteErrorProbability;
            }
            set
            {
                m_ByteErrorProbability = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of byte errors within a transport
        /// stream packet.
        /// </summary>
        public Int32 MaxNumByteErrors
        {
            get
            {
                return m_MaxNumByteErrors;
            }
            set
            {
                m_MaxNumByteErrors = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize the instance.
        /// </summary>
        /// <param name="lostPacketProbability">The probability that one packet
        /// is lost.</param>
        /// <param name="bitErrorProbability">The probability that one bit is
        /// toggled.</param>
        /// <param name="maxNumBitErrors">The maximum number of bit errors per
        /// packet.</param>
        /// <param name="byteErrorProbability">The probability of one byte error
        /// translated in one byte toggled.</param>
        /// <param name="maxNumByteErrors">The maximum number of byte errors
        /// within a transport stream packet.</param>
        public ErrorInjection(Double lostPacketProbability,
            Double bitErrorProbability, Int32 maxNumBitErrors,
            Double byteErrorProbability, Int32 maxNumByteErrors)
        {
            m_LostPacketProbability = lostPacketProbability;
            m_BitErrorProbability = bitErrorProbability;
            m_MaxNumBitErrors = maxNumBitErrors;
            m_ByteErrorProbability = byteErrorProbability;
            m_MaxNumByteErrors = maxNumByteErrors;
        }

        /// <summary>
        /// Parses the content of the specified XML node.
        /// </summary>
        /// <param name="node">The XML node.</param>
        /// <param name="deser">The active IRcDeserializer.</param>
        /// <returns>A ResultCode value providing information about the success
        /// or failure of the operation.</returns>
        public ResultCode ParseXml(XmlNode node, RcDeserializer deser)
        {
            if (node != null && deser != null)
            {
                Object val = null;

                if (!deser.GetAttributeValue(node, "LostPacketProbability", 
                    typeof(Double), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_LostPacketProbability = (Double)val;

                if (!deser.GetAttributeValue(node, "BitErrorProbability", 
                    typeof(Double), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_BitErrorProbability = (Double)val;

                if (!deser.GetAttributeValue(node, "MaxNumBitErrors", 
                    typeof(Int32), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_MaxNumBitErrors = (Int32)val;

                if (!deser.GetAttributeValue(node, "ByteErrorProbability", 
                    typeof(Double), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_ByteErrorProbability = (Double)val;

                if (!deser.GetAttributeValue(node, "MaxNumByteErrors", 
                    typeof(Int32), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_MaxNumByteErrors = (Int32)val;

                return node.Attributes.Count != 5 ?
                    ResultCode.SuccessParsSkipped : ResultCode.Success;
            }
            return ResultCode.FormatError;
        }

        /// <summary>
        /// Serializes the content of the current instance.
        /// </summary>
        /// <param name="name">The name used for the XML node.</param>
        /// <param name="ser">The active IRcSerializer.</param>
        public void ToXml(String name, RcSerializer ser)
        {
            ser.StartElement(name);
            ser.AddAttribute("LostPacketProbability", m_LostPacketProbability);
            ser.AddAttribute("BitErrorProbability", m_BitErrorProbability);
            ser.AddAttribute("MaxNumBitErrors", m_MaxNumBitErrors);
            ser.AddAttribute("ByteErrorProbability", m_ByteErrorProbability);
            ser.AddAttribute("MaxNumByteErrors", m_MaxNumByteErrors);
            ser.EndElement();
        }
        #endregion
    }
}
