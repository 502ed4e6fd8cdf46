/*
 * Reads and writes single XML attributes on configuration nodes, converting each between text and
 * a typed value: integers, booleans, date-times, durations, an insert-mode enum, a bitrate and raw
 * byte arrays. The hand-written getters throw ConfigReaderException on a null node, except
 * GetAntPowerAttr, which returns false. When the attribute is absent, a getter either returns a
 * fixed default or throws because the attribute is required, and text that will not parse always
 * throws. The integer, time, mode and hex setters write text that the matching getter parses. Byte
 * arrays go through a private hex codec that writes runs of printable bytes as quoted text and all
 * other bytes as hex pairs.
 */
using System;
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemuxConfigReader
{
    internal partial class CXmlAttributes
    {
        /// <summary>Read attribute 'NrLoops' from the gNode. Return 0 if attribute is
        /// not found.</summary>
        public static int GetNrLoopsAttr(XmlNode node)
        {
            if (node == null)
                throw new ConfigReaderException("GetNrLoopsAttr() Null Node");

            XmlAttribute attr = node.Attributes["NrLoops"];
            // An absent attribute reads as 0, the same value SetNrLoopsAttr declines to write. A
            // zero loop count therefore round-trips as a missing attribute.
            if (attr == null)
                return 0;

            int v;
            // NumberStyles.Number with m_EnUsNfi allows surrounding whitespace, a leading sign,
            // group separators and a decimal point whose fraction digits are all zero, as that
            // provider defines them. For example " -3 " parses to -3, while "2.5", an empty value
            // or anything beyond the Int32 range fails and throws.
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetNrLoopsAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'NrLoops' to the element. Omit the attribute when the
        /// value is zero.</summary>
        public static void SetNrLoopsAttr(XmlElement elem, int nrLoops)
        {
            if (elem == null)
                throw new ConfigReaderException("SetNrLoopsAttr() Null element");

            // Zero is left out rather than written as "0", to match the reader's default. An
            // existing NrLoops attribute on the element is not removed when the new value is zero.
            if (nrLoops != 0)
                elem.SetAttribute("NrLoops", nrLoops.ToString());
        }

        /// <summary>Read attribute 'LocalStartTime' from the gNode. Return null if attribute
        /// is not found.</summary>
        public static ValueType GetLocalStartTimeAttr(XmlNode node)
        {
            if (node == null)
                throw new ConfigReaderException("GetLocalStartTimeAttr() Null Node");

            XmlAttribute attr = node.Attributes["LocalStartTime"];
            // Absence is signalled by null, which is why the return type is ValueType. A found
            // DateTime is returned boxed, so callers must test for null and then unbox.
            if (attr == null)
                return null;

            DateTime v = new DateTime();
            // DateTime.TryParse applies the current culture's rules, and it also accepts the
            // ISO-style "s" text written by SetLocalStartTimeAttr. Unparsable or empty text throws
            // with the raw value in the message.
            if (!DateTime.TryParse(attr.Value, out v))
            {
                throw new ConfigReaderException("GetLocalStartTimeAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>
        /// Writes the sortable "s" pattern: date, a 'T', then 24-hour time to whole seconds.
        /// Fractional seconds and the DateTimeKind are not kept. Unlike the getter, this method has
        /// no null or absent case.
        /// </summary>
        public static void SetLocalStartTimeAttr(XmlElement elem, DateTime localStartTime)
        {
            if (elem == null)
                throw new ConfigReaderException("SetLocalStartTimeAttr() Null element");

            elem.SetAttribute("LocalStartTime", localStartTime.ToString("s"));
        }

        /// <summary>Read attribute 'Play' from the gNode. Return false if attribute
        /// is not found.</summary>
        public static bool GetPlayAttr(XmlNode node)
        {
            // Play, Loop, LoopList and SkipExtraction all delegate to the shared boolean helpers
            // with the same two default arguments and differ only in the attribute name. Any
            // change to the accepted text belongs in those helpers.
            return GetBooleanAttrValue(node, "Play", false, false);
        }

        /// <summary>Write attribute 'Play' to the element.</summary>
        public static void SetPlayAttr(XmlElement elem, bool value)
        {
            SetBooleanAttrValue(elem, "Play", value);
        }

        /// <summary>Read attribute 'Loop' from the gNode. Return false if attribute
        /// is not found.</summary>
        public static bool GetLoopAttr(XmlNode node)
        {
            return GetBooleanAttrValue(node, "Loop", false, false);
        }

        /// <summary>Write attribute 'Loop' to the element.</summary>
        public static void SetLoopAttr(XmlElement elem, bool value)
        {
            SetBooleanAttrValue(elem, "Loop", value);
        }

        /// <summary>Read attribute 'LoopList' from the gNode. Return false if
        /// attribute is not found.</summary>
        public static bool GetLoopListAttr(XmlNode node)
        {
            return GetBooleanAttrValue(node, "LoopList", false, false);
        }

        /// <summary>Write attribute 'LoopList' to the element.</summary>
        public static void SetLoopListAttr(XmlElement elem, bool value)
        {
            SetBooleanAttrValue(elem, "LoopList", value);
        }

        /// <summary>Read attribute 'OnwIdBitOffset' from the gNode. Return -1 if
        /// attribute is not found.</summary>
        public static int GetOnwIdBitOffsetAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOnwIdBitOffsetAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["OnwIdBitOffset"];
            // -1 marks an absent offset. The setter writes any int, including -1, so an explicit
            // -1 and a missing attribute read back identically and callers cannot tell them apart.
            if (attr == null)
                return -1;

            int v;
            // Parsing follows the same rules as GetNrLoopsAttr. Only the default for a missing
            // attribute differs: -1 here, 0 there.
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetOnwIdBitOffsetAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'OnwIdBitOffset' to the element. </summary>
        public static void SetOnwIdBitOffsetAttr(XmlElement elem, int offset)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOnwIdBitOffsetAttr() Null element");
            // There is no range check, so any int is written as given, negative values included.
            elem.SetAttribute("OnwIdBitOffset", offset.ToString());
        }

        /// <summary>Read attribute 'OnwIdLength' from the XML node. Return -1 if
        /// attribute is not found.</summary>
        public static int GetOnwIdLengthAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOnwIdLengthAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["OnwIdLength"];
            // This uses the same -1 sentinel as the bit-offset reader. Length and offset are read
            // independently, so either can be present without the other.
            if (attr == null)
                return -1;

            int v;
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetOnwIdLengthAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'OnwIdLength' to the element. </summary>
        public static void SetOnwIdLengthAttr(XmlElement elem, int length)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOnwIdLengthAttr() Null element");
            elem.SetAttribute("OnwIdLength", length.ToString());
        }

        /// <summary>Read attribute PlpId from the XmlNode. Return 0 if not found.</summary>
        public static int GetPlpId(XmlNode node)
        {
            var name = "PlpId";
            // Delegates to the shared Int32 helper with 0 as the fallback value, rather than
            // parsing in place like the neighbouring readers.
            return GetInt32AttrValue(node, name, true, 0);
        }

        /// <summary>Write attribute PlpId to the element.</summary>
        public static void SetPlpId(XmlElement elem, int value)
        {
            SetInt32AttrValue(elem, "PlpId", value);
        }

        /// <summary>Read attribute 'TsIdBitOffset' from the gNode. Return -1 if
        /// attribute is not found.</summary>
        public static int GetTsIdBitOffsetAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetTsIdBitOffsetAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["TsIdBitOffset"];
            // Same pattern as the OnwId readers: -1 when absent, and an exception for text that
            // NumberStyles.Number with m_EnUsNfi rejects.
            if (attr == null)
                return -1;

            int v;
            // A value past the Int32 range, such as "3000000000", makes TryParse fail and lands in
            // this exception rather than wrapping around.
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetTsIdBitOffsetAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'TsIdBitOffset' to the element. </summary>
        public static void SetTsIdBitOffsetAttr(XmlElement elem, int offset)
        {
            if (elem == null)
                throw new ConfigReaderException("SetTsIdBitOffsetAttr() Null element");
            // Writing -1 produces "-1", which the getter returns unchanged, so the sentinel
            // survives a round trip.
            elem.SetAttribute("TsIdBitOffset", offset.ToString());
        }

        /// <summary>Read attribute 'TsIdLength' from the XML node. Return -1 if
        /// attribute is not found.</summary>
        public static int GetTsIdLengthAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetTsIdLengthAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["TsIdLength"];
            // An absent length yields -1. A present "0" parses to 0, which is distinct from
            // absence.
            if (attr == null)
                return -1;

            int v;
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetTsIdLengthAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'TsIdLength' to the element. </summary>
        public static void SetTsIdLengthAttr(XmlElement elem, int length)
        {
            if (elem == null)
                throw new ConfigReaderException("SetTsIdLengthAttr() Null element");
            elem.SetAttribute("TsIdLength", length.ToString());
        }

        /// <summary>Read attribute 'SvcIdBitOffset' from the gNode. Return -1 if
        /// attribute is not found.</summary>
        public static int GetSvcIdBitOffsetAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetSvcIdBitOffsetAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["SvcIdBitOffset"];
            // Same sentinel and parsing as the other bit-offset readers.
            if (attr == null)
                return -1;

            int v;
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetSvcIdBitOffsetAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'SvcIdBitOffset' to the element. </summary>
        public static void SetSvcIdBitOffsetAttr(XmlElement elem, int offset)
        {
            if (elem == null)
                throw new ConfigReaderException("SetSvcIdBitOffsetAttr() Null element");
            // There is no range check: any int, negative values included, is written as given.
            elem.SetAttribute("SvcIdBitOffset", offset.ToString());
        }

        /// <summary>Read attribute 'SvcIdLength' from the XML node. Return -1 if
        /// attribute is not found.</summary>
        public static int GetSvcIdLengthAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetSvcIdLengthAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["SvcIdLength"];
            // Absent gives -1, a malformed value throws, and otherwise the parsed int is returned
            // unchanged.
            if (attr == null)
                return -1;

            int v;
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetSvcIdLengthAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'SvcIdLength' to the element. </summary>
        public static void SetSvcIdLengthAttr(XmlElement elem, int length)
        {
            if (elem == null)
                throw new ConfigReaderException("SetSvcIdLengthAttr() Null element");
            elem.SetAttribute("SvcIdLength", length.ToString());
        }

        /// <summary>Read attribute 'ComponentTagBitOffset' from the gNode. Return -1 if
        /// attribute is not found.</summary>
        public static int GetComponentTagBitOffsetAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetComponentTagBitOffsetAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["ComponentTagBitOffset"];
            // -1 means absent. A present value of 0 is a real offset and is returned as 0.
            if (attr == null)
                return -1;

            int v;
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetComponentTagBitOffsetAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'ComponentTagBitOffset' to the element. </summary>
        public static void SetComponentTagBitOffsetAttr(XmlElement elem, int offset)
        {
            if (elem == null)
                throw new ConfigReaderException("SetComponentTagBitOffsetAttr() Null element");
            elem.SetAttribute("ComponentTagBitOffset", offset.ToString());
        }

        /// <summary>Read attribute 'ComponentTagLength' from the XML node. Return -1 if
        /// attribute is not found.</summary>
        public static int GetComponentTagLengthAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetComponentTagLengthAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["ComponentTagLength"];
            // Same -1 sentinel and parsing as the other length readers.
            if (attr == null)
                return -1;

            int v;
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetComponentTagLengthAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'ComponentTagLength' to the element. </summary>
        public static void SetComponentTagLengthAttr(XmlElement elem, int length)
        {
            if (elem == null)
                throw new ConfigReaderException("SetComponentTagLengthAttr() Null element");
            elem.SetAttribute("ComponentTagLength", length.ToString());
        }

        /// <summary>Read attribute 'PidBitOffset' from the gNode. Return -1 if
        /// attribute is not found.</summary>
        public static int GetPidBitOffsetAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetPidBitOffsetAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["PidBitOffset"];
            // Same pattern again: -1 when absent, an exception with the raw text when parsing
            // fails.
            if (attr == null)
                return -1;

            int v;
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetPidBitOffsetAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'PidBitOffset' to the element. </summary>
        public static void SetPidBitOffsetAttr(XmlElement elem, int offset)
        {
            if (elem == null)
                throw new ConfigReaderException("SetPidBitOffsetAttr() Null element");
            elem.SetAttribute("PidBitOffset", offset.ToString());
        }

        /// <summary>Read attribute 'PidLength' from the XML node. Return -1 if
        /// attribute is not found.</summary>
        public static int GetPidLengthAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetPidLengthAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["PidLength"];
            // The value is returned as parsed, with no check against any field width.
            if (attr == null)
                return -1;

            int v;
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetPidLengthAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'PidLength' to the element. </summary>
        public static void SetPidLengthAttr(XmlElement elem, int length)
        {
            if (elem == null)
                throw new ConfigReaderException("SetPidLengthAttr() Null element");
            elem.SetAttribute("PidLength", length.ToString());
        }

        /// <summary>Read attribute 'DescrInsertMode' from the gNode.</summary>
        public static DescrInsertMode GetDescrInsertModeAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("DescrInsertMode() Null Node");

            XmlAttribute attr = gNode.Attributes["DescrInsertMode"];
            // Unlike the numeric readers, this attribute is required. Absence throws, and the
            // message carries the node's OuterXml so the faulty node can be located.
            if (attr == null)
            {
                throw new ConfigReaderException("GetDescrInsertModeAttr() Attribute is missing"
                                                + " XML: " + gNode.OuterXml);
            }
            // Matching is ordinal and case-sensitive, so "Replace" or " add" fall through to the
            // exception. These two strings are exactly what SetDescrInsertModeAttr writes.
            if (attr.Value.Equals("replace"))
                return DescrInsertMode.Replace;
            if (attr.Value.Equals("add"))
                return DescrInsertMode.Add;

            throw new ConfigReaderException("GetDescrInsertModeAttr() Invalid DescrInsertMode"
                                            + " XML: " + gNode.OuterXml);
        }

        /// <summary>Write attribute 'DescrInsertMode' to the element. </summary>
        public static void SetDescrInsertModeAttr(XmlElement elem, DescrInsertMode insertMode)
        {
            if (elem == null)
                throw new ConfigReaderException("SetDescrInsertModeAttr() Null element");
            string value;
            // Any enum value other than Replace or Add, such as one cast from an int, throws
            // before the element is touched. The written text therefore always stays within what
            // the reader accepts.
            if (insertMode == DescrInsertMode.Replace)
                value = "replace";
            else if (insertMode == DescrInsertMode.Add)
                value = "add";
            else
                throw new ConfigReaderException("SetDescrInsertModeAttr() Invalid DescrInsertMode");
            elem.SetAttribute("DescrInsertMode", value);
        }

        /// <summary>Read attribute 'SectionData' from the configuration node. The
        /// SectionData attribute contains the hex repesentation o the section.</summary>
        public static byte[] GetSectionDataAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetSectionDataAttr() Null Node");

            // read HEX text from attribute
            XmlAttribute attr = gNode.Attributes["SectionData"];
            if (attr == null)
            {
                throw new ConfigReaderException("GetSectionDataAttr() Attribute is missing"
                                                + " XML: " + gNode.OuterXml);
            }
            // The length checked below is the decoded byte count, not the character count: "\"AB\"
            // 00" decodes to the three bytes 0x41 0x42 0x00. More than 4093 decoded bytes throws,
            // while exactly 4093 bytes or an empty value (zero bytes) pass.
            byte[] hexData = ConvertHex2Bin(attr.Value);

            // Verify length
            if (((hexData != null) && (hexData.Length > 4093)))
            {
                throw new ConfigReaderException("GetSectionDataAttr() Invalid section data length"
                                                + " XML: " + gNode.OuterXml);
            }

            // success
            return hexData;
        }

        /// <summary>Write attribute 'SectionData' to the configuration element. The
        /// SectionData attribute contains the hex repesentation o the section.</summary>
        public static void SetSectionDataAttr(XmlElement elem, byte[] data)
        {
            if (elem == null)
                throw new ConfigReaderException("SetSectionDataAttr() Null element");

            // Null or empty data writes an empty attribute, which GetSectionDataAttr reads back as
            // an empty array, not null.
            elem.SetAttribute("SectionData", ConvertBin2Hex(data));
        }

        /// <summary>Read attribute 'DescrData' from the given gNode. The
        /// DescrData attribute contains the hex repesentation o the descr.</summary>
        public static byte[] GetDescrDataAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetDescrDataAttr() Null Node");

            // read HEX text from attribute
            XmlAttribute attr = gNode.Attributes["DescrData"];
            if (attr == null)
            {
                throw new ConfigReaderException("GetDescrDataAttr() Attribute is missing"
                                                + " XML: " + gNode.OuterXml);
            }
            // Same decoding as section data but with a lower cap: 255 bytes pass and 256 throw.
            byte[] hexData = ConvertHex2Bin(attr.Value);

            // Verify length
            if (((hexData != null) && (hexData.Length > 255)))
            {
                throw new ConfigReaderException("GetDescrDataAttr() Invalid descriptor data length"
                                                + " XML: " + gNode.OuterXml);
            }

            // success
            return hexData;
        }
        /// <summary>Write attribute 'DescrData' to the element. The
        /// DescrData attribute contains the hex repesentation o the descriptor.</summary>
        public static void SetDescrDataAttr(XmlElement elem, byte[] data)
        {
            if (elem == null)
                throw new ConfigReaderException("SetDescrDataAttr() Null element");
            // Uses the same encoding as SetSectionDataAttr, so the mixed quoted and hex text
            // written here is what GetDescrDataAttr decodes.
            elem.SetAttribute("DescrData", ConvertBin2Hex(data));
        }

        /// <summary>Read attribute MaxTableBitrate from the given gNode. The bit rate
        /// is assume to be in bits/s.</summary>
        public static BitrateType GetMaxTableBitrateAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetMaxTableBitrateAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["MaxTableBitrate"];
            if (attr == null)
            {
                throw new ConfigReaderException("GetMaxTableBitrateAttr() Attribute is missing"
                                                + " XML: " + gNode.OuterXml);
            }
            BitrateType bitrate;
            int v;
            // This attribute is required, and its value is parsed as a whole int. "1.0" passes
            // under NumberStyles.Number, but "1.5" throws.
            if (!int.TryParse(attr.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out v))
            {
                throw new ConfigReaderException("GetMaxTableBitrateAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }
            // BitrateType is constructed only after a successful parse, so malformed text never
            // reaches its constructor.
            bitrate = new BitrateType(v);
            return bitrate;
        }

        /// <summary>Write attribute MaxTableBitrate to the element. The bit rate is
        /// assume to be in bits/s.</summary>
        public static void SetMaxTableBitrateAttr(XmlElement elem, BitrateType bitrate)
        {
            if (elem == null)
                throw new ConfigReaderException("SetMaxTableBitrateAttr() Null element");
            // The text comes from BitrateType.ToString. Whether GetMaxTableBitrateAttr can read it
            // back depends on that method producing plain integer digits.
            elem.SetAttribute("MaxTableBitrate", bitrate.ToString());
        }

        /// <summary>Read attribute 'TimeOffset' from the gNode. Return 0 if attribute
        /// is not found.</summary>
        public static TimeSpan GetTimeOffsetAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetTimeOffsetAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["TimeOffset"];
            // A missing TimeOffset is not an error and means a zero offset.
            if (attr == null)
                return new TimeSpan(0);

            TimeSpan timeOffset = new TimeSpan(0);
            try
            {
                // XmlConvert.ToTimeSpan expects an xsd:duration such as "PT1H30M" (90 minutes) or
                // "-PT2H". A clock-style "01:30:00" is not that form and is reported as invalid.
                timeOffset = XmlConvert.ToTimeSpan(attr.Value);
            }
            catch (FormatException)
            {
                throw new ConfigReaderException("GetTimeOffsetAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            TimeSpan maxRange = new TimeSpan(24, 0, 0);
            // Duration() takes the absolute value, so the accepted range is -24 h to +24 h
            // inclusive: "-PT24H" passes and "PT24H1S" throws.
            if (timeOffset.Duration() > maxRange)
            {
                throw new ConfigReaderException("GetTimeOffsetAttr() Value out of range"
                                                + " Value: " + attr.Value);
            }

            return timeOffset;
        }

        /// <summary>Write attribute 'TimeOffset' to the element.</summary>
        public static void SetTimeOffsetAttr(XmlElement elem, TimeSpan offset)
        {
            if (elem == null)
                throw new ConfigReaderException("SetTimeOffsetAttr() Null element");
            // XmlConvert.ToString emits the same duration form, for example 90 minutes becomes
            // "PT1H30M", so the getter reads it back.
            elem.SetAttribute("TimeOffset", XmlConvert.ToString(offset));
        }

        /// <summary>Read attribute 'TsTime' from the gNode. </summary>
        public static DateTime GetTsTimeAttr(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetTsTimeAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["TsTime"];
            // Required, unlike LocalStartTime: a missing TsTime throws instead of returning null,
            // which lets the return type be a plain DateTime.
            if (attr == null)
            {
                throw new ConfigReaderException("GetTsTimeAttr() Attribute is missing"
                                                + " XML: " + gNode.OuterXml);
            }

            DateTime v = new DateTime();
            // Uses the same current-culture parsing as GetLocalStartTimeAttr, so the "s" text
            // written by SetTsTimeAttr is accepted.
            if (!DateTime.TryParse(attr.Value, out v))
            {
                throw new ConfigReaderException("GetTsTimeAttr() Invalid value"
                                                + " Value: " + attr.Value);
            }

            return v;
        }

        /// <summary>Write attribute 'TsTime' to the elemnt.</summary>
        public static void SetTsTimeAttr(XmlElement elem, DateTime time)
        {
            if (elem == null)
                throw new ConfigReaderException("SetTsTimeAttr() Null element");

            // Same "s" format as SetLocalStartTimeAttr, so fractional seconds are dropped on
            // write.
            elem.SetAttribute("TsTime", time.ToString("s"));
        }

        /// <summary>Read attribute 'SkipExtraction' from the node. Return false if the
        /// attribute is not found.</summary>
        public static bool GetSkipExtractionAttr(XmlNode node)
        {
            return GetBooleanAttrValue(node, "SkipExtraction", false, false);
        }

        /// <summary>Write attribute 'SkipExtraction' to the element.</summary>
        public static void SetSkipExtractionAttr(XmlElement elem, bool value)
        {
            SetBooleanAttrValue(elem, "SkipExtraction", value);
        }

        /// <summary>Read attribute 'AntPower' from node.</summary>
        public static bool GetAntPowerAttr(XmlNode gNode)
        {
            // Unlike the hand-written readers above, a null node is not an error here and reads as
            // false, the same as a missing attribute.
            if (gNode == null)
                return false;

            // read value from attribute
            XmlAttribute attr = gNode.Attributes["AntPower"];
            if (attr == null)
                return false;

            bool v;
            // Boolean.TryParse accepts "true" or "false" in any letter case, with surrounding
            // whitespace. "1", "yes" or an empty value throw.
            if (!Boolean.TryParse(attr.Value, out v))
                throw new ConfigReaderException("GetAntPowerAttr() Invalid value"
                                                + " Value: " + attr.Value);

            // success
            return v;
        }

        /// <summary>Write attribute 'AntPower' to the elemnt.</summary>
        public static void SetAntPowerAttr(XmlElement elem, bool antPower)
        {
            if (elem == null)
                throw new ConfigReaderException("SetAntPowerAttr() Null element");

            bool val = antPower;
            // Lower-cased because bool.ToString gives "True" or "False". The reader ignores case,
            // so this only fixes the written form.
            elem.SetAttribute("AntPower", val.ToString().ToLower());
        }

        /////////////////////////////////////////////////////////////////////////////////
        // Convert string of Hex characters to binary array
        //
        private static byte[] ConvertHex2Bin(string gHexString)
        {
            // Allocate space
            byte[] bin = null;
            // Sized to the input length as an upper bound. Each output byte consumes at least one
            // input character, so j never passes bin.Length, and the array is trimmed to j at the
            // end.
            bin = new byte[gHexString.Length];

            // Convert hex chars to binary bytes
            int i = 0, j = 0;
            // Tracks whether the scan is inside a quoted literal run. Outside quotes, the text is
            // hex digit pairs separated by optional whitespace.
            bool inDoubleQuotes = false;
            while (i < gHexString.Length)
            {
                // If we encounted a double quote
                if (inDoubleQuotes)
                {
                    // Double quote can only be terminated by a double quote
                    if (gHexString[i] == '"')
                    {
                        // The closing quote ends the literal run and produces no byte. A quote can
                        // never be data inside a run, which is why IsSaveXmlChar refuses '"' when
                        // encoding.
                        inDoubleQuotes = false;
                        i++;
                    }
                    else
                    {
                        // Other characters copied as given
                        bin[j] = (byte)gHexString[i];
                        // Inside quotes each character becomes one byte via a char-to-byte cast,
                        // so "AB" yields 0x41 0x42. If the closing quote is missing, the loop just
                        // ends and the bytes read so far are kept.
                        i++;
                        j++;
                    }
                }
                // Remove whitespace and CR
                else if (gHexString[i] <= ' ')
                {
                    // Outside quotes, every control character and the space act as separators, so
                    // tabs and line breaks in a multi-line attribute are ignored.
                    i++;
                }
                // Enter double quotes
                else if (gHexString[i] == '"')
                {
                    inDoubleQuotes = true;
                    i++;
                }
                // Must be Hex charotor
                else
                {
                    // Convert MSN
                    bin[j] = (byte)(HexChar2Bin(gHexString[i]) << 4);
                    // The high nibble is stored first. HexChar2Bin throws on any non-hex character
                    // here, including a letter outside A to F.
                    i++;

                    // Skip whitespace or CR
                    if (i < gHexString.Length)
                    {
                        // Whitespace may sit between the two digits of one byte, so "4 1" decodes
                        // the same as "41", to 0x41.
                        while (gHexString[i] <= ' ')
                        {
                            i++;
                            if (i >= gHexString.Length)
                                break;
                        }
                    }

                    // Convert LSN
                    if (i >= gHexString.Length)
                        throw new ConfigReaderException("ConvertHex2Bin() no byte boundary"
                                                        + " String: " + gHexString);
                    // Adding the low nibble completes the byte. An odd count of hex digits, as in
                    // "4" or "41 4", hits the end-of-string check above and throws instead of
                    // producing a half byte.
                    bin[j] += (byte)HexChar2Bin(gHexString[i]);
                    i++;
                    j++;
                }
            }

            // Cut array to required size
            Array.Resize<byte>(ref bin, j);

            // Succes
            return bin;
        }

        /// <summary>
        /// Maps one hex digit, in either case, to its value 0 to 15. Anything else, including a
        /// quote met where the low digit of a pair is due, throws ConfigReaderException, so
        /// malformed text surfaces as a configuration error.
        /// </summary>
        private static byte HexChar2Bin(char cHexChar)
        {
            switch (cHexChar)
            {
                case '0': return 0x00;
                case '1': return 0x01;
                case '2': return 0x02;
                case '3': return 0x03;
                case '4': return 0x04;
                case '5': return 0x05;
                case '6': return 0x06;
                case '7': return 0x07;
                case '8': return 0x08;
                case '9': return 0x09;
                case 'A':
                case 'a': return 0x0A;
                case 'B':
                case 'b': return 0x0B;
                case 'C':
                case 'c': return 0x0C;
                case 'D':
                case 'd': return 0x0D;
                case 'E':
                case 'e': return 0x0E;
                case 'F':
                case 'f': return 0x0F;
                default:
                    throw new ConfigReaderException("HexChar2Bin() Invalid char"
                                                    + " Char: " + cHexChar);
            }
        }

        /// <summary>Convert an array of binary data to hexadecimal representation.</summary>
        private static string ConvertBin2Hex(byte[] data)
        {
            // Empty string in case of null
            if (data == null)
                return "";

            // Allocate space in worst case for all bytes to be double quoted with space
            int iSize = data.Length;
            // Required before building. With no bytes the builder would stay empty, and the final
            // trim to Length - 1 would be negative and throw.
            if (iSize == 0)
                return "";
            // The capacity is only an initial size for three characters per byte: two hex digits
            // plus a space. StringBuilder grows if quote marks push the text past it.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(iSize * 3);

            // Convert from binary to hex
            bool inDoubleQuotes = false;
            // Worked trace: bytes 0x41 0x42 0x43 0x00 encode as "\"ABC\" 00". The first three are
            // safe, so a quote opens and they are copied. 0x00 closes the quote with '" ' and is
            // written as "00 ". The single trailing space is then cut.
            for (int i = 0; i < data.Length; i++)
            {
                // Check if we have to double quote
                if (!inDoubleQuotes)
                {
                    // A quoted run starts only when at least three consecutive bytes are safe, so
                    // shorter stretches stay in hex. 0x41 0x42 alone encode as "41 42", not as a
                    // quoted pair.
                    if ((i + 3 <= data.Length) && IsSaveXmlChar((char)data[i])
                        && IsSaveXmlChar((char)data[i + 1])
                        && IsSaveXmlChar((char)data[i + 2]))
                    {
                        inDoubleQuotes = true;
                    }
                    else
                    {
                        inDoubleQuotes = false;
                    }

                    // Open double quote
                    if (inDoubleQuotes)
                        sb.Append('"');
                }
                // close double quote if we must
                else if (!IsSaveXmlChar((char)data[i]))
                {
                    // Once open, a run continues through every following safe byte. The first
                    // unsafe byte closes it with a quote and a space, then falls through to be hex
                    // encoded in this same iteration.
                    sb.Append('"');
                    sb.Append(' ');
                    inDoubleQuotes = false;
                }

                // Copy character as given inside double quotes
                if (inDoubleQuotes)
                {
                    sb.Append((char)data[i]);
                }
                // Can and needs to be HEX encoded
                else
                {
                    // Each hex byte is written as its upper nibble then its lower nibble, in
                    // uppercase digits, followed by one space that separates it from the next
                    // token.
                    switch (data[i] >> 4)
                    {
                        case 0:
                            sb.Append('0');
                            break;
                        case 1:
                            sb.Append('1');
                            break;
                        case 2:
                            sb.Append('2');
                            break;
                        case 3:
                            sb.Append('3');
                            break;
                        case 4:
                            sb.Append('4');
                            break;
                        case 5:
                            sb.Append('5');
                            break;
                        case 6:
                            sb.Append('6');
                            break;
                        case 7:
                            sb.Append('7');
                            break;
                        case 8:
                            sb.Append('8');
                            break;
                        case 9:
                            sb.Append('9');
                            break;
                        case 10:
                            sb.Append('A');
                            break;
                        case 11:
                            sb.Append('B');
                            break;
                        case 12:
                            sb.Append('C');
                            break;
                        case 13:
                            sb.Append('D');
                            break;
                        case 14:
                            sb.Append('E');
                            break;
                        case 15:
                            sb.Append('F');
                            break;
                        default:
                            throw new ConfigReaderException("Bin2HexChar() Invalid value");
                    }
                    switch (data[i] & 15)
                    {
                        case 0:
                            sb.Append('0');
                            break;
                        case 1:
                            sb.Append('1');
                            break;
                        case 2:
                            sb.Append('2');
                            break;
                        case 3:
                            sb.Append('3');
                            break;
                        case 4:
                            sb.Append('4');
                            break;
                        case 5:
                            sb.Append('5');
                            break;
                        case 6:
                            sb.Append('6');
                            break;
                        case 7:
                            sb.Append('7');
                            break;
                        case 8:
                            sb.Append('8');
                            break;
                        case 9:
                            sb.Append('9');
                            break;
                        case 10:
                            sb.Append('A');
                            break;
                        case 11:
                            sb.Append('B');
                            break;
                        case 12:
                            sb.Append('C');
                            break;
                        case 13:
                            sb.Append('D');
                            break;
                        case 14:
                            sb.Append('E');
                            break;
                        case 15:
                            sb.Append('F');
                            break;
                        default:
                            throw new ConfigReaderException("Bin2HexChar() Invalid value");
                    }
                    sb.Append(' ');
                }
            }
            // A run still open at the end gets its closing quote and space here, so 0x41 0x42 0x43
            // alone becomes "\"ABC\"". Every path leaves exactly one trailing space, which the
            // final ToString drops.
            if (inDoubleQuotes)
            {
                sb.Append('"');
                sb.Append(' ');
            }

            // Return HEX encoding
            return sb.ToString(0, sb.Length - 1);
        }

        /// <summary>Check whether a character can be included in an XML attribute
        /// without being double quoted.</summary>
        private static bool IsSaveXmlChar(char c)
        {
            // Safe means printable ASCII from 32 to 126, excluding & < > ' " ; and !. Space counts
            // as safe, and spaces inside a quoted run survive because the decoder drops whitespace
            // only outside quotes.
            if (c < 32)
                return false;
            if (c > 126)
                return false;
            if (c == '&')
                return false;
            if (c == '<')
                return false;
            if (c == '>')
                return false;
            if (c == '\'')
                return false;
            if (c == '\"')
                return false;
            if (c == ';')
                return false;
            if (c == '!')
                return false;
            return true;
        }

        /// <summary>
        /// Returns the uppercase hex digit for a value 0 to 15 and throws for anything larger. This
        /// is the same mapping ConvertBin2Hex writes out in its two switch statements.
        /// </summary>
        private static char Bin2HexChar(byte nibble)
        {
            switch (nibble)
            {
                case 0:
                    return '0';
                case 1:
                    return '1';
                case 2:
                    return '2';
                case 3:
                    return '3';
                case 4:
                    return '4';
                case 5:
                    return '5';
                case 6:
                    return '6';
                case 7:
                    return '7';
                case 8:
                    return '8';
                case 9:
                    return '9';
                case 10:
                    return 'A';
                case 11:
                    return 'B';
                case 12:
                    return 'C';
                case 13:
                    return 'D';
                case 14:
                    return 'E';
                case 15:
                    return 'F';
            }
            throw new ConfigReaderException("Bin2HexChar() Invalid value");
        }
    }
}
