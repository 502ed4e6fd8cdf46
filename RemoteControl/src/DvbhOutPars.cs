using System;
using System.Runtime.InteropServices;
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemoteControl
{
    /// <summary>
    /// Struct containing tuning parameters for DVB-H.
    /// </summary>
    public struct DvbhOutPars : ITsOutPars
    {
        #region Fields
        CodeRate m_CodeRate;
        Int32 m_Bandwidth;
        ModType m_Constellation;
        Int32 m_GuardInterval;
        Interleaving m_Interleaving;
        Int32 m_TransmissionMode;
        Int32 m_CellIdentifier;
        [MarshalAs(UnmanagedType.U1)]
        Boolean m_TimeSlicing;
        [MarshalAs(UnmanagedType.U1)]
        Boolean m_MpeFec;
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
        /// Gets or sets the DVB-H interleaving scheme.
        /// </summary>
        public Interleaving Interleaving
        {
            get
            {
                return m_Interleaving;
            }
            set
            {
                m_Interleaving = value;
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
        /// Gets or sets the Cell identifier for SFN networks.
        /// </summary>
        public Int32 CellIdentifier
        {
            get
            {
                return m_CellIdentifier;
            }
            set
            {
                m_CellIdentifier = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean flag indicating the presence or absence of
        /// time-slicing.
        /// </summary>
        public Boolean TimeSlicing 
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_TimeSlicing;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_TimeSlicing = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean flag indicating the presence or absence of
        /// MPE-FEC.
        /// </summary>
        public Boolean MpeFec 
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_MpeFec;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_MpeFec = value;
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
        /// <param name="codeRate">The LDPC code rate.</param>
        /// <param name="bandwidth">The bandwidth [Hz].</param>
        /// <param name="constellation">The signal constellation.</param>
        /// <param name="guardInterval">The OFDM guard interval or 0 if
        /// unknown.</param>
        /// <param name="interleaving">The interleaving scheme.</param>
        /// <param name="transmissionMode">The OFDM transmission mode.</param>
        /// <param name="cellIdentifier">The Cell identifier for SFN
        /// networks.</param>
        /// <param name="timeSlicing">Flag indicating the presence or absence of 
        /// time-slicing.</param>
        /// <param name="mpeFec">Flag indicating the presence or absence of 
        /// MPE-FEC.</param>
        /// <param name="rfFrequency">The center frequency of the modulated
        /// output signal [Hz].</param>
        public DvbhOutPars(CodeRate codeRate, Int32 bandwidth,
            ModType constellation, Int32 guardInterval, Interleaving interleaving,
            Int32 transmissionMode, Int32 cellIdentifier,
            [MarshalAs(UnmanagedType.U1)]Boolean timeSlicing,
            [MarshalAs(UnmanagedType.U1)]Boolean mpeFec, Int64 rfFrequency)
        {
            m_CodeRate = codeRate;
            m_Bandwidth = bandwidth;
            m_Constellation = constellation;
            m_GuardInterval = guardInterval;
            m_Interleaving = interleaving;
            m_TransmissionMode = transmissionMode;
            m_CellIdentifier = cellIdentifier;
            m_TimeSlicing = timeSlicing;
            m_MpeFec = mpeFec;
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

                if (!deser.GetAttributeValue(node, "Interleaving",
                    typeof(Interleaving), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_Interleaving = (Interleaving)val;

                if (!deser.GetAttributeValue(node, "TransmissionMode", 
                    typeof(Int32), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_TransmissionMode = (Int32)val;

                if (!deser.GetAttributeValue(node, "CellIdentifier",
                    typeof(Int32), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_CellIdentifier = (Int32)val;

                if (!deser.GetAttributeValue(node, "TimeSlicing",
                    typeof(Boolean), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_TimeSlicing = (Boolean)val;

                if (!deser.GetAttributeValue(node, "MpeFec",
                    typeof(Boolean), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_MpeFec = (Boolean)val;

                if (!deser.GetAttributeValue(node, "RfFrequency", typeof(Int64), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_RfFrequency = (Int64)val;

                if (node.Attributes.Count != 9)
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
            ser.AddAttribute("Interleaving", m_Interleaving);
            ser.AddAttribute("TransmissionMode", m_TransmissionMode);
            ser.AddAttribute("CellIdentifier", m_CellIdentifier);
            ser.AddAttribute("TimeSlicing", m_TimeSlicing);
            ser.AddAttribute("MpeFec", m_MpeFec);
            ser.AddAttribute("RfFrequency", m_RfFrequency);

            m_CodeRate.ToXml("CodeRate", ser);
            ser.EndElement();
        }
        #endregion
    }
}
