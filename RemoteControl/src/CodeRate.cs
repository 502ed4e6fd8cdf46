/*
 * Holds a code rate as a pair of integers, a numerator and a denominator, and converts it to and
 * from an XML element that carries those two as attributes. ToXml writes one element through the
 * serializer, and ParseXml reads it back through the deserializer, so both must use the same
 * attribute names. The values are stored exactly as given, with no reduction or check, and a
 * default instance holds 0/0.
 */
using System;
using System.Xml;

namespace RemoteControl
{
    /// <summary>
    /// A code rate (e.g. 3/4).
    /// </summary>
    public struct CodeRate
    {
        #region Fields
        Int32 m_Numerator;
        Int32 m_Denominator;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the numerator.
        /// </summary>
        public Int32 Numerator
        {
            get
            {
                return m_Numerator;
            }
        }

        /// <summary>
        /// Gets the denominator.
        /// </summary>
        public Int32 Denominator
        {
            get
            {
                return m_Denominator;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize the struct.
        /// </summary>
        public CodeRate(Int32 numerator, Int32 denominator)
        {
            m_Numerator = numerator;
            m_Denominator = denominator;
        }

        /// <summary>
        /// Parses the content of the specified XML node.
        /// </summary>
        public ResultCode ParseXml(XmlNode node, RcDeserializer deser)
        {
            if (node != null && deser != null)
            {
                Object val = null;

                // Each attribute is read and stored at once. If Denominator is missing or invalid,
                // FormatError is returned with Numerator already overwritten.
                if (!deser.GetAttributeValue(node, "Numerator", typeof(Int32),
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_Numerator = (Int32)val;

                if (!deser.GetAttributeValue(node, "Denominator", typeof(Int32),
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_Denominator = (Int32)val;

                // The parse still succeeds when the attribute count is anything other than the two
                // read, such as an extra third attribute, but the result flags that something was
                // skipped.
                return node.Attributes.Count != 2 ?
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
            ser.AddAttribute("Numerator", m_Numerator);
            ser.AddAttribute("Denominator", m_Denominator);
            ser.EndElement();
        }
        #endregion
    }
}
