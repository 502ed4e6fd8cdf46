/*
 * Converts between typed configuration values and string attributes on XML elements, one Get/Set
 * pair per attribute. Each getter looks up a fixed attribute name on an XmlNode and parses it:
 * integers with NumberStyles.Number and the shared m_EnUsNfi format, booleans with bool.TryParse,
 * keyword sets by exact match, and times and durations through DateTime and XmlConvert. It wraps
 * the result in a value type and throws ConfigReaderException for bad input. Setters reject a null
 * element and write text with SetAttribute. The only shared state is m_EnUsNfi, so calls need no
 * order.
 */
using System;
using System.Xml;
using System.Globalization;
using GarleRio.Mux.CommonTypes;

namespace RemuxConfigReader {
    partial class CXmlAttributes {
        // SetDescrTagScopeAttr() - Set DescrTagScope attribute
        public static void SetDescrTagScopeAttr(XmlElement elem, DescrTagScope tagScope) {
            // Every setter in this group starts with the same null guard, so a bad call throws
            // before anything is mapped or written.
            if (elem == null)
                throw new ConfigReaderException("SetDescrTagScopeAttr() Null element");

            String descTagScopeAttr;
            // Maps each of the three scope values to a lowercase keyword. Any other value reaches
            // the final else and throws, so the element is left without a DescrTagScope attribute
            // rather than with an unknown one.
            if      (tagScope == DescrTagScope.Public)          descTagScopeAttr = "public";
            else if (tagScope == DescrTagScope.Private)         descTagScopeAttr = "private";
            else if (tagScope == DescrTagScope.Global)          descTagScopeAttr = "global";
            else throw new ConfigReaderException("SetDescrTagScopeAttr() Invalid DescrTagScopeAttr");

            // SetAttribute replaces an existing DescrTagScope attribute instead of adding a second
            // one, so repeated calls leave only the last scope on the element.
            elem.SetAttribute("DescrTagScope", descTagScopeAttr);
        }

        // GetPrivDataSpecifierAttr() - Read PrivDataSpecifier attribute
        public static PrivDataSpecifierType GetPrivDataSpecifierAttr(
                                                                XmlNode gNode, bool bRequired) {
            // A null node is an error here even when bRequired is false. GetNum3HourSegmentsAttr
            // and the event-filter readers further down return a default for a null node instead.
            if (gNode == null)
                throw new ConfigReaderException("GetPrivDataSpecifierAttr() Null Node");

            // The attribute collection indexer returns null when no attribute has exactly this
            // name. XML names are case-sensitive, so a differently cased name counts as missing.
            XmlAttribute attr = gNode.Attributes["PrivDataSpecifier"];
            if (attr == null) {
                if (bRequired) {
                    throw new ConfigReaderException("GetPrivDataSpecifierAttr() " +
                                                    "Attribute is missing" + " XML: " +
                                                    gNode.OuterXml);
                }
                else {
                    // An absent optional attribute yields Undefined. SetPrivDataSpecifierAttr
                    // writes nothing for Undefined, so an element without the attribute reads and
                    // writes back without gaining one.
                    return PrivDataSpecifierType.Undefined;
                }
            }
                        
            long pds;
            // Parsed as a 64-bit long with NumberStyles.Number. This allows surrounding
            // whitespace, a leading or trailing sign, group separators and a decimal point, using
            // the separators defined by m_EnUsNfi. A fraction of only zeros parses to the integer
            // part, while a nonzero fraction or hex text fails.
            if(!long.TryParse(attr.Value, 
                              NumberStyles.Number,
                              m_EnUsNfi, 
                              out pds)) {
                // For an unparsable value the message carries the raw attribute text. The
                // missing-attribute case above reports the whole element's OuterXml instead.
                throw new ConfigReaderException("GetPrivDataSpecifierAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);                    
            }
            // The parsed long goes straight to the PrivDataSpecifierType constructor; this method
            // applies no range check of its own.
            var pdsType = new PrivDataSpecifierType(pds);
            return pdsType;
        }

        // GetPrivDataSpecifierAttr() - Read PrivDataSpecifier attribute
        public static PrivDataSpecifierType GetPrivDataSpecifierAttr(XmlNode gNode)       {
            // The one-argument form passes bRequired as true, so an absent PrivDataSpecifier
            // throws here instead of returning Undefined.
            return GetPrivDataSpecifierAttr(gNode, true);
        }

        // SetPrivDataSpecifierAttr() - Set PrivDataSpecifier attribute
        public static void SetPrivDataSpecifierAttr(XmlElement elem, 
                                                    PrivDataSpecifierType pds) {
            if (elem == null)
                throw new ConfigReaderException("SetPrivDataSpecifierAttr() Null element");

            // An Undefined specifier writes nothing. It also leaves any PrivDataSpecifier
            // attribute already on the element untouched rather than removing it.
            if (pds.IsUndefined == false) {
                elem.SetAttribute("PrivDataSpecifier", pds.ToString());
            }
        }

        // GetSelectionMethodAttr() -  Read SelectionMethod attribute
        public static SelectionMethod GetSelectionMethodAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetSelectionMethodAttr() Null Node");

            // The attribute is mandatory: there is no default SelectionMethod, so a missing
            // attribute throws with the element's XML in the message.
            XmlAttribute attr = gNode.Attributes["SelectionMethod"];
            if (attr == null) {
                throw new ConfigReaderException("GetSelectionMethodAttr() " +
                                                "Attribute is missing"
                                                + " XML: "+gNode.OuterXml);
            }
            else {                                    
                // string.Equals here is ordinal and case-sensitive. "Positive", or "positive" with
                // a trailing space, matches neither keyword and ends in the exception below.
                if (attr.Value.Equals("positive"))      
                    return SelectionMethod.Positive;
                if (attr.Value.Equals("negative"))      
                    return SelectionMethod.Negative;
            }
            // Reached only when the attribute exists but holds text other than the two keywords,
            // because a missing attribute has already thrown above.
            throw new ConfigReaderException("GetSelectionMethodAttr() "
                                            +"Invalid SelectionMethodAttr"+
                                            " XML: "+gNode.OuterXml);
            
        }

        // SetSelectionMethodAttr() - Set SelectionMethod attribute 
        public static void SetSelectionMethodAttr(XmlElement elem, 
                                                  SelectionMethod selMethod) {
            if (elem == null)
                throw new ConfigReaderException("SetSelectionMethodAttr() Null element");

            String selMethodStr;
            // Writes exactly the two keywords GetSelectionMethodAttr accepts, so a written value
            // reads back as the same SelectionMethod. Any other value throws before SetAttribute
            // runs.
            if (selMethod == SelectionMethod.Positive)               
                selMethodStr = "positive";
            else if (selMethod == SelectionMethod.Negative)          
                selMethodStr = "negative";
            else
                throw new ConfigReaderException("SetSelectionMethodAttr() "
                                                +"Invalid SelectionMethodAttr");
            
            elem.SetAttribute("SelectionMethod", selMethodStr);
        }

        // GetKeepOrigPidAttr() - Read KeepOrigPid attribute
        public static bool GetKeepOrigPidAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetKeepOrigPidAttr() Null Node");


            // Unlike most getters in this group, a missing KeepOrigPid is not an error. It simply
            // means false.
            XmlAttribute attr = gNode.Attributes["KeepOrigPid"];
            if (attr == null) {
                return false;
            }
            else {                                    
                bool b;
                // bool.TryParse ignores case and surrounding whitespace but accepts only the words
                // true and false. "True" parses, while "1" or "yes" throws.
                if(bool.TryParse(attr.Value, out b) == false) {
                    throw new ConfigReaderException("GetKeepOrigPidAttr() "+
                                                    "Invalid value"+
                                                    " Value: "+attr.Value);                    
                }
                return b;
            }            
        }

        // SetKeepOrigPidAttr() - Set KeepOrigPid attribute
        public static void SetKeepOrigPidAttr(XmlElement elem, bool keep) {
            if (elem == null)
                throw new ConfigReaderException("SetKeepOrigPidAttr() Null element");
            
            // Lowercased so the attribute reads "true" or "false" rather than Boolean.ToString's
            // "True" or "False". The reader accepts either spelling, so the case only affects how
            // the file looks.
            elem.SetAttribute("KeepOrigPid", keep.ToString().ToLower());
        }

        // SetLanguageCodeAttr() - Set LanguageCode attribute
        public static void SetLanguageCodeAttr(XmlElement elem, LanguageCodeType language) {
            if (elem == null)
                throw new ConfigReaderException("SetLanguageCodeAttr() Null element");

            // The text comes from LanguageCodeType.ToString and is written as is, with no check on
            // its form.
            elem.SetAttribute("LanguageCode", language.ToString());
        }

        // GetSingleGroupFlagAttr() -  Read SingleGroupFlag attribute
        public static CompSelMode GetSingleGroupFlagAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetSingleGroupFlagAttr() Null Node");

            // Required attribute: a missing SingleGroupFlag throws, and there is no default
            // CompSelMode.
            XmlAttribute attr = gNode.Attributes["SingleGroupFlag"];
            if (attr == null) {
                throw new ConfigReaderException("GetSingleGroupFlagAttr() "+
                                                "Attribute is missing"+
                                                " XML: "+gNode.OuterXml);
            }
            else {                                    
                // The keywords "single" and "group" are matched case-sensitively. Any other text,
                // including an empty value, falls through to the exception after the else block.
                if (attr.Value.Equals("single"))      
                    return CompSelMode.Single;
                if (attr.Value.Equals("group"))      
                    return CompSelMode.Group;
            }
            throw new ConfigReaderException("GetSingleGroupFlagAttr() "+
                                            "Invalid SingleGroupFlagAttr"+
                                            " XML: "+gNode.OuterXml);
            
        }
        
        // SetSingleGroupFlagAttr() - Set SingleGroupFlag attribute 
        public static void SetSingleGroupFlagAttr(XmlElement elem, CompSelMode selType) {
            if (elem == null)
                throw new ConfigReaderException("SetSingleGroupFlagAttr() Null element");

            String selTypeStr;
            // Writes exactly the two keywords GetSingleGroupFlagAttr accepts. Any other
            // CompSelMode value throws and leaves the element unchanged.
            if (selType == CompSelMode.Single)               
                selTypeStr = "single";       
            else if (selType == CompSelMode.Group)          
                selTypeStr = "group";
            else
                throw new ConfigReaderException("SetSingleGroupFlagAttr() "
                                                +"Invalid SingleGroupFlagAttr");
            
            elem.SetAttribute("SingleGroupFlag", selTypeStr);
        }

        // GetEventIdAttr() - Read EventId attribute
        public static EventIdType GetEventIdAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetEventIdAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["EventId"];
            if(attr == null) {
                throw new ConfigReaderException("GetEventIdAttr() "+
                                                "Attribute is missing"+
                                                " XML: "+gNode.OuterXml);
            }
            
            int evId;
            // Parsed as a 32-bit int. Text beyond the int range, such as "3000000000", makes
            // TryParse fail, so it throws here rather than wrapping around.
            if(!int.TryParse(attr.Value, 
                              NumberStyles.Number,
                              m_EnUsNfi, 
                              out evId)) {
                throw new ConfigReaderException("GetEventIdAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);                    
            }
            // The parsed int is handed directly to EventIdType; this method applies no range check
            // of its own.
            var eventId = new EventIdType(evId);            
            return eventId;            
        }

        // SetEventIdAttr() - Set EventId attribute
        public static void SetEventIdAttr(XmlElement elem, EventIdType eventId) {
            if (elem == null)
                throw new ConfigReaderException("SetEventIdAttr() Null element");

            elem.SetAttribute("EventId", eventId.ToString());
        }

        // GetEventTypeAttr() - Read EventType attribute
        public static EitEventType GetEventTypeAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetEventTypeAttr() Null Node");

                        
            XmlAttribute attr = gNode.Attributes["EventType"];
            if (attr == null) {
                // A missing EventType yields Undefined rather than an error. Undefined is also the
                // value SetEventTypeAttr skips, so the absence survives a read-and-write cycle.
                return EitEventType.Undefined;
            }
            else {                                    
                // Four lowercase keywords are matched case-sensitively. Any other text, including
                // an empty string, reaches the exception after the block.
                if (attr.Value.Equals("automatic"))      
                    return EitEventType.Automatic;
                if (attr.Value.Equals("present"))
                    return EitEventType.Present;
                if (attr.Value.Equals("following"))      
                    return EitEventType.Following;
                if (attr.Value.Equals("schedule"))      
                    return EitEventType.Schedule;

            }
            throw new ConfigReaderException("GetEventTypeAttr() "+
                                            "Invalid EventTypeAttr"+
                                            " XML: "+gNode.OuterXml);
        
        }

        // SetEventTypeAttr() - Set EventType attribute
        public static void SetEventTypeAttr(XmlElement elem, EitEventType eventType) {
            if (elem == null)
                throw new ConfigReaderException("SetEventTypeAttr() Null element");

            // Undefined returns before anything is written, so an element that already carries an
            // EventType attribute keeps it unchanged.
            if (eventType == EitEventType.Undefined)
                return;
            
            String eventTypeStr;
            // The keyword set mirrors GetEventTypeAttr exactly. Any value outside the four known
            // types, other than Undefined, throws without touching the element.
            if (eventType == EitEventType.Automatic)               
                eventTypeStr = "automatic";       
            else if (eventType == EitEventType.Present)           
                eventTypeStr = "present";
            else if (eventType == EitEventType.Following)        
                eventTypeStr = "following";
            else if (eventType == EitEventType.Schedule)          
                eventTypeStr = "schedule";
            else
                throw new ConfigReaderException("SetEventTypeAttr() "+
                                                "Invalid EventTypeAttr");
            
            elem.SetAttribute("EventType", eventTypeStr);
        }

        // GetStartTimeAttr() - Read StartTimeAttr attribute
        public static TimeType GetStartTimeAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetStartTimeAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["StartTime"];

            if (attr == null) {
                throw new ConfigReaderException("GetStartTimeAttr() Attribute is missing"+
                                                " XML: "+gNode.OuterXml);
            }
            else {                                    
                DateTime timeToParse = new DateTime();
                // DateTime.TryParse is called without a format provider, so the current culture
                // decides how ambiguous day and month orders are read. With default styles, text
                // carrying a zone designator is adjusted to local time.
                if(DateTime.TryParse(attr.Value, out timeToParse) == false) {
                    throw new ConfigReaderException("GetStartTimeAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);
                }

                // The parsed DateTime is converted by TimeType.FromDateTime. The initial new
                // DateTime() value is never used, because a failed parse throws.
                return TimeType.FromDateTime(timeToParse);
            }                        
        }

        // SetStartTimeAttr() - Set StartTime attribute
        public static void SetStartTimeAttr(XmlElement elem, DateTime time) {
            if (elem == null)
                throw new ConfigReaderException("SetStartTimeAttr() Null element");

            // The "s" pattern is the sortable yyyy-MM-ddTHH:mm:ss form. It has no fractional
            // seconds and no zone designator, so sub-second precision and any zone information are
            // not written to the attribute.
            elem.SetAttribute("StartTime", time.ToString("s"));
        }

        // SetStartTimeAttr() - Set StartTime attribute
        public static void SetStartTimeAttr(XmlElement elem, TimeType time) {
            // The TimeType is converted before delegating. The null-element check therefore
            // happens in the DateTime overload, after ToDateTime has already run.
            DateTime dateTime = time.ToDateTime();
            SetStartTimeAttr(elem, dateTime);
        }

        // GetDurationAttr() - Read Duration Attribute
        public static DurationType GetDurationAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetDurationAttr() Null Node");
            
            XmlAttribute attr = gNode.Attributes["Duration"];
            if (attr == null){
                throw new ConfigReaderException("GetDurationAttr() Attribute is missing"+
                                                " XML: "+gNode.OuterXml);
            }
            else {
                // XmlConvert.ToTimeSpan is not to restrinctive therfore we
                // check for whitespaces. We findout if attr.Value is a
                // number or a start with a ISO 8601 durtation designator, any
                // character except "PT"
                int i = 0;
                // Only the space character is skipped, not tabs or other whitespace. i ends at the
                // first other character or at the string length.
                while(i < attr.Value.Length) {
                    if (attr.Value[i] != ' ')
                        break;
                    i++;
                }
                // An empty or all-space value leaves i equal to Length. It skips the plain-seconds
                // branch and is handed to XmlConvert.ToTimeSpan.
                if (i < attr.Value.Length) {
                    bool isDigit =  char.IsDigit(attr.Value[i]);
                    // A leading digit selects the plain-seconds form, and the whole value, leading
                    // spaces included, goes to int.TryParse. "  90" gives 90 seconds. "90s" also
                    // starts with a digit, fails int parsing and throws here, never reaching the
                    // ISO 8601 branch. "-90" starts with '-', so it goes to ToTimeSpan instead.
                    if (isDigit == true) {
                        int seconds;
                        if (int.TryParse(attr.Value, 
                                  NumberStyles.Number,
                                  m_EnUsNfi, 
                                  out seconds) == false) {
                            throw new ConfigReaderException("GetDurationAttr() "+
                                                    "Invalid value"+
                                                    " Value: "+attr.Value);                    
                        }
                        // Plain seconds go to the DurationType constructor, while the ISO branch
                        // below builds its value through DurationType.FromNumSeconds.
                        var duration2 = new DurationType(seconds);
                        return duration2;
                    }
                }

                // Convert to time span.
                TimeSpan ts= new TimeSpan(0);
                try {
                    // XmlConvert.ToTimeSpan reads ISO 8601 duration text. "PT1H30M" becomes 5400
                    // seconds and "P1D" becomes 86400 seconds.
                    ts = System.Xml.XmlConvert.ToTimeSpan(attr.Value);
                }
                catch(FormatException) {
                    // A FormatException from ToTimeSpan is rethrown as a ConfigReaderException
                    // whose message includes the raw attribute value.
                    throw new ConfigReaderException("GetDurationAttr() "+
                                                    "Invalid value"+
                                                    " Value: "+attr.Value);
                }
                // The int cast truncates TotalSeconds toward zero. "PT1.9S" becomes 1 second, and
                // any fractional part is lost.
                var duration = DurationType.FromNumSeconds((int)ts.TotalSeconds);
                return duration;
            }
        }
        
        // SetDurationAttr() - Set Duration attribute
        public static void SetDurationAttr(XmlElement elem, TimeSpan duration) {
            if (elem == null)
                throw new ConfigReaderException("SetDurationAttr() Null element");
            
            // XmlConvert.ToString writes ISO 8601 duration text; 90 seconds becomes "PT1M30S".
            // GetDurationAttr reads that back through its ToTimeSpan branch because the text
            // starts with 'P'.
            elem.SetAttribute("Duration", System.Xml.XmlConvert.ToString(duration));
        }

        // SetDurationAttr() - Set Duration attribute
        public static void SetDurationAttr(XmlElement elem, DurationType duration) {
            // The TimeSpan constructor accepts more than 59 seconds, so 5400 seconds becomes one
            // hour thirty minutes, written as "PT1H30M". This overload has no null check of its
            // own; the TimeSpan overload performs it.
            var timeSpan = new TimeSpan(0, 0 , duration.ToNumSeconds());
            SetDurationAttr(elem, timeSpan);
        }

        // GetRunningStatusAttr() - Read RunningStatus attribute
        public static RunningStatusType GetRunningStatusAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetRunningStatusAttr() Null Node");
            
            XmlAttribute attr = gNode.Attributes["RunningStatus"];
            if (attr == null) {
                throw new ConfigReaderException("GetRunningStatusAttr() Attribute is missing"+
                                                " XML: "+gNode.OuterXml);
            }
            else {                                    
                int status;
                // The status is parsed as a 32-bit int with NumberStyles.Number and given to
                // RunningStatusType unchanged. No range check is made here.
                if(int.TryParse(attr.Value, 
                                NumberStyles.Number,
                                m_EnUsNfi, 
                                out status) == false) {
                    throw new ConfigReaderException("GetRunningStatusAttr() "+
                                                    "Invalid value"+
                                                    " Value: "+attr.Value);                    
                }
                var statusType = new RunningStatusType(status);
                return statusType;                
            }            
        }

        // SetRunningStatusAttr() - Set RunningStatus attribute
        public static void SetRunningStatusAttr(XmlElement elem, RunningStatusType
                                                runningStatus) {
            if (elem == null)
                throw new ConfigReaderException("SetRunningStatusAttr() Null element");

            elem.SetAttribute("RunningStatus", runningStatus.ToString());
        }

        // GetFreeCaModeAttr() - Read FreeCaMode attribute
        public static FlagType GetFreeCaModeAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetFreeCaModeAttr() Null Node");
            
            XmlAttribute attr = gNode.Attributes["FreeCaMode"];
            if (attr == null) {
                throw new ConfigReaderException("GetFreeCaModeAttr() Attribute is missing"+
                                                " XML: "+gNode.OuterXml);
            }
            else {
                int value=0;
                // The value is parsed as an integer and not as a boolean word, so "1" is accepted
                // while "true" throws.
                if (int.TryParse(attr.Value, 
                              NumberStyles.Number, 
                              m_EnUsNfi,
                              out value) == false) {
                    throw new ConfigReaderException("GetFlagAttr() "+
                                                    "Invalid value"+
                                                    " Value: "+attr.Value);
                }
                var flag = new FlagType(value);
                return flag;                    
            }
        }

        // SetFreeCaModeAttr() - Set FreeCaMode attribute
        public static void SetFreeCaModeAttr(XmlElement elem, FlagType flag) {
            if (elem == null)
                throw new ConfigReaderException("SetFreeCaModeAttr() Null element");

            elem.SetAttribute("FreeCaMode", flag.ToString());
        }


        /// <summary>
        /// Returns -1 when the node is null, even if bRequired is true, and also when an optional
        /// attribute is absent. A stored "-1" parses to the same -1, so callers cannot tell these
        /// cases apart from the result.
        /// </summary>
        public static int GetNum3HourSegmentsAttr(XmlNode gNode, bool bRequired) {
            if (gNode == null)
                return -1;
            
            XmlAttribute attr = gNode.Attributes["Num3HourSegments"];
            if (attr == null) {
                if (bRequired) {
                    throw new ConfigReaderException("GetNum3HourSegmentsAttr() " +
                                                    "Attribute is missing" + " XML: " +
                                                    gNode.OuterXml);
                }
                return -1;
            }
               
            else {
                int value;
                // The text is parsed with NumberStyles.Number and returned as is. Zero or negative
                // counts are not rejected here.
                if (int.TryParse(attr.Value, 
                                     NumberStyles.Number,
                                     m_EnUsNfi, 
                                     out value) == false) {
                    throw new ConfigReaderException("GetNum3HourSegmentsAttr() "+
                                                    "Invalid value"+
                                                    " Value: "+attr.Value);
                }
                
                return value;                    
            }
        }

        public static int GetNum3HourSegmentsAttr(XmlNode gNode) {
            // The required form still returns -1 for a null node, because the null check precedes
            // the bRequired test.
            return GetNum3HourSegmentsAttr(gNode, true);
        }

        // SetNum3HourSegmentsAttr() - Set SetNum3HourSegmentsAttr attribute
        public static void SetNum3HourSegmentsAttr(XmlElement elem, int numSegm) {
            if (elem == null)
                throw new ConfigReaderException("SetNum3HourSegmentsAttr() Null element");

            // Written as a plain integer, which GetNum3HourSegmentsAttr parses back unchanged. No
            // range check is made on numSegm.
            elem.SetAttribute("Num3HourSegments", numSegm.ToString());
        }

        /// <summary>
        /// Serves as the fallback for GetFilterPfEventsAttr below. A null node or a missing
        /// attribute both give false, and an unparsable value throws.
        /// </summary>
        private static bool GetPassPastEventsAttr(XmlNode gNode) {
            if (gNode == null)
                return false;
            
            XmlAttribute attr = gNode.Attributes["PassPastEvents"];
            if (attr == null)
                return false;

            else {                                  
                bool passPastEvents;
                if(bool.TryParse(attr.Value, out passPastEvents) == false) {
                    throw new ConfigReaderException("GetPassPastEventsAttr() "+
                                                    "Invalid value"+
                                                    " Value: "+attr.Value);                    
                }
                
                return passPastEvents;                            
            }
        }

        /// <summary>
        /// A null node gives true instead of throwing. An explicit FilterPfEvents attribute always
        /// takes precedence over PassPastEvents.
        /// </summary>
        public static bool GetFilterPfEventsAttr(XmlNode gNode) {
            if (gNode == null)
                return true;
            
            XmlAttribute attr = gNode.Attributes["FilterPfEvents"];
            if (attr == null)
                return GetPassPastEventsAttr(gNode) == false; // default = !GetPassPastEventsAttr()

            else {                                    
                bool filterPfEvents;
                if(bool.TryParse(attr.Value, out filterPfEvents) == false) {
                    throw new ConfigReaderException("GetFilterPfEventsAttr() "+
                                                    "Invalid value"+
                                                    " Value: "+attr.Value);                    
                }
                
                return filterPfEvents;                            
            }
        }

        // SetFilterPfEventsAttr() - Set FilterPfEvents attribute
        public static void SetFilterPfEventsAttr(XmlElement elem, bool filter) {
            if (elem == null)
                throw new ConfigReaderException("SetFilterPfEventsAttr() Null element");
            
            // Writes a lowercase boolean. Once present, this attribute overrides any
            // PassPastEvents value on later reads.
            elem.SetAttribute("FilterPfEvents", filter.ToString().ToLower());
        }

        // GetEitSchedFlagAttr() - Read EitSchedFlag attribute.
        // Since Remux 5.1 flag should be named 'EitSched', however read also
        // older version of config files containing 'EitSchedFlag'
        public static FlagType GetEitSchedFlagAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetEitSchedFlagAttr() Null Node");
            
            // EitSched is looked up first and EitSchedFlag only if it is absent. When both exist,
            // EitSchedFlag is ignored completely, even if its value would not parse.
            XmlAttribute attr = gNode.Attributes["EitSched"];
            if (attr == null) {
                attr = gNode.Attributes["EitSchedFlag"];
                if (attr == null) {
                    throw new ConfigReaderException("GetEitSchedFlagAttr() "+
                                                    "Attribute is missing"+
                                                    " XML: "+gNode.OuterXml);
                }
            }
            
            int value=0;
            // The flag is parsed as an integer with NumberStyles.Number, so "0" and "1" are
            // accepted but boolean words throw.
            if (int.TryParse(attr.Value, 
                          NumberStyles.Number, 
                          m_EnUsNfi,
                          out value) == false) {
                throw new ConfigReaderException("GetEitSchedFlagAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);
            }
            
            var flag = new FlagType(value);
            return flag;
            
        }

        // SetEitSchedFlagAttr() - Set EitSchedFlag attribute
        public static void SetEitSchedFlagAttr(XmlElement elem, FlagType flag) {
            if (elem == null)
                throw new ConfigReaderException("SetEitSchedFlagAttr() Null element");
            
            // The value is written under the EitSchedFlag name, which GetEitSchedFlagAttr reads
            // through its fallback. An EitSched attribute already on the element is not removed,
            // and it would take precedence on the next read.
            elem.SetAttribute("EitSchedFlag", flag.ToString());
        }

        // GetEitPfFlagAttr() - Read EitPfFlag attribute
        // Since Remux 5.1 flag should be named 'EitPf', however read also
        // older version of config files containing 'EitPfFlag'
        public static FlagType GetEitPfFlagAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetEitPfFlagAttr() Null Node");
            
            // EitPf is looked up first and EitPfFlag only if it is absent. When both exist, EitPf
            // wins and EitPfFlag is not examined.
            XmlAttribute attr = gNode.Attributes["EitPf"];
            if (attr == null) {
                attr = gNode.Attributes["EitPfFlag"];
                if (attr == null) {
                    throw new ConfigReaderException("GetEitPfFlagAttr() Attribute is missing"+
                                                    " XML: "+gNode.OuterXml);
                }
            }
            int value=0;
            if (int.TryParse(attr.Value, 
                          NumberStyles.Number, 
                          m_EnUsNfi,
                          out value) == false) {
                throw new ConfigReaderException("GetEitPfFlagAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);
            }
            
            var flag = new FlagType(value);
            return flag;
            
        }

        // SetEitPfFlagAttr() - Set EitPfFlag attribute
        public static void SetEitPfFlagAttr(XmlElement elem, FlagType flag) {
            if (elem == null)
                throw new ConfigReaderException("SetEitPfFlagAttr() Null element");
            
            // The value is written under the EitPfFlag name, which the getter reads through its
            // fallback. An existing EitPf attribute is left in place and would be read instead.
            elem.SetAttribute("EitPfFlag", flag.ToString());
        }

        // GetRemoveLevelAttr() - Read RemoveLevel attribute
        public static RemoveLevelType GetRemoveLevelAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetRemoveLevelAttr() Null Node");
                        
            XmlAttribute attr = gNode.Attributes["RemoveLevel"];
            if (attr == null) {
                throw new ConfigReaderException("GetRemoveLevelAttr() "+
                                                "Attribute is missing"+
                                                " XML: "+gNode.OuterXml);
            }

            int value=0;
            // RemoveLevel is required and parsed as a 32-bit int. The value goes straight to
            // RemoveLevelType with no range check here.
            if (int.TryParse(attr.Value, 
                          NumberStyles.Number, 
                          m_EnUsNfi,
                          out value) == false) {
                throw new ConfigReaderException("GetRemoveLevelAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);
            }            
            
            var level = new RemoveLevelType(value);
            return level;            
        }

        // SetRemoveLevelAttr() - Set RemoveLevel attribute
        public static void SetRemoveLevelAttr(XmlElement elem, RemoveLevelType level) {
            if (elem == null)
                throw new ConfigReaderException("SetRemoveLevelAttr() Null element");

            elem.SetAttribute("RemoveLevel", level.ToString());
        }

        // GetSvcTypeAttr() - Read SvcType attribute
        public static SvcTypeType GetSvcTypeAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetSvcTypeAttr() Null Node");
                        
            XmlAttribute attr = gNode.Attributes["SvcType"];
            if (attr == null) {
                throw new ConfigReaderException("GetSvcTypeAttr() "+
                                                "Attribute is missing"+
                                                " XML: "+gNode.OuterXml);
            }

            int value=0;
            // SvcType is required and parsed as an int with NumberStyles.Number. The number is
            // wrapped in SvcTypeType unchanged.
            if (int.TryParse(attr.Value, 
                          NumberStyles.Number, 
                          m_EnUsNfi,
                          out value) == false) {
                throw new ConfigReaderException("GetSvcTypeAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);
            }            

            var svcType = new SvcTypeType(value);                        
            return svcType;            
        }

        // SetSvcTypeAttr() - Set SvcType attribute
        public static void SetSvcTypeAttr(XmlElement elem, SvcTypeType svcType) {
            if (elem == null)
                throw new ConfigReaderException("SetSvcTypeAttr() Null element");

            elem.SetAttribute("SvcType", svcType.ToString());
        }

        // GetFlagAttr() - Read Flag attribute
        public static FlagType GetFlagAttr(XmlNode gNode) {
            if (gNode == null)
                throw new ConfigReaderException("GetFlagAttr() Null Node");
            
            XmlAttribute attr = gNode.Attributes["Flag"];
            if (attr == null) {
                throw new ConfigReaderException("GetFlagAttr() Attribute is missing"+
                                                " XML: "+gNode.OuterXml);
            }

            int value=0;
            // The plain Flag attribute follows the same integer parse as the other FlagType
            // readers. A missing attribute has no default and throws.
            if (int.TryParse(attr.Value, 
                          NumberStyles.Number, 
                          m_EnUsNfi,
                          out value) == false) {
                throw new ConfigReaderException("GetFlagAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);
            }                       
            var flag = new FlagType(value);            
            return flag;                    
        }

        // SetFlagAttr() - Set Flag attribute
        public static void SetFlagAttr(XmlElement elem, FlagType flag) {
            if (elem == null)
                throw new ConfigReaderException("SetFlagAttr() Null element");

            elem.SetAttribute("Flag", flag.ToString());
        }


        // GetSyntaxIndicatorAttr() - Read SyntaxIndicator attribute
        public static FlagType GetSyntaxIndicatorAttr(XmlNode gNode, bool bRequired) {
            if (gNode == null)
                throw new ConfigReaderException("GetSyntaxIndicatorAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["SyntaxIndicator"];
            if (attr == null) {
                if (bRequired) {
                    throw new ConfigReaderException("GetSyntaxIndicatorAttr() " +
                                                "Attribute is missing"
                                                + " XML: " + gNode.OuterXml);
                }
                else {
                    // The absent-attribute default is 1 here, but 0 for PrivateIndicator below.
                    // SetSyntaxIndicatorAttr always writes, so a defaulted value that is written
                    // back becomes explicit in the XML.
                    var sIndicDefault = new FlagType(1); // Default: set the section syntax indicator
                    return sIndicDefault;
                }
            }

            int value=0;
            if (int.TryParse(attr.Value, 
                          NumberStyles.Number, 
                          m_EnUsNfi,
                          out value) == false) {
                throw new ConfigReaderException("GetSyntaxIndicatorAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);
            }                        
            var flag = new FlagType(value);
            return flag;            
        }

        // GetSyntaxIndicatorAttr() - Read SyntaxIndicator attribute
        public static FlagType GetSyntaxIndicatorAttr(XmlNode gNode) {
            // The required form: a missing SyntaxIndicator throws instead of yielding the default
            // of 1.
            return GetSyntaxIndicatorAttr(gNode, true);
        }

        // SetSyntaxIndicatorAttr() - Set SyntaxIndicator attribute
        public static void SetSyntaxIndicatorAttr(XmlElement elem, FlagType flag) {
            if (elem == null)
                throw new ConfigReaderException("SetSyntaxIndicatorAttr() Null element");

            // Writes unconditionally; there is no undefined state that would skip the write.
            elem.SetAttribute("SyntaxIndicator", flag.ToString());
        }

        // GetPrivateIndicatorAttr() - Read PrivateIndicator attribute
        public static FlagType GetPrivateIndicatorAttr(XmlNode gNode, bool bRequired) {
            if (gNode == null)
                throw new ConfigReaderException("GetPrivateIndicatorAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["PrivateIndicator"];
            if (attr == null) {
                if (bRequired) {
                    throw new ConfigReaderException("GetPrivateIndicatorAttr() " +
                                                    "Attribute is missing"
                                                    + " XML: " + gNode.OuterXml);
                }
                else {
                    var pIndicDefault = new FlagType(0); // Default: clear the private indicator
                    return pIndicDefault;
                }
            }

            int value=0;
            // Parsed as an integer like the other indicator flags, so "0" or "1" is expected
            // rather than a boolean word.
            if (int.TryParse(attr.Value, 
                        NumberStyles.Number, 
                        m_EnUsNfi,
                        out value) == false) {
                throw new ConfigReaderException("GetPrivateIndicatorAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);
            }            
            var flag = new FlagType(value);
            return flag;          
        }

        // GetPrivateIndicatorAttr() - Read PrivateIndicator attribute
        public static FlagType GetPrivateIndicatorAttr(XmlNode gNode) {
            // The required form: a missing PrivateIndicator throws instead of yielding the default
            // of 0.
            return GetPrivateIndicatorAttr(gNode, true);
        }

        // SetPrivateIndicatorAttr() - Set PrivateIndicator attribute
        public static void SetPrivateIndicatorAttr(XmlElement elem, FlagType flag) {
            if (elem == null)
                throw new ConfigReaderException("SetPrivateIndicatorAttr() Null element");

            elem.SetAttribute("PrivateIndicator", flag.ToString());
        }

        // GetVersionMgmtFlagAttr() - Read VersionMgmtFlag attribute
        public static bool GetVersionMgmtFlagAttr(XmlNode gNode, bool bRequired) {
            if (gNode == null)
                throw new ConfigReaderException("GetVersionMgmtFlagAttr() Null Node");

            XmlAttribute attr = gNode.Attributes["VersionMgmtFlag"];
            if (attr == null) {
                if (bRequired) {
                    throw new ConfigReaderException("GetVersionMgmtFlagAttr() " +
                                                    "Attribute is missing"
                                                    + " XML: " + gNode.OuterXml);
                }
                else {
                    // An absent optional attribute means false.
                    return false;
                }
            }

            bool flag;
            // Unlike the integer-valued indicator flags, this flag is parsed with bool.TryParse.
            // "true" or "false" in any case works, but "1" throws.
            if (bool.TryParse(attr.Value, out flag) == false) {
                throw new ConfigReaderException("GetVersionMgmtFlagAttr() "+
                                                "Invalid value"+
                                                " Value: "+attr.Value);
            }
            return flag;          
        }

        // GetVersionMgmtFlagAttr() - Read VersionMgmtFlag attribute
        public static bool GetVersionMgmtFlagAttr(XmlNode gNode) {
            // The required form: a missing VersionMgmtFlag throws instead of yielding false.
            return GetVersionMgmtFlagAttr(gNode, true);
        }
        
    }   // class CXmlAttributes
} // namespace RemuxConfigReader
