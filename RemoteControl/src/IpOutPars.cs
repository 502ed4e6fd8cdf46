using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemoteControl
{
    /// <summary>
    /// Struct containing generic IP transmission parameters.
    /// </summary>
    public struct IpOutPars : ITsOutPars
    {
        #region Fields
        Int32 m_Bitrate;
        IPAddress m_DstIpAddress;
        Int32 m_DstIpPortNr;
        IpProtocol m_IpProtocol;
        [MarshalAs(UnmanagedType.U1)]
        Boolean m_FecMode;
        Int32 m_FecNumRows;
        Int32 m_FecNumCols;
        Int32 m_IpTimeToLive;
        Int32 m_NumTpPerIp;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the bitrate of the IP stream [bit/s].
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

        /// <summary>
        /// Gets or sets the destination IP address.
        /// </summary>
        public IPAddress DstIpAddress
        {
            get
            {
                return m_DstIpAddress;
            }
            set
            {
                m_DstIpAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the destination IP port number.
        /// </summary>
        public Int32 DstIpPortNr
        {
            get
            {
                return m_DstIpPortNr;
            }
            set
            {
                m_DstIpPortNr = value;
            }
        }

        /// <summary>
        /// Gets or sets the IP protocol used for transmission.
        /// </summary>
        public IpProtocol IpProtocol
        {
            get
            {
                return m_IpProtocol;
            }
            set
            {
                m_IpProtocol = value;
            }
        }

        /// <summary>
        /// Gets or sets the boolean flag indicating if Reed-Solomon forward 
        /// error correction shall be used or not.
        /// </summary>
        public Boolean FecMode 
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_FecMode;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_FecMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of rows in the Reed-Solomon code matrix.
        /// </summary>
        public Int32 FecNumRows
        {
            get
            {
                return m_FecNumRows;
            }
            set
            {
                m_FecNumRows = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of columns in the Reed-Solomon code matrix.
        /// </summary>
        public Int32 FecNumCols
        {
            get
            {
                return m_FecNumCols;
            }
            set
            {
                m_FecNumCols = value;
            }
        }

        /// <summary>
        /// Gets or sets the time to live of IP packets.
        /// </summary>
        public Int32 IpTimeToLive
        {
            get
            {
                return m_IpTimeToLive;
            }
            set
            {
                m_IpTimeToLive = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of transport packets within each IP packet.
        /// </summary>
        public Int32 NumTpPerIp
        {
            get
            {
                return m_NumTpPerIp;
            }
            set
            {
                m_NumTpPerIp = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize the struct.
        /// </summary>
        /// <param name="bitrate">The bitrate of the IP stream [bit/s].</param>
        /// <param name="dstIpAddress">The destination IP address.</param>
        /// <param name="dstIpPortNr">The destination IP port number.</param>
        /// <param name="ipProtocol">The IP protocol used for transmission.</param>
        /// <param name="fecMode">The boolean flag indicating if Reed-Solomon
        /// forward error correction shall be used or not.</param>
        /// <param name="fecNumRows">The number of rows in the Reed-Solomon
        /// code matrix.</param>
        /// <param name="fecNumCols">The number of columns in the Reed-Solomon
        /// code matrix.</param>
        /// <param name="ipTimeToLive">The time to live of IP packets.</param>
        /// <param name="numTpPerIp">The number of transport packets within
        /// each IP packet.</param>
        public IpOutPars(Int32 bitrate, IPAddress dstIpAddress,
            Int32 dstIpPortNr, IpProtocol ipProtocol,
            [MarshalAs(UnmanagedType.U1)]Boolean fecMode,
            Int32 fecNumRows, Int32 fecNumCols, Int32 ipTimeToLive,
            Int32 numTpPerIp)
        {
            m_Bitrate = bitrate;
            m_DstIpAddress = dstIpAddress;
            m_DstIpPortNr = dstIpPortNr;
            m_IpProtocol = ipProtocol;
            m_FecMode = fecMode;
            m_FecNumRows = fecNumRows;
            m_FecNumCols = fecNumCols;
            m_IpTimeToLive = ipTimeToLive;
            m_NumTpPerIp = numTpPerIp;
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

                if (!deser.GetAttributeValue(node, "Bitrate", typeof(Int32),
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_Bitrate = (Int32)val;

                if (!deser.GetAttributeValue(node, "DstIpAddress", typeof(IPAddress), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_DstIpAddress = (IPAddress)val;

                if (!deser.GetAttributeValue(node, "DstIpPortNr", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_DstIpPortNr = (Int32)val;

                if (!deser.GetAttributeValue(node, "IpProtocol", typeof(IpProtocol), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_IpProtocol = (IpProtocol)val;

                if (!deser.GetAttributeValue(node, "FecMode", typeof(Boolean), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_FecMode = (Boolean)val;

                if (!deser.GetAttributeValue(node, "FecNumRows", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_FecNumRows = (Int32)val;

                if (!deser.GetAttributeValue(node, "FecNumCols", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_FecNumCols = (Int32)val;

                if (!deser.GetAttributeValue(node, "IpTimeToLive", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_IpTimeToLive = (Int32)val;

                if (!deser.GetAttributeValue(node, "NumTpPerIp", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_NumTpPerIp = (Int32)val;

                return node.Attributes.Count != 9 ?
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
            ser.AddAttribute("Bitrate", m_Bitrate);
            ser.AddAttribute("DstIpAddress", m_DstIpAddress);
            ser.AddAttribute("DstIpPortNr", m_DstIpPortNr);
            ser.AddAttribute("IpProtocol", m_IpProtocol);
            ser.AddAttribute("FecMode", m_FecMode);
            ser.AddAttribute("FecNumRows", m_FecNumRows);
            ser.AddAttribute("FecNumCols", m_FecNumCols);
            ser.AddAttribute("IpTimeToLive", m_IpTimeToLive);
            ser.AddAttribute("NumTpPerIp", m_NumTpPerIp);
            ser.EndElement();
        }
        #endregion
    }
}
