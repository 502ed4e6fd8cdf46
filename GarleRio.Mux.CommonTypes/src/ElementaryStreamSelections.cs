/*
 * Selects elementary stream components by a PID in a chosen transport stream, a stream type,
 * language codes, a component tag, a data broadcast ID, or stream type paired with one of the
 * others. Every selector implements CompSelType and stores a CompSelMode marking the selection as
 * single or group. Constructors without a mode default it to Group, except PidCompSelType, which
 * defaults to Single. Only PidCompSelType checks input, rejecting a null transport stream selector
 * with MuxGeneralException. ToString starts with the mode's text and then labels each criterion;
 * language codes are joined one by one, each followed by a space.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Immutable struct that represents a PID component selector.</summary>
    [Serializable]
    public struct PidCompSelType : CompSelType
    {
        /// <summary>Component PID.</summary>
        private PidType m_Pid;//immutable
        /// <summary>MPEG-2 TS selector.</summary>
        private TsSelType m_TsSel;//immutable
        /// <summary>Indicating the semantics for this component can be group or single.</summary>
        private CompSelMode m_SingleGroup;//immutable

        /// <summary>Construct a PidCompSelType.</summary>
        /// <param name="pid">Specifies the component PID.</param>
        /// <param name="tsSel">Specifies the TS selector.</param>
        /// <param name="singleGroup">Indicating the semantics for this component can be group or single.</param>
        public PidCompSelType(PidType pid, TsSelType tsSel, CompSelMode singleGroup)
        {
            // TsSelType is an interface, so a null reference can reach this point; the check
            // throws MuxGeneralException before any field is assigned, so a PID selector always
            // has a TS selector.
            if (tsSel == null)
                throw new MuxGeneralException("Can not contruct PidCompSelType");
            PidType pd = pid;
            m_Pid = pd;
            // A boxed struct such as DvbTsSelType or LogTsSelType is stored by reference to its
            // box; its IDs cannot change, because their setters are private.
            m_TsSel = tsSel;
            m_SingleGroup = singleGroup;
        }

        /// <summary>Construct a PidCompSelType.</summary>
        /// <param name="pid">Specifies the component PID.</param>
        /// <param name="tsSel">Specifies the TS selector.</param>
        public PidCompSelType(PidType pid, TsSelType tsSel)
        {
            // This shorter constructor repeats the same null check as the one taking a mode.
            if (tsSel == null)
                throw new MuxGeneralException("Cannot construct PidCompSelType");

            PidType pd = pid;
            m_Pid = pd;
            m_TsSel = tsSel;
            // Without an explicit mode a PID selector defaults to Single, whereas every other
            // component selector here defaults to Group.
            m_SingleGroup = CompSelMode.Single;
        }

        /// <summary>Immutable Pid property.</summary>
        public PidType Pid
        {
            //immutable
            get { return m_Pid; }
            private set { m_Pid = value; }
        }

        /// <summary>Immutable TsSel property.</summary>
        public TsSelType TsSel
        {
            //immutable
            get { return m_TsSel; }
            // TsSel returns the stored interface reference; calling ToString on it runs the
            // concrete selector's override.
            private set { m_TsSel = value; }
        }

        /// <summary>Immutable SingleGroup property.</summary>
        public CompSelMode SingleGroup
        {
            //immutable
            get { return m_SingleGroup; }
            private set { m_SingleGroup = value; }
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // With a mode printing as Single, PID 256 and a DvbTsSelType printing "(1,2)", the
            // text is "(Single PID: 256 from TS: (1,2))".
            return "(" + m_SingleGroup.ToString() + " PID: " + m_Pid.ToString() +
                " from TS: " + m_TsSel.ToString() + ")";
        }
    }

    /// <summary>Immutable struct that represents a stream type and language selector.</summary>
    [Serializable]
    public struct StrTypeLangCompSelType : CompSelType
    {
        /// <summary>Component type.</summary>
        private StreamTypeType m_StreamType;//immutable
        /// <summary>List of ISO-639-3 language codes.</summary>
        private LanguageCodeType[] m_LanguageCodes;//immutable
        /// <summary>Indicating the semantics for this component can be group or single.</summary>
        private CompSelMode m_SingleGroup;//immutable

        /// <summary>Construct a StrTypeLangCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="langCodes">Specifies the component ISO-639-3 language codes.</param>
        /// <param name="singleGroup">Indicating the semantics for this component can be group or single.</param>
        public StrTypeLangCompSelType(StreamTypeType streamType, LanguageCodeType[] langCodes,
                CompSelMode singleGroup)
        {
            // langCodes is kept by reference and unchecked; null is accepted here, but ToString
            // later reads its Length and then throws NullReferenceException.
            StreamTypeType std = streamType;
            m_StreamType = std;
            m_LanguageCodes = langCodes;
            m_SingleGroup = singleGroup;
        }

        /// <summary>Construct a StrTypeLangCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="langCodes">Specifies the component ISO-639-3 language codes.</param>
        public StrTypeLangCompSelType(StreamTypeType streamType, LanguageCodeType[] langCodes)
        {
            StreamTypeType std = streamType;
            m_StreamType = std;
            m_LanguageCodes = langCodes;
            // The shorter constructor fixes the mode to Group.
            m_SingleGroup = CompSelMode.Group;
        }

        /// <summary>Immutable StreamType property.</summary>
        public StreamTypeType StreamType
        {
            //immutable
            get { return m_StreamType; }
            private set { m_StreamType = value; }
        }

        /// <summary>Immutable LanguageCodes property.</summary>
        public LanguageCodeType[] LanguageCodes
        {
            //immutable
            get { return m_LanguageCodes; }
            // The getter hands back the stored array, so element changes made by a caller show up
            // in the next ToString.
            private set { m_LanguageCodes = value; }
        }

        /// <summary>Immutable SingleGroup property.</summary>
        public CompSelMode SingleGroup
        {
            //immutable
            get { return m_SingleGroup; }
            private set { m_SingleGroup = value; }
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Builds the code list by repeated concatenation, with one space after every code,
            // including the last.
            string Langs = "";
            for (int i = 0; i < m_LanguageCodes.Length; i++)
                Langs = Langs + m_LanguageCodes[i].ToString() + " ";
            // Codes printing as A and B, a type printing as T and mode Group give "(Group
            // StreamType: T and Languages: A B )", with a space before the bracket. An empty array
            // gives "Languages: )".
            return "(" + m_SingleGroup.ToString() + " StreamType: " +
                m_StreamType.ToString() + " and Languages: " + Langs + ")";
        }
    }

    /// <summary>Immutable struct that represents a stream type and component tag selector.</summary>
    [Serializable]
    public struct StrTypeTagCompSelType : CompSelType
    {
        /// <summary>Component type.</summary>
        private StreamTypeType m_StreamType;//immutable
        /// <summary>Component tag.</summary>
        private ComponentTagType m_ComponentTag;//immutable
        /// <summary>Indicating the semantics for this component can be group or single.</summary>
        private CompSelMode m_SingleGroup;//immutable

        /// <summary>Construct a StrTypeTagCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="componentTag">Specifies the component tag.</param>
        /// <param name="singleGroup">Indicating the semantics for these components can be group or single.</param>
        public StrTypeTagCompSelType(StreamTypeType streamType,
                                        ComponentTagType componentTag,
                                        CompSelMode singleGroup)
        {
            // This selector needs both the stream type and the tag. TagCompSelType and
            // StrTypeCompSelType each cover one of them alone.
            StreamTypeType sd = streamType;
            m_StreamType = sd;
            ComponentTagType ot = componentTag;
            m_ComponentTag = ot;
            m_SingleGroup = singleGroup;
        }

        /// <summary>Construct a StrTypeTagCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="componentTag">Specifies the component tag.</param>
        public StrTypeTagCompSelType(StreamTypeType streamType,
                                        ComponentTagType componentTag)
        {
            StreamTypeType sd = streamType;
            m_StreamType = sd;
            ComponentTagType ot = componentTag;
            m_ComponentTag = ot;
            // The mode defaults to Group when none is given.
            m_SingleGroup = CompSelMode.Group;
        }

        /// <summary>Immutable StreamType property.</summary>
        public StreamTypeType StreamType
        {
            //immutable
            get { return m_StreamType; }
            private set { m_StreamType = value; }
        }

        /// <summary>Immutable ComponentTag property.</summary>
        public ComponentTagType ComponentTag
        {
            //immutable
            get { return m_ComponentTag; }
            private set { m_ComponentTag = value; }
        }

        /// <summary>Immutable SingleGroup property.</summary>
        public CompSelMode SingleGroup
        {
            //immutable
            get { return m_SingleGroup; }
            private set { m_SingleGroup = value; }
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>

        public override string ToString()
        {
            // A type printing as T, tag 5 and mode Group give "(Group StreamType: T and
            // ComponentTag: 5)".
            return "(" + m_SingleGroup.ToString() + " StreamType: " +
                m_StreamType.ToString() + " and ComponentTag: " + m_ComponentTag.ToString() + ")";
        }
    }

    /// <summary>Immutable struct that represents a stream type and data broadcast ID selector.</summary>
    [Serializable]
    public struct StrTypeDbcIdCompSelType : CompSelType
    {
        /// <summary>Component type.</summary>
        private StreamTypeType m_StreamType;//immutable
        /// <summary>DataBroadCastId.</summary>
        private DataBroadCastIdType m_DataBroadCastId;//immutable
        /// <summary>Indicating the semantics for this component can be group or single.</summary>
        private CompSelMode m_SingleGroup;//immutable

        /// <summary>Construct a StrTypeDbcIdCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="dataBroadCastId">Specifies the databroadcast id.</param>
        /// <param name="singleGroup">Indicating the semantics for these components can be group or single.</param>
        public StrTypeDbcIdCompSelType(StreamTypeType streamType, DataBroadCastIdType dataBroadCastId,
                CompSelMode singleGroup)
        {
            // The data broadcast ID is stored as given; nothing here relates it to the stream
            // type.
            StreamTypeType sd = streamType;
            m_StreamType = sd;
            DataBroadCastIdType ot = dataBroadCastId;
            m_DataBroadCastId = ot;
            m_SingleGroup = singleGroup;
        }

        /// <summary>Construct a StrTypeDbcIdCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="dataBroadCastId">Specifies the databroadcast id.</param>
        public StrTypeDbcIdCompSelType(StreamTypeType streamType, DataBroadCastIdType dataBroadCastId)
        {
            StreamTypeType sd = streamType;
            m_StreamType = sd;
            DataBroadCastIdType ot = dataBroadCastId;
            m_DataBroadCastId = ot;
            // The mode defaults to Group here too.
            m_SingleGroup = CompSelMode.Group;
        }

        /// <summary>Immutable StreamType property.</summary>
        public StreamTypeType StreamType
        {
            //immutable
            get { return m_StreamType; }
            private set { m_StreamType = value; }
        }

        /// <summary>Immutable DataBroadCastId property.</summary>
        public DataBroadCastIdType DataBroadCastId
        {
            //immutable
            get { return m_DataBroadCastId; }
            private set { m_DataBroadCastId = value; }
        }

        /// <summary>Immutable SingleGroup property.</summary>
        public CompSelMode SingleGroup
        {
            //immutable
            get { return m_SingleGroup; }
            private set { m_SingleGroup = value; }
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>

        public override string ToString()
        {
            // A type printing as T, broadcast ID 7 and mode Single give "(Single StreamType: T and
            // DataBroadCastId: 7)".
            return "(" + m_SingleGroup.ToString() + " StreamType: " +
                m_StreamType.ToString() + " and DataBroadCastId: " + m_DataBroadCastId.ToString() + ")";
        }
    }

    /// <summary>Immutable struct that represents a stream type and subtitle language selector.</summary>
    [Serializable]
    public struct StrTypeSubtLangCompSelType : CompSelType
    {
        /// <summary>Component type.</summary>
        private StreamTypeType m_StreamType;//immutable
        /// <summary>List of ISO-639-3 language codes.</summary>
        private LanguageCodeType[] m_LanguageCodes;//immutable
        /// <summary>Indicating the semantics for this component can be group or single.</summary>
        private CompSelMode m_SingleGroup;//immutable

        /// <summary>Construct a StrTypeSubtLangCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="langCodes">Specifies the component ISO-639-3 subtitle language codes.</param>
        /// <param name="singleGroup">Indicating the semantics for this component can be group or single.</param>
        public StrTypeSubtLangCompSelType(StreamTypeType streamType, LanguageCodeType[] langCodes,
                CompSelMode singleGroup)
        {
            // Same fields as StrTypeLangCompSelType; only the type and the ToString label differ,
            // so code must tell subtitle language selection apart from the others by struct type.
            StreamTypeType std = streamType;
            m_StreamType = std;
            m_LanguageCodes = langCodes;
            m_SingleGroup = singleGroup;
        }

        /// <summary>Construct a StrTypeSubtLangCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="langCodes">Specifies the component ISO-639-3 subtitle language codes.</param>
        public StrTypeSubtLangCompSelType(StreamTypeType streamType,
                LanguageCodeType[] langCodes)
        {
            StreamTypeType std = streamType;
            m_StreamType = std;
            m_LanguageCodes = langCodes;
            // The mode defaults to Group, as in the other language selectors.
            m_SingleGroup = CompSelMode.Group;
        }

        /// <summary>Immutable StreamType property.</summary>
        public StreamTypeType StreamType
        {
            //immutable
            get { return m_StreamType; }
            private set { m_StreamType = value; }
        }

        /// <summary>Immutable LanguageCodes property.</summary>
        public LanguageCodeType[] LanguageCodes
        {
            //immutable
            get { return m_LanguageCodes; }
            // Returns the stored array itself; a null array passed in comes back as null.
            private set { m_LanguageCodes = value; }
        }

        /// <summary>Immutable SingleGroup property.</summary>
        public CompSelMode SingleGroup
        {
            //immutable
            get { return m_SingleGroup; }
            private set { m_SingleGroup = value; }
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // A null LanguageCodes array throws here when Length is read; each code is followed by
            // one space.
            string SubtLangs = "";
            for (int i = 0; i < m_LanguageCodes.Length; i++)
                SubtLangs = SubtLangs + m_LanguageCodes[i].ToString() + " ";
            // Codes A and B with mode Group give "(Group StreamType: T and SubtLanguages: A B )".
            return "(" + m_SingleGroup.ToString() + " StreamType: " + m_StreamType.ToString() +
                " and SubtLanguages: " + SubtLangs + ")";
        }
    }

    /// <summary>Immutable struct that represents a stream type and teletext language selector.</summary>
    [Serializable]
    public struct StrTypeTxtLangCompSelType : CompSelType
    {
        /// <summary>Component type.</summary>
        private StreamTypeType m_StreamType;//immutable
        /// <summary>List of ISO-639-3 language codes.</summary>
        private LanguageCodeType[] m_LanguageCodes;//immutable
        /// <summary>Indicating the semantics for this component can be group or single.</summary>
        private CompSelMode m_SingleGroup;//immutable

        /// <summary>Construct a StrTypeTxtLangCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="langCodes">Specifies the component ISO-639-3 teletext language codes.</param>
        /// <param name="singleGroup">Indicating the semantics for this component can be group or single.</param>
        public StrTypeTxtLangCompSelType(StreamTypeType streamType, LanguageCodeType[] langCodes,
                CompSelMode singleGroup)
        {
            // Teletext counterpart with the same layout; langCodes is kept by reference and may be
            // null until ToString reads it.
            StreamTypeType std = streamType;
            m_StreamType = std;
            m_LanguageCodes = langCodes;
            m_SingleGroup = singleGroup;
        }

        /// <summary>Construct a StrTypeTxtLangCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="langCodes">Specifies the component ISO-639-3 teletext language codes.</param>
        public StrTypeTxtLangCompSelType(StreamTypeType streamType,
                LanguageCodeType[] langCodes)
        {
            StreamTypeType std = streamType;
            m_StreamType = std;
            m_LanguageCodes = langCodes;
            // The mode defaults to Group.
            m_SingleGroup = CompSelMode.Group;
        }

        /// <summary>Immutable StreamType property.</summary>
        public StreamTypeType StreamType
        {
            //immutable
            get { return m_StreamType; }
            private set { m_StreamType = value; }
        }

        /// <summary>Immutable LanguageCodes property.</summary>
        public LanguageCodeType[] LanguageCodes
        {
            //immutable
            get { return m_LanguageCodes; }
            private set { m_LanguageCodes = value; }
        }

        /// <summary>Immutable SingleGroup property.</summary>
        public CompSelMode SingleGroup
        {
            //immutable
            get { return m_SingleGroup; }
            private set { m_SingleGroup = value; }
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Same loop as the other language selectors: each code, then a space, so the text
            // always ends in a space when there are codes.
            string TxtLangs = "";
            for (int i = 0; i < m_LanguageCodes.Length; i++)
                TxtLangs = TxtLangs + m_LanguageCodes[i].ToString() + " ";
            // Codes A and B with mode Group give "(Group StreamType: T and TxtLanguages: A B )".
            return "(" + m_SingleGroup.ToString() + " StreamType: " + m_StreamType.ToString() +
                " and TxtLanguages: " + TxtLangs + ")";
        }
    }

    /// <summary>Immutable struct that represents a stream type selector.</summary>
    [Serializable]
    public struct StrTypeCompSelType : CompSelType
    {
        /// <summary>Component type.</summary>
        private StreamTypeType m_StreamType;//immutable
        /// <summary>Indicating the semantics for this component can be group or single.</summary>
        private CompSelMode m_SingleGroup;//immutable

        /// <summary>Construct a StrTypeCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        /// <param name="singleGroup">Indicating the semantics for this component can be group or single.</param>
        public StrTypeCompSelType(StreamTypeType streamType, CompSelMode singleGroup)
        {
            // Only the stream type and mode are stored; no language, tag or PID narrows the
            // selection.
            StreamTypeType std = streamType;
            m_StreamType = std;
            m_SingleGroup = singleGroup;
        }

        /// <summary>Construct a StrTypeCompSelType.</summary>
        /// <param name="streamType">Specifies the component stream type.</param>
        public StrTypeCompSelType(StreamTypeType streamType)
        {
            StreamTypeType std = streamType;
            m_StreamType = std;
            // The mode defaults to Group.
            m_SingleGroup = CompSelMode.Group;
        }

        /// <summary>Immutable StreamType property.</summary>
        public StreamTypeType StreamType
        {
            //immutable
            get { return m_StreamType; }
            private set { m_StreamType = value; }
        }

        /// <summary>Immutable SingleGroup property.</summary>
        public CompSelMode SingleGroup
        {
            //immutable
            get { return m_SingleGroup; }
            private set { m_SingleGroup = value; }
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // A type printing as T with mode Group gives "(Group StreamType: T)".
            return "(" + m_SingleGroup.ToString() + " StreamType: " + m_StreamType.ToString() + ")";
        }
    }

    /// <summary>Immutable struct that represents a  language selector.</summary>
    [Serializable]
    public struct LangCompSelType : CompSelType
    {
        /// <summary>List of ISO-639-3 language codes.</summary>
        private LanguageCodeType[] m_LanguageCodes;//immutable
        /// <summary>Indicating the semantics for this component can be group or single.</summary>
        private CompSelMode m_SingleGroup;//immutable

        /// <summary>Construct a LangCompSelType.</summary>
        /// <param name="langCodes">Specifies the component ISO-639-3 language codes.</param>
        /// <param name="singleGroup">Indicating the semantics for this component can be group or single.</param>
        public LangCompSelType(LanguageCodeType[] langCodes, CompSelMode singleGroup)
        {
            // Language codes without any stream type; the array is kept by reference and may be
            // null, which makes ToString throw later.
            m_LanguageCodes = langCodes;
            m_SingleGroup = singleGroup;
        }

        /// <summary>Construct a LangCompSelType.</summary>
        /// <param name="langCodes">Specifies the component ISO-639-3 language codes.</param>
        public LangCompSelType(LanguageCodeType[] langCodes)
        {
            m_LanguageCodes = langCodes;
            // The mode defaults to Group.
            m_SingleGroup = CompSelMode.Group;
        }

        /// <summary>Immutable LanguageCodes property.</summary>
        public LanguageCodeType[] LanguageCodes
        {
            //immutable
            get { return m_LanguageCodes; }
            private set { m_LanguageCodes = value; }
        }


        /// <summary>Immutable SingleGroup property.</summary>
        public CompSelMode SingleGroup
        {
            //immutable
            get { return m_SingleGroup; }
            private set { m_SingleGroup = value; }
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // An empty code array with mode Group prints "(Group Languages: )"; codes A and B
            // print "(Group Languages: A B )".
            string Langs = "";
            for (int i = 0; i < m_LanguageCodes.Length; i++)
                Langs = Langs + m_LanguageCodes[i].ToString() + " ";
            return "(" + m_SingleGroup.ToString() + " Languages: " + Langs + ")";
        }
    }

    /// <summary>Immutable struct that represents a component tag selector.</summary>
    [Serializable]
    public struct TagCompSelType : CompSelType
    {
        /// <summary>Component tag.</summary>
        private ComponentTagType m_ComponentTag;//immutable
        /// <summary>Indicating the semantics for this component can be group or single.</summary>
        private CompSelMode m_SingleGroup;//immutable

        /// <summary>Construct a TagCompSelType.</summary>
        /// <param name="componentTag">Specifies the component tag.</param>
        /// <param name="singleGroup">Indicating the semantics for this component can be group or single.</param>
        public TagCompSelType(ComponentTagType componentTag, CompSelMode singleGroup)
        {
            // The component tag is the only criterion, with no stream type beside it.
            ComponentTagType ot = componentTag;
            m_ComponentTag = ot;
            m_SingleGroup = singleGroup;
        }

        /// <summary>Construct a TagCompSelType.</summary>
        /// <param name="componentTag">Specifies the component tag.</param>
        public TagCompSelType(ComponentTagType componentTag)
        {
            ComponentTagType ot = componentTag;
            m_ComponentTag = ot;
            // The mode defaults to Group.
            m_SingleGroup = CompSelMode.Group;
        }

        /// <summary>Immutable ComponentTag property.</summary>
        public ComponentTagType ComponentTag
        {
            //immutable
            get { return m_ComponentTag; }
            private set { m_ComponentTag = value; }
        }

        /// <summary>Immutable SingleGroup property.</summary>
        public CompSelMode SingleGroup
        {
            //immutable
            get { return m_SingleGroup; }
            private set { m_SingleGroup = value; }
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Tag 5 with mode Single gives "(Single ComponentTag: 5)".
            return "(" + m_SingleGroup.ToString() + " ComponentTag: " + m_ComponentTag.ToString() + ")";
        }
    }
}
