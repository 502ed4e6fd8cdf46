using System;
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemoteControl
{
    /// <summary>
    /// Specifies a port on an analog or digital adapter.
    /// </summary>
    public struct AdapterPort
    {
        #region Fields
        HwCategory m_HwCategory;
        Int64 m_Serial;
        Int32 m_PciBusNumber;
        Int32 m_SlotNumber;
        Int32 m_UsbAddress;
        Int32 m_TypeNumber;
        Int32 m_PortNumber;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the hardware category.
        /// </summary>
        public HwCategory HwCategory
        {
            get
            {
                return m_HwCategory;
            }
            set
            {
                m_HwCategory = value;
            }
        }

        /// <summary>
        /// Gets or sets the unique serial number of the adapter.
        /// </summary>
        public Int64 Serial
        {
            get
            {
                return m_Serial;
            }
            set
            {
                m_Serial = value;
            }
        }

        /// <summary>
        /// Gets or sets the PCI bus number of the PCI(e) bus segment where the
        /// adapter is connected.
        /// </summary>
        public Int32 PciBusNumber
        {
            get
            {
                return m_PciBusNumber;
            }
            set
            {
                m_PciBusNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the PCI(e) slot number where the adapter is connected.
        /// </summary>
        public Int32 SlotNumber
        {
            get
            {
                return m_SlotNumber;
            }
            set
            {
                m_SlotNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the USB address of the adapter on its host satellite
        /// controller.
        /// </summary>
        public Int32 UsbAddress
        {
            get
            {
                return m_UsbAddress;
            }
            set
            {
                m_UsbAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the ordinal number of the adapter type.
        /// </summary>
        public Int32 TypeNumber
        {
            get
            {
                return m_TypeNumber;
            }
            set
            {
                m_TypeNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the port number starting from "0" on adapters
        /// with more than one port (e.g. IP port number on IP adapters or
        /// TV port number on CI with more than one CI port).
        /// </summary>
        public Int32 PortNumber
        {
            get
            {
                return m_PortNumber;
            }
            set
            {
                m_PortNumber = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes the struct.
        /// </summary>
        /// <param name="hwCategory">The hardware category.</param>
        /// <param name="serial">The serial number.</param>
        /// <param name="pciBusNumber">The PCI bus number.</param>
        /// <param name="slotNumber">The PCI(e) slot number.</param>
        /// <param name="usbAddress">The USB address.</param>
        /// <param name="typeNumber">The type number.</param>
        /// <param name="portNumber">The port number.</param>
        public AdapterPort(HwCategory hwCategory, Int64 serial,
            Int32 pciBusNumber, Int32 slotNumber,
            Int32 usbAddress, Int32 typeNumber, Int32 portNumber)
        {
            m_HwCategory = hwCategory;
            m_Serial = serial;
            m_PciBusNumber = pciBusNumber;
            m_SlotNumber = slotNumber;
            m_UsbAddress = usbAddress;
            m_TypeNumber = typeNumber;
            m_PortNumber = portNumber;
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

                if (!deser.GetAttributeValue(node, "HwCategory", 
                    typeof(HwCategory), ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_HwCategory = (HwCategory)val;

                if (!deser.GetAttributeValue(node, "Serial", typeof(Int64), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_Serial = (Int64)val;

                if (!deser.GetAttributeValue(node, "PciBusNumber", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_PciBusNumber = (Int32)val;

                if (!deser.GetAttributeValue(node, "SlotNumber", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_SlotNumber = (Int32)val;

                if (!deser.GetAttributeValue(node, "UsbAddress", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_UsbAddress = (Int32)val;

                if (!deser.GetAttributeValue(node, "TypeNumber", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_TypeNumber = (Int32)val;

                if (!deser.GetAttributeValue(node, "PortNumber", typeof(Int32), 
                    ref val))
                {
                    return ResultCode.FormatError;
                }
                else
                    m_PortNumber = (Int32)val;

                return node.Attributes.Count != 7 ?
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
            ser.AddAttribute("HwCategory", m_HwCategory);
            ser.AddAttribute("Serial", m_Serial);
            ser.AddAttribute("PciBusNumber", m_PciBusNumber);
            ser.AddAttribute("SlotNumber", m_SlotNumber);
            ser.AddAttribute("UsbAddress", m_UsbAddress);
            ser.AddAttribute("TypeNumber", m_TypeNumber);
            ser.AddAttribute("PortNumber", m_PortNumber);
            ser.EndElement();
        }
        #endregion
    }
}
