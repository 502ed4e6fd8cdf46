/*
 * Reads and writes the configuration attributes that describe table cycling, versioning and
 * priority, and a transmission or satellite link's rate, mode, modulation and LNB settings,
 * converting between XML attribute text and the typed values the rest of the reader uses. Each
 * setting has a getter that takes an XmlNode and a setter that takes an XmlElement, and each
 * getter parses exactly the text form its setter writes, so a value saved and loaded again comes
 * back unchanged. What happens on a null node, a missing attribute or bad text varies per setting:
 * some getters fall back to a default and others throw ConfigReaderException. Numbers are parsed
 * with the shared m_EnUsNfi provider, and enumerations map to fixed case-sensitive keywords.
 */
using System;
using System.Xml;
using System.Globalization;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using TableDefinitions;

namespace RemuxConfigReader
{
    #region CXmlAttributes

    internal partial class CXmlAttributes
    {
        #region PublicMethods
        //////////////////////////////////////////////////////////////////////////////
        // Load and save generic plugin attributes from and to xml
        //  -SetVersionMgmtFlagAttr - Save Generic logic 'VersionMgmtFlag' attribute to element
        //  -GetAddCrcFlagAttr - Load 'AddCrcFlag' attribute from element
        //  -SetAddCrcFlagAttr - Save 'AddCrcFlag' attribute to element
        //  -GetMinimumCycleRateAttr - Load 'MinimumCycleRate' attribute from element
        //  -SetMinimumCycleRateAttr - Save 'MinimumCycleRate' attribute to element
        //  -GetTargetCycleRateAttr - Load 'TargetCycleRate' attribute from element
        //  -SetTargetCycleRateAttr - Save 'TargetCycleRate' attribute to element
        //  -GetMinimumSectionDistanceAttr - Load 'MinimumSectionDistanceMs' attribute from element
        //  -SetMinimumSectionDistanceAttr - Save 'MinimumSectionDistanceMs' attribute to element
        //  -GetPriorityAttr - Load 'Priority' attribute from element
        //  -SetPriorityAttr - Save 'Priority' attribute to element
        //  -GetVersionNrAttr - Load 'VersionNr' attribute from element
        //  -SetVersionNrAttr - Save 'VersionNr' attribute to element
        //  -GetMinimumVersionTimeAttr - Load 'MinimumVersionTime' attribute from element
        //  -SetMinimumVersionTimeAttr - Save 'MinimumVersionTime' attribute to element
        //
        //////////////////////////////////////////////////////////////////////////////
        // Load and save plugin attributes from and to xml
        //
        //  -GetAutoGenSvcListDescrFlag - Load 'AutoGenerateSvcListDescriptorFlag' attribute from element
        //  -SetAutoGenSvcListDescrFlag - Save 'AutoGenerateSvcListDescriptorFlag' attribute to element
        //  -GetAssignmentAttr  - Load 'Assignment' attribute from element
        //  -SetAssignmentAttr  - Save 'Assignment' attribute to element
        //  -GetBitrate - Loads the bitrate from the 'Bitrate' attribute
        //  -SetBitrate - Saves the bitrate in the 'Bitrate' attribute
        //  -GetSymbolRate - Loads the symbol rate from the 'SymbolRate' attribute
        //  -GetSymbolRate - Loads the symbol rate from the 'SymbolRate' attribute with a default
        //  -SetSymbolRate - Saves the symbol rate in the 'SymbolRate' attribute
        //  -GetClockGenerationMode - Loads the clock generation mode from the 'ClockGenerationMode' attribute
        //  -SetClockGenerationMode - Saves the clock generation mode in the 'ClockGenerationMode' attribute
        //  -GetTransmitMode - Load the transmitmode from the 'TransmitMode' attribute
        //  -SetTransmitMode - Save the transmitmode in the 'TransmitMode' attribute
        //  -GetRfFrequency - Loads the frequency from the 'RfFrequency' attribute
        //  -SetRfFrequency - Saves the frequency in the 'RfFrequency' attribute
        //  -GetDvbsModulationType - Load modulation type from the 'DvbsModulationType' or
        //                           'QpskModulationType' attribute
        //  -SetDvbsModulationType - Save the modulation type in the 'DvbsModulationType' attribute
        //  -GetDvbS2ModulationType - Load modulation type from the 'DvbS2ModulationType/'DvbS2XModulationType'
        //                            attribute
        //  -SetDvbS2ModulationType - Save the modulation type in the 'DvbS2ModulationType'/DvbS2XModulationType'
        //                            attribute
        //  -GetLnbEnableAttr - Load 'LnbEnable' attribute from element
        //  -SetLnbEnableAttr - Save the 'LnbEnable' attribute
        //  -GetLnbToneAttr - Load 'LnbTone' attribute from element
        //  -SetLnbToneAttr - Save the 'LnbTone' attribute
        //  -GetLnbPolarisationAttr - Load 'LnbPolarisation' attribute from element
        //  -SetLnbPolarisationAttr - Save the 'LnbPolarisation' attribute
        //
        //////////////////////////////////////////////////////////////////////////////
        /// Load and save Generic logic attributes from and to xml
        #region GenericPluginMethods

        public static void SetVersionMgmtFlagAttr(XmlElement elem, bool flag)
        {
            // As in every setter here, a null element is reported as a ConfigReaderException
            // rather than left to fail inside SetAttribute.
            if (elem == null) throw new ConfigReaderException("SetVersionMgmtFlagAttr() Null element");
            // bool.ToString yields "True" or "False"; lowercasing stores "true" or "false", which
            // the bool.TryParse-based getters in this class read back.
            elem.SetAttribute("VersionMgmtFlag", flag.ToString().ToLower());
        }

        /// <summary>
        /// Unlike GetAutoGenSvcListDescrFlag, a null node throws even when bRequired is false; only
        /// a missing attribute is affected by bRequired.
        /// </summary>
        public static bool GetAddCrcFlagAttr(XmlNode gNode, bool bRequired)
        {
            if (gNode == null) throw new ConfigReaderException("GetAddCrcFlagAttr() Null Node");
            XmlAttribute xmlAttr = gNode.Attributes["AddCrcFlag"];
            // When the attribute is absent and not required the result is true, so an element
            // without AddCrcFlag is treated as having CRC recalculation switched on.
            if (xmlAttr == null)
            {
                // Default CRC recalculation to true
                if (bRequired) throw new ConfigReaderException("GetAddCrcFlagAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
                else return true;
            }

            bool val;
            // bool.TryParse accepts "true" or "false" in any letter case; anything else, including
            // an empty value such as AddCrcFlag="", is rejected with the offending text in the
            // message.
            if (!bool.TryParse(xmlAttr.Value, out val))
                throw new ConfigReaderException("GetAddCrcFlagAttr() Invalid value" + " Value: " + xmlAttr.Value);

            return val;
        }

        /// <summary>
        /// The single-argument form makes the attribute mandatory, so a missing AddCrcFlag throws
        /// instead of defaulting to true.
        /// </summary>
        public static bool GetAddCrcFlagAttr(XmlNode gNode)
        {
            return GetAddCrcFlagAttr(gNode, true);
        }

        public static void SetAddCrcFlagAttr(XmlElement elem, bool flag)
        {
            if (elem == null) throw new ConfigReaderException("SetAddCrcFlagAttr() Null element");
            elem.SetAttribute("AddCrcFlag", flag.ToString().ToLower());
        }

        /// <summary>
        /// A null node and a missing attribute both give a CycleRateType built from -1.0; only text
        /// that is present but cannot be parsed throws.
        /// </summary>
        public static CycleRateType GetMinimumCycleRateAttr(XmlNode gNode)
        {
            CycleRateType cr;
            if (gNode == null)
                return new CycleRateType(-1.0);
            XmlAttribute xmlAttr = gNode.Attributes["MinimumCycleRate"];
            if (xmlAttr == null)
                return new CycleRateType(-1.0);

            double val;
            // NumberStyles.Float permits a sign, a decimal point and an exponent, so "2.5" or
            // "2.5E0" both give 2.5; group separators such as "1,000" are not allowed and throw.
            if (!double.TryParse(xmlAttr.Value, NumberStyles.Float, m_EnUsNfi, out val))
                throw new ConfigReaderException("GetMinimumCycleRateAttr() Invalid value" + " Value: " + xmlAttr.Value);
            cr = new CycleRateType(val);
            return cr;
        }

        public static void SetMinimumCycleRateAttr(XmlElement elem, CycleRateType rate)
        {
            if (elem == null) throw new ConfigReaderException("SetMinimumCycleRateAttr() Null element");
            // XmlConvert.ToString writes the double in a culture-independent form, so 2.5 is
            // stored as "2.5" whatever the machine's locale, which the getter can parse back.
            elem.SetAttribute("MinimumCycleRate", XmlConvert.ToString(rate.m_CycleRate));
        }

        /// <summary>
        /// Behaves like GetMinimumCycleRateAttr but for TargetCycleRate: absent node or attribute
        /// gives -1.0, unparsable text throws.
        /// </summary>
        public static CycleRateType GetTargetCycleRateAttr(XmlNode gNode)
        {
            CycleRateType cr;
            if (gNode == null)
                return new CycleRateType(-1.0);
            XmlAttribute xmlAttr = gNode.Attributes["TargetCycleRate"];
            if (xmlAttr == null)
                return new CycleRateType(-1.0);

            double val;
            if (!double.TryParse(xmlAttr.Value, NumberStyles.Float, m_EnUsNfi, out val))
                throw new ConfigReaderException("GetTargetCycleRateAttr() Invalid value" + " Value: " + xmlAttr.Value);
            cr = new CycleRateType(val);
            return cr;
        }

        public static void SetTargetCycleRateAttr(XmlElement elem, CycleRateType rate)
        {
            if (elem == null) throw new ConfigReaderException("SetTargetCycleRateAttr() Null element");
            elem.SetAttribute("TargetCycleRate", XmlConvert.ToString(rate.m_CycleRate));
        }

        /// <summary>
        /// Follows the cycle-rate pattern with an integer: a null node or a missing
        /// MinimumSectionDistanceMs attribute yields SectionDistanceType(-1).
        /// </summary>
        public static SectionDistanceType GetMinimumSectionDistanceAttr(XmlNode gNode)
        {
            if (gNode == null)
                return new SectionDistanceType(-1);
            XmlAttribute xmlAttr = gNode.Attributes["MinimumSectionDistanceMs"];
            if (xmlAttr == null)
                return new SectionDistanceType(-1);

            int val;
            // NumberStyles.Number allows sign, group separators and a decimal point as the
            // provider defines them, so "1,500" reads as 1500 and "40.0" as 40, while "40.5" or a
            // value beyond the Int32 range fails and throws.
            if (!int.TryParse(xmlAttr.Value, NumberStyles.Number, m_EnUsNfi, out val))
                throw new ConfigReaderException("GetMinimumSectionDistanceAttr() Invalid value" + " Value: " + xmlAttr.Value);
            SectionDistanceType sd = new SectionDistanceType(val);
            return sd;
        }

        public static void SetMinimumSectionDistanceAttr(XmlElement elem, SectionDistanceType distance)
        {
            if (elem == null) throw new ConfigReaderException("SetMinimumSectionDistanceAttr() Null element");
            // The stored text comes from SectionDistanceType's ToString, and it must stay
            // parseable by the int.TryParse call in the getter for the value to load again.
            elem.SetAttribute("MinimumSectionDistanceMs", distance.ToString());
        }

        /// <summary>
        /// A null node or a missing Priority attribute means TablePriority.Normal; only a present
        /// but unknown keyword throws.
        /// </summary>
        public static TablePriority GetPriorityAttr(XmlNode gNode)
        {
            if (gNode == null) return TablePriority.Normal;
            XmlAttribute xmlAttr = gNode.Attributes["Priority"];
            if (xmlAttr == null) return TablePriority.Normal;
            // string.Equals is an ordinal, case-sensitive comparison, so "low" matches but "Low"
            // or " low" falls through to the exception.
            if (xmlAttr.Value.Equals("low"))
                return TablePriority.Low;
            else if (xmlAttr.Value.Equals("normal"))
                return TablePriority.Normal;
            else if (xmlAttr.Value.Equals("high"))
                return TablePriority.High;
            else
                throw new ConfigReaderException("GetPriorityAttr() Invalid PriorityAttr" + " XML: " + gNode.OuterXml);
        }

        /// <summary>
        /// Writes the same three lowercase keywords the getter accepts; any other TablePriority
        /// value throws instead of writing an attribute.
        /// </summary>
        public static void SetPriorityAttr(XmlElement elem, TablePriority prio)
        {
            if (elem == null) throw new ConfigReaderException("SetPriorityAttr() Null element");
            if (prio == TablePriority.Low)
                elem.SetAttribute("Priority", "low");
            else if (prio == TablePriority.Normal)
                elem.SetAttribute("Priority", "normal");
            else if (prio == TablePriority.High)
                elem.SetAttribute("Priority", "high");
            else
                throw new ConfigReaderException("SetPriorityAttr() Invalid PriorityAttr");
        }

        /// <summary>
        /// A null node throws here, unlike the cycle-rate and priority getters; a missing VersionNr
        /// attribute gives VersionNrType(-1).
        /// </summary>
        public static VersionNrType GetVersionNrAttr(XmlNode gNode)
        {
            if (gNode == null) throw new ConfigReaderException("GetVersionNrAttr() Null Node");
            XmlAttribute xmlAttr = gNode.Attributes["VersionNr"];
            if (xmlAttr == null) return new VersionNrType(-1);
            int val;
            // Uses the same NumberStyles.Number parsing as the section distance, so the text must
            // fit an Int32.
            if (!int.TryParse(xmlAttr.Value, NumberStyles.Number, m_EnUsNfi, out val))
                throw new ConfigReaderException("GetVersionNrAttr() Invalid value" + " Value: " + xmlAttr.Value);
            VersionNrType nr = new VersionNrType(val);
            return nr;
        }

        public static void SetVersionNrAttr(XmlElement elem, VersionNrType version)
        {
            if (elem == null) throw new ConfigReaderException("SetVersionNrAttr() Null element");
            elem.SetAttribute("VersionNr", version.ToString());
        }

        /// <summary>
        /// Same shape as GetVersionNrAttr: a null node throws, a missing attribute gives
        /// VersionTimeType(-1), unparsable text throws.
        /// </summary>
        public static VersionTimeType GetMinimumVersionTimeAttr(XmlNode gNode)
        {
            if (gNode == null) throw new ConfigReaderException("GetMinimumVersionTimeAttr() Null Node");
            XmlAttribute xmlAttr = gNode.Attributes["MinimumVersionTime"];
            if (xmlAttr == null) return new VersionTimeType(-1);
            int val;
            if (!int.TryParse(xmlAttr.Value, NumberStyles.Number, m_EnUsNfi, out val))
                throw new ConfigReaderException("GetMinimumVersionTimeAttr() Invalid value" + " Value: " + xmlAttr.Value);
            VersionTimeType time = new VersionTimeType(val);
            return time;
        }

        public static void SetMinimumVersionTimeAttr(XmlElement elem, VersionTimeType numSecs)
        {
            if (elem == null) throw new ConfigReaderException("SetMinimumVersionTimeAttr() Null element");
            // The text written comes from VersionTimeType's ToString and must parse as an Int32
            // for GetMinimumVersionTimeAttr to read it back.
            elem.SetAttribute("MinimumVersionTime", numSecs.ToString());
        }

        #endregion

        ///////////////////////////////////////////////////////////////////////
        /// Load and save plugin attributes from and to xml

        #region PluginMethods

        public static bool GetAutoGenSvcListDescrFlag(XmlNode gNode, bool required)
        {
            // With required false a null node is not an error and the flag is simply false, so
            // optional callers can pass a node that may not exist.
            if (gNode == null)
            {
                if (required) throw new ConfigReaderException("GetAutoGenSvcListDescrFlag() Null Node");
                else return false;
            }
            XmlAttribute xmlAttr = gNode.Attributes["AutoGenerateSvcListDescriptorFlag"];
            // A missing attribute follows the same rule as a null node: it throws when required
            // and gives false otherwise.
            if (xmlAttr == null)
            {
                // Otherwise return flag as false
                if (required) throw new ConfigReaderException("GetAutoGenSvcListDescrFlag() Attribute is missing"
                                + " XML: " + gNode.OuterXml);
                else
                    return false;
            }

            bool val;
            // Any present value other than "true" or "false" (in any case) throws, whatever the
            // required argument is.
            if (!bool.TryParse(xmlAttr.Value, out val))
                throw new ConfigReaderException("GetAutoGenSvcListDescrFlag() Invalid value"
                                + " Value: " + xmlAttr.Value);

            return val;
        }

        /// <summary>
        /// The one-argument overload passes required as true, so both a null node and a missing
        /// attribute throw.
        /// </summary>
        public static bool GetAutoGenSvcListDescrFlag(XmlNode gNode)
        {
            return GetAutoGenSvcListDescrFlag(gNode, true);
        }

        public static void SetAutoGenSvcListDescrFlag(XmlElement elem, bool flag)
        {
            if (elem == null) throw new ConfigReaderException("SetAutoGenSvcListDescrFlag() Null element");
            elem.SetAttribute("AutoGenerateSvcListDescriptorFlag", flag.ToString().ToLower());
        }

        /// <summary>
        /// Assignment has no default: a null node, a missing attribute and an unknown keyword all
        /// throw.
        /// </summary>
        public static AssignmentType GetAssignmentAttr(XmlNode gNode)
        {
            if (gNode == null) throw new ConfigReaderException("GetAssignmentAttr() Null Node");
            XmlAttribute xmlAttr = gNode.Attributes["Assignment"];
            if (xmlAttr == null)
            {
                throw new ConfigReaderException("GetAssignmentAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            // Only the exact lowercase words "mandatory" and "preferred" are accepted, matching
            // what SetAssignmentAttr writes.
            if (xmlAttr.Value.Equals("mandatory"))
                return AssignmentType.Mandatory;
            else if (xmlAttr.Value.Equals("preferred"))
                return AssignmentType.Preferred;
            else
                throw new ConfigReaderException("GetAssignmentAttr() invalid AssignmentAttr" + " XML: " + gNode.OuterXml);
        }

        public static void SetAssignmentAttr(XmlElement elem, AssignmentType assignType)
        {
            if (elem == null) throw new ConfigReaderException("SetAssignmentAttr() Null element");
            if (assignType == AssignmentType.Mandatory)
                elem.SetAttribute("Assignment", "mandatory");
            else if (assignType == AssignmentType.Preferred)
                elem.SetAttribute("Assignment", "preferred");
            else
                throw new ConfigReaderException("SetAssignmentAttr() Invalid AssignmentAttr");
        }

        /// <summary>
        /// Bitrate is mandatory; a missing attribute throws and nothing is defaulted.
        /// </summary>
        public static BitrateType GetBitrate(XmlNode gNode)
        {
            if (gNode == null) throw new ConfigReaderException("GetBitrate() Null Node");
            XmlAttribute xmlAttr = gNode.Attributes["Bitrate"];
            if (xmlAttr == null)
            {
                throw new ConfigReaderException("Bitrate() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            int val;
            // The value is read as an Int32, so a bitrate written with group separators such as
            // "38,000,000" parses, while anything above 2,147,483,647 fails and throws.
            if (!int.TryParse(xmlAttr.Value, NumberStyles.Number, m_EnUsNfi, out val))
                throw new ConfigReaderException("GetBitrate() Invalid value" + " Value: " + xmlAttr.Value);
            BitrateType bitrate = new BitrateType(val);
            return bitrate;
        }

        public static void SetBitrate(XmlElement elem, BitrateType bitrate)
        {
            if (elem == null) throw new ConfigReaderException("setBitrate() Null element");
            elem.SetAttribute("Bitrate", bitrate.ToString());
        }

        /// <summary>
        /// Passes required as false together with defSymRate to GetInt32AttrValue, which does the
        /// attribute lookup and parsing; its int result is wrapped in a SymbolRateType.
        /// </summary>
        public static SymbolRateType GetSymbolRate(XmlNode gNode, Int32 defSymRate)
        {
            int symRate = GetInt32AttrValue(gNode, "SymbolRate", false, defSymRate);
            SymbolRateType symrate = new SymbolRateType(symRate);
            return symrate;
        }

        public static SymbolRateType GetSymbolRate(XmlNode gNode)
        {
            // The mandatory variant: required is true and 0 is passed as the default argument to
            // GetInt32AttrValue.
            int symRate = GetInt32AttrValue(gNode, "SymbolRate", true, 0);
            SymbolRateType symrate = new SymbolRateType(symRate);
            return symrate;
        }

        public static void SetSymbolRate(XmlElement elem, SymbolRateType symrate)
        {
            // Delegates to SetInt32AttrValue with the raw m_SymbolRate field, so both getters read
            // the text back through the shared Int32 helpers.
            SetInt32AttrValue(elem, "SymbolRate", symrate.m_SymbolRate);
        }

        /// <summary>
        /// A missing ClockGenerationMode attribute means Internal, while a null node throws;
        /// "external" must be spelled in lowercase to be recognised.
        /// </summary>
        public static ClockGenMode GetClockGenerationMode(XmlNode gNode)
        {
            if (gNode == null) throw new ConfigReaderException("GetClockGenerationMode() Null Node");
            XmlAttribute xmlAttr = gNode.Attributes["ClockGenerationMode"];
            if (xmlAttr == null)
                // default value
                return ClockGenMode.Internal;
            if (xmlAttr.Value.Equals("internal"))
                return ClockGenMode.Internal;
            else if (xmlAttr.Value.Equals("external"))
                return ClockGenMode.External;
            else
                throw new ConfigReaderException("GetClockGenerationMode() Invalid ClockGenerationMode"
                                + " XML: " + gNode.OuterXml);
        }

        public static void SetClockGenerationMode(XmlElement elem, ClockGenMode mode)
        {
            if (elem == null) throw new ConfigReaderException("SetClockGenerationMode() Null element");
            if (mode == ClockGenMode.Internal)
                elem.SetAttribute("ClockGenerationMode", "internal");
            else if (mode == ClockGenMode.External)
                elem.SetAttribute("ClockGenerationMode", "external");
            else
                throw new ConfigReaderException("SetClockGenerationMode() Invalid ClockGenerationMode");
        }

        /// <summary>
        /// TransmitMode is mandatory and has exactly two accepted spellings, "188" and "add16",
        /// compared case-sensitively.
        /// </summary>
        public static TxMode GetTransmitMode(XmlNode gNode)
        {
            if (gNode == null) throw new ConfigReaderException("GetTransmitMode() Null Node");
            XmlAttribute xmlAttr = gNode.Attributes["TransmitMode"];
            if (xmlAttr == null)
            {
                throw new ConfigReaderException("GetTransmitMode() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            if (xmlAttr.Value.Equals("188"))
                return TxMode.Tm188;
            else if (xmlAttr.Value.Equals("add16"))
                return TxMode.TmAdd16;
            else
                throw new ConfigReaderException("GetTransmitMode() Invalid TransmitMode" + " XML: " + gNode.OuterXml);
        }

        /// <summary>
        /// Only Tm188 and TmAdd16 can be written; any other TxMode value throws before the element
        /// is touched.
        /// </summary>
        public static void SetTransmitMode(XmlElement elem, TxMode txMode)
        {
            if (elem == null) throw new ConfigReaderException("SetTransmitMode() Null element");
            if (txMode == TxMode.Tm188)
                elem.SetAttribute("TransmitMode", "188");
            else if (txMode == TxMode.TmAdd16)
                elem.SetAttribute("TransmitMode", "add16");
            else
                throw new ConfigReaderException("SetTransmitMode() Invalid TransmitMode");
        }

        /// <summary>
        /// A missing attribute returns RfFrequencyType.Undefined rather than a number, and
        /// SetRfFrequency writes nothing when the value reports IsUndefined, so an absent frequency
        /// stays absent after a save.
        /// </summary>
        public static RfFrequencyType GetRfFrequency(XmlNode gNode)
        {
            if (gNode == null) throw new ConfigReaderException("GetRfFrequency() Null Node");
            XmlAttribute xmlAttr = gNode.Attributes["RfFrequency"];
            if (xmlAttr == null) return RfFrequencyType.Undefined;
            long val;
            // The frequency is parsed as a long, so values beyond the Int32 range, for example
            // 10700000000, are accepted.
            if (!long.TryParse(xmlAttr.Value, NumberStyles.Number, m_EnUsNfi, out val))
                throw new ConfigReaderException("GetRfFrequency() Invalid value" + " Value: " + xmlAttr.Value);
            RfFrequencyType rfFreq = new RfFrequencyType(val);
            return rfFreq;
        }

        public static void SetRfFrequency(XmlElement elem, RfFrequencyType freq)
        {
            if (elem == null) throw new ConfigReaderException("RfFrequencyType() Null element");
            // Skipping the write for an undefined frequency leaves any existing RfFrequency
            // attribute on the element as it was.
            if (!freq.IsUndefined)
                elem.SetAttribute("RfFrequency", freq.ToString());
        }

        /// <summary>
        /// Only one modulation is accepted for this type: the attribute value must be exactly
        /// "qpsk", otherwise an exception is thrown.
        /// </summary>
        public static ModType GetDvbsModulationType(XmlNode gNode)
        {
            if (gNode == null) throw new ConfigReaderException("GetDvbsModulationType() Null Node");
            XmlAttribute xmlAttr = gNode.Attributes["DvbsModulationType"];
            if (xmlAttr == null)
            {
                // The QpskModulationType attribute is consulted only when DvbsModulationType is
                // absent; the setter writes only DvbsModulationType.
                xmlAttr = gNode.Attributes["QpskModulationType"];
                if (xmlAttr == null) throw new ConfigReaderException("GetDvbsModulationType() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            if (xmlAttr.Value.Equals("qpsk"))
                return ModType.Dvbs_QPSK;
            throw new ConfigReaderException("GetDvbsModulationType() Invalid ModulationType" + " XML: " + gNode.OuterXml);
        }

        public static void SetDvbsModulationType(XmlElement elem, ModType modType)
        {
            if (elem == null) throw new ConfigReaderException("SetDvbsModulationType() Null element");
            if (modType == ModType.Dvbs_QPSK)
                elem.SetAttribute("DvbsModulationType", "qpsk");
            else
                throw new ConfigReaderException("SetDvbsModulationType() Invalid DvbsModulationType");
        }

        /// <summary>
        /// IsDvbS2X selects both which attribute is read and how many values are allowed; callers
        /// must pass the same flag here as to SetDvbS2ModulationType for a saved value to load
        /// again.
        /// </summary>
        public static ModType GetDvbS2ModulationType(XmlNode gNode, bool IsDvbS2X)
        {
            if (gNode == null) throw new ConfigReaderException("GetDvbS2ModulationType() Null Node");
            XmlAttribute xmlAttr;
            if (IsDvbS2X == false)
                xmlAttr = gNode.Attributes["DvbS2ModulationType"];
            else
                xmlAttr = gNode.Attributes["DvbS2XModulationType"];
            if (xmlAttr == null) throw new ConfigReaderException("GetDvbS2ModulationType() Attribute is missing" +
                                      " XML: " + gNode.OuterXml);

            // The four basic constellations are accepted under either attribute name, so "8-psk"
            // read with IsDvbS2X true still returns Dvbs2_8PSK.
            if (xmlAttr.Value.Equals("qpsk"))
                return ModType.Dvbs2_QPSK;
            else if (xmlAttr.Value.Equals("8-psk"))
                return ModType.Dvbs2_8PSK;
            else if (xmlAttr.Value.Equals("16-apsk"))
                return ModType.Dvbs2_16APSK;
            else if (xmlAttr.Value.Equals("32-apsk"))
                return ModType.Dvbs2_32APSK;
            
            // Reaching here with IsDvbS2X false means the text was not one of the four basic
            // values, so the extended list is not consulted; for example "64-apsk" throws the
            // DVB-S2 error in this case.
            if (IsDvbS2X == false)
                throw new ConfigReaderException("GetDvbS2ModulationType() Invalid DVB-S2 ModulationType" +
                                      " XML: " + gNode.OuterXml);

            // These extended values, including the "-l" variants, are recognised only when
            // IsDvbS2X is true; anything left over throws the DVB-S2X error.
            if (xmlAttr.Value.Equals("8-apsk-l"))
                return ModType.Dvbs2X_8APSK_L;
            else if (xmlAttr.Value.Equals("16-apsk-l"))
                return ModType.Dvbs2X_16APSK_L;
            else if (xmlAttr.Value.Equals("32-apsk-l"))
                return ModType.Dvbs2X_32APSK_L;
            else if (xmlAttr.Value.Equals("64-apsk"))
                return ModType.Dvbs2X_64APSK;
            else if (xmlAttr.Value.Equals("64-apsk-l"))
                return ModType.Dvbs2X_64APSK_L;
            else if (xmlAttr.Value.Equals("128-apsk"))
                return ModType.Dvbs2X_128APSK;
            else if (xmlAttr.Value.Equals("256-apsk"))
                return ModType.Dvbs2X_256APSK;
            else if (xmlAttr.Value.Equals("256-apsk-l"))
                return ModType.Dvbs2X_256APSK_L;

            throw new ConfigReaderException("GetDvbS2ModulationType() Invalid DVB-S2X ModulationType" +
                                  " XML: " + gNode.OuterXml);
        }

        /// <summary>
        /// The keyword depends only on modType and the attribute name only on IsDvbS2X; an unlisted
        /// ModType throws before any attribute is set.
        /// </summary>
        public static void SetDvbS2ModulationType(XmlElement elem, ModType modType, bool IsDvbS2X)
        {
            if (elem == null) throw new ConfigReaderException("SetDvbS2ModulationType() Null element");
            String attr;

            // Each branch writes the exact lowercase string that GetDvbS2ModulationType compares
            // against, e.g. Dvbs2X_256APSK_L becomes "256-apsk-l".
            if (modType == ModType.Dvbs2_QPSK)
            {
                attr = "qpsk";
            }
            else if (modType == ModType.Dvbs2_8PSK)
            {
                attr = "8-psk";
            }
            else if (modType == ModType.Dvbs2_16APSK)
            {
                attr = "16-apsk";
            }
            else if (modType == ModType.Dvbs2_32APSK)
            {
                attr = "32-apsk";
            }
            else if (modType == ModType.Dvbs2X_8APSK_L)
            {
                attr = "8-apsk-l";
            }
            else if (modType == ModType.Dvbs2X_16APSK_L)
            {
                attr = "16-apsk-l";
            }
            else if (modType == ModType.Dvbs2X_32APSK_L)
            {
                attr = "32-apsk-l";
            }
            else if (modType == ModType.Dvbs2X_64APSK)
            {
                attr = "64-apsk";
            }
            else if (modType == ModType.Dvbs2X_64APSK_L)
            {
                attr = "64-apsk-l";
            }
            else if (modType == ModType.Dvbs2X_128APSK)
            {
                attr = "128-apsk";
            }
            else if (modType == ModType.Dvbs2X_256APSK)
            {
                attr = "256-apsk";
            }
            else if (modType == ModType.Dvbs2X_256APSK_L)
            {
                attr = "256-apsk-l";
            }
            else
            {
                throw new ConfigReaderException("SetDvbS2ModulationType() Invalid ModulationType");
            }

            // Set the ModulationAttribute
            if (IsDvbS2X)
                elem.SetAttribute("DvbS2XModulationType", attr);
            else
                elem.SetAttribute("DvbS2ModulationType", attr);
        }

        /// <summary>
        /// A null node and a missing LnbEnable attribute both mean false; only a present value that
        /// bool.TryParse rejects throws.
        /// </summary>
        public static bool GetLnbEnableAttr(XmlNode gNode)
        {
            if (gNode == null) return false;
            XmlAttribute xmlAttr = gNode.Attributes["LnbEnable"];
            if (xmlAttr == null) return false;
            bool val;
            if (!bool.TryParse(xmlAttr.Value, out val))
                throw new ConfigReaderException("GetLnbEnableAttr() Invalid value" + " Value: " + xmlAttr.Value);
            return val;
        }

        public static void SetLnbEnableAttr(XmlElement elem, Boolean LnbEnable)
        {
            if (elem == null) throw new ConfigReaderException("SetLnbEnableAttr() Null element");
            elem.SetAttribute("LnbEnable", LnbEnable.ToString().ToLower());
        }

        /// <summary>
        /// Same rules as GetLnbEnableAttr: absent node or attribute gives false, invalid text
        /// throws.
        /// </summary>
        public static bool GetLnbToneAttr(XmlNode gNode)
        {
            if (gNode == null) return false;
            XmlAttribute xmlAttr = gNode.Attributes["LnbTone"];
            if (xmlAttr == null) return false;
            bool val;
            if (!bool.TryParse(xmlAttr.Value, out val))
                throw new ConfigReaderException("GetLnbToneAttr() Invalid value" + " Value: " + xmlAttr.Value);
            return val;
        }

        public static void SetLnbToneAttr(XmlElement elem, Boolean LnbTone)
        {
            if (elem == null) throw new ConfigReaderException("SetLnbToneAttr() Null element");
            elem.SetAttribute("LnbTone", LnbTone.ToString().ToLower());
        }

        /// <summary>
        /// Horizontal polarisation is the default for a null node or missing attribute; the text
        /// must be exactly "horz" or "vert".
        /// </summary>
        public static Polarisation GetLnbPolarisationAttr(XmlNode gNode)
        {
            if (gNode == null) return Polarisation.Horz;
            XmlAttribute xmlAttr = gNode.Attributes["LnbPolarisation"];
            if (xmlAttr == null) return Polarisation.Horz;
            if (xmlAttr.Value.Equals("horz"))
                return Polarisation.Horz;
            else if (xmlAttr.Value.Equals("vert"))
                return Polarisation.Vert;
            else
                throw new ConfigReaderException("GetLnbPolarisationAttr() Invalid Polarisation"
                                + " XML: " + gNode.OuterXml);
        }

        /// <summary>
        /// Writes the same two keywords the getter accepts; any other Polarisation value throws.
        /// </summary>
        public static void SetLnbPolarisationAttr(XmlElement elem, Polarisation lnbPolarisation)
        {
            if (elem == null) throw new ConfigReaderException("SetLnbPolarisationAttr() Null element");
            if (lnbPolarisation == Polarisation.Horz)
                elem.SetAttribute("LnbPolarisation", "horz");
            else if (lnbPolarisation == Polarisation.Vert)
                elem.SetAttribute("LnbPolarisation", "vert");
            else
                throw new ConfigReaderException("SetLnbPolarisationAttr() Invalid LnbPolarisation");
        }
        #endregion PluginMethods
        #endregion PublicMethods
    }
    #endregion //CXmlAttributes
}
