using System;
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemoteControl
{
    /// <summary>
    /// Struct containing tuning parameters for DVB-S.
    /// </summary>
    public struct DvbsOutPars : ITsOutPars
    {
        #region Fields
        Int32 m_SymbolRate;
        ModType m_ModulationType;
        CodeRate m_CodeRate;
        Int64 m_RfFrequency;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the symbol rate (bit/s).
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
        /// Gets or sets the modulation type.
        /// </summary>
        public ModType ModulationType
        {
            get
            {
                return m_ModulationType;
            }
            set
            {
                m_ModulationType = value;
            }
        }

        /// <summary>
        /// Gets the error protection scheme.
        /// </summary>
        public CodeRate CodeRate
        {
            get
            {
                return m_CodeRate;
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
        /// <param name="symbolRate">The symbol rate (bit/s).</param>
        /// <param name="modulationType">The modulation type.</param>
        /// <param name="codeRate">The error protection scheme.</param>
        /// <param name="rfFrequency">The center frequency of the modulated 
        /// output signal [Hz].</param>
        public DvbsOutPars(Int32 symbolRate, ModType modulationType,
            CodeRate codeRate, Int64 rfFrequency)
        {
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_CodeRate = codeRate;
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

                if (!deser.GetAttributeValue(node, "ModulationType", 
                    typeof(ModType), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_ModulationType = (ModType)val;

                ResultCode res = m_CodeRate.ParseXml(node.FirstChild, deser);

                if (res != ResultCode.Success &&
                    res != ResultCode.SuccessParsSkipped)
                {
                    return res;
                }

                if (!deser.GetAttributeValue(node, "RfFrequency", typeof(Int64), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_RfFrequency = (Int64)val;

                if (node.Attributes.Count != 3)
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
            ser.AddAttribute("SymbolRate", m_SymbolRate);
            ser.AddAttribute("ModulationType", m_ModulationType);
            ser.AddAttribute("RfFrequency", m_RfFrequency);

            m_CodeRate.ToXml("CodeRate", ser);
            ser.EndElement();
        }
        #endregion
    }
}
