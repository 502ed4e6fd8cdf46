using System;
using System.Linq;
using System.Xml;

namespace RemuxConfigReader
{
    /// <summary>
    /// Helper class to read attribute-values from XML elements
    /// </summary>
    partial class CXmlAttributes
    {
        // DVB-T2

        /*
         * Frequency
         */

        /// <summary>
        /// Read Frequency attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2Frequency(XmlNode node)
        {
            return GetInt32AttrValue(node, "Frequency", true, 0);
        }

        /// <summary>
        /// Set Frequency attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="frequency">Frequency</param>
        public static void SetDvbt2Frequency(XmlElement elem, int frequency)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "Frequency", frequency);
        }

        /*
         * NumT2Frames
         */

        /// <summary>
        /// Read NumT2Frames attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2NumT2Frames(XmlNode node)
        {
            return GetInt32AttrValue(node, "NumT2Frames", true, 0);
        }

        /// <summary>
        /// Set NumT2Frames attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2NumT2Frames(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "NumT2Frames", value);
        }

        /*
         * NumDataSymbols
         */

        /// <summary>
        /// Read NumDataSymbols attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2NumDataSymbols(XmlNode node)
        {
            return GetInt32AttrValue(node, "NumDataSymbols", true, 0);
        }

        /// <summary>
        /// Set NumDataSymbols attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2NumDataSymbols(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "NumDataSymbols", value);
        }

        /*
         * FefType
         */

        /// <summary>
        /// Read FEF-type attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2FefType(XmlNode node)
        {
            return GetInt32AttrValue(node, "Type", true, 0);
        }

        /// <summary>
        /// Set FefType attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2FefType(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "Type", value);
        }

        /*
         * S1
         */

        /// <summary>
        /// Read S1 attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2FefS1(XmlNode node)
        {
            return GetInt32AttrValue(node, "S1", true, 0);
        }

        /// <summary>
        /// Set S1 attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2FefS1(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "S1", value);
        }

        /*
         * S2
         */

        /// <summary>
        /// Read S2 attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2FefS2(XmlNode node)
        {
            return GetInt32AttrValue(node, "S2", true, 0);
        }

        /// <summary>
        /// Set S2 attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2FefS2(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "S2", value);
        }

        /*
         * Signal
         */

        /// <summary>
        /// Read FEF signal attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static GarleRio.Mux.CommonTypes.Dvbt2FefSignal GetDvbt2FefSignal(XmlNode node)
        {
            string[] validAttributes = { "zero", "prbs" };
            object[] validValues =
            {
                GarleRio.Mux.CommonTypes.Dvbt2FefSignal.FEF_Zero,
                GarleRio.Mux.CommonTypes.Dvbt2FefSignal.FEF_1kOfdm
            };
            return (GarleRio.Mux.CommonTypes.Dvbt2FefSignal)GetEnumAttrValue(node, "Signal", true, 0, validAttributes, validValues);
        }

        /// <summary>
        /// Set Signal attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2FefSignal(XmlElement elem, GarleRio.Mux.CommonTypes.Dvbt2FefSignal value)
        {
            string[] validAttributes = { "zero", "prbs" };
            object[] validValues =
            {
                GarleRio.Mux.CommonTypes.Dvbt2FefSignal.FEF_Zero,
                GarleRio.Mux.CommonTypes.Dvbt2FefSignal.FEF_1kOfdm
            };
            CXmlAttributes.SetEnumAttrValue(elem, "Signal", value, validAttributes, validValues);
        }

        /*
         * Length
         */

        /// <summary>
        /// Read FEF length attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2FefLength(XmlNode node)
        {
            return GetInt32AttrValue(node, "Length", true, 0);
        }

        /// <summary>
        /// Set Length attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2FefLength(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "Length", value);
        }

        /*
         * Interval
         */

        /// <summary>
        /// Read FEF interval attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2FefInterval(XmlNode node)
        {
            return GetInt32AttrValue(node, "Interval", true, 0);
        }

        /// <summary>
        /// Set Interval attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2FefInterval(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "Interval", value);
        }

        /*
         * Modulation
         */

        /// <summary>
        /// Read PLP modulation attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static GarleRio.Mux.CommonTypes.Dvbt2PlpModulation GetDvbt2PlpModulation(XmlNode node)
        {
            string[] validAttributes = { "qpsk", "qam16", "qam64", "qam256" };
            object[] validValues =
            {
                (GarleRio.Mux.CommonTypes.Dvbt2PlpModulation.QPSK),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpModulation.QAM16),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpModulation.QAM64),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpModulation.QAM256)
            };
            return (GarleRio.Mux.CommonTypes.Dvbt2PlpModulation)GetEnumAttrValue(node, "Modulation", true, 0, validAttributes, validValues);
        }

        /// <summary>
        /// Set Modulation attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2PlpModulation(XmlElement elem, GarleRio.Mux.CommonTypes.Dvbt2PlpModulation value)
        {
            string[] validAttributes = { "qpsk", "qam16", "qam64", "qam256" };
            object[] validValues =
            {
                (GarleRio.Mux.CommonTypes.Dvbt2PlpModulation.QPSK),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpModulation.QAM16),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpModulation.QAM64),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpModulation.QAM256)
            };
            CXmlAttributes.SetEnumAttrValue(elem, "Modulation", value, validAttributes, validValues);
        }

        /*
         * CodeRate
         */

        /// <summary>
        /// Read PLP code rate attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate GetDvbt2PlpCodeRate(XmlNode node)
        {
            string[] validAttributes = { "1_2", "2_3", "3_4", "3_5", "4_5", "5_6" };
            object[] validValues =
            {
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_1_2),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_2_3),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_3_4),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_3_5),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_4_5),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_5_6)
            };
            return (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate)GetEnumAttrValue(node, "CodeRate", true, 0, validAttributes, validValues);
        }

        /// <summary>
        /// Set CodeRate attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2PlpCodeRate(XmlElement elem, GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate value)
        {
            string[] validAttributes = { "1_2", "2_3", "3_4", "3_5", "4_5", "5_6" };
            object[] validValues =
            {
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_1_2),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_2_3),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_3_4),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_3_5),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_4_5),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate.CR_5_6)
            };
            CXmlAttributes.SetEnumAttrValue(elem, "CodeRate", value, validAttributes, validValues);
        }

        /*
         * Fec
         */

        /// <summary>
        /// Read FEC-len attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static GarleRio.Mux.CommonTypes.Dvbt2PlpFec GetDvbt2PlpFec(XmlNode node)
        {
            string[] validAttributes = { "16k", "64k" };
            object[] validValues =
            {
                (GarleRio.Mux.CommonTypes.Dvbt2PlpFec.LDPC_16K),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpFec.LDPC_64K)
            };
            return (GarleRio.Mux.CommonTypes.Dvbt2PlpFec)GetEnumAttrValue(node, "Fec", true, 0, validAttributes, validValues);
        }

        /// <summary>
        /// Set FEC-len attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2PlpFec(XmlElement elem, GarleRio.Mux.CommonTypes.Dvbt2PlpFec value)
        {
            string[] validAttributes = { "16k", "64k" };
            object[] validValues =
            {
                (GarleRio.Mux.CommonTypes.Dvbt2PlpFec.LDPC_16K),
                (GarleRio.Mux.CommonTypes.Dvbt2PlpFec.LDPC_64K)
            };
            CXmlAttributes.SetEnumAttrValue(elem, "Fec", value, validAttributes, validValues);
        }

        /*
         * IlType
         */

        /// <summary>
        /// Read PLP Il (interleaving) type attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2PlpIlType(XmlNode node)
        {
            return GetInt32AttrValue(node, "IlType", true, 0);
        }

        /// <summary>
        /// Set IlType attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2PlpIlType(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "IlType", value);
        }

        /*
         * IlLength
         */

        /// <summary>
        /// Read PLP Il (interleaving) length attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2PlpIlLength(XmlNode node)
        {
            return GetInt32AttrValue(node, "IlLength", true, 0);
        }

        /// <summary>
        /// Set IlLength attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2PlpIlLength(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "IlLength", value);
        }

        /*
         * Issy
         */

        /// <summary>
        /// Read PLP Issy attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static bool GetDvbt2PlpIssy(XmlNode node)
        {
            return GetBooleanAttrValue(node, "Issy", true, false);
        }

        /// <summary>
        /// Set Issy attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2PlpIssy(XmlElement elem, bool value)
        {
            CXmlAttributes.SetBooleanAttrValue(elem, "Issy", value);
        }

        /*
         * Hem
         */

        /// <summary>
        /// Read PLP Hem attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static bool GetDvbt2PlpHem(XmlNode node)
        {
            return GetBooleanAttrValue(node, "Hem", true, false);
        }

        /// <summary>
        /// Set Hem attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2PlpHem(XmlElement elem, bool value)
        {
            CXmlAttributes.SetBooleanAttrValue(elem, "Hem", value);
        }

        /*
         * Rotation
         */

        /// <summary>
        /// Read PLP Rotation attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static bool GetDvbt2PlpRotation(XmlNode node)
        {
            return GetBooleanAttrValue(node, "Rotation", true, false);
        }

        /// <summary>
        /// Set Rotation attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2PlpRotation(XmlElement elem, bool value)
        {
            CXmlAttributes.SetBooleanAttrValue(elem, "Rotation", value);
        }

        /*
         * NumBlocks
         */

        /// <summary>
        /// Read PLP NumBlocks attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static int GetDvbt2PlpNumBlocks(XmlNode node)
        {
            return GetInt32AttrValue(node, "NumBlocks", true, 0);
        }

        /// <summary>
        /// Set NumBlocks attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetDvbt2PlpNumBlocks(XmlElement elem, int value)
        {
            CXmlAttributes.SetInt32AttrValue(elem, "NumBlocks", value);
        }

        /// <summary>
        /// Read IP-address attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <param name="required">Whether a missing attribute is an error</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing and not required, a zero IP-address is returned</remarks>
        public static GarleRio.Mux.CommonTypes.IpAddressType GetIpAddress(XmlNode gNode, bool required)
        {
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetIpAddress)+"() Null Node");

            XmlAttribute gIpAddrAttr = gNode.Attributes["IpAddress"];
            if (gIpAddrAttr == null)
            {
                if (required)
                    throw new ConfigReaderException(nameof(GetIpAddress)+"() Attribute is missing" +
                                                    " XML: " + gNode.OuterXml);
                else
                    return new GarleRio.Mux.CommonTypes.IpAddressType((byte)0, 0, 0, 0);
            }

            return ReadIpAddress(gIpAddrAttr);
        }

        /// <summary>
        /// Read IP-address attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static GarleRio.Mux.CommonTypes.IpAddressType GetIpAddress(XmlNode gNode)
        {
            return GetIpAddress(gNode, true);
        }

        /// <summary>
        /// Set IP-address attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="ip">IP-address</param>
        public static void SetIpAddress(XmlElement elem, GarleRio.Mux.CommonTypes.IpAddressType ip)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetIpAddress) + "() Null element");
            elem.SetAttribute("IpAddress", ((byte)ip.IpAddr0).ToString()
                    + "." + ((byte)ip.IpAddr1).ToString()
                    + "." + ((byte)ip.IpAddr2).ToString()
                    + "." + ((byte)ip.IpAddr3).ToString());
        }

        /// <summary>
        /// Read Source-filter IP-address attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered a zero IP-address</remarks>
        public static GarleRio.Mux.CommonTypes.IpAddressType GetSrcFltIpAddress(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetSrcFltIpAddress) + "() Null Node");

            XmlAttribute gIpAddrAttr = gNode.Attributes["SrcFilterIpAddress"];
            if (gIpAddrAttr == null)
                return new GarleRio.Mux.CommonTypes.IpAddressType((byte)0, 0, 0, 0);
            return ReadIpAddress(gIpAddrAttr);
        }

        /// <summary>
        /// Set Source-filter IP-address attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="ip">IP-address</param>
        public static void SetSrcFltIpAddress(XmlElement elem, GarleRio.Mux.CommonTypes.IpAddressType ip)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetSrcFltIpAddress) + "() Null element");
            elem.SetAttribute("SrcFilterIpAddress", ((byte)ip.IpAddr0).ToString()
                    + "." + ((byte)ip.IpAddr1).ToString()
                    + "." + ((byte)ip.IpAddr2).ToString()
                    + "." + ((byte)ip.IpAddr3).ToString());
        }

        /// <summary>
        /// Read IP-address attribute value from attribute
        /// </summary>
        /// <param name="gIpAddrAttr">XML attribute to read from</param>
        /// <returns>attribute value</returns>
        private static GarleRio.Mux.CommonTypes.IpAddressType ReadIpAddress(XmlAttribute gIpAddrAttr)
        {
            // Parse IP-address
            int idx0 = gIpAddrAttr.Value.IndexOf(".", 0);
            if (idx0 < 0)
                throw new ConfigReaderException("GetIpAddress() Invalid value" + " Value: " + gIpAddrAttr.Value);           

            int ip0;
            if (!Int32.TryParse(gIpAddrAttr.Value.Substring(0, idx0), System.Globalization.NumberStyles.Number, m_EnUsNfi,
                                out ip0))
                throw new ConfigReaderException("GetIpAddress() Invalid value" + " Value: " + gIpAddrAttr.Value);

            int idx1 = idx0 + 1;
            idx0 = gIpAddrAttr.Value.IndexOf(".", idx1);
            if (idx0 < 0)
                throw new ConfigReaderException("GetIpAddress() Invalid value" + " Value: " + gIpAddrAttr.Value);

            int ip1;
            if (!Int32.TryParse(gIpAddrAttr.Value.Substring(idx1, idx0 - idx1),
                                System.Globalization.NumberStyles.Number, m_EnUsNfi, out ip1))
                throw new ConfigReaderException("GetIpAddress() Invalid value" + " Value: " + gIpAddrAttr.Value);

            idx1 = idx0 + 1;
            idx0 = gIpAddrAttr.Value.IndexOf(".", idx1);
            if (idx0 < 0)
                throw new ConfigReaderException("GetIpAddress() Invalid value" + " Value: " + gIpAddrAttr.Value);

            int ip2;
            if (!Int32.TryParse(gIpAddrAttr.Value.Substring(idx1, idx0 - idx1),
                                System.Globalization.NumberStyles.Number, m_EnUsNfi, out ip2))
                throw new ConfigReaderException("GetIpAddress() Invalid value" + " Value: " + gIpAddrAttr.Value);

            idx1 = idx0 + 1;
            int ip3;
            if (!Int32.TryParse(gIpAddrAttr.Value.Substring(idx1, gIpAddrAttr.Value.Length - idx1),
                                System.Globalization.NumberStyles.Number, m_EnUsNfi, out ip3))
                throw new ConfigReaderException("GetIpAddress() Invalid value" + " Value: " + gIpAddrAttr.Value);

            if ((ip0 > 255) || (ip1 > 255) || (ip2 > 255) || (ip3 > 255) || (ip0 < 0) || (ip1 < 0) || (ip2 < 0) ||
                (ip3 < 0))
                throw new ConfigReaderException("GetIpAddress() Invalid IpAddress");

            // Fill in result
            GarleRio.Mux.CommonTypes.IpAddressType ipAddr = new GarleRio.Mux.CommonTypes.IpAddressType((byte)ip0, (byte)ip1,
                                                                                                (byte)ip2, (byte)ip3);
            return ipAddr;
        }

        /// <summary>
        /// Read IP port number attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        public static int GetIpPortNr(XmlNode gNode)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetIpPortNr) + "() Null Node");
            // Read attribute node
            XmlAttribute gIpPortNrAttr = gNode.Attributes["IpPortNr"];
            if (gIpPortNrAttr == null)
                throw new ConfigReaderException("GetIpPortNr() Attribute missing");
            // Parse IP port number
            int ipPortNr;
            if (!Int32.TryParse(gIpPortNrAttr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out ipPortNr))
                throw new ConfigReaderException("GetIpPortNr() Invalid value" + " Value: " + gIpPortNrAttr.Value);
            // Done
            return ipPortNr;
        }

        /// <summary>
        /// Set IP-port number attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="portNr">IP-port number</param>
        public static void SetIpPortNr(XmlElement elem, int portNr)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetIpPortNr) + "() Null element");
            elem.SetAttribute("IpPortNr", portNr.ToString());
        }

        /// <summary>
        /// Read Source-filter IP port number attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        public static int GetSrcFltIpPortNr(XmlNode gNode)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetSrcFltIpPortNr) + "() Null Node");
            // Read attribute node
            XmlAttribute gIpPortNrAttr = gNode.Attributes["SrcFilterIpPortNr"];
            if (gIpPortNrAttr == null)
                return 0;
            // Parse IP port number
            int ipPortNr;
            if (!Int32.TryParse(gIpPortNrAttr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out ipPortNr))
                throw new ConfigReaderException("GetSrcFltIpPortNr() Invalid value" + " Value: " + gIpPortNrAttr.Value);
            // Done
            return ipPortNr;
        }

        /// <summary>
        /// Set Source-filter IP-port number attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="portNr">IP-port number</param>
        public static void SetSrcFltIpPortNr(XmlElement elem, int portNr)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetSrcFltIpPortNr) + "() Null element");
            elem.SetAttribute("SrcFilterIpPortNr", portNr.ToString());
        }

        /// <summary>
        /// Read IP time to live attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        public static int GetIpTimeToLive(XmlNode gNode)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetIpTimeToLive) + "() Null Node");
            // Read attribute node
            XmlAttribute gIpTtlAttr = gNode.Attributes["IpTimeToLive"];
            if (gIpTtlAttr == null)
                return 0;
            // Parse TTL
            int ipTtl;
            if (!Int32.TryParse(gIpTtlAttr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out ipTtl))
                throw new ConfigReaderException("GetIpTimeToLive() Invalid value" + " Value: " +
                                                gIpTtlAttr.Value);
            // Done
            return ipTtl;
        }

        /// <summary>
        /// Set IP-TTL attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="ttl">IP-address TTL</param>
        public static void SetIpTimeToLive(XmlElement elem, int ttl)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetIpTimeToLive) + "() Null element");
            elem.SetAttribute("IpTimeToLive", ttl.ToString());
        }

        /// <summary>
        /// Read number of TP-per-IP attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        public static int GetNumTpPerIp(XmlNode gNode)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetNumTpPerIp) + "() Null Node");
            // Read attribute node
            XmlAttribute gNumTpPerIpAttr = gNode.Attributes["NumTpPerIp"];
            if (gNumTpPerIpAttr == null)
                return 7;
            // Parse number of TP-per-IP
            int numTpPerIp;
            if (!Int32.TryParse(gNumTpPerIpAttr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out numTpPerIp))
                throw new ConfigReaderException("GetNumTpPerIp() Invalid value" + " Value: " + 
                                                gNumTpPerIpAttr.Value);
            // Done
            return numTpPerIp;
        }

        /// <summary>
        /// Set number of TP per IP attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="tpPerIp">Number of TP/IP</param>
        public static void SetNumTpPerIp(XmlElement elem, int tpPerIp)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetNumTpPerIp) + "() Null element");
            elem.SetAttribute("NumTpPerIp", tpPerIp.ToString());
        }

        /// <summary>
        /// Read FEC number of rows attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        public static int GetFecNumRows(XmlNode gNode)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetFecNumRows) + "() Null Node");
            // Read attribute node
            XmlAttribute gNumRowsAttr = gNode.Attributes["FecNumRows"];
            if (gNumRowsAttr == null)
                return 0;
            // Parse FEC number of rows
            int numRows;
            if (!Int32.TryParse(gNumRowsAttr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out numRows))
                throw new ConfigReaderException("GetFecNumRows() Invalid value" + " Value: " + 
                                                gNumRowsAttr.Value);
            // Done
            return numRows;
        }

        /// <summary>
        /// Set number of FEC rows attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="rows">Number of FEC rows</param>
        public static void SetFecNumRows(XmlElement elem, int rows)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetFecNumRows) + "() Null element");
            elem.SetAttribute("FecNumRows", rows.ToString());
        }

        /// <summary>
        /// Read FEC number of columns attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        public static int GetFecNumCols(XmlNode gNode)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetFecNumCols) + "() Null Node");
            // Read attribute node
            XmlAttribute gNumColsAttr = gNode.Attributes["FecNumCols"];
            if (gNumColsAttr == null)
                return 0;
            // Parse FEC number of columns
            int numCols;
            if (!Int32.TryParse(gNumColsAttr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out numCols))
                throw new ConfigReaderException("GetFecNumCols() Invalid value" + " Value: " + 
                                                gNumColsAttr.Value);
            // Done
            return numCols;
        }

        /// <summary>
        /// Set number of FEC columns attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="cols">Number of FEC columns</param>
        public static void SetFecNumCols(XmlElement elem, int cols)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetFecNumCols) + "() Null element");
            elem.SetAttribute("FecNumCols", cols.ToString());
        }

        /// <summary>
        /// Read IP protocol attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing and not required, auto is returned</remarks>
        public static GarleRio.Mux.CommonTypes.IpProtocol GetIpProtocol(XmlNode gNode, bool bRequired)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetIpProtocol) + "() Null Node");
            // Read attribute node
            XmlAttribute gIpProtocolAttr = gNode.Attributes["IpProtocol"];
            if (gIpProtocolAttr == null)
            {
                if (bRequired)
                    throw new ConfigReaderException(nameof(GetIpProtocol) + "() Attribute is missing" +
                                                    " XML: " + gNode.OuterXml);
                else
                    return (GarleRio.Mux.CommonTypes.IpProtocol.Auto);
            }
            // Check IpProtocol
            if (gIpProtocolAttr.Value.Equals("auto"))            
                return GarleRio.Mux.CommonTypes.IpProtocol.Auto;
            if (gIpProtocolAttr.Value.Equals("rtp"))            
                return GarleRio.Mux.CommonTypes.IpProtocol.Rtp;
            if (gIpProtocolAttr.Value.Equals("udp"))
                return GarleRio.Mux.CommonTypes.IpProtocol.Udp;
            throw new ConfigReaderException(nameof(GetIpProtocol) + "() Invalid IpProtocol" + " XML: " + gNode.OuterXml);            
        }

        /// <summary>
        /// Read IP protocol attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static GarleRio.Mux.CommonTypes.IpProtocol GetIpProtocol(XmlNode gNode)
        {
            return GetIpProtocol(gNode, true);
        }

        /// <summary>
        /// Set IP protocol attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="protocol">IP protocol</param>
        public static void SetIpProtocol(XmlElement elem, GarleRio.Mux.CommonTypes.IpProtocol protocol)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetIpProtocol) + "() Null element");
            if (protocol == GarleRio.Mux.CommonTypes.IpProtocol.Auto)
                elem.SetAttribute("IpProtocol", "auto");
            else if (protocol == GarleRio.Mux.CommonTypes.IpProtocol.Rtp)
                elem.SetAttribute("IpProtocol", "rtp");
            else if (protocol == GarleRio.Mux.CommonTypes.IpProtocol.Udp)
                elem.SetAttribute("IpProtocol", "udp");
            else
                throw new ConfigReaderException(nameof(SetIpProtocol) + "() Invalid IpProtocol");
        }

        /// <summary>
        /// Read FEC mode attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing and not required, disable is returned</remarks>
        public static GarleRio.Mux.CommonTypes.IpFecMode GetFecMode(XmlNode gNode, bool bRequired)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetFecMode) + "() Null Node");
            // Read attribute node
            XmlAttribute gFecModeAttr = gNode.Attributes["FecMode"];
            if (gFecModeAttr == null)
            {
                if (bRequired)
                    throw new ConfigReaderException(nameof(GetFecMode) + "() Attribute is missing" +
                                                    " XML: " + gNode.OuterXml);
                else
                    return (GarleRio.Mux.CommonTypes.IpFecMode.Disable);
            }
            // Check FEC mode
            if (gFecModeAttr.Value.Equals("disable"))
                return GarleRio.Mux.CommonTypes.IpFecMode.Disable;
            if (gFecModeAttr.Value.Equals("2D"))
                return GarleRio.Mux.CommonTypes.IpFecMode.Fec2D;
            throw new ConfigReaderException(nameof(GetFecMode) + "() Invalid FecMode" + " XML: " + gNode.OuterXml);
        }

        /// <summary>
        /// Read FEC mode attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static GarleRio.Mux.CommonTypes.IpFecMode GetFecMode(XmlNode gNode)
        {
            return GetFecMode(gNode, true);
        }

        /// <summary>
        /// Set FEC attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="fecMode">FEC mode</param>
        public static void SetFecMode(XmlElement elem, GarleRio.Mux.CommonTypes.IpFecMode fecMode)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetFecMode) + "() Null element");
            if (fecMode == GarleRio.Mux.CommonTypes.IpFecMode.Disable)
                elem.SetAttribute("FecMode", "disable");
            else if (fecMode == GarleRio.Mux.CommonTypes.IpFecMode.Fec2D)
                elem.SetAttribute("FecMode", "2D");
            else
                throw new ConfigReaderException(nameof(SetFecMode) + "() Invalid FecMode");
        }

        /// <summary>
        /// Read VarRateSptsSupport attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        public static bool GetVarRateSptsSupport(XmlNode gNode)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetVarRateSptsSupport) + "() Null Node");
            // Read attribute node
            XmlAttribute gVarRatSptsAttr = gNode.Attributes["VarRateSptsSupport"];
            if (gVarRatSptsAttr == null)
                return false;
            // Parse value
            bool varRateSptsSupport;
            if (!bool.TryParse(gVarRatSptsAttr.Value, out varRateSptsSupport))
                throw new ConfigReaderException(nameof(GetVarRateSptsSupport) + "() Invalid value"+ " Value: " +
                                                gVarRatSptsAttr.Value);
            // Done
            return varRateSptsSupport;
        }

        /// <summary>
        /// Set VarRateSptsSupport attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="varRateSptsSupport">Support variable rate SPTS</param>
        public static void SetVarRateSptsSupport(XmlElement elem, bool varRateSptsSupport)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetVarRateSptsSupport) + "() Null element");
            elem.SetAttribute("VarRateSptsSupport", varRateSptsSupport.ToString().ToLower());
        }

        /// <summary>
        /// Read IP Portnr attribute value from node
        /// </summary>
        /// <param name="gNode">XML node to read from</param>
        /// <returns>attribute value</returns>
        public static int GetPortNrAttr(XmlNode gNode)
        {
            // Sanity check
            if (gNode == null)
                throw new ConfigReaderException(nameof(GetPortNrAttr) + "() Null Node");
            // Read attribute node
            XmlAttribute gPortNrAttr = gNode.Attributes["PortNr"];
            if (gPortNrAttr == null)
                return -1;
            // Parse value
            int portNrAttr;
            if (!Int32.TryParse(gPortNrAttr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out portNrAttr))
                throw new ConfigReaderException(nameof(GetPortNrAttr) + "() Invalid value" + " Value: " +
                                                gPortNrAttr.Value);
            // Done
            return portNrAttr;
        }

        /// <summary>
        /// Set Portnr attrinute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="portNr">Port number</param>
        public static void SetPortNrAttr(XmlElement elem, int portNr)
        {
            if (elem == null)
                throw new ConfigReaderException(nameof(SetPortNrAttr) + "() Null element");
            elem.SetAttribute("PortNr", portNr.ToString());
        }

        /// <summary>
        /// Read ISDB-S Emergency attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static bool GetIsdbsEmergency(XmlNode node)
        {
            return GetBooleanAttrValue(node, "Emergency", true, false);
        }

        /// <summary>
        /// Set Emergency attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetIsdbsEmergency(XmlElement elem, bool value)
        {
            CXmlAttributes.SetBooleanAttrValue(elem, "Emergency", value);
        }

        /*
         * ModCod
         */

        /// <summary>
        /// Read ISDB-S modcod attribute value from node
        /// </summary>
        /// <param name="node">XML node to read from</param>
        /// <returns>attribute value</returns>
        /// <remarks>If the attribute is missing it is considered required</remarks>
        public static GarleRio.Mux.CommonTypes.IsdbsModCod GetIsdbsModCod(XmlNode node)
        {
            string[] validAttributes = { "bpsk_1_2", "qpsk_1_2", "qpsk_2_3", "qpsk_3_4", "qpsk_5_6", "qpsk_7_8", "8psk_2_3", "not_alloc" };
            object[] validValues =
            {
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_BPSK_1_2,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_1_2,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_2_3,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_3_4,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_5_6,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_7_8,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_8PSK_2_3,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_NOT_ALLOC
            };
            return (GarleRio.Mux.CommonTypes.IsdbsModCod)GetEnumAttrValue(node, "ModCod", true, 0, validAttributes, validValues);
        }

        /// <summary>
        /// Set ISDB-S ModCod attribute for XML element
        /// </summary>
        /// <param name="elem">XML element</param>
        /// <param name="value">value</param>
        public static void SetIsdbsModCod(XmlElement elem, GarleRio.Mux.CommonTypes.IsdbsModCod value)
        {
            string[] validAttributes = { "bpsk_1_2", "qpsk_1_2", "qpsk_2_3", "qpsk_3_4", "qpsk_5_6", "qpsk_7_8", "8psk_2_3", "not_alloc" };
            object[] validValues =
            {
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_BPSK_1_2,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_1_2,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_2_3,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_3_4,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_5_6,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_QPSK_7_8,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_8PSK_2_3,
                GarleRio.Mux.CommonTypes.IsdbsModCod.MC_NOT_ALLOC
            };
            CXmlAttributes.SetEnumAttrValue(elem, "ModCod", value, validAttributes, validValues);
        }
    }
}
