using System;

/// <summary>
/// Selector and selector subset types for MPEG TS multiplexing
/// </summary>
namespace GarleRio.Mux.CommonTypes
{
    /// <summary>
    /// Indicated whether the assignment of a property to a particular component] is
    /// mandatory or preferred
    /// </summary>
    [Serializable] public enum AssignmentType { Preferred, Mandatory };

    /// <summary>
    /// Component selection by DVB data broadcast id and number of components in group
    /// </summary>
    [Serializable]
    public struct DbcIdCompSelType : CompSelType  
    {
        public DataBroadCastIdType DataBroadCastId { get; private set; }
        public CompSelMode SingleGroup { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataBroadCastId">Data broad cast id</param>
        /// <param name="singleGroup">Number of components in group</param>
        public DbcIdCompSelType(DataBroadCastIdType dataBroadCastId, CompSelMode singleGroup)
        {
            DataBroadCastId = dataBroadCastId;
            SingleGroup = singleGroup;
        }
        /// <summary>
        /// Constructor with default for multiple DSM-CC components
        /// </summary>
        /// <param name="dataBroadCastId">Data broad cast id</param>
        public DbcIdCompSelType(DataBroadCastIdType dataBroadCastId)
        {
            DataBroadCastId = dataBroadCastId;
            SingleGroup = CompSelMode.Group;
        }
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            return "("+SingleGroup.ToString()+" DataBroadCastId: "
                +DataBroadCastId.ToString() + ")";
        }
    }

    /// <summary>
    /// Subtitle component selection by language codes and number of comp in group
    /// </summary>
    [Serializable]
    public struct SubtLangCompSelType : CompSelType
    {
        public LanguageCodeType[] LanguageCodes { get; private set; }
        public CompSelMode SingleGroup { get; private set; }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="langCodes">Language codes, empty array interpreted as undefined language</param>
        /// <param name="singleGroup">Number of components in group</param>
        public SubtLangCompSelType(LanguageCodeType[] langCodes,
            CompSelMode singleGroup)
        {
            LanguageCodes = langCodes;
            SingleGroup = singleGroup;
        }
        /// <summary>
        /// constructor default for multiple subtitle components
        /// </summary>
        /// <param name="langCodes">Language codes, empty array interpreted as undefined language</param>
        public SubtLangCompSelType(LanguageCodeType[] langCodes)
        {
            LanguageCodes = langCodes;
            SingleGroup = CompSelMode.Group;
        }
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            string langString = "";
            for (int i=0; i<LanguageCodes.Length; i++)
            {
                langString = langString + LanguageCodes[i].ToString() + " ";
            }
            return "(" + SingleGroup.ToString() + " SubtLanguages: "
                + langString + ")";
        }
    }

    /// <summary>
    /// Teletext component selection by language codes and number of comp in group
    /// </summary>
    [Serializable]
    public struct TxtLangCompSelType : CompSelType
    {
        public LanguageCodeType[] LanguageCodes { get; private set; }
        public CompSelMode SingleGroup { get; private set; }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="langCodes">Language codes, empty array interpreted as undefined language</param>
        /// <param name="singleGroup">Number of components in group</param>
        public TxtLangCompSelType(LanguageCodeType[] langCodes,
            CompSelMode singleGroup)
        {
            LanguageCodes = langCodes;
            SingleGroup = singleGroup;
        }
        /// <summary>
        /// constructor default for multiple teletext components
        /// </summary>
        /// <param name="langCodes">Language codes, empty array interpreted as undefined language</param>
        public TxtLangCompSelType(LanguageCodeType[] langCodes)
        {
            LanguageCodes = langCodes;
            SingleGroup = CompSelMode.Group;
        }
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            string langString = "";
            for (int i = 0; i < LanguageCodes.Length; i++)
            {
                langString = langString + LanguageCodes[i].ToString() + " ";
            }
            return "(" + SingleGroup.ToString() + " TxtLanguages: "
                + langString + ")";
        }
    }

    /// <summary>
    /// Class to represent component selector for a MPEG TS service
    /// </summary>
    [Serializable]
    public struct CompSel 
    {
        /// <summary>
        /// Return new PID component selector
        /// </summary>
        public static PidCompSelType PidCompSel(PidType pid, TsSelType tsSel,
            CompSelMode singleGroup)
        {
            PidCompSelType pidCompSel = new PidCompSelType(pid, tsSel, singleGroup);
            return pidCompSel;
        }

        /// <summary>
        /// Return new PID component selector
        /// </summary>
        public static PidCompSelType PidCompSel(PidType pid, TsSelType tsSel)
        {
            PidCompSelType pidCompSel = new PidCompSelType(pid, tsSel);
            return pidCompSel;
        }

        /// <summary>
        /// Return new stream type and language component selector
        /// </summary>
        public static StrTypeLangCompSelType StrTypeLangCompSel(StreamTypeType streamType,
            LanguageCodeType[] langCodes, CompSelMode singleGroup)
        {
            StrTypeLangCompSelType strLangCompSel =
                new StrTypeLangCompSelType(streamType, langCodes, singleGroup);
            return strLangCompSel;
        }

        /// <summary>
        /// Return new stream type and language component selector
        /// </summary>
        public static StrTypeLangCompSelType StrTypeLangCompSel(StreamTypeType streamType,
            LanguageCodeType[] langCodes)
        {
            StrTypeLangCompSelType strLangCompSel =
                new StrTypeLangCompSelType(streamType, langCodes);
            return strLangCompSel;
        }

        /// <summary>
        /// Return new stream type and component tag component selector
        /// </summary>
        public static StrTypeTagCompSelType StrTypeTagCompSel(StreamTypeType streamType,
            ComponentTagType componentTag, CompSelMode singleGroup)
        {
            StrTypeTagCompSelType strTagCompSel =
                new StrTypeTagCompSelType(streamType, componentTag, singleGroup);
            return strTagCompSel;
        }
        /// <summary>
        /// Return new stream type and component tag component selector
        /// </summary>
        public static StrTypeTagCompSelType StrTypeTagCompSel(StreamTypeType streamType,
            ComponentTagType componentTag)
        {
            StrTypeTagCompSelType strTagCompSel =
                new StrTypeTagCompSelType(streamType, componentTag);
            return strTagCompSel;
        }

        /// <summary>
        /// Return new stream type and data broadcast id component selector
        /// </summary>
        public static StrTypeDbcIdCompSelType StrTypeDbcIdCompSel(StreamTypeType streamType,
            DataBroadCastIdType dataBroadCastId, CompSelMode singleGroup)
        {
            StrTypeDbcIdCompSelType strDbcIdCompSel =
                new StrTypeDbcIdCompSelType(streamType, dataBroadCastId, singleGroup);
            return strDbcIdCompSel;
        }
        /// <summary>
        /// Return new stream type and data broadcast id component selector
        /// </summary>
        public static StrTypeDbcIdCompSelType StrTypeDbcIdCompSel(StreamTypeType streamType,
            DataBroadCastIdType dataBroadCastId)
        {
            StrTypeDbcIdCompSelType strDbcIdCompSel =
                new StrTypeDbcIdCompSelType(streamType, dataBroadCastId);
            return strDbcIdCompSel;
        }

        /// <summary>
        /// Return new stream type and subtitle language component selector
        /// </summary>
        public static StrTypeSubtLangCompSelType StrTypeSubtLangCompSel(StreamTypeType streamType,
            LanguageCodeType[] langCodes, CompSelMode singleGroup)
        {
            StrTypeSubtLangCompSelType strTxtLangCompSel =
                new StrTypeSubtLangCompSelType(streamType, langCodes, singleGroup);
            return strTxtLangCompSel;
        }
        /// <summary>
        /// Return new stream type and subtitle language component selector
        /// </summary>
        public static StrTypeSubtLangCompSelType StrTypeSubtLangCompSel(StreamTypeType streamType,
            LanguageCodeType[] langCodes)
        {
            StrTypeSubtLangCompSelType strTxtLangCompSel =
                new StrTypeSubtLangCompSelType(streamType, langCodes);
            return strTxtLangCompSel;
        }
        /// <summary>
        /// Return new stream type and teletext language component selector
        /// </summary>
        public static StrTypeTxtLangCompSelType StrTypeTxtLangCompSel(StreamTypeType streamType,
            LanguageCodeType[] langCodes, CompSelMode singleGroup)
        {
            StrTypeTxtLangCompSelType strTxtLangCompSel =
                new StrTypeTxtLangCompSelType(streamType, langCodes, singleGroup);
            return strTxtLangCompSel;
        }
        /// <summary>
        /// Return new stream type and teletext language component selector
        /// </summary>
        public static StrTypeTxtLangCompSelType StrTypeTxtLangCompSel(StreamTypeType streamType,
            LanguageCodeType[] langCodes)
        {
            StrTypeTxtLangCompSelType strTxtLangCompSel =
                new StrTypeTxtLangCompSelType(streamType, langCodes);
            return strTxtLangCompSel;
        }

        /// <summary>
        /// Return new stream type component selector
        /// </summary>
        public static StrTypeCompSelType StrTypeCompSel(StreamTypeType streamType,
            CompSelMode singleGroup)
        {
            StrTypeCompSelType strCompSel = new StrTypeCompSelType(streamType,
                singleGroup);
            return strCompSel;
        }
        /// <summary>
        /// Return new stream type component selector
        /// </summary>
        public static StrTypeCompSelType StrTypeCompSel(StreamTypeType streamType)
        {
            StrTypeCompSelType strCompSel = new StrTypeCompSelType(streamType);
            return strCompSel;
        }

        /// <summary>
        /// Return new language component selector
        /// </summary>
        public static LangCompSelType LangCompSel(
            LanguageCodeType[] langCodes, CompSelMode singleGroup)
        {
            LangCompSelType langCompSel = new LangCompSelType(langCodes, singleGroup);
            return langCompSel;
        }
        /// <summary>
        /// Return new language component selector
        /// </summary>
        public static LangCompSelType LangCompSel(
            LanguageCodeType[] langCodes)
        {
            LangCompSelType langCompSel = new LangCompSelType(langCodes);
            return langCompSel;
        }

        /// <summary>
        /// Return new component tag component selector
        /// </summary>
        public static TagCompSelType TagCompSel(ComponentTagType componentTag,
            CompSelMode singleGroup)
        {
            TagCompSelType tagCompSel = new TagCompSelType(componentTag, singleGroup);
            return tagCompSel;
        }
        /// <summary>
        /// Return new component tag component selector
        /// </summary>
        public static TagCompSelType TagCompSel(ComponentTagType componentTag)
        {
            TagCompSelType tagCompSel = new TagCompSelType(componentTag,
                CompSelMode.Group);
            return tagCompSel;
        }

        /// <summary>
        /// Return new data broadcast id component selector
        /// </summary>
        public static DbcIdCompSelType DbcIdCompSel(DataBroadCastIdType dataBroadCastId, 
            CompSelMode singleGroup)
        {
            DbcIdCompSelType dbccCompSel = new DbcIdCompSelType(dataBroadCastId, singleGroup);
            return dbccCompSel;
        }
        /// <summary>
        /// Return new data broadcast id component selector
        /// </summary>
        public static DbcIdCompSelType DbcIdCompSel(DataBroadCastIdType dataBroadCastId)
        {
            DbcIdCompSelType dbcCompSel = new DbcIdCompSelType(dataBroadCastId);
            return dbcCompSel;
        }

        /// <summary>
        /// Return new subtitle language component selector
        /// </summary>
        public static SubtLangCompSelType SubtLangCompSel(LanguageCodeType[] langCodes, 
            CompSelMode singleGroup)
        {
            SubtLangCompSelType subtLangCompSel = new SubtLangCompSelType(langCodes, 
                singleGroup);
            return subtLangCompSel;
        }
        /// <summary>
        /// Return new subtitle language component selector
        /// </summary>
        public static SubtLangCompSelType SubtLangCompSel(LanguageCodeType[] langCodes)
        {
            SubtLangCompSelType subtLangCompSel = new SubtLangCompSelType(langCodes);
            return subtLangCompSel;
        }

        /// <summary>
        /// Return new teletext language component selector
        /// </summary>
        public static TxtLangCompSelType TxtLangCompSel(LanguageCodeType[] langCodes,
            CompSelMode singleGroup)
        {
            TxtLangCompSelType txtLangCompSel = new TxtLangCompSelType(langCodes,
                singleGroup);
            return txtLangCompSel;
        }
        /// <summary>
        /// Return new teletext language component selector
        /// </summary>
        public static TxtLangCompSelType TxtLangCompSel(LanguageCodeType[] langCodes)
        {
            TxtLangCompSelType txtLangCompSel = new TxtLangCompSelType(langCodes);
            return txtLangCompSel;
        }

    }

    /// <summary>
    /// Class representing a component selector subset
    /// </summary>
    [Serializable]
    public struct CompSubsetSelType 
    {
        public SelectionMethod SelMethod { get; private set; }
        public CompSelType[] CompSels { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selMethod">Selection method</param>
        /// <param name="compSels">Array of component selectors</param>
        public CompSubsetSelType(SelectionMethod selMethod, CompSelType[] compSels)
        {
            SelMethod = selMethod;
            CompSels = compSels;
        }
    }

    /// <summary>
    /// CA component selection by DVB CA system id
    /// </summary>
    [Serializable]
    public struct DvbCaCompSelType : CaCompSelType
    {
        public CasIdType CasId { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="casId">CA system id</param>
        public DvbCaCompSelType(CasIdType casId)
        {
            CasId = casId;
        }
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            return "(" + CasId.ToString() + ")";
        }
    }

    /// <summary>
    /// Factory for CA component selectors
    /// </summary>
    [Serializable]
    public struct CaCompSel
    {
        /// <summary>
        /// Return new DVB CA component selector
        /// </summary>
        public static DvbCaCompSelType DvbCaCompSel(CasIdType casId)
        {
            DvbCaCompSelType dvbCaCompSel = new DvbCaCompSelType(casId);
            return dvbCaCompSel;
        }
    }

    /// <summary>
    /// Class representing a CA component selector subset
    /// </summary>
    [Serializable]
    public struct CaCompSubsetSelType
    {
        public SelectionMethod SelMethod { get; private set; }
        public CaCompSelType[] CaCompSels { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selMethod">Selection method</param>
        /// <param name="caCompSels">Array of CA component selectors</param>
        public CaCompSubsetSelType(SelectionMethod selMethod, CaCompSelType[] caCompSels)
        {
            SelMethod = selMethod;
            CaCompSels = caCompSels;
        }
    }

    /// <summary>
    /// Event selection by DVB event id
    /// </summary>
    [Serializable]
    public struct DvbEventSelType : EventSelType
    {
        private EventIdType m_EventId { get; set; }
        public EventIdType EventId
        {
            get { return m_EventId; }
            private set { m_EventId = value; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventId">Event id</param>
        public DvbEventSelType(EventIdType eventId)
        {
            m_EventId = eventId;
        }
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            return "(" + m_EventId.ToString() + ")";
        }
    }

    /// <summary>
    /// Event selection by time period
    /// </summary>
    [Serializable]
    public struct PeriodEventSelType : EventSelType
    {
        public TimeType StartTime { get; private set; }
        public TimeType EndTime { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="startTime">Start of the period</param>
        /// <param name="endTime">End of the period</param>
        public PeriodEventSelType(TimeType startTime, TimeType endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            return "(" + StartTime.ToString() + "," + EndTime.ToString() + ")";
        }
    }

    /// <summary>
    /// Factory for event selectors
    /// </summary>
    [Serializable]
    public struct EventSel
    {
        /// <summary>
        /// Return new DVB event selector
        /// </summary>
        public static DvbEventSelType DvbEventSel(EventIdType eventId)
        {
            DvbEventSelType dvbEventSel = new DvbEventSelType(eventId);
            return dvbEventSel;
        }
        /// <summary>
        /// Return new period event selector
        /// </summary>
        public static PeriodEventSelType PeriodEventSel(TimeType startTime, TimeType endTime)
        {
            PeriodEventSelType periodEventSel = new PeriodEventSelType(startTime, endTime);
            return periodEventSel;
        }
    }

    /// <summary>
    /// Class representing an event selector subset
    /// </summary>
    [Serializable]
    public struct EventSubsetSelType
    {
        public SelectionMethod SelMethod { get; private set; }
        public EventSelType[] EventSels { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selMethod">Selection method</param>
        /// <param name="eventSels">Array of event selectors</param>
        public EventSubsetSelType(SelectionMethod selMethod, EventSelType[] eventSels)
        {
            SelMethod = selMethod;
            EventSels = eventSels;
        }
    }

    /// <summary>
    /// Bouquet selection by DVB bouquet id
    /// </summary>
    [Serializable]
    public struct DvbBouquetSelType : BouquetSelType
    {
        public BouquetIdType BouquetId { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bouquetId">Bouquet id</param>
        public DvbBouquetSelType(BouquetIdType bouquetId)
        {
            BouquetId = bouquetId;
        }
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            return "(" + BouquetId.ToString() + ")";
        }
    }

    /// <summary>
    /// Factory for bouquet selectors
    /// </summary>
    [Serializable]
    public struct BouquetSel
    {
        /// <summary>
        /// Return new DVB bouquet selector
        /// </summary>
        public static DvbBouquetSelType DvbBouquetSel(BouquetIdType bouquetId)
        {
            DvbBouquetSelType dvbBouquetSel = new DvbBouquetSelType(bouquetId);
            return dvbBouquetSel;
        }
    }

    /// <summary>
    /// Class representing a bouquet selector subset
    /// </summary>
    [Serializable]
    public struct BouquetSubsetSelType
    {
        public SelectionMethod SelMethod { get; private set; }
        public BouquetSelType[] BouquetSels { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selMethod">Selection method</param>
        /// <param name="bouquetSels">Array of bouquet selectors</param>
        public BouquetSubsetSelType(SelectionMethod selMethod, BouquetSelType[] bouquetSels)
        {
            SelMethod = selMethod;
            BouquetSels = bouquetSels;
        }
    }

    /// <summary>
    /// Descriptor selection by tag, tag scope and private data specifier
    /// </summary>
    [Serializable]
    public struct TagDescrSelType : DescrSelType
    {
        public DescrTagType DescrTag { get; private set; }
        public DescrTagScope TagScope { get; private set; }
        public PrivDataSpecifierType PrivDataSpecifier { get; private set; }
        /// <summary>
        /// Constructor for a public descriptor tag
        /// </summary>
        /// <param name="descrTag">Descriptor tag</param>
        public TagDescrSelType(DescrTagType descrTag)
        {
            DescrTag = descrTag;
            TagScope = DescrTagScope.Public;
            PrivDataSpecifier = PrivDataSpecifierType.Undefined;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="descrTag">Descriptor tag</param>
        /// <param name="descrTagScope">Descriptor tag scope</param>
        /// <param name="privDataSpecifier">Private data specifier</param>
        public TagDescrSelType(DescrTagType descrTag, DescrTagScope descrTagScope,
            PrivDataSpecifierType privDataSpecifier)
        {
            DescrTag = descrTag;
            TagScope = descrTagScope;
            PrivDataSpecifier = privDataSpecifier;
        }
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            return "(" + DescrTag.ToString() + "," + TagScope.ToString() + ","
                + PrivDataSpecifier.ToString() + ")";
        }
    }

    /// <summary>
    /// Factory for descriptor selectors
    /// </summary>
    [Serializable]
    public struct DescrSel
    {
        /// <summary>
        /// Return new tag descriptor selector
        /// </summary>
        public static TagDescrSelType TagDescrSel(DescrTagType descrTag)
        {
            TagDescrSelType tagDescrSel = new TagDescrSelType(descrTag);
            return tagDescrSel;
        }
        /// <summary>
        /// Return new tag descriptor selector
        /// </summary>
        public static TagDescrSelType TagDescrSel(DescrTagType descrTag,
            DescrTagScope descrTagScope, PrivDataSpecifierType privDataSpecifier)
        {
            TagDescrSelType tagDescrSel = new TagDescrSelType(descrTag, descrTagScope,
                privDataSpecifier);
            return tagDescrSel;
        }
    }

    /// <summary>
    /// Selection of a component within a service
    /// </summary>
    [Serializable]
    public struct SvcCompSelType : ItemSelType
    {
        public SvcSelType SvcSel { get; private set; }
        public CompSelType CompSel { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="svcSel">Service selector</param>
        /// <param name="compSel">Component selector</param>
        public SvcCompSelType(SvcSelType svcSel, CompSelType compSel)
        {
            if (svcSel != null && compSel != null)
            {
                SvcSel = svcSel;
                CompSel = compSel;
            }
            else
            {
                throw new MuxGeneralException("Can not contruct SvcCompSelType");
            }
        }
    }

    /// <summary>
    /// EMM subset for a transport stream
    /// </summary>
    [Serializable]
    public struct TsEmmSubsetType
    {
        public TsSelType TsSel { get; private set; }
        public CaCompSubsetSelType EmmSubset { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tsSel">Transport stream selector</param>
        /// <param name="emmSubset">EMM component subset</param>
        public TsEmmSubsetType(TsSelType tsSel, CaCompSubsetSelType emmSubset)
        {
            TsSel = tsSel;
            EmmSubset = emmSubset;
        }
    }

    /// <summary>
    /// Clock detection state
    /// </summary>
    [Serializable]
    public enum ClockDetect
    {
        NotSupported = -1,
        NoClock = 0x00,
        ClockOk = 0x01
    }

    /// <summary>
    /// Clock lock state
    /// </summary>
    [Serializable]
    public enum ClockLock
    {
        NotSupported = -1,
        NoLock = 0x00,
        InLock = 0x01
    }

    /// <summary>
    /// Clock generator mode
    /// </summary>
    [Serializable]
    public enum ClockGenMode
    {
        External = 0x6B,
        Internal = 0x6D
    }



    [Serializable]
    public enum AtscModPar
    {
        VSB8 = 0,
        VSB16 = 1
    }

    /// <summary>
    /// Collection items must implement this interface
    /// </summary>
    public interface CollectionItemType
    {
        /// <summary>
        /// Compare equality
        /// </summary>
        /// <param name="item">Other item</param>
        /// <returns>True is this object equals 'item', False otherwise</returns>
        bool AreEqual(object item);
    }

    /// <summary>
    /// Determines the type of component selection
    /// </summary>
    [Serializable]
    public enum CompSelMode { Group, Single };

    /// <summary>
    /// Class which represents a component selector in the DVB 'domain'
    /// </summary>
    public interface CompSelType : ItemSelType
    {
        /// <summary>
        /// Group or Single
        /// </summary>
        CompSelMode SingleGroup { get; }
    }

    /// <summary>
    /// Constants used as configuration arguments that are not further completed.
    /// </summary>
    [Serializable]
    public struct ConfigConst
    {
        public const int Undefined = -1;

        public const int NicTypeNr = 840;
    }


    /// <summary>
    /// Enumeration which represents the insert modes ('AddTimingAndSiIn' for LGChannel)
    /// </summary>
    [Serializable]
    public enum DescrInsertMode { Add, Replace }

    /// <summary>
    /// Enumeration to distinguish whether a descriptor is public, private or global private
    /// </summary>
    [Serializable]
    public enum DescrTagScope { Public, Private, Global }

    /// <summary>
    /// Class representing a descriptor selector subset
    /// </summary>
    [Serializable]
    public struct DescrSubsetSelType 
    {
        /// <summary>
        /// Selection method
        /// </summary>
        public SelectionMethod SelMethod { get; private set; }
        public DescrSelType[] DescrSels { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selMethod">Selection method</param>
        /// <param name="descrSels">Array of descriptor selectors</param>
        public DescrSubsetSelType(SelectionMethod selMethod,
            DescrSelType[] descrSels)
        {
            SelMethod = selMethod;
            DescrSels = descrSels;
        }
    }

    /// <summary>
    /// DTMB modulation parameter enumeration type
    /// </summary>
    [Serializable]
    [Flags]
    public enum DtmbModPars
    {
        /// <summary>
        /// Standard modulation
        /// </summary>
        Null =                  0x0,
        /// <summary>
        /// Bandwidth = 5 MHz
        /// </summary>
        BW_5MHZ =               0x0001,
        /// <summary>
        /// Bandwidth = 6 MHz
        /// </summary>
        BW_6MHZ =               0x0002,
        /// <summary>
        /// Bandwidth = 7 MHz
        /// </summary>
        BW_7MHZ =               0x0003,
        /// <summary>
        /// Bandwidth = 8 MHz
        /// </summary>
        BW_8MHZ =               0x0004,
        /// <summary>
        /// Code Rate = 0.4
        /// </summary>
        CR_0_4 =                0x0100,
        /// <summary>
        /// Code Rate = 0.6
        /// </summary>
        CR_0_6 =                0x0200,
        /// <summary>
        /// Code Rate = 0.8
        /// </summary>
        CR_0_8 =                0x0300,
        /// <summary>
        /// 4QAMNR
        /// </summary>
        QAM4NR =                0x1000,
        /// <summary>
        /// 4QAM
        /// </summary>
        QAM4 =                  0x2000,
        /// <summary>
        /// 16QAM
        /// </summary>
        QAM16 =                 0x3000,
        /// <summary>
        /// 32QAM
        /// </summary>
        QAM32 =                 0x4000,
        /// <summary>
        /// 64QAM
        /// </summary>
        QAM64 =                 0x5000,
        /// <summary>
        /// P.N = 420
        /// </summary>
        PN420 =                 0x10000,
        /// <summary>
        /// P.N. = 595
        /// </summary>
        PN595 =                 0x20000,
        /// <summary>
        /// P.N. = 945
        /// </summary>
        PN945 =                 0x30000,
        
        /// <summary>
        /// Interleaver Type = 1
        /// </summary>
        IL_1 =                  0x100000,
        /// <summary>
        /// Interleaver Type = 2
        /// </summary>
        IL_2 =                  0x200000,
        PilotsOff =             0x1000000,
        PilotsOn =              0x2000000,
        /// <summary>
        /// No frame numbers added
        /// </summary>
        FrameNoOff=             0x10000000,
        /// <summary>
        /// Add frame numbers
        /// </summary>
        FrameNoOn =             0x20000000
        

    }

    /// <summary>
    /// Modulator parameters for DVB-S2 modulators
    /// </summary>
    [Serializable]
    public enum DvbS2ModPars
    {
        /// <summary>
        /// No modulation parameters
        /// </summary>
        None =          0x0,
        /// <summary>
        /// Turn off PL-header pilots
        /// </summary>
        PilotsOff =     0x0,
        /// <summary>
        /// Turn on PL-header pilots
        /// </summary>
        PilotsOn =      0x1,
        /// <summary>
        /// Long FEC frame, 64 kBit
        /// </summary>
        LongFrame =     0x0,
        /// <summary>
        /// Short FEC frame, 16 kBit
        /// </summary>
        ShortFrame =    0x8
    }

    [Serializable]
    public enum DvbS2Rolloff
    {
        /// <summary>
        /// Set pulse shape roll-off factor to automatic
        /// </summary>
        Rolloff_Auto = 0,
        /// <summary>
        /// Set pulse shape roll-off factor to 5%
        /// </summary>
        Rolloff_5pct = 3 << 8,
        /// <summary>
        /// Set pulse shape roll-off factor to 10% 
        /// </summary>
        Rolloff_10pct = 4 << 8,
        /// <summary>
        /// Set pulse shape roll-off factor to 15% 
        /// </summary>
        Rolloff_15pct = 5 << 8,
        /// <summary>
        /// Set pulse shape roll-off factor to 20% 
        /// </summary>
        Rolloff_20pct = 6 << 8,
        /// <summary>
        /// Set pulse shape roll-off factor to 25% 
        /// </summary>
        Rolloff_25pct = 7 << 8,
        /// <summary>
        /// Set pulse shape roll-off factor to 35% 
        /// </summary>
        Rolloff_35pct = 8 << 8
    }

    /// <summary>
    /// A limited interface for DVB-EIT services in the following domains is provided, which 
    /// should have a common 'name-_space'
    ///   - domain::dvb
    ///   - domain::extDvb
    /// Necessary for pattern matching construction of 
    /// domain::hdEbu<https://www.ibm.com/developerworks/community/blogs/pattern_matching/entry/type_class_polymorphism_for_c_templates>
    /// </summary>
    public interface DvbSelType : ItemSelType
    {
        NwIdType OnwId { get; }
        TsIdType TsId { get; }
    }

    /// <summary>
    /// DVB-C2 bandwidth parameter enumeration type
    /// </summary>
    [Serializable]
    public enum Dvbc2Bandwidth
    {
        /// <summary>
        /// Bandwidth = 6 MHz
        /// </summary>
        BW_6MHZ =               6,
        /// <summary>
        /// Bandwidth = 8 MHz
        /// </summary>
        BW_8MHZ =               8
    }

    /// <summary>
    /// DVB-C2 DSlice FEC header mode parameter enumeration
    /// </summary>
    [Serializable]
    public enum Dvbc2DSliceFecHdr
    {
        /// <summary>
        /// FEC Header is Robust
        /// </summary>
        Robust =               0,
        /// <summary>
        /// FEC Header is hem
        /// </summary>
        Hem =                  1
    }

    /// <summary>
    /// DVB-C2 DSlice TI depth
    /// </summary>
    [Serializable]
    public enum Dvbc2DSliceTiDepth
    {
        /// <summary>
        /// TI is OFF
        /// </summary>
        None =                 0,
        /// <summary>
        /// TI length is 4 OFDM symbols
        /// </summary>
        Sym4 =                 1,
        /// <summary>
        /// TI length is 8 OFDM symbols
        /// </summary>
        Sym8 =                 2,
        /// <summary>
        /// TI length is 16 OFDM symbols
        /// </summary>
        Sym16 =                3
    }

    /// <summary>
    /// DVB-C2 DSlice type
    /// </summary>
    [Serializable]
    public enum Dvbc2DSliceType
    {
        /// <summary>
        /// DataSlice Type 1
        /// </summary>
        Type1 =                0,
        /// <summary>
        /// DataSlice Type 2
        /// </summary>
        Type2 =                1
    }

    /// <summary>
    /// DVB-C2 guard interval parameter enumeration type
    /// </summary>
    [Serializable]
    public enum Dvbc2GuardInterval
    {
        /// <summary>
        /// Guard interval 1/128
        /// </summary>
        G_1_128 =               0,
        /// <summary>
        /// Guard interval 1/64
        /// </summary>
        G_1_64 =                1
    }

    /// <summary>
    /// DVB-C2 L1 TI Mode
    /// </summary>
    [Serializable]
    public enum Dvbc2L1TiMode
    {
        /// <summary>
        /// TI is OFF
        /// </summary>
        None =                0,
        /// <summary>
        /// Best
        /// </summary>
        Best =                1,
        /// <summary>
        /// TI length matches L1 symbols
        /// </summary>
        Sym4 =                2,
        /// <summary>
        /// TI covers two L1 symbols
        /// </summary>
        Sym8 =                3
    }












}
