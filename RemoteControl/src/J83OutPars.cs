using System;
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemoteControl
{
    /// <summary>
    /// Struct containing modulation parameters for ITU-T J.83 (QAM).
    /// </summary>
    public struct J83OutPars : ITsOutPars
    {
        #region Fields
        Int32 m_SymbolRate;
        ModType m_Constellation;
        Int64 m_RfFrequency;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the symbol rate [symbols/s].
        /// </summary>
        public Int32 SymbolRate
        {
            get
            {
                return m_SymbolRate;
            }
            set
            {
                m_SymbolRate = value;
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
        /// Gets or sets the center frequency of the modulated output signal
        /// [Hz].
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
        public J83OutPars(Int32 symbolRate, ModType constellation,
            Int64 rfFrequency)
        {
            m_SymbolRate = symbolRate;
            m_Constellation = constellation;
            m_RfFrequency = rfFrequency;
        }

        /// <summary>
        /// Parses the content of the specified XML node.
        /// </summary>
        public ResultCode ParseXml(XmlNode node, RcDeserializer deser)
        {
            if (node != null && deser != null)
            {
                Object val = null;

                if (!deser.GetAttributeValue(node, "SymbolRate", typeof(Int32),
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_SymbolRate = (Int32)val;

                if (!deser.GetAttributeValue(node, "Constellation",
                    typeof(ModType), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_Constellation = (ModType)val;

                if (!deser.GetAttributeValue(node, "RfFrequency", typeof(Int64),
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_RfFrequency = (Int64)val;

                return node.Attributes.Count != 3 ?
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
            ser.AddAttribute("SymbolRate", m_SymbolRate);
            ser.AddAttribute("Constellation", m_Constellation);
            ser.AddAttribute("RfFrequency", m_RfFrequency);
            ser.EndElement();
        }
        #endregion
    }
}
