using System;
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemoteControl
{
    /// <summary>
    /// Struct containing tuning parameters for DVB-T.
    /// </summary>
    public struct DvbtOutPars : ITsOutPars
    {
        #region Fields
        CodeRate m_CodeRate;
        Int32 m_Bandwidth;
        ModType m_Constellation;
        Int32 m_GuardInterval;
        Int32 m_TransmissionMode;
        Int64 m_RfFrequency;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the LDPC code rate.
        /// </summary>
        public CodeRate CodeRate
        {
            get
            {
                return m_CodeRate;
            }
        }

        /// <summary>
        /// Gets or sets the bandwidth [Hz].
        /// </summary>
        public Int32 Bandwidth
        {
            get
            {
                return m_Bandwidth;
            }
            set
            {
                m_Bandwidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the signal constellation.
        /// </summary>
        public ModType Constellation
        {
            get
            {
                return m_Constellation;
            }
            set
            {
                m_Constellation = value;
            }
        }

        /// <summary>
        /// Gets or sets the OFDM guard interval or 0 if unknown.
        /// </summary>
        public Int32 GuardInterval
        {
            get
            {
                return m_GuardInterval;
            }
            set
            {
                m_GuardInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the OFDM transmission mode.
        /// </summary>
        public Int32 TransmissionMode
        {
            get
            {
                return m_TransmissionMode;
            }
            set
            {
                m_TransmissionMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the center frequency of the modulated output signal.
        /// </summary>
        public Int64 RfFrequency
        {
            get
            {
                return m_RfFrequency;
            }
            set
            {
                m_RfFrequency = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize the struct.
        /// </summary>
        /// <param name="codeRate">The LDPC code rate.</param>
        /// <param name="bandwidth">The bandwidth [Hz].</param>
        /// <param name="constellation">The signal constellation.</param>
        /// <param name="guardInterval">The OFDM guard interval or 0 if
        /// unknown.</param>
        /// <param name="transmissionMode">The OFDM transmission mode.</param>
        /// <param name="rfFrequency">The center frequency of the modulated
        /// output signal [Hz].</param>
        public DvbtOutPars(CodeRate codeRate, Int32 bandwidth,
            ModType constellation, Int32 guardInterval, Int32 transmissionMode,
            Int64 rfFrequency)
        {
            m_CodeRate = codeRate;
            m_Bandwidth = bandwidth;
            m_Constellation = constellation;
            m_GuardInterval = guardInterval;
            m_TransmissionMode = transmissionMode;
            m_RfFrequency = rfFrequency;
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
            Object val = null;

            if (node != null && deser != null)
            {
                ResultCode res = m_CodeRate.ParseXml(node.FirstChild, deser);

                if (res != ResultCode.Success &&
                    res != ResultCode.SuccessParsSkipped)
                {
                    return res;
                }

                val = null;
                if (!deser.GetAttributeValue(node, "Bandwidth", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_Bandwidth = (Int32)val;

                if (!deser.GetAttributeValue(node, "Constellation", 
                    typeof(ModType), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_Constellation = (ModType)val;

                if (!deser.GetAttributeValue(node, "GuardInterval", 
                    typeof(Int32), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_GuardInterval = (Int32)val;

                if (!deser.GetAttributeValue(node, "TransmissionMode", 
                    typeof(Int32), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_TransmissionMode = (Int32)val;

                if (!deser.GetAttributeValue(node, "RfFrequency", typeof(Int64), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_RfFrequency = (Int64)val;

                if (node.Attributes.Count != 5)
                {
                    return ResultCode.SuccessParsSkipped;
                }
                else
                    return res;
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
            ser.AddAttribute("Bandwidth", m_Bandwidth);
            ser.AddAttribute("Constellation", m_Constellation);
            ser.AddAttribute("GuardInterval", m_GuardInterval);
            ser.AddAttribute("TransmissionMode", m_TransmissionMode);
            ser.AddAttribute("RfFrequency", m_RfFrequency);

            m_CodeRate.ToXml("CodeRate", ser);
            ser.EndElement();
        }
        #endregion
    }
}
