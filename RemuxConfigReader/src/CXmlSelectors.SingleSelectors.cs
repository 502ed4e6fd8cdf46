/*
 * Reads and writes single selectors as XML elements, choosing each concrete selector type from the
 * attributes or child elements that are present. Each Get method checks for particular attributes
 * in a fixed order and builds the first kind that fits. Each Set method does the reverse: it
 * creates one child element and writes the attributes of the selector's runtime type. Transport
 * stream and service selectors take the element name as a parameter, so callers can reuse them
 * under other names. GetSvcSelectors collects every SvcSelector child.
 */
using System;
using System.Xml;

using GarleRio.Mux.CommonTypes;


namespace RemuxConfigReader
{
    internal partial class CXmlSelectors
    {
        /// <summary>
        /// ! brief Get a transport stream selector: by logical TS-Id or by original network and TS id
        /// </summary>
        public static TsSelType GetTsSelector(XmlNode gNode)
        {
            // A null node is a hard error here, unlike the subset readers, which return a default.
            if (gNode == null)
                throw new ConfigReaderException("GetTsSelector() Null Node");

            // Only the presence of LogTsId decides the kind: with it, any OnwId or TsId on the
            // same node is ignored. Without it, both DVB attributes are read.
            if (gNode.Attributes["LogTsId"] != null)
                return new LogTsSelType(CXmlAttributes.GetLogTsIdAttr(gNode));
            return new DvbTsSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode));
        }

        /// <summary>
        /// A null parent or selector writes nothing. The element name is supplied by the caller, so
        /// the same writer produces TsSelector and DvbTsSelector elements.
        /// </summary>
        public static void SetTsSelector(XmlDocument xmlDoc, XmlNode parentNode, TsSelType tsSel, string nodeName)
        {
            if (parentNode == null || tsSel == null)
                return;

            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, nodeName, "");
            // The two type tests are independent, not else-if, so a selector that is both logical
            // and DVB gets all three attributes.
            if (tsSel is LogSelType)
                CXmlAttributes.SetLogTsIdAttr(elem, ((LogSelType)tsSel).LogTsId);
            if (tsSel is DvbSelType)
            {
                CXmlAttributes.SetOnwIdAttr(elem, ((DvbSelType)tsSel).OnwId);
                CXmlAttributes.SetTsIdAttr(elem, ((DvbSelType)tsSel).TsId);
            }
        }

        /// <summary>
        /// ! brief Get a service selector: logical, DVB, full (both) or new (service id only)
        /// </summary>
        public static SvcSelType GetSvcSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetSvcSelector() Null Node");

            // The service id is read in every case, because each of the four selector kinds
            // carries it.
            SvcIdType svcId = CXmlAttributes.GetSvcIdAttr(gNode);
            bool log = gNode.Attributes["LogTsId"] != null;
            // Only OnwId is tested to decide whether the node is DVB-identified. TsId is then read
            // along with it.
            bool dvb = gNode.Attributes["OnwId"] != null;
            // Both identifications present gives the full selector. For example, LogTsId plus
            // OnwId gives FullSvcSelType, while neither gives NewSvcSelType with the service id
            // alone.
            if (log && dvb)
                return new FullSvcSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode),
                                          CXmlAttributes.GetLogTsIdAttr(gNode), svcId);
            if (log)
                return new LogSvcSelType(CXmlAttributes.GetLogTsIdAttr(gNode), svcId);
            if (dvb)
                return new DvbSvcSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode), svcId);
            return new NewSvcSelType(svcId);
        }

        public static void SetSvcSelector(XmlDocument xmlDoc, XmlNode parentNode, SvcSelType svcSel, string nodeName)
        {
            if (parentNode == null || svcSel == null)
                return;

            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, nodeName, "");
            // The same independent tests as in SetTsSelector apply, so a service selector that is
            // both logical and DVB writes LogTsId, OnwId and TsId, followed by SvcId.
            if (svcSel is LogSelType)
                CXmlAttributes.SetLogTsIdAttr(elem, ((LogSelType)svcSel).LogTsId);
            if (svcSel is DvbSelType)
            {
                CXmlAttributes.SetOnwIdAttr(elem, ((DvbSelType)svcSel).OnwId);
                CXmlAttributes.SetTsIdAttr(elem, ((DvbSelType)svcSel).TsId);
            }
            CXmlAttributes.SetSvcIdAttr(elem, svcSel.SvcId);
        }

        /// <summary>
        /// ! brief Get the service selectors among the children of a node; null without a node
        /// </summary>
        public static SvcSelType[] GetSvcSelectors(XmlNode gNode)
        {
            // Only a null node gives null. A node without SvcSelector children gives an empty
            // array.
            if (gNode == null)
                return null;

            XmlNodeList svcNodes = gNode.SelectNodes("SvcSelector");
            SvcSelType[] svcSels = new SvcSelType[svcNodes.Count];
            for (int i = 0; i < svcNodes.Count; i++)
                svcSels[i] = GetSvcSelector(svcNodes[i]);
            return svcSels;
        }

        public static NwSelType GetNwSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetNwSelector() Null Node");

            // A network selector has a single form here, identified only by its network id.
            return new DvbNwSelType(CXmlAttributes.GetNwIdAttr(gNode));
        }

        public static void SetNwSelector(XmlDocument xmlDoc, XmlNode parentNode, NwSelType nwSel)
        {
            // Unlike the other writers, this one has no null check of its own, and the cast
            // assumes the only network selector kind is DvbNwSelType.
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "NwSelector", "");
            CXmlAttributes.SetNwIdAttr(elem, ((DvbNwSelType)nwSel).NwId);
        }

        /// <summary>
        /// ! brief Get a component selector: by PID, or by stream type, component tag, data broadcast id
        /// and languages (Language, SubtLanguage or TxtLanguage children), alone or combined with the stream type
        /// </summary>
        public static CompSelType GetCompSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetCompSelector() Null Node");

            // The single-group flag is read first because every selector kind below carries it.
            CompSelMode singleGroup = CXmlAttributes.GetSingleGroupFlagAttr(gNode);
            // A Pid attribute wins over everything else. The PID selector also reads its nested
            // TsSelector child through GetTsSelector.
            if (gNode.Attributes["Pid"] != null)
                return new PidCompSelType(CXmlAttributes.GetPidAttr(gNode),
                                          GetTsSelector(gNode.SelectSingleNode("TsSelector")), singleGroup);

            bool strType = gNode.Attributes["StreamType"] != null;
            // Without a StreamType attribute, a default StreamTypeType is used and only the
            // non-stream-type variants are built.
            StreamTypeType streamType = strType ? CXmlAttributes.GetStreamTypeAttr(gNode) : new StreamTypeType();
            // The checks run in order: ComponentTag, then DataBroadCastId, then languages. For
            // example, a node with StreamType, ComponentTag and Language children gives
            // StrTypeTagCompSelType, and the languages are ignored.
            if (gNode.Attributes["ComponentTag"] != null)
            {
                ComponentTagType tag = CXmlAttributes.GetComponentTagAttr(gNode);
                if (strType)
                    return new StrTypeTagCompSelType(streamType, tag, singleGroup);
                return new TagCompSelType(tag, singleGroup);
            }
            if (gNode.Attributes["DataBroadCastId"] != null)
            {
                DataBroadCastIdType dbcId = CXmlAttributes.GetDataBroadCastIdAttr(gNode);
                if (strType)
                    return new StrTypeDbcIdCompSelType(streamType, dbcId, singleGroup);
                return new DbcIdCompSelType(dbcId, singleGroup);
            }
            // Only the first language kind that has children is used, in the order Language,
            // SubtLanguage, TxtLanguage. Later kinds on the same node are ignored.
            foreach (string langName in new string[] { "Language", "SubtLanguage", "TxtLanguage" })
            {
                XmlNodeList langNodes = gNode.SelectNodes(langName);
                if (langNodes.Count == 0)
                    continue;
                LanguageCodeType[] langCodes = new LanguageCodeType[langNodes.Count];
                for (int i = 0; i < langNodes.Count; i++)
                    langCodes[i] = new LanguageCodeType(langNodes[i].Attributes["LanguageCode"].Value);
                if (langName == "Language")
                    return strType ? (CompSelType)new StrTypeLangCompSelType(streamType, langCodes, singleGroup)
                                   : new LangCompSelType(langCodes, singleGroup);
                if (langName == "SubtLanguage")
                    return strType ? (CompSelType)new StrTypeSubtLangCompSelType(streamType, langCodes, singleGroup)
                                   : new SubtLangCompSelType(langCodes, singleGroup);
                return strType ? (CompSelType)new StrTypeTxtLangCompSelType(streamType, langCodes, singleGroup)
                               : new TxtLangCompSelType(langCodes, singleGroup);
            }
            // A StreamType attribute alone, with no tag, broadcast id or languages, gives the
            // plain stream-type selector.
            if (strType)
                return new StrTypeCompSelType(streamType, singleGroup);
            // A node with none of the recognised attributes or children is rejected, and its XML
            // is included in the message.
            throw new ConfigReaderException("GetCompSelector() Invalid selector XML: " + gNode.OuterXml);
        }

        public static void SetCompSelector(XmlDocument xmlDoc, XmlNode parentNode, CompSelType compSel)
        {
            // The element is created, and the single-group flag written, before the type is
            // checked, so an unsupported type throws after an empty CompSelector has already been
            // added.
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "CompSelector", "");
            CXmlAttributes.SetSingleGroupFlagAttr(elem, compSel.SingleGroup);
            // The branches form an else-if chain, so only the first matching type test decides
            // which attributes are written.
            if (compSel is PidCompSelType)
            {
                CXmlAttributes.SetPidAttr(elem, ((PidCompSelType)compSel).Pid);
                // The nested transport stream selector is written through the overload in
                // CXmlSelectors.cs, which uses the element name TsSelector that GetCompSelector
                // reads back.
                SetTsSelector(xmlDoc, elem, ((PidCompSelType)compSel).TsSel);
            }
            else if (compSel is TagCompSelType)
                CXmlAttributes.SetComponentTagAttr(elem, ((TagCompSelType)compSel).ComponentTag);
            else if (compSel is DbcIdCompSelType)
                CXmlAttributes.SetDataBroadCastIdAttr(elem, ((DbcIdCompSelType)compSel).DataBroadCastId);
            else if (compSel is LangCompSelType)
                SetLanguages(xmlDoc, elem, "Language", ((LangCompSelType)compSel).LanguageCodes);
            else if (compSel is SubtLangCompSelType)
                SetLanguages(xmlDoc, elem, "SubtLanguage", ((SubtLangCompSelType)compSel).LanguageCodes);
            else if (compSel is TxtLangCompSelType)
                SetLanguages(xmlDoc, elem, "TxtLanguage", ((TxtLangCompSelType)compSel).LanguageCodes);
            else if (compSel is StrTypeCompSelType)
                CXmlAttributes.SetStreamTypeAttr(elem, ((StrTypeCompSelType)compSel).StreamType);
            else if (compSel is StrTypeTagCompSelType)
            {
                CXmlAttributes.SetStreamTypeAttr(elem, ((StrTypeTagCompSelType)compSel).StreamType);
                CXmlAttributes.SetComponentTagAttr(elem, ((StrTypeTagCompSelType)compSel).ComponentTag);
            }
            else if (compSel is StrTypeDbcIdCompSelType)
            {
                CXmlAttributes.SetStreamTypeAttr(elem, ((StrTypeDbcIdCompSelType)compSel).StreamType);
                CXmlAttributes.SetDataBroadCastIdAttr(elem, ((StrTypeDbcIdCompSelType)compSel).DataBroadCastId);
            }
            else if (compSel is StrTypeLangCompSelType)
            {
                CXmlAttributes.SetStreamTypeAttr(elem, ((StrTypeLangCompSelType)compSel).StreamType);
                SetLanguages(xmlDoc, elem, "Language", ((StrTypeLangCompSelType)compSel).LanguageCodes);
            }
            else if (compSel is StrTypeSubtLangCompSelType)
            {
                CXmlAttributes.SetStreamTypeAttr(elem, ((StrTypeSubtLangCompSelType)compSel).StreamType);
                SetLanguages(xmlDoc, elem, "SubtLanguage", ((StrTypeSubtLangCompSelType)compSel).LanguageCodes);
            }
            else if (compSel is StrTypeTxtLangCompSelType)
            {
                CXmlAttributes.SetStreamTypeAttr(elem, ((StrTypeTxtLangCompSelType)compSel).StreamType);
                SetLanguages(xmlDoc, elem, "TxtLanguage", ((StrTypeTxtLangCompSelType)compSel).LanguageCodes);
            }
            else
                throw new ConfigReaderException("SetCompSelector() Invalid selector " + compSel.GetType().Name);
        }

        //Write the languages of a component selector
        private static void SetLanguages(XmlDocument xmlDoc, XmlElement elem, string name, LanguageCodeType[] langCodes)
        {
            // A null language array writes no children. Otherwise one child element named name is
            // written per code, each carrying a LanguageCode attribute.
            for (int i = 0; langCodes != null && i < langCodes.Length; i++)
                CXmlAttributes.SetLanguageCodeAttr(ConfigUtils.CreateXmlChildElem(xmlDoc, elem, name, ""), langCodes[i]);
        }

        public static CaCompSelType GetCaCompSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetCaCompSelector() Null Node");

            // A CA-component selector has a single form here: the CA system id.
            return new DvbCaCompSelType(CXmlAttributes.GetCasIdAttr(gNode));
        }

        public static void SetCaCompSelector(XmlDocument xmlDoc, XmlNode parentNode, CaCompSelType caCompSel)
        {
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "CaCompSelector", "");
            CXmlAttributes.SetCasIdAttr(elem, ((DvbCaCompSelType)caCompSel).CasId);
        }

        public static void SetDescrSelector(XmlDocument xmlDoc, XmlNode parentNode, DescrSelType descrSel)
        {
            // The cast assumes every descriptor selector is a TagDescrSelType. Tag, scope and
            // private data specifier are all written as attributes of one DescrSelector element.
            TagDescrSelType tagSel = (TagDescrSelType)descrSel;
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "DescrSelector", "");
            CXmlAttributes.SetDescrTagAttr(elem, tagSel.DescrTag);
            CXmlAttributes.SetDescrTagScopeAttr(elem, tagSel.TagScope);
            CXmlAttributes.SetPrivDataSpecifierAttr(elem, tagSel.PrivDataSpecifier);
        }

        /// <summary>
        /// ! brief Get a PID selector: one PID or a PID range, in a logical or a DVB-identified TS
        /// </summary>
        public static PidSelType GetPidSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetPidSelector() Null Node");

            // Only LogTsId decides between logical and DVB identification, and only Pid decides
            // between a single PID and a range.
            bool log = gNode.Attributes["LogTsId"] != null;
            if (gNode.Attributes["Pid"] != null)
            {
                if (log)
                    return new LogPidSelType(CXmlAttributes.GetLogTsIdAttr(gNode), CXmlAttributes.GetPidAttr(gNode));
                return new DvbPidSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode),
                                         CXmlAttributes.GetPidAttr(gNode));
            }
            // Without a Pid attribute the node is read as a range, so MinPid and MaxPid are both
            // read.
            if (log)
                return new LogPidRangeSelType(CXmlAttributes.GetLogTsIdAttr(gNode), CXmlAttributes.GetMinPidAttr(gNode),
                                              CXmlAttributes.GetMaxPidAttr(gNode));
            return new DvbPidRangeSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode),
                                          CXmlAttributes.GetMinPidAttr(gNode), CXmlAttributes.GetMaxPidAttr(gNode));
        }

        public static void SetPidSelector(XmlDocument xmlDoc, XmlNode parentNode, PidSelType pidSel)
        {
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "PidSelector", "");
            if (pidSel is LogSelType)
                CXmlAttributes.SetLogTsIdAttr(elem, ((LogSelType)pidSel).LogTsId);
            if (pidSel is DvbSelType)
            {
                CXmlAttributes.SetOnwIdAttr(elem, ((DvbSelType)pidSel).OnwId);
                CXmlAttributes.SetTsIdAttr(elem, ((DvbSelType)pidSel).TsId);
            }
            // A single-PID selector stores its PID as MinPid, so it is written back under the Pid
            // attribute. Range selectors write MinPid and MaxPid.
            if (pidSel is LogPidSelType || pidSel is DvbPidSelType)
                CXmlAttributes.SetPidAttr(elem, pidSel.MinPid);
            else
            {
                CXmlAttributes.SetMinPidAttr(elem, pidSel.MinPid);
                CXmlAttributes.SetMaxPidAttr(elem, pidSel.MaxPid);
            }
        }
    }
}
