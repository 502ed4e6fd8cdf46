using System;
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemuxConfigReader
{
    partial class CXmlAttributes
    {
        #region ISDBS

        /// <summary>
        /// Retrieve ISDB-S generalizer specific attribute: NumSlots
        /// </summary>
        /// <param name="node">XML node</param>
        /// <returns>Value</returns>
        public static int GetIsdbsNumSlots(System.Xml.XmlNode node)
        {
            const string c_TransportStreamId = "NumSlots";
            return GetInt32AttrValue(node, c_TransportStreamId, true, 0);
        }

        /// <summary>
        /// Set ISDB-S generalizer specific attribute: NumSlots.
        /// This attribute specifies the maximum number of slots used by this service.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="value">Attribute value</param>
        public static void SetIsdbsNumSlots(System.Xml.XmlElement elem, int value)
        {
            SetInt32AttrValue(elem, "NumSlots", value);
        }

        /// <summary>
        /// Retrieve ISDB-S generalizer specific attribute: Layer
        /// </summary>
        /// <param name="node">XML node</param>
        /// <returns>Value</returns>
        public static int GetIsdbsLayer(System.Xml.XmlNode node)
        {
            const string c_TransportStreamId = "Layer";
            return GetInt32AttrValue(node, c_TransportStreamId, true, 0);
        }

        /// <summary>
        /// Set ISDB-S generalizer specific attribute: Layer.
        /// This attribute specifies the hierarchical layer on which this service resides.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="value">Attribute value</param>
        public static void SetIsdbsLayer(System.Xml.XmlElement elem, int value)
        {
            SetInt32AttrValue(elem, "Layer", value);
        }

        /// <summary>
        /// Retrieve ISDB-S generalizer specific attribute: MinSlotNr
        /// </summary>
        /// <param name="node">XML node</param>
        /// <returns>Value</returns>
        public static int GetIsdbsMinSlotNr(System.Xml.XmlNode node)
        {
            const string c_TransportStreamId = "MinSlotNr";
            return GetInt32AttrValue(node, c_TransportStreamId, true, 0);
        }

        /// <summary>
        /// Set ISDB-S generalizer specific attribute: MinSlotNr.
        /// This attribute specifies the lower limit of a slot range within which this service can be allocated. 
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="value">Attribute value</param>
        public static void SetIsdbsMinSlotNr(System.Xml.XmlElement elem, int value)
        {
            SetInt32AttrValue(elem, "MinSlotNr", value);
        }

        /// <summary>
        /// Retrieve ISDB-S generalizer specific attribute: MaxSlotNr
        /// </summary>
        /// <param name="node">XML node</param>
        /// <returns>Value</returns>
        public static int GetIsdbsMaxSlotNr(System.Xml.XmlNode node)
        {
            const string c_TransportStreamId = "MaxSlotNr";
            return GetInt32AttrValue(node, c_TransportStreamId, true, 0);
        }

        /// <summary>
        /// Set ISDB-S generalizer specific attribute: MaxSlotNr.
        /// This attribute specifies the upper limit of a slot range within which this service can be allocated. 
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="value">Attribute value</param>
        public static void SetIsdbsMaxSlotNr(System.Xml.XmlElement elem, int value)
        {
            SetInt32AttrValue(elem, "MaxSlotNr", value);
        }

        /// <summary>
        /// Retrieve ISDB-S generalizer specific attribute: RelativeTs
        /// </summary>
        /// <param name="node">XML node</param>
        /// <returns>Value</returns>
        public static int GetIsdbsRelativeTs(System.Xml.XmlNode node)
        {
            const string c_TransportStreamId = "RelativeTs";
            return GetInt32AttrValue(node, c_TransportStreamId, true, 0);
        }

        /// <summary>
        /// Set ISDB-S generalizer specific attribute: RelativeTs.
        /// This attribute specifies if and how the service's PCR is adjusted relatively to the other services in the stream. 
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="value">Attribute value</param>
        public static void SetIsdbsRelativeTs(System.Xml.XmlElement elem, int value)
        {
            SetInt32AttrValue(elem, "RelativeTs", value);
        }
        #endregion ISDBS

        #region ISDBT

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: BroadcastType
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static IsdbtBType GetIsdbtBroadcastType(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtBroadcastType() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["BroadcastType"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtBroadcastType() Attribute is missing"
                                                    + " XML: "+ gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }
            if (attr.Value.Equals("tv")) return IsdbtBType.Tv;
            if (attr.Value.Equals("tv1")) return IsdbtBType.Tv;
            if (attr.Value.Equals("rad1")) return IsdbtBType.Rad1;
            if (attr.Value.Equals("rad3")) return IsdbtBType.Rad3;

            String ErrMsg2 = "GetIsdbtBroadcastType() Invalid BroadcastType"
                                                + " XML: " + gNode.OuterXml;
            throw new ConfigReaderException(ErrMsg2);
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: BroadcastType.
        /// This attribute specifies type of content.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="bType">Value to set</param>
        public static void SetIsdbtBroadcastType(System.Xml.XmlElement elem, IsdbtBType bType)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtBroadcastType() Null element");
            String aValue;
            if (bType == IsdbtBType.Tv) 
                aValue = "tv";
            else
            if (bType == IsdbtBType.Rad1) 
                aValue = "rad1";
            else
            if (bType == IsdbtBType.Rad3) 
                aValue = "rad3";
            else
                throw new ConfigReaderException("SetIsdbtBroadcastType() Invalid BroadcastType");

            elem.SetAttribute("BroadcastType", aValue);
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: TransmissionMode
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static IsdbtTmMode GetIsdbtTransmissionMode(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtTransmissionMode() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["TransmissionMode"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtTransmissionMode() Attribute is missing"
                                                    + " XML: " + gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }
            if (attr.Value.Equals("1")) return IsdbtTmMode.Mode1;
            if (attr.Value.Equals("2")) return IsdbtTmMode.Mode2;
            if (attr.Value.Equals("3")) return IsdbtTmMode.Mode3;

            String ErrMsg2 = "GetIsdbtTransmissionMode() Invalid TransmissionMode"
                                                + " XML: " + gNode.OuterXml;
            throw new ConfigReaderException(ErrMsg2);
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: TransmissionMode.
        /// This attribute specifies transmission mode.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="tmMode">Value to set</param>
        public static void SetIsdbtTransmissionMode(System.Xml.XmlElement elem, IsdbtTmMode tmMode)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtTransmissionMode() Null element");
            String aValue;
            if (tmMode == IsdbtTmMode.Mode1) 
                aValue = "1";
            else
            if (tmMode == IsdbtTmMode.Mode2) 
                aValue = "2";
            else
            if (tmMode == IsdbtTmMode.Mode3) 
                aValue = "3";
            else
                throw new ConfigReaderException("SetIsdbtTransmissionMode() Invalid TransmissionMode");
            elem.SetAttribute("TransmissionMode", aValue);
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: GuardInterval
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static IsdbtGuard GetIsdbtGuardInterval(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtGuardInterval() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["GuardInterval"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtGuardInterval() Attribute is missing"
                                                    + " XML: " + gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }
            if (attr.Value.Equals("1_32")) return IsdbtGuard.G_1_32;
            if (attr.Value.Equals("1_16")) return IsdbtGuard.G_1_16;
            if (attr.Value.Equals("1_8")) return IsdbtGuard.G_1_8;
            if (attr.Value.Equals("1_4")) return IsdbtGuard.G_1_4;

            String ErrMsg2 = "GetIsdbtGuardInterval() Invalid GuardInterval"
                                                + " XML: " + gNode.OuterXml;
            throw new ConfigReaderException(ErrMsg2);
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: GuardInterval.
        /// This attribute specifies guard interval.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="guard">Value to set</param>
        public static void SetIsdbtGuardInterval(System.Xml.XmlElement elem, IsdbtGuard guard)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtGuardInterval() Null element");
            String aValue;
            if (guard == IsdbtGuard.G_1_32) 
                aValue = "1_32";
            else
            if (guard == IsdbtGuard.G_1_16) 
                aValue = "1_16";
            else
            if (guard == IsdbtGuard.G_1_8) 
                aValue = "1_8";
            else
            if (guard == IsdbtGuard.G_1_4) 
                aValue = "1_4";
            else
                throw new ConfigReaderException("SetIsdbtGuardInterval() Invalid GuardInterval");
            elem.SetAttribute("GuardInterval", aValue);
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: PartialRx
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static bool GetIsdbtPartialRx(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtPartialRx() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["PartialRx"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtPartialRx() Attribute is missing"
                                                    + " XML: " + gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }

            Boolean aVal;
            if (!Boolean.TryParse(attr.Value, out aVal))
                throw new ConfigReaderException("GetIsdbtPartialRx() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: PartialRx.
        /// This attribute specifies if the service is re-transmittable to portable and mobile terminals.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="partial">Value to set</param>
        public static void SetIsdbtPartialRx(System.Xml.XmlElement elem, bool partial)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtPartialRx() Null element");
            elem.SetAttribute("PartialRx", partial.ToString().ToLower());
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: Emergency
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static bool GetIsdbtEmergency(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtEmergency() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["Emergency"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtEmergency() Attribute is missing"
                                                    + " XML: " + gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }

            Boolean aVal;
            if (!Boolean.TryParse(attr.Value, out aVal))
                throw new ConfigReaderException("GetIsdbtEmergency() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: Emergency.
        /// This attribute specifies if service receives emergency information.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="emergency">Value to set</param>
        public static void SetIsdbtEmergency(System.Xml.XmlElement elem, bool emergency)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtEmergency() Null element");
            elem.SetAttribute("Emergency", emergency.ToString().ToLower());
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: IipPid
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static PidType GetIsdbtIipPid(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtIipPid() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["IipPid"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtIipPid() Attribute is missing"
                                                    + " XML: " + gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }

            PidType aVal;
            int aIVal;
            if (!Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out aIVal))
                throw new ConfigReaderException("GetIsdbtIipPid() Invalid value"
                                                    + " Value: " + attr.Value);
            aVal = new PidType(aIVal);
            return aVal;
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: IipPid.
        /// This attribute specifies pid of interactive information packet (IIP).
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="pid">Value to set</param>
        public static void SetIsdbtIipPid(System.Xml.XmlElement elem, PidType pid)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtIipPid() Null element");
            elem.SetAttribute("IipPid", pid.ToString());
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: DefaultLayer
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static IsdbtLayer GetIsdbtDefaultLayer(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtDefaultLayer() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["DefaultLayer"];
            if (attr == null)
            {// Default layer is not specified, return none value
                return IsdbtLayer.None;
            }
            if (attr.Value.Equals("a")) return IsdbtLayer.A;
            if (attr.Value.Equals("b")) return IsdbtLayer.B;
            if (attr.Value.Equals("c")) return IsdbtLayer.C;
            if (attr.Value.Equals("none")) return IsdbtLayer.None;
            if (attr.Value.Equals("drop")) return IsdbtLayer.None;

            string ErrMsg = "GetIsdbtDefaultLayer() Invalid value"
                                                + " XML: " + gNode.OuterXml;
            throw new ConfigReaderException(ErrMsg);
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: DefaultLayer.
        /// This attribute specifies hierarchical layer to be used as default for all services.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="layer">Value to set</param>
        public static void SetIsdbtDefaultLayer(System.Xml.XmlElement elem, IsdbtLayer layer)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtDefaultLayer() Null element");
            String aValue;
            if (layer == IsdbtLayer.A) 
                aValue = "a";
            else
            if (layer == IsdbtLayer.B) 
                aValue = "b";
            else
            if (layer == IsdbtLayer.C) 
                aValue = "c";
            else
            if (layer == IsdbtLayer.None) 
                aValue = "none";
            else
                throw new ConfigReaderException("SetIsdbtDefaultLayer() Invalid DefaultLayer");
            elem.SetAttribute("DefaultLayer", aValue);
        }

        static public RfLevelType GetRfLevel(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetRfLevel() Null Node");

            System.Xml.XmlAttribute attr = gNode.Attributes["RfLevel"];
            if (attr == null)
                return RfLevelType.Undefined;

            RfLevelType aRfLevel;
            double aVal;
            if(!double.TryParse(attr.Value, System.Globalization.NumberStyles.Float, m_EnUsNfi, out aVal))
                throw new ConfigReaderException("GetRfLevel() Invalid value"
                                                    + " Value: " + attr.Value);
            aRfLevel = new RfLevelType(aVal);
            return aRfLevel;
        }

        static public void SetRfLevel(System.Xml.XmlElement elem, RfLevelType level)
        {
            if (elem == null)
                throw new ConfigReaderException("SetRfLevel() Null element");
            // RF level is optional - so only write if defined
            if (!level.IsUndefined)
                elem.SetAttribute("RfLevel", XmlConvert.ToString(level.m_RfLevel));
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: NumSegments
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static int GetIsdbtNumSegments(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtNumSegments() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["NumSegments"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtNumSegments() Attribute is missing"
                                                    + " XML: " + gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }
            int aVal;
            if (!Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out aVal))
                throw new ConfigReaderException("GetIsdbtNumSegments() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: NumSegments.
        /// This attribute specifies the maximum number of segments used by this service.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="numSegm">Value to set</param>
        public static void SetIsdbtNumSegments(System.Xml.XmlElement elem, int numSegm)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtNumSegments() Null element");
            elem.SetAttribute("NumSegments", numSegm.ToString());
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: ModulationType
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static IsdbtModType GetIsdbtModulationType(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtModulationType() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["ModulationType"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtModulationType() Attribute is missing"
                                                    + " XML: " + gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }
            if (attr.Value.Equals("dqpsk")) return IsdbtModType.DQPSK;
            if (attr.Value.Equals("qpsk")) return IsdbtModType.QPSK;
            if (attr.Value.Equals("qam16")) return IsdbtModType.QAM16;
            if (attr.Value.Equals("qam64")) return IsdbtModType.QAM64;

            string ErrMsg2 = "GetIsdbtModulationType() Invalid value"
                                                + " XML: " + gNode.OuterXml;
            throw new ConfigReaderException(ErrMsg2);
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: ModulationType.
        /// This attribute specifies type of modulation.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="modType">Value to set</param>
        public static void SetIsdbtModulationType(System.Xml.XmlElement elem, IsdbtModType modType)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtModulationType() Null element");
            String aValue;
            if (modType == IsdbtModType.DQPSK)
                aValue = "dqpsk";
            else
            if (modType == IsdbtModType.QPSK)
                aValue = "qpsk";
            else
            if (modType == IsdbtModType.QAM16)
                aValue = "qam16";
            else
            if (modType == IsdbtModType.QAM64)
                aValue = "qam64";
            else
                throw new ConfigReaderException("SetIsdbtModulationType() Invalid ModulationType");
            elem.SetAttribute("ModulationType", aValue);
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: CodeRate
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static IsdbtCodeRate GetIsdbtCodeRate(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtCodeRate() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["CodeRate"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtCodeRate() Attribute is missing"
                                                    + " XML: " + gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }
            if (attr.Value.Equals("1_2")) return IsdbtCodeRate.CR_1_2;
            if (attr.Value.Equals("2_3")) return IsdbtCodeRate.CR_2_3;
            if (attr.Value.Equals("3_4")) return IsdbtCodeRate.CR_3_4;
            if (attr.Value.Equals("5_6")) return IsdbtCodeRate.CR_5_6;
            if (attr.Value.Equals("7_8")) return IsdbtCodeRate.CR_7_8;

            string ErrMsg2 = "GetIsdbtCodeRate() Invalid value"
                                                + " XML: " + gNode.OuterXml;
            throw new ConfigReaderException(ErrMsg2);
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: CodeRate.
        /// This attribute specifies code rate.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="codeRate">Value to set</param>
        public static void SetIsdbtCodeRate(System.Xml.XmlElement elem, IsdbtCodeRate codeRate)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtCodeRate() Null element");
            String aValue;
            if (codeRate == IsdbtCodeRate.CR_1_2)
                aValue = "1_2";
            else
            if (codeRate == IsdbtCodeRate.CR_2_3)
                aValue = "2_3";
            else
            if (codeRate == IsdbtCodeRate.CR_3_4)
                aValue = "3_4";
            else
            if (codeRate == IsdbtCodeRate.CR_5_6)
                aValue = "5_6";
            else
            if (codeRate == IsdbtCodeRate.CR_7_8)
                aValue = "7_8";
            else
                throw new ConfigReaderException("SetIsdbtCodeRate() Invalid CodeRate");
            elem.SetAttribute("CodeRate", aValue);
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: TimeInterleave
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static int GetIsdbtTimeInterleaving(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtTimeInterleaving() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["TimeInterleave"];
            if (attr == null)
            {
                string ErrMsg = "GetIsdbtTimeInterleaving() Attribute is missing"
                                                    + " XML: " + gNode.OuterXml;
                throw new ConfigReaderException(ErrMsg);
            }
            int aVal;
            if (!Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out aVal))
                throw new ConfigReaderException("GetIsdbtTimeInterleaving() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: TimeInterleave.
        /// This attribute specifies time interleaving value.
        /// This attribute is mandatory.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="il">Value to set</param>
        public static void SetIsdbtTimeInterleaving(System.Xml.XmlElement elem, int il)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtTimeInterleaving() Null element");
            elem.SetAttribute("TimeInterleave", il.ToString());
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: IncludePmt
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static bool GetIsdbtIncludePmt(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtIncludePmt() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["IncludePmt"];
            if (attr == null)
                return true;
            bool aVal;
            if (!Boolean.TryParse(attr.Value, out aVal))
                throw new ConfigReaderException("GetIsdbtIncludePmt() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: IncludePmt.
        /// This attribute specifies if PMT should be part of the service.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="include">Value to set</param>
        public static void SetIsdbtIncludePmt(System.Xml.XmlElement elem, bool include)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtIncludePmt() Null element");
            elem.SetAttribute("IncludePmt", include.ToString().ToLower());
        }

        /// <summary>
        /// Retrieve ISDB-T generalizer specific attribute: IncludePcr
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        public static bool GetIsdbtIncludePcr(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetIsdbtIncludePcr() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["IncludePcr"];
            if (attr == null)
                return true;

            bool aVal;
            if (!Boolean.TryParse(attr.Value, out aVal))
                throw new ConfigReaderException("GetIsdbtIncludePcr() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set ISDB-T generalizer specific attribute: IncludePcr.
        /// This attribute specifies if PCR for this service is provided by the PCR device.
        /// If specified as true, it means that RPC device will take care of the PCRs.
        /// If false, multiplexer will have to provide that. Multiplexer will search for the elementary
        /// stream packet in this service and will copy its PCR field. If no ES packet is found,
        /// then the NULL packet will be put with the PCR field.
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="include">Value to set</param>
        public static void SetIsdbtIncludePcr(System.Xml.XmlElement elem, bool include)
        {
            if (elem == null)
                throw new ConfigReaderException("SetIsdbtIncludePcr() Null element");
            elem.SetAttribute("IncludePcr", include.ToString().ToLower());
        }

#endregion ISDBT

        #region Helper functions

        /// <summary>
        /// Retrieve RelDvcNr attribute value
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        static public int GetRelDvcNrAttr(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetRelDvcNrAttr() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["RelDvcNr"];
            if (attr == null)
                throw new ConfigReaderException("GetRelDvcNrAttr() Attribute missing");
            int aVal;
            if (!Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out aVal))
                throw new ConfigReaderException("GetRelDvcNrAttr() Invalid value"
                                                    + " Value: "+attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set RelDvcNr attribute value
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="relDvcNr">Value to set</param>
        static public void SetRelDvcNrAttr(System.Xml.XmlElement elem, int relDvcNr)
        {
            if (elem == null)
                throw new ConfigReaderException("SetRelDvcNrAttr() Null element");
            elem.SetAttribute("RelDvcNr", relDvcNr.ToString());
        }

        /// <summary>
        /// Retrieve the playout index
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        static public int GetPlayerNrAttr(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetPlayerNrAttr() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["PlayerNr"];
            if (attr == null)
                throw new ConfigReaderException("GetPlayerNrAttr() Attribute missing");
            int aVal;
            if (!Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out aVal))
                throw new ConfigReaderException("GetPlayerNrAttr() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set the playout index
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="playerNr">Value to set</param>
        static public void SetPlayerNrAttr(System.Xml.XmlElement elem, int playerNr)
        {
            if (elem == null)
                throw new ConfigReaderException("SetPlayerNrAttr() Null element");
            elem.SetAttribute("PlayerNr", playerNr.ToString());
        }

        /// <summary>
        /// Retrieve descriptor's name
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        static public string GetDescrNameAttr(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetDescrNameAttr() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["DescrName"];
            if (attr == null)
                return "";  // Default
            return attr.Value;
        }

        /// <summary>
        /// Set descriptor's name
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="descrName">Value to set</param>
        static public void SetDescrNameAttr(System.Xml.XmlElement elem, string descrName)
        {
            if (elem == null)
                throw new ConfigReaderException("SetDescrNameAttr() Null element");

            elem.SetAttribute("DescrName", descrName);
        }

        /// <summary>
        /// Retrieve the multiplex controller playlist
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        static public string GetPlayListAttr(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetPlayListAttr() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["PlayList"];
            if (attr == null)
                return "";  // Default
            return attr.Value;
        }

        /// <summary>
        /// Set the multiplex controller playlist
        /// </summary>
        /// <param name="elem">The XML element to which the playlist should be set.</param>
        /// <param name="playlist">Value to set</param>
        static public void SetPlayListAttr(System.Xml.XmlElement elem, string playlist)
        {
            if (elem == null)
                throw new ConfigReaderException("SetPlayListAttr() Null element");

            // Playlist is optional - so only write if defined
            if ((playlist != null) && (playlist != ""))
                elem.SetAttribute("PlayList", playlist);
        }

        /// <summary>
        /// Retrieve the filename
        /// </summary>
        /// <param name="gNode">XML node</param>
        /// <returns>Value</returns>
        static public string GetFilenameAttr(System.Xml.XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetFilenameAttr() Null Node");
            System.Xml.XmlAttribute attr = gNode.Attributes["Filename"];
            if (attr == null)
                return "";  // Default
            return attr.Value;
        }

        /// <summary>
        /// Set the filename
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="filename">Value to set</param>
        static public void SetFilenameAttr(System.Xml.XmlElement elem, string filename)
        {
            if (elem == null)
                throw new ConfigReaderException("SetFilenameAttr() Null element");
            elem.SetAttribute("Filename", filename);
        }

        /// <summary>
        /// Retrieve the File input interface
        /// </summary>
        /// <param name="node">XML node</param>
        /// <param name="defaultValue">Value</param>
        /// <returns>Value</returns>
        static public int GetFileIidAttr(System.Xml.XmlNode node, int defaultValue)
        {
            if (node == null)
                throw new ConfigReaderException("GetFileIidAttr() Null Node");
            System.Xml.XmlAttribute attr = node.Attributes["FileIid"];
            if (attr == null)
                return defaultValue;
            int aVal;
            if (!Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out aVal))
                throw new ConfigReaderException("GetFileIidAttr() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set the File input interface
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="fileIid">Value to set</param>
        static public void SetFileIidAttr(System.Xml.XmlElement elem, int fileIid)
        {
            if (elem == null)
                throw new ConfigReaderException("SetFileIidAttr() Null element");
            elem.SetAttribute("FileIid", fileIid.ToString());
        }

        /// <summary>
        /// Retrieve the variable TS rate flag attribute value
        /// </summary>
        /// <param name="node">XML node</param>
        /// <returns>Value</returns>
        static public bool GetVarTsRateAttr(System.Xml.XmlNode node)
        {
            return GetBooleanAttrValue(node, "VarTsRate", false, false);
        }

        /// <summary>
        /// Write the variable TS rate flag attribute value
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="varTsRate">Value to set</param>
        static public void SetVarTsRateAttr(System.Xml.XmlElement elem, bool varTsRate)
        {
            SetBooleanAttrValue(elem, "VarTsRate", varTsRate);
        }

        /// <summary>
        /// Retrieve the start position attribute value
        /// </summary>
        /// <param name="node">XML node</param>
        /// <returns>Value</returns>
        static public long GetStartPositionAttr(System.Xml.XmlNode node)
        {
            if (node == null)
                throw new ConfigReaderException("GetStartPositionAttr() Null Node");

            // Start position is optional - return default if not found
            System.Xml.XmlAttribute attr = node.Attributes["StartPosition"];
            if (attr == null)
                return 0;

            long aVal;
            if (!Int64.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out aVal))
                throw new ConfigReaderException("GetStartPositionAttr() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set the start position attribute value
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="startPosition">Value to set</param>
        static public void SetStartPositionAttr(System.Xml.XmlElement elem, long startPosition)
        {
            if (elem == null)
                throw new ConfigReaderException("SetStartPositionAttr() Null element");

            // StartPosition is optional - so only write if defined
            if (startPosition != 0)
                elem.SetAttribute("StartPosition", startPosition.ToString());
        }

        /// <summary>
        /// Retrieve the end position attribute value
        /// </summary>
        /// <param name="node">XML node</param>
        /// <returns>Value</returns>
        static public long GetEndPositionAttr(System.Xml.XmlNode node)
        {
            if (node == null)
                throw new ConfigReaderException("GetEndPositionAttr() Null Node");

            // End position is optional - return default if not found
            System.Xml.XmlAttribute attr = node.Attributes["EndPosition"];
            if (attr == null)
                return 0;

            long aVal;
            if (!Int64.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out aVal))
                throw new ConfigReaderException("GetEndPositionAttr() Invalid value"
                                                    + " Value: " + attr.Value);
            return aVal;
        }

        /// <summary>
        /// Set the end position attribute value
        /// </summary>
        /// <param name="elem">The XML element to which the attribute should be set.</param>
        /// <param name="endPosition">Value to set</param>
        static public void SetEndPositionAttr(System.Xml.XmlElement elem, long endPosition)
        {
            if (elem == null)
                throw new ConfigReaderException("SetEndPositionAttr() Null element");

            // EndPosition is optional - so only write if defined
            if (endPosition != 0)
                elem.SetAttribute("EndPosition", endPosition.ToString());
        }
        #endregion Helper functions

    }
}
