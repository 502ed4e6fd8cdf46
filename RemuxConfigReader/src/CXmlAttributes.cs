/*
 * Reads and writes typed XML attribute values for the remux configuration. Each Get method looks
 * up a named attribute on an XmlNode and converts its text. It then returns the value, falls back
 * to a default or an Undefined value, or throws ConfigReaderException. Each Set method writes a
 * value back as attribute text on an XmlElement. Integer-based getters parse with
 * NumberStyles.Number against an en-US NumberFormatInfo held in a static field, then wrap the
 * number in a type from the common types namespace. The helpers here are static, but the shared
 * logger and number format are assigned only in the instance constructors, so a constructor must
 * run before SetLogLevel or any integer getter is called.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

using Logger;
using GarleRio.Mux.CommonTypes;
using System.Globalization;

namespace RemuxConfigReader
{
    internal partial class CXmlAttributes
    {
        #region Private Attributes

        /// <summary>
        /// Logger shared by the whole class. Because it is static, each constructor call replaces
        /// it, and SetLogLevel acts on the logger from the most recently created instance.
        /// </summary>
        private static CLogging m_gLogging;
        /// <summary>
        /// en-US number format used by every integer getter, so a comma is the thousands separator
        /// and a period is the decimal point whatever the machine culture. It is null until a
        /// constructor runs, and while it is null TryParse falls back to the current culture.
        /// </summary>
        private static NumberFormatInfo m_EnUsNfi;

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Builds the shared logger from the given event and debug handlers and log level, then
        /// sets the en-US format. Both values land in static fields, so the latest instance's
        /// settings apply to every static call.
        /// </summary>
        public CXmlAttributes(LogHandlerType gEventLogHandler,
                                     LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            // The false argument ignores user overrides of the en-US culture, so parsing does not
            // shift with the machine's regional settings.
            m_EnUsNfi = new CultureInfo("en-US", false).NumberFormat;
        }
        /// <summary>
        /// Same as the other constructor, but the logger comes from CLogging's parameterless
        /// constructor.
        /// </summary>
        public CXmlAttributes()
        {
            m_gLogging = new CLogging();
            m_EnUsNfi = new CultureInfo("en-US", false).NumberFormat;
        }

        #endregion


        /// <summary>
        /// Needs a constructor to have run first, because m_gLogging is assigned only there.
        /// </summary>
        public static void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }


        #region get/set Int32 Attribute value

        /// <summary>
        /// Resolves an integer attribute in stages. A null node or an absent attribute yields
        /// defValue when required is false and throws when it is true. A present attribute must
        /// parse whatever required says, so an empty or malformed value is never replaced by the
        /// default.
        /// </summary>
        public static Int32 GetInt32AttrValue(XmlNode node, string attr, bool required, Int32 defValue)
        {
            if (node == null)
            {
                if (required == false)
                {
                    return defValue;
                }
                else
                {
                    throw new ConfigReaderException("GetInt32AttrValue() " + attr + " Null node");
                }
            }
            // The Attributes indexer returns null when no attribute has this name, which is the
            // case handled next.
            XmlAttribute x = node.Attributes[attr];
            if (x == null)
            {
                if (required == false)
                {
                    return defValue;
                }
                else
                {
                    throw new ConfigReaderException("GetInt32AttrValue() Attribute " + attr + " missing");
                }
            }
            Int32 iValue;
            // NumberStyles.Number allows surrounding whitespace, a leading or trailing sign,
            // thousands separators and a decimal point. With en-US, " 1,024 " gives 1024 and
            // "12.00" gives 12, while "12.5", "0x10" and "3000000000" (above Int32.MaxValue) fail
            // and throw.
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetInt32AttrValue() Invalid " + attr + " value." + " Value: " + x.Value);
            }
            return iValue;
        }

        /// <summary>
        /// Required form: a missing node or attribute throws, so the 0 default passed on is never
        /// returned.
        /// </summary>
        public static Int32 GetInt32AttrValue(XmlNode node, string attr)
        {
            return GetInt32AttrValue(node, attr, true, 0);
        }

        /// <summary>
        /// Writes the value as decimal text with Int32.ToString and replaces any existing attribute
        /// of that name. A null element throws before anything is written.
        /// </summary>
        public static void SetInt32AttrValue(XmlElement elem, string attr, Int32 value)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetInt32AttrValue() " + attr + " Null element");
            }
            Int32 v = value;
            elem.SetAttribute(attr, v.ToString());
        }

        #endregion

        #region get/set Boolean Attribute value

        /// <summary>
        /// Same null-node, missing-attribute and required rules as GetInt32AttrValue, but the text
        /// goes through bool.TryParse. That accepts "true" or "false" in any letter case, with
        /// surrounding whitespace. Values such as "1", "yes" or an empty string throw.
        /// </summary>
        public static bool GetBooleanAttrValue(XmlNode node, string attr, bool required, bool defValue)
        {
            if (node == null)
            {
                if (required == false)
                {
                    return defValue;
                }
                else
                {
                    throw new ConfigReaderException("GetBooleanAttrValue() " + attr + " Null node");
                }
            }
            XmlAttribute x = node.Attributes[attr];
            if (x == null)
            {
                if (required == false)
                {
                    return defValue;
                }
                else
                {
                    throw new ConfigReaderException("GetBooleanAttrValue() Attribute " + attr + " missing");
                }
            }
            bool bValue;
            if (bool.TryParse(x.Value, out bValue) == false)
            {
                throw new ConfigReaderException("GetBooleanAttrValue() Invalid " + attr + " value." + " Value: " + x.Value);
            }
            return bValue;
        }

        /// <summary>
        /// Required form; the false default is never returned because absence throws.
        /// </summary>
        public static bool GetBooleanAttrValue(XmlNode node, string attr)
        {
            return GetBooleanAttrValue(node, attr, true, false);
        }

        public static void SetBooleanAttrValue(XmlElement elem, string attr, bool value)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetBooleanAttrValue() " + attr + " Null element");
            }
            bool b = value;
            // bool.ToString gives "True" or "False"; lowering it writes "true" or "false", which
            // GetBooleanAttrValue reads back.
            elem.SetAttribute(attr, b.ToString().ToLower());
        }

        #endregion

        #region get/set Enum Attribute value

        /// <summary>
        /// Maps attribute text to an integer through two parallel arrays: values[i] is the text and
        /// enums[i] is the boxed value returned for it. The length check comes first, so mismatched
        /// arrays throw even when the node is null or the attribute is optional.
        /// </summary>
        public static Int32 GetEnumAttrValue(XmlNode node, string attr, bool required, int defValue, String[] values, Object[] enums)
        {
            int i;

            if (values.Length != enums.Length)
            {
                throw new ConfigReaderException("GetEnumAttrValue() " + attr + "List error");
            }
            if (node == null)
            {
                if (required == false)
                {
                    return defValue;
                }
                else
                {
                    throw new ConfigReaderException("GetEnumAttrValue() " + attr + " Null node");
                }
            }
            // From here on, absence follows the same required and defValue rules as the integer
            // and boolean getters.
            XmlAttribute x = node.Attributes[attr];
            if (x == null)
            {
                if (required == false)
                {
                    return defValue;
                }
                else
                {
                    throw new ConfigReaderException("GetEnumAttrValue() Attribute " + attr + " missing");
                }
            }
            // Linear, case-sensitive search where the first equal entry wins, so later duplicates
            // in values are never reached. For example, values {"off","on"} with enums {0,1} turns
            // "on" into 1, while "On" leads to the exception below.
            for (i = 0; i < values.Length; i++)
            {
                if (x.Value.Equals(values[i]))
                {
                    break;
                }
            }
            // i reaches values.Length only when the loop ran out without a match, which is the
            // invalid-value case thrown below.
            if (i < values.Length)
            {
                // The matched entry is unboxed to Int32. Each enums entry must be a boxed value
                // that can unbox to Int32, or an InvalidCastException escapes instead of
                // ConfigReaderException.
                return (Int32)enums[i];
            }
            throw new ConfigReaderException("GetEnumAttrValue() Invalid " + attr + " value." + " Value: " + x.Value);
        }

        /// <summary>
        /// Required form of the enum lookup; the 0 default is unreachable.
        /// </summary>
        public static Int32 GetEnumAttrValue(XmlNode node, string attr, String[] values, Object[] enums)
        {
            return GetEnumAttrValue(node, attr, true, 0, values, enums);
        }

        /// <summary>
        /// Reverse of GetEnumAttrValue: finds value among enums and writes the string at the same
        /// index in values. Mismatched array lengths and a null element both throw before the
        /// search.
        /// </summary>
        public static void SetEnumAttrValue(XmlElement elem, string attr, Object value, String[] values, Object[] enums)
        {
            int i;
            String str;
            int l = values.Length;

            if (l != enums.Length)
            {
                throw new ConfigReaderException("SetEnumAttrValue() " + attr + "List error");
            }

            if (elem == null)
            {
                throw new ConfigReaderException("SetEnumAttrValue() " + attr + " Null element");
            }
            str = null;
            // There is no break, so every entry is checked and the last match wins when enums
            // holds the same value twice. The getter instead takes the first string match.
            for (i = 0; i < l; i++)
            {
                // Object.Equals on boxed values compares type as well as value, so a boxed Int32 1
                // does not match an enum member whose number is 1. value must have the same type
                // as the entries in enums.
                if (value.Equals(enums[i]))
                {
                    str = values[i];
                }
            }
            // str stays null only when no entry matched, and that is reported as an invalid
            // attribute.
            if (str == null)
            {
                throw new ConfigReaderException("SetEnumAttrValue() Invalid " + attr);
            }
            elem.SetAttribute(attr, str);
        }

        #endregion

        #region get/set NwId Attribute value

        /// <summary>
        /// NwId is always required. A null node, a missing attribute or text that does not parse as
        /// an en-US integer all throw, and the missing case puts the node's OuterXml in the
        /// message. The parsed number is handed to NwIdType's constructor without any range check
        /// here.
        /// </summary>
        public static NwIdType GetNwIdAttr(XmlNode gNode)
        {
            NwIdType nwid;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetNwIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["NwId"];
            if (x == null)
            {
                throw new ConfigReaderException("GetNwIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetNwIdAttr() Invalid value" + " Value: " + x.Value);
            }
            nwid = new NwIdType(iValue);
            return nwid;
        }

        public static void SetNwIdAttr(XmlElement elem, NwIdType nwId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetNwIdAttr() Null element");
            }
            // Writes the m_NwId field's own ToString rather than NwIdType.ToString. The OnwId and
            // NewOnwId setters call ToString on the whole value instead.
            elem.SetAttribute("NwId", nwId.m_NwId.ToString());
        }

        #endregion

        #region get/set OnwId Attribute value

        /// <summary>
        /// Unlike GetInt32AttrValue, a null node throws even when bRequired is false. Only a
        /// missing attribute is optional, and it then yields NwIdType.Undefined. A present but
        /// malformed value always throws.
        /// </summary>
        public static NwIdType GetOnwIdAttr(XmlNode gNode, bool bRequired)
        {
            NwIdType nwId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetOnwIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["OnwId"];
            if (x == null)
            {
                if (bRequired)
                {
                    throw new ConfigReaderException("GetOnwIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
                }
                else
                {
                    return NwIdType.Undefined;
                }
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetOnwIdAttr() Invalid value" + " Value: " + x.Value);
            }
            nwId = new NwIdType(iValue);
            return nwId;
        }

        /// <summary>
        /// Required form, so NwIdType.Undefined is never returned from it.
        /// </summary>
        public static NwIdType GetOnwIdAttr(XmlNode gNode)
        {
            return GetOnwIdAttr(gNode, true);
        }

        public static void SetOnwIdAttr(XmlElement elem, NwIdType onwId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetOnwIdAttr() Null element");
            }
            // Uses ToString on the whole NwIdType value. GetOnwIdAttr can read the result back
            // only if that text parses as an en-US integer.
            elem.SetAttribute("OnwId", onwId.ToString());
        }

        #endregion

        #region get/set NewOnwId Attribute value

        /// <summary>
        /// Same flow as GetOnwIdAttr for the NewOnwId attribute. The result is NwIdType.Undefined
        /// when the attribute is absent and bRequired is false, and a null node throws either way.
        /// </summary>
        public static NwIdType GetNewOnwIdAttr(XmlNode gNode, bool bRequired)
        {
            NwIdType newOnwId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetNewOnwIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["NewOnwId"];
            if (x == null)
            {
                if (bRequired)
                {
                    throw new ConfigReaderException("GetNewOnwIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
                }
                else
                {
                    return NwIdType.Undefined;
                }
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetNewOnwIdAttr() Invalid value" + " Value: " + x.Value);
            }
            newOnwId = new NwIdType(iValue);
            return newOnwId;
        }

        /// <summary>
        /// Required form; a missing NewOnwId throws and includes the node's OuterXml.
        /// </summary>
        public static NwIdType GetNewOnwIdAttr(XmlNode gNode)
        {
            return GetNewOnwIdAttr(gNode, true);
        }

        public static void SetNewOnwIdAttr(XmlElement elem, NwIdType newOnwId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetNewOnwIdAttr() Null element");
            }
            // Same whole-value ToString as SetOnwIdAttr.
            elem.SetAttribute("NewOnwId", newOnwId.ToString());
        }

        #endregion

        #region get/set TsId Attribute value

        /// <summary>
        /// TsId is always required, since no overload takes a required flag. A null node, a missing
        /// attribute or unparsable text all throw.
        /// </summary>
        public static TsIdType GetTsIdAttr(XmlNode gNode)
        {
            TsIdType tsId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetTsIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["TsId"];
            if (x == null)
            {
                throw new ConfigReaderException("GetTsIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetTsIdAttr() Invalid value" + " Value: " + x.Value);
            }
            tsId = new TsIdType(iValue);
            return tsId;
        }

        public static void SetTsIdAttr(XmlElement elem, TsIdType tsId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetTsIdAttr() Null element");
            }
            // Like SetNwIdAttr, writes the inner m_TsId field rather than calling
            // TsIdType.ToString.
            elem.SetAttribute("TsId", tsId.m_TsId.ToString());
        }

        #endregion

        #region get/set NewTsId Attribute value

        /// <summary>
        /// The optional form returns TsIdType.Undefined for a missing attribute, but a null node
        /// still throws.
        /// </summary>
        public static TsIdType GetNewTsIdAttr(XmlNode gNode, bool bRequired)
        {
            TsIdType newTsId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetNewTsIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["NewTsId"];
            if (x == null)
            {
                if (bRequired)
                {
                    throw new ConfigReaderException("GetNewTsIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
                }
                else
                {
                    return TsIdType.Undefined;
                }
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetNewTsIdAttr() Invalid value" + " Value: " + x.Value);
            }
            newTsId = new TsIdType(iValue);
            return newTsId;
        }


        /// <summary>
        /// Required form; a missing NewTsId throws.
        /// </summary>
        public static TsIdType GetNewTsIdAttr(XmlNode gNode)
        {
            return GetNewTsIdAttr(gNode, true);
        }

        public static void SetNewTsIdAttr(XmlElement elem, TsIdType newTsId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetNewTsIdAttr() Null element");
            }
            // Calls TsIdType.ToString on the whole value, whereas SetTsIdAttr writes the m_TsId
            // field.
            elem.SetAttribute("NewTsId", newTsId.ToString());
        }

        #endregion

        #region get/set LogTsId Attribute value

        /// <summary>
        /// LogTsId is required and has no optional overload. Parsing follows the shared en-US
        /// integer rule, so "1,000" is read as 1000.
        /// </summary>
        public static LogTsIdType GetLogTsIdAttr(XmlNode gNode)
        {
            LogTsIdType logTsId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetLogTsIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["LogTsId"];
            if (x == null)
            {
                throw new ConfigReaderException("GetLogTsIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetLogTsIdAttr() Invalid value" + " Value: " + x.Value);
            }
            logTsId = new LogTsIdType(iValue);
            return logTsId;
        }

        public static void SetLogTsIdAttr(XmlElement elem, LogTsIdType logTsId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetLogTsIdAttr() Null element");
            }
            // Writes through LogTsIdType.ToString; GetLogTsIdAttr reads it back only if that text
            // parses as an integer.
            elem.SetAttribute("LogTsId", logTsId.ToString());
        }

        #endregion

        #region get/set SvcId Attribute value

        /// <summary>
        /// SvcId is required. A null node, a missing attribute, or text such as "12.5" or "abc"
        /// throws ConfigReaderException.
        /// </summary>
        public static SvcIdType GetSvcIdAttr(XmlNode gNode)
        {
            SvcIdType svcId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetSvcIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["SvcId"];
            if (x == null)
            {
                throw new ConfigReaderException("GetSvcIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetSvcIdAttr() Invalid value" + " Value: " + x.Value);
            }
            svcId = new SvcIdType(iValue);
            return svcId;
        }

        public static void SetSvcIdAttr(XmlElement elem, SvcIdType svcId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetSvcIdAttr() Null element");
            }
            // Writes through SvcIdType.ToString, replacing any existing SvcId attribute on the
            // element.
            elem.SetAttribute("SvcId", svcId.ToString());
        }

        #endregion

        #region get/set Pid Attribute value

        /// <summary>
        /// A missing Pid gives PidType.Undefined only when bRequired is false. No range check is
        /// made here, so any text that parses as Int32 is passed to PidType's constructor.
        /// </summary>
        public static PidType GetPidAttr(XmlNode gNode, bool bRequired)
        {
            PidType pid;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetPidAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["Pid"];
            if (x == null)
            {
                if (bRequired)
                {
                    throw new ConfigReaderException("GetPidAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
                }
                else
                {
                    return PidType.Undefined;
                }
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetPidAttr() Invalid value" + " Value: " + x.Value);
            }
            pid = new PidType(iValue);
            return pid;
        }

        /// <summary>
        /// Required form, so a missing Pid throws rather than returning PidType.Undefined.
        /// </summary>
        public static PidType GetPidAttr(XmlNode gNode)
        {
            return GetPidAttr(gNode, true);
        }


        public static void SetPidAttr(XmlElement elem, PidType pid)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetPidAttr() Null element");
            }
            elem.SetAttribute("Pid", pid.ToString());
        }

        #endregion

        #region get/set MaxPid Attribute value

        /// <summary>
        /// MaxPid follows the Pid rules under its own attribute name. Nothing in these methods
        /// compares MaxPid with MinPid.
        /// </summary>
        public static PidType GetMaxPidAttr(XmlNode gNode, bool bRequired)
        {
            PidType pid;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetMaxPidAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["MaxPid"];
            if (x == null)
            {
                if (bRequired)
                {
                    throw new ConfigReaderException("GetMaxPidAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
                }
                else
                {
                    return PidType.Undefined;
                }
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetMaxPidAttr() Invalid value" + " Value: " + x.Value);
            }
            pid = new PidType(iValue);
            return pid;
        }

        public static PidType GetMaxPidAttr(XmlNode gNode)
        {
            return GetMaxPidAttr(gNode, true);
        }

        public static void SetMaxPidAttr(XmlElement elem, PidType pid)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetMaxPidAttr() Null element");
            }
            elem.SetAttribute("MaxPid", pid.ToString());
        }

        #endregion

        #region get/set MinPid Attribute value

        /// <summary>
        /// Same rules as GetMaxPidAttr for the MinPid attribute, with PidType.Undefined returned
        /// when it is optional and absent.
        /// </summary>
        public static PidType GetMinPidAttr(XmlNode gNode, bool bRequired)
        {
            PidType pid;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetMinPidAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["MinPid"];
            if (x == null)
            {
                if (bRequired)
                {
                    throw new ConfigReaderException("GetMinPidAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
                }
                else
                {
                    return PidType.Undefined;
                }
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetMinPidAttr() Invalid value" + " Value: " + x.Value);
            }
            pid = new PidType(iValue);
            return pid;
        }

        public static PidType GetMinPidAttr(XmlNode gNode)
        {
            return GetMinPidAttr(gNode, true);
        }

        public static void SetMinPidAttr(XmlElement elem, PidType pid)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetMinPidAttr() Null element");
            }
            elem.SetAttribute("MinPid", pid.ToString());
        }

        #endregion

        #region get/set StreamType Attribute value

        /// <summary>
        /// StreamType is required and parsed as an en-US integer, so it must be written in decimal.
        /// A hexadecimal form such as "0x1B" fails because NumberStyles.Number has no hex flag.
        /// </summary>
        public static StreamTypeType GetStreamTypeAttr(XmlNode gNode)
        {
            StreamTypeType streamType;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetStreamTypeAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["StreamType"];
            if (x == null)
            {
                throw new ConfigReaderException("GetStreamTypeAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetStreamTypeAttr() Invalid value" + " Value: " + x.Value);
            }
            streamType = new StreamTypeType(iValue);
            return streamType;
        }

        public static void SetStreamTypeAttr(XmlElement elem, StreamTypeType streamType)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetStreamTypeAttr() Null element");
            }
            elem.SetAttribute("StreamType", streamType.ToString());
        }

        #endregion

        #region get/set ComponentTag Attribute value

        /// <summary>
        /// ComponentTag is required. Parsing and error messages follow the other required integer
        /// getters, including the node's OuterXml when the attribute is missing.
        /// </summary>
        public static ComponentTagType GetComponentTagAttr(XmlNode gNode)
        {
            ComponentTagType tag;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetComponentTagAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["ComponentTag"];
            if (x == null)
            {
                throw new ConfigReaderException("GetComponentTagAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetComponentTagAttr() Invalid value" + " Value: " + x.Value);
            }
            tag = new ComponentTagType(iValue);
            return tag;
        }

        public static void SetComponentTagAttr(XmlElement elem, ComponentTagType tag)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetComponentTagAttr() Null element");
            }
            elem.SetAttribute("ComponentTag", tag.ToString());
        }

        #endregion

        #region get/set CasId Attribute value

        /// <summary>
        /// CasId is required, with no optional overload; a value outside the Int32 range fails to
        /// parse and throws.
        /// </summary>
        public static CasIdType GetCasIdAttr(XmlNode gNode)
        {
            CasIdType casId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetCasIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["CasId"];
            if (x == null)
            {
                throw new ConfigReaderException("GetCasIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetCasIdAttr() Invalid value" + " Value: " + x.Value);
            }
            casId = new CasIdType(iValue);
            return casId;
        }

        public static void SetCasIdAttr(XmlElement elem, CasIdType casId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetCasIdAttr() Null element");
            }
            elem.SetAttribute("CasId", casId.ToString());
        }

        #endregion

        #region get/set BouquetId Attribute value

        /// <summary>
        /// BouquetId is required and follows the same null-node, missing-attribute and en-US parse
        /// rules as the other integer getters.
        /// </summary>
        public static BouquetIdType GetBouquetIdAttr(XmlNode gNode)
        {
            BouquetIdType bouquetId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetBouquetIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["BouquetId"];
            if (x == null)
            {
                throw new ConfigReaderException("GetBouquetIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetBouquetIdAttr() Invalid value" + " Value: " + x.Value);
            }
            bouquetId = new BouquetIdType(iValue);
            return bouquetId;
        }

        public static void SetBouquetIdAttr(XmlElement elem, BouquetIdType bouquetId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetBouquetIdAttr() Null element");
            }
            elem.SetAttribute("BouquetId", bouquetId.ToString());
        }

        #endregion

        #region get/set TableId Attribute value

        /// <summary>
        /// An optional TableId returns TableIdType.Undefined when the attribute is absent. A null
        /// node or malformed text throws whatever bRequired says.
        /// </summary>
        public static TableIdType GetTableIdAttr(XmlNode gNode, bool bRequired)
        {
            TableIdType tableId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetTableIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["TableId"];
            if (x == null)
            {
                if (bRequired)
                {
                    throw new ConfigReaderException("GetTableIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
                }
                else
                {
                    return TableIdType.Undefined;
                }
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetTableIdAttr() Invalid value" + " Value: " + x.Value);
            }
            tableId = new TableIdType(iValue);
            return tableId;
        }

        /// <summary>
        /// Required form; a missing TableId throws.
        /// </summary>
        public static TableIdType GetTableIdAttr(XmlNode gNode)
        {
            return GetTableIdAttr(gNode, true);
        }

        public static void SetTableIdAttr(XmlElement elem, TableIdType tableId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetTableIdAttr() Null element");
            }
            elem.SetAttribute("TableId", tableId.ToString());
        }

        #endregion

        #region get/set DataBroadCastId Attribute value

        /// <summary>
        /// DataBroadCastId is required and parsed as an en-US integer before being wrapped in
        /// DataBroadCastIdType.
        /// </summary>
        public static DataBroadCastIdType GetDataBroadCastIdAttr(XmlNode gNode)
        {
            DataBroadCastIdType dbcId;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetDataBroadCastIdAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["DataBroadCastId"];
            if (x == null)
            {
                throw new ConfigReaderException("GetDataBroadCastIdAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetDataBroadCastIdAttr() Invalid value" + " Value: " + x.Value);
            }
            dbcId = new DataBroadCastIdType(iValue);
            return dbcId;
        }

        public static void SetDataBroadCastIdAttr(XmlElement elem, DataBroadCastIdType dbcId)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetDataBroadCastIdAttr() Null element");
            }
            elem.SetAttribute("DataBroadCastId", dbcId.ToString());
        }

        #endregion

        #region get/set DescrTag Attribute value

        /// <summary>
        /// DescrTag is required. Decimal text with optional thousands separators is accepted, and
        /// anything else throws.
        /// </summary>
        public static DescrTagType GetDescrTagAttr(XmlNode gNode)
        {
            DescrTagType tag;

            if (gNode == null)
            {
                throw new ConfigReaderException("GetDescrTagAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["DescrTag"];
            if (x == null)
            {
                throw new ConfigReaderException("GetDescrTagAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            Int32 iValue;
            if (Int32.TryParse(x.Value, NumberStyles.Number, m_EnUsNfi, out iValue) == false)
            {
                throw new ConfigReaderException("GetDescrTagAttr() Invalid value" + " Value: " + x.Value);
            }
            tag = new DescrTagType(iValue);
            return tag;
        }

        public static void SetDescrTagAttr(XmlElement elem, DescrTagType tag)
        {
            if (elem == null)
            {
                throw new ConfigReaderException("SetDescrTagAttr() Null element");
            }
            elem.SetAttribute("DescrTag", tag.ToString());
        }

        #endregion

        #region get/set DescrTagScope Attribute value

        /// <summary>
        /// Maps exactly "public", "private" or "global" to DescrTagScope members. The comparison is
        /// ordinal and case-sensitive, so "Public" or " public" throws.
        /// </summary>
        public static DescrTagScope GetDescrTagScopeAttr(XmlNode gNode)
        {
            if (gNode == null)
            {
                throw new ConfigReaderException("GetDescrTagScopeAttr() Null Node");
            }
            XmlAttribute x = gNode.Attributes["DescrTagScope"];
            if (x == null)
            {
                throw new ConfigReaderException("GetDescrTagScopeAttr() Attribute is missing" + " XML: " + gNode.OuterXml);
            }
            if (x.Value.Equals("public"))
            {
                return DescrTagScope.Public;
            }
            else if (x.Value.Equals("private"))
            {
                return DescrTagScope.Private;
            }
            else if (x.Value.Equals("global"))
            {
                return DescrTagScope.Global;
            }
            // The invalid-value message carries the node's OuterXml rather than the attribute
            // text, unlike the integer getters.
            throw new ConfigReaderException("GetDescrTagScopeAttr() Invalid DescrTagScopeAttr" + " XML: " + gNode.OuterXml);
        }
        #endregion
    }
}
