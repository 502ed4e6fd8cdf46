/*
 * Holds the logger for the selector readers and writers, the default-name overloads, and the
 * subset selectors. A subset selector is a selection method plus a list of single selectors. Each
 * Get*SubsetSelector reads every matching child with the single-selector reader and pairs the list
 * with the node's selection-method attribute. A missing node gives a Negative subset with a null
 * list. Each Set*SubsetSelector writes nothing for a Negative subset with no selectors. Otherwise
 * it writes one element with a comment that depends on the method, then one child per selector
 * through the single-selector writers.
 */
using System;
using System.Xml;

using GarleRio.Mux.CommonTypes;
using RemuxConfigDataTypes;


namespace RemuxConfigReader
{
    internal partial class CXmlSelectors
    {
        // Logger for debug and event messages
        private static Logger.CLogging m_gLogging;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gEventLogHandler">
        /// Callback function for event message logging
        /// </param>
        /// <param name="gDebugLogHandler">
        /// Callback function for debug message logging
        /// </param>
        /// <param name="iLogLevel">
        /// Indicates which type of logging needs to occur.  A logging type can be
        /// set with a combination of the flags defined in Debugging.cs
        /// </param>
        public CXmlSelectors(
            Logger.LogHandlerType gEventLogHandler,
            Logger.LogHandlerType gDebugLogHandler,
            int iLogLevel)
        {
            // m_gLogging is static, so every constructor call replaces the one logger shared by
            // all instances and by the static SetLogLevel.
            m_gLogging = new Logger.CLogging(
                gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CXmlSelectors()
        {
            // The parameterless constructor also replaces the shared static logger, with one built
            // without handlers.
            m_gLogging = new Logger.CLogging();
        }

        /// <summary>
        /// Sets the debugging level
        /// </summary>
        /// <param name="iLogLevel">
        /// Indicates which type of logging needs to occur.  A logging type can be
        /// set with a combination of the flags defined in GarleRio.CommonTypes.Debugging.cs
        /// </param>
        public static void SetLogLevel(int iLogLevel)
        {
            // This acts on whichever logger the most recent constructor call created.
            m_gLogging.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// ! \brief Set the tsSelector settings
        /// </summary>
        /// <param name="parentNode">
        /// Node to create a new child node for the settings
        /// </param>
        /// <param name="tsSel">
        /// The TsSelType info
        /// </param>
        public static void SetTsSelector(XmlDocument xmlDoc, XmlNode parentNode,
            TsSelType tsSel)
        {
            // Fixes the element name to TsSelector, which GetTsSubsetSelector and GetCompSelector
            // read back.
            SetTsSelector(xmlDoc, parentNode, tsSel, "TsSelector");
        }

        /// <summary>
        /// ! \brief Sets the service selector info for a service selector node
        /// </summary>
        /// <param name="xmlDoc">
        /// Xml document
        /// </param>
        /// <param name="parentNode">
        /// Parent node
        /// </param>
        /// <param name="svcSel">
        /// The service selector to be written in the SvcSelector node
        /// </param>
        public static void SetSvcSelector(XmlDocument xmlDoc, XmlNode parentNode, 
            SvcSelType svcSel)
        {
            // Fixes the element name to SvcSelector, the name GetSvcSubsetSelector and
            // GetSvcSelectors look for.
            SetSvcSelector(xmlDoc, parentNode, svcSel, "SvcSelector");
        }

        public static DescrSelType GetDescrSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetDescrSelector() Null Node");

            // The three attributes are read independently and combined into the only descriptor
            // selector kind, matching the cast in SetDescrSelector.
            DescrTagType gDescrTag = CXmlAttributes.GetDescrTagAttr(gNode);
            DescrTagScope gDescrTagScope = CXmlAttributes.GetDescrTagScopeAttr(gNode);
            // The private data specifier is read with false as its second argument, the same call
            // GetTableDescriptorSorting makes.
            PrivDataSpecifierType gPrivDataSpec = CXmlAttributes.GetPrivDataSpecifierAttr(gNode, false);
            return (new TagDescrSelType(gDescrTag, gDescrTagScope, gPrivDataSpec));
        }

        /// <summary>
        /// ! brief Get the network ID subset selector settings
        /// </summary>
        /// <param name="node">Node to read the settings from</param>
        /// <returns>networkid subset selector settings</returns>
        public static NwSubsetSelType GetNwSubsetSelector(XmlNode gNode)
        {
            // A missing node gives Negative with a null list, the same pair the setter below skips
            // writing, so an absent element survives a write and read round trip.
            if (gNode == null)
                return new NwSubsetSelType(SelectionMethod.Negative, null);

            // A present node with no NwSelector children gives an empty array, not null. The
            // setter treats both alike for a Negative method.
            XmlNodeList nodeList = gNode.SelectNodes("NwSelector");
            NwSelType[] nwSels = null;
            if (nodeList != null)
            {
                nwSels = new NwSelType[nodeList.Count];
                for (int i = 0; i < nodeList.Count; i++)
                    nwSels[i] = GetNwSelector(nodeList[i]);
            }
            // The selection method is read from the subset node itself, separately from its
            // children.
            NwSubsetSelType gNwSubsetSel = new NwSubsetSelType(
                CXmlAttributes.GetSelectionMethodAttr(gNode), nwSels);
            return gNwSubsetSel;
        }

        public static void SetNwSubsetSelector(XmlDocument xmlDoc, XmlNode parentNode, NwSubsetSelType nwSubsetSel)
        {
            if (parentNode == null)
                return;
            // A Negative subset with no selectors is the default the getter returns for a missing
            // node, so no element is written. A positive subset is written even when empty.
            if ((nwSubsetSel.SelMethod == SelectionMethod.Negative)
                    && (nwSubsetSel.NwSels == null || nwSubsetSel.NwSels.Length == 0))
                return;

            String comments;
            // The comment text depends only on the method: Negative means the listed networks are
            // excluded, and any other method means they are included.
            if (nwSubsetSel.SelMethod == SelectionMethod.Negative)
                comments="Selection of networks to exclude";
            else
                comments="Selection of networks to include";

            XmlElement subsetSelectorElem = ConfigUtils.CreateXmlChildElem(
                xmlDoc,
                parentNode,
                "NwSubsetSelector",
                comments);
            CXmlAttributes.SetSelectionMethodAttr(subsetSelectorElem, nwSubsetSel.SelMethod);

            // Each selector goes through SetNwSelector as an NwSelector child, the name
            // GetNwSubsetSelector reads.
            if (nwSubsetSel.NwSels != null)
                for (int i = 0; i < nwSubsetSel.NwSels.Length; i++)
                    SetNwSelector(xmlDoc, subsetSelectorElem, nwSubsetSel.NwSels[i]);
        }

        /// <summary>
        /// ! brief Get the transport stream subset selector settings
        /// </summary>
        /// <param name="node">Node to read the settings from</param>
        /// <returns>Transport stream subset selector settings</returns>
        public static TsSubsetSelType GetTsSubsetSelector(XmlNode gNode)
        {
            // This uses the same default as the other subset readers: Negative with a null list
            // when the node is absent.
            if (gNode == null)
                return new TsSubsetSelType(SelectionMethod.Negative, null);

            // Each TsSelector child is parsed by GetTsSelector, so logical and DVB selectors can
            // be mixed in one subset.
            XmlNodeList nodeList = gNode.SelectNodes("TsSelector");
            TsSelType[] tsSels = null;
            if (nodeList != null)
            {
                tsSels = new TsSelType[nodeList.Count];
                for (int i = 0; i < nodeList.Count; i++)
                    tsSels[i] = GetTsSelector(nodeList[i]);
            }
            TsSubsetSelType gTsSubsetSel = new TsSubsetSelType(
                CXmlAttributes.GetSelectionMethodAttr(gNode), tsSels);
            return gTsSubsetSel;
        }

        public static void SetTsSubsetSelector(
            XmlDocument xmlDoc, 
            XmlNode parentNode, 
            TsSubsetSelType tsSubsetSel,
            string nodeName)
        {
            if (parentNode == null)
                return;
            // This follows the same rule as the other setters: a Negative subset with a null or
            // empty list leaves the parent untouched.
            if ((tsSubsetSel.SelMethod == SelectionMethod.Negative)
                    && (tsSubsetSel.TsSels == null || tsSubsetSel.TsSels.Length == 0))
                return;

            String comments;
            if (tsSubsetSel.SelMethod == SelectionMethod.Negative)
                comments="Selection of transport streams to exclude";
            else
                comments="Selection of transport streams to include";

            // The element name comes from the caller, while the children are always named
            // TsSelector, the name GetTsSubsetSelector reads.
            XmlElement subsetSelectorElem = ConfigUtils.CreateXmlChildElem(
                xmlDoc, 
                parentNode, 
                nodeName,
                comments);
            CXmlAttributes.SetSelectionMethodAttr(subsetSelectorElem, tsSubsetSel.SelMethod);
            
            if (tsSubsetSel.TsSels != null)
                for (int i = 0; i < tsSubsetSel.TsSels.Length; i++)
                    SetTsSelector(xmlDoc, subsetSelectorElem, tsSubsetSel.TsSels[i], "TsSelector");
        }

        public static void SetTsSubsetSelector(XmlDocument xmlDoc, XmlNode parentNode,
            TsSubsetSelType tsSubsetSel)
        {
            // With this overload the element is named TsSubsetSelector.
            SetTsSubsetSelector(xmlDoc, parentNode, tsSubsetSel, "TsSubsetSelector");
        }

        public static TsSubsetSelType GetDvbTsSubsetSelector(XmlNode gNode)
        {
            if (gNode == null)
                return new TsSubsetSelType(SelectionMethod.Negative, null);

            // The children are named DvbTsSelector but parsed by GetTsSelector, so each one is
            // still logical or DVB depending on whether LogTsId is present.
            XmlNodeList nodeList = gNode.SelectNodes("DvbTsSelector");
            TsSelType[] tsSels = null;
            if (nodeList != null)
            {
                tsSels = new TsSelType[nodeList.Count];
                for (int i = 0; i < nodeList.Count; i++)
                    tsSels[i] = GetTsSelector(nodeList[i]);
            }
            TsSubsetSelType gTsSubsetSel = new TsSubsetSelType(
                CXmlAttributes.GetSelectionMethodAttr(gNode), tsSels);
            return gTsSubsetSel;
        }

        /// <summary>
        /// This mirrors the general TS subset writer but fixes both names, writing a
        /// DvbTsSubsetSelector element with DvbTsSelector children so that GetDvbTsSubsetSelector
        /// reads them back.
        /// </summary>
        public static void SetDvbTsSubsetSelector(XmlDocument xmlDoc, XmlNode parentNode, TsSubsetSelType tsSubsetSel)
        {
            if (parentNode == null)
                return;
            // A Negative subset with no selectors writes nothing, matching the getter's default
            // for a missing node.
            if ((tsSubsetSel.SelMethod == SelectionMethod.Negative)
                    && (tsSubsetSel.TsSels == null || tsSubsetSel.TsSels.Length == 0))
                return;

            String comments;
            if (tsSubsetSel.SelMethod == SelectionMethod.Negative)
                comments="Selection of transport streams to exclude";
            else
                comments="Selection of transport streams to include";

            XmlElement subsetSelectorElem = ConfigUtils.CreateXmlChildElem(
                xmlDoc,
                parentNode,
                "DvbTsSubsetSelector",
                comments);
            CXmlAttributes.SetSelectionMethodAttr(subsetSelectorElem, tsSubsetSel.SelMethod);
            
            // The child name is passed explicitly, so the general TsSelector name is not used
            // here.
            if (tsSubsetSel.TsSels != null)
                for (int i = 0; i < tsSubsetSel.TsSels.Length; i++)
                    SetTsSelector(xmlDoc, subsetSelectorElem, tsSubsetSel.TsSels[i], "DvbTsSelector");
        }

        /// <summary>
        /// ! brief Get the service subset selector settings
        /// </summary>
        /// <param name="node">Node to read the settings from</param>
        /// <returns>Service subset selector</returns>
        public static SvcSubsetSelType GetSvcSubsetSelector(XmlNode gNode)
        {
            // An absent node gives Negative with a null list of service selectors.
            if (gNode == null)
                return new SvcSubsetSelType(SelectionMethod.Negative, null);

            // Each SvcSelector child goes through GetSvcSelector, which picks the full, logical,
            // DVB or new kind from its attributes.
            XmlNodeList nodeList = gNode.SelectNodes("SvcSelector");
            SvcSelType[] svcSels = null;
            if (nodeList != null)
            {
                svcSels = new SvcSelType[nodeList.Count];
                for (int i = 0; i < nodeList.Count; i++)
                    svcSels[i] = GetSvcSelector(nodeList[i]);
            }
            SvcSubsetSelType gSvcSubsetSel = new SvcSubsetSelType(
                CXmlAttributes.GetSelectionMethodAttr(gNode), svcSels);
            return gSvcSubsetSel;
        }

        public static void SetSvcSubsetSelector(
            XmlDocument xmlDoc, 
            XmlNode parentNode, 
            SvcSubsetSelType svcSubsetSel)
        {
            if (parentNode == null)
                return;
            // A Negative subset with no services writes nothing. A positive subset with none is
            // still written, with only its method attribute.
            if ((svcSubsetSel.SelMethod == SelectionMethod.Negative)
                    && (svcSubsetSel.SvcSels == null || svcSubsetSel.SvcSels.Length == 0))
                return;

            String comments;
            // For services the comments speak of dropping and passing, instead of excluding and
            // including.
            if (svcSubsetSel.SelMethod == SelectionMethod.Negative)
                comments="Selection of services to drop";
            else
                comments="Selection of services to pass";

            XmlElement subsetSelectorElem = ConfigUtils.CreateXmlChildElem(
                xmlDoc, parentNode, "SvcSubsetSelector", comments);
            CXmlAttributes.SetSelectionMethodAttr(subsetSelectorElem, svcSubsetSel.SelMethod);

            // The children are written as SvcSelector elements, and the four-argument overload is
            // called with that name directly.
            if (svcSubsetSel.SvcSels != null)
                for (int i = 0; i < svcSubsetSel.SvcSels.Length; i++)
                    SetSvcSelector(xmlDoc, subsetSelectorElem, svcSubsetSel.SvcSels[i], "SvcSelector");
        }

        /// <summary>
        /// ! brief Get the component subset selector settings
        /// </summary>
        /// <param name="node">Node to read the settings from</param>
        /// <returns>Component subset selector</returns>
        public static CompSubsetSelType GetCompSubsetSelector(XmlNode gNode)
        {
            // An absent node gives Negative with a null list of component selectors.
            if (gNode == null)
                return new CompSubsetSelType(SelectionMethod.Negative, null);
            
            XmlNodeList nodeList = gNode.SelectNodes("CompSelector");
            CompSelType[] compSels = null;
            if (nodeList != null)
            {
                compSels = new CompSelType[nodeList.Count];
                // GetCompSelector throws on a child it cannot classify, so one invalid
                // CompSelector fails the whole subset read.
                for (int i = 0; i < nodeList.Count; i++)
                    compSels[i] = GetCompSelector(nodeList[i]);
            }
            CompSubsetSelType gCompSubsetSel = new CompSubsetSelType(
                CXmlAttributes.GetSelectionMethodAttr(gNode), compSels);
            return gCompSubsetSel;
        }

        public static void SetCompSubsetSelector(XmlDocument xmlDoc, 
            XmlNode parentNode, CompSubsetSelType compSubsetSel)
        {
            if (parentNode == null)
                return;
            // This follows the same skip rule as the other subset writers.
            if ((compSubsetSel.SelMethod == SelectionMethod.Negative)
                    && (compSubsetSel.CompSels == null || compSubsetSel.CompSels.Length == 0))
                return;

            String comments;
            if (compSubsetSel.SelMethod == SelectionMethod.Negative)
                comments="Selection of components to drop";
            else
                comments="Selection of components to pass";

            XmlElement subsetSelectorElem = ConfigUtils.CreateXmlChildElem(
                xmlDoc, parentNode, "CompSubsetSelector", comments);
            CXmlAttributes.SetSelectionMethodAttr(subsetSelectorElem, compSubsetSel.SelMethod);

            // SetCompSelector throws on an unsupported selector type, which stops the loop
            // partway, with earlier children already written.
            if (compSubsetSel.CompSels != null)
                for (int i = 0; i < compSubsetSel.CompSels.Length; i++)
                    SetCompSelector(xmlDoc, subsetSelectorElem, compSubsetSel.CompSels[i]);
        }

        /// <summary>
        /// ! brief Get the CA-component subset selector settings
        /// </summary>
        /// <param name="node">Node to read the settings from</param>
        /// <returns>CA-Component subset selector</returns>
        public static CaCompSubsetSelType GetCaCompSubsetSelector(XmlNode gNode)
        {
            // An absent node gives Negative with a null list of CA-component selectors.
            if (gNode == null)
                return new CaCompSubsetSelType(SelectionMethod.Negative, null);

            XmlNodeList nodeList = gNode.SelectNodes("CaCompSelector");
            CaCompSelType[] caCompSels = null;
            if (nodeList != null)
            {
                caCompSels = new CaCompSelType[nodeList.Count];
                // Each CaCompSelector child gives a DVB CA-component selector built from its CA
                // system id.
                for (int i = 0; i < nodeList.Count; i++)
                    caCompSels[i] = GetCaCompSelector(nodeList[i]);
            }
            CaCompSubsetSelType gCaCompSubsetSel = new CaCompSubsetSelType(
                CXmlAttributes.GetSelectionMethodAttr(gNode), caCompSels);
            return gCaCompSubsetSel;
        }

        public static void SetCaCompSubsetSelector(XmlDocument xmlDoc, 
            XmlNode parentNode, CaCompSubsetSelType caCompSubsetSel)
        {
            if (parentNode == null)
                return;
            // A Negative subset with no CA-component selectors writes no element.
            if ((caCompSubsetSel.SelMethod == SelectionMethod.Negative)
                    && (caCompSubsetSel.CaCompSels == null || caCompSubsetSel.CaCompSels.Length == 0))
                return;

            String comments;
            if (caCompSubsetSel.SelMethod == SelectionMethod.Negative)
                comments="Selection of CA-components to drop";
            else
                comments="Selection of CA-components to pass";

            XmlElement subsetSelectorElem = ConfigUtils.CreateXmlChildElem(
                xmlDoc,
                parentNode,
                "CaCompSubsetSelector",
                comments);
            CXmlAttributes.SetSelectionMethodAttr(subsetSelectorElem, caCompSubsetSel.SelMethod);

            // Each entry is written by SetCaCompSelector, which casts it to DvbCaCompSelType.
            if (caCompSubsetSel.CaCompSels != null)
                for (int i = 0; i < caCompSubsetSel.CaCompSels.Length; i++)
                    SetCaCompSelector(xmlDoc, subsetSelectorElem, caCompSubsetSel.CaCompSels[i]);
        }

        /// <summary>
        /// ! brief Get the Descriptor subset selector settings
        /// </summary>
        /// <param name="node">Node to read the settings from</param>
        /// <returns>Descriptor subset selector</returns>
        public static DescrSubsetSelType GetDescrSubsetSelector(XmlNode gNode)
        {
            // An absent node gives Negative with a null list of descriptor selectors.
            if (gNode == null)
                return new DescrSubsetSelType(SelectionMethod.Negative, null);

            XmlNodeList nodeList = gNode.SelectNodes("DescrSelector");
            DescrSelType[] descrSels = null;
            if (nodeList != null)
            {
                descrSels = new DescrSelType[nodeList.Count];
                // Each DescrSelector child becomes a tag-based descriptor selector through
                // GetDescrSelector.
                for (int i = 0; i < nodeList.Count; i++)
                    descrSels[i] = GetDescrSelector(nodeList[i]);
            }
            DescrSubsetSelType gDescrSubsetSel = new DescrSubsetSelType(
                CXmlAttributes.GetSelectionMethodAttr(gNode), descrSels);
            return gDescrSubsetSel;
        }

        public static void SetDescrSubsetSelector(XmlDocument xmlDoc, XmlNode parentNode, 
            DescrSubsetSelType descrSubsetSel)
        {
            if (parentNode == null)
                return;
            // A Negative subset with no descriptor selectors writes no element, matching the
            // getter's default.
            if ((descrSubsetSel.SelMethod == SelectionMethod.Negative)
                    && (descrSubsetSel.DescrSels == null || descrSubsetSel.DescrSels.Length == 0))
                return;

            String comments;
            if (descrSubsetSel.SelMethod == SelectionMethod.Negative)
                comments="Selection of descriptors to drop";
            else
                comments="Selection of descriptors to pass";

            XmlElement subsetSelectorElem = ConfigUtils.CreateXmlChildElem(
                xmlDoc, parentNode, "DescrSubsetSelector", comments);
            CXmlAttributes.SetSelectionMethodAttr(subsetSelectorElem, descrSubsetSel.SelMethod);

            // Each entry is written by SetDescrSelector, which casts it to TagDescrSelType.
            if (descrSubsetSel.DescrSels != null)
                for (int i = 0; i < descrSubsetSel.DescrSels.Length; i++)
                    SetDescrSelector(xmlDoc, subsetSelectorElem, descrSubsetSel.DescrSels[i]);
        }
    }
}
