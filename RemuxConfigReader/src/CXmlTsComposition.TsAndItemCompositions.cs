/*
 * Converts the TS composition section of a remux configuration between XML and composition value
 * objects: the Get methods read nodes into TsCompositionType, TsWideCompositionType and the
 * service-wide types, and the Set methods append matching child elements under a given parent. A
 * TS composition pairs one TS-wide part with a set of service-wide parts. Each service-wide part
 * is either built from an input TS service or built from scratch, and the kind is chosen by which
 * child element is present. Reading passes null down when an optional node is absent, and writing
 * skips empty selector and component arrays.
 */
using System;
using System.Xml;

using GarleRio.Mux.CommonTypes;

using TsComposer;

namespace RemuxConfigReader
{
    internal partial class CXmlTsComposition
    {
        /// <summary>
        /// Returns null when there is no node, and otherwise boxes a TsCompositionType from the two
        /// child sections. A missing TS-wide child still yields a TsWideCompositionType, because
        /// GetTsWideComposition accepts a null node.
        /// </summary>
        public static ValueType GetTsComposition(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            return new TsCompositionType(GetTsWideComposition(gNode.SelectSingleNode(elTsWideComposition)),
                                         GetSvcWideCompositions(gNode.SelectSingleNode(elSvcWideCompositions)));
        }

        /// <summary>
        /// Writes nothing if the parent or the value is null. A non-null value must be a boxed
        /// TsCompositionType, or the cast throws InvalidCastException. The TS-wide part is written
        /// before the service-wide parts, under a banner comment.
        /// </summary>
        public static void SetTsComposition(XmlDocument xmlDoc, XmlNode parentNode, ValueType tsCompos)
        {
            if (parentNode != null && tsCompos != null)
            {
                string comment = " ************************************************************************************ \n" +
                                 " =*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*= TS Composition *=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*= \n" +
                                 " ************************************************************************************ ";
                XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elTsComposition, comment);
                TsCompositionType tsComposition = (TsCompositionType)tsCompos;
                SetTsWideComposition(xmlDoc, node, tsComposition.m_gTsWideComposition);
                SetSvcWideCompositions(xmlDoc, node, tsComposition.m_gSvcWideCompositions);
            }
        }

        /// <summary>
        /// A null gNode is accepted: every lookup checks for null and passes null to the selector
        /// and stream readers instead of dereferencing it.
        /// </summary>
        public static TsWideCompositionType GetTsWideComposition(XmlNode gNode)
        {
            XmlNode tsSvcsNode = (gNode == null) ? null : gNode.SelectSingleNode(elTsSvcsSubset);
            XmlNode svcCompsNode = (gNode == null) ? null : gNode.SelectSingleNode(elTsSvcComponents);

            // Input TSs whose services are taken, and which of their services
            TsSelType[] tsSels = null;
            // tsSels stays null when the subset node is absent, but becomes an empty array when
            // the node exists without TsSelector children.
            if (tsSvcsNode != null)
            {
                XmlNodeList tsNodes = tsSvcsNode.SelectNodes("TsSelector");
                // The array keeps document order, so three TsSelector children give entries 0 to 2
                // in the order they appear.
                tsSels = new TsSelType[tsNodes.Count];
                for (int i = 0; i < tsNodes.Count; i++)
                    tsSels[i] = CXmlSelectors.GetTsSelector(tsNodes[i]);
            }
            SvcSubsetSelType tsSvcsSubset = CXmlSelectors.GetSvcSubsetSelector(
                (tsSvcsNode == null) ? null : tsSvcsNode.SelectSingleNode("SvcSubsetSelector"));

            return new TsWideCompositionType(tsSels, tsSvcsSubset,
                CXmlSelectors.GetSvcSelectors((gNode == null) ? null : gNode.SelectSingleNode(elDirectSelectedSvcs)),
                CXmlSelectors.GetCompSubsetSelector((svcCompsNode == null) ? null : svcCompsNode.SelectSingleNode("CompSubsetSelector")),
                CXmlSelectors.GetCaCompSubsetSelector((svcCompsNode == null) ? null : svcCompsNode.SelectSingleNode("CaCompSubsetSelector")),
                CXmlTsOutPars.GetEmmStreams((gNode == null) ? null : gNode.SelectSingleNode(elEmmStreams)),
                CXmlTsOutPars.GetElemStreams((gNode == null) ? null : gNode.SelectSingleNode(elElemStreams)));
        }

        /// <summary>
        /// tsWideCompos is dereferenced without a check, so it must not be null. Element order here
        /// matches what GetTsWideComposition looks up.
        /// </summary>
        public static void SetTsWideComposition(XmlDocument xmlDoc, XmlNode parentNode,
                                                TsWideCompositionType tsWideCompos)
        {
            string comment = " =+=+=+=+=+=+=+=+=+=+=+=+=+=+= TS Wide Composition =+=+=+=+=+=+=+=+=+=+=+=+=+=+=+= ";
            XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elTsWideComposition, comment);

            // The subset selector is written only inside this block, so with no TS selectors it is
            // dropped, and reading back gives tsSels as null.
            if (tsWideCompos.m_gTsSels != null && tsWideCompos.m_gTsSels.Length != 0)
            {
                XmlNode tsSvcsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, elTsSvcsSubset,
                                                                    "Services taken from whole input transport streams");
                for (int i = 0; i < tsWideCompos.m_gTsSels.Length; i++)
                    CXmlSelectors.SetTsSelector(xmlDoc, tsSvcsNode, tsWideCompos.m_gTsSels[i]);
                CXmlSelectors.SetSvcSubsetSelector(xmlDoc, tsSvcsNode, tsWideCompos.m_TsSvcsSubsetSel);
            }

            if (tsWideCompos.m_gSvcSels != null && tsWideCompos.m_gSvcSels.Length != 0)
            {
                XmlNode svcsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, elDirectSelectedSvcs,
                                                                  "Services selected one by one");
                for (int i = 0; i < tsWideCompos.m_gSvcSels.Length; i++)
                    CXmlSelectors.SetSvcSelector(xmlDoc, svcsNode, tsWideCompos.m_gSvcSels[i]);
            }

            // The components node is always created, whether or not the component and ECM
            // selectors are set.
            XmlNode svcCompsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, elTsSvcComponents,
                                                                  "Components and ECMs kept in the services");
            CXmlSelectors.SetCompSubsetSelector(xmlDoc, svcCompsNode, tsWideCompos.m_CompSubsetSel);
            CXmlSelectors.SetCaCompSubsetSelector(xmlDoc, svcCompsNode, tsWideCompos.m_EcmSubsetSel);

            CXmlTsOutPars.SetEmmStreams(xmlDoc, node, tsWideCompos.m_gEmmStreams);
            CXmlTsOutPars.SetElemStreams(xmlDoc, node, tsWideCompos.m_gElemStreams);
        }

        /// <summary>
        /// gNode must not be null. The from-TS form is checked first, so a node holding both forms
        /// is read as from-TS.
        /// </summary>
        public static ValueType GetSvcWideComposition(XmlNode gNode)
        {
            XmlNode node;
            if ((node = gNode.SelectSingleNode(elSvcFromTsComposition)) != null)
            {
                return new SvcFromTsCompositionType(
                    CXmlSelectors.GetSvcSelector(node.SelectSingleNode(elSelectedSvc)),
                    CXmlSelectors.GetCompSubsetSelector(node.SelectSingleNode("CompSubsetSelector")),
                    CXmlSelectors.GetCaCompSubsetSelector(node.SelectSingleNode("CaCompSubsetSelector")),
                    GetSvcComponents(node.SelectSingleNode(elSvcComponents)));
            }
            else if ((node = gNode.SelectSingleNode(elSvcFromScratch)) != null)
            {
                // The scratch form reads its service selector from a plain SvcSelector element,
                // while the from-TS form uses elSelectedSvc; SetSvcWideComposition keeps the same
                // split by passing elSelectedSvc only for from-TS.
                return new SvcFromScratchType(
                    CXmlSelectors.GetSvcSelector(node.SelectSingleNode("SvcSelector")),
                    GetSvcComponents(node.SelectSingleNode(elSvcComponents)));
            }
            // Reached when neither recognised child exists, which makes the service-wide kind
            // mandatory when reading.
            throw new ConfigReaderException("GetSvcWideComposition() Invalid type");
        }

        /// <summary>
        /// A value of any other type, including null, still produces an empty SvcWideComposition
        /// element with no kind child.
        /// </summary>
        public static void SetSvcWideComposition(XmlDocument xmlDoc, XmlNode parentNode, ValueType svcCompos)
        {
            XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elSvcWideComposition, "");
            if (svcCompos is SvcFromTsCompositionType)
            {
                SvcFromTsCompositionType fromTsCompos = (SvcFromTsCompositionType)svcCompos;
                XmlNode fromTsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, elSvcFromTsComposition, "");
                CXmlSelectors.SetSvcSelector(xmlDoc, fromTsNode, fromTsCompos.m_gSvcSel, elSelectedSvc);
                CXmlSelectors.SetCompSubsetSelector(xmlDoc, fromTsNode, fromTsCompos.m_CompSubsetSel);
                CXmlSelectors.SetCaCompSubsetSelector(xmlDoc, fromTsNode, fromTsCompos.m_EcmSubsetSel);
                SetSvcComponents(xmlDoc, fromTsNode, fromTsCompos.m_gSvcComps);
            }
            else if (svcCompos is SvcFromScratchType)
            {
                SvcFromScratchType fromScratch = (SvcFromScratchType)svcCompos;
                XmlNode fromScratchNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, elSvcFromScratch, "");
                CXmlSelectors.SetSvcSelector(xmlDoc, fromScratchNode, fromScratch.m_gSvcSel);
                SetSvcComponents(xmlDoc, fromScratchNode, fromScratch.m_gSvcComps);
            }
        }

        /// <summary>
        /// A missing node gives null, while a node with no SvcComponent children gives an empty
        /// array; callers reading back written data see null, because SetSvcComponents writes
        /// nothing for an empty array.
        /// </summary>
        private static SvcCompSelType[] GetSvcComponents(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            XmlNodeList compNodes = gNode.SelectNodes(elSvcComponent);
            SvcCompSelType[] svcComps = new SvcCompSelType[compNodes.Count];
            // Each entry pairs the service selector and the component selector taken from the same
            // SvcComponent element.
            for (int i = 0; i < compNodes.Count; i++)
                svcComps[i] = new SvcCompSelType(CXmlSelectors.GetSvcSelector(compNodes[i].SelectSingleNode("SvcSelector")),
                                                 CXmlSelectors.GetCompSelector(compNodes[i].SelectSingleNode("CompSelector")));
            return svcComps;
        }

        private static void SetSvcComponents(XmlDocument xmlDoc, XmlNode parentNode, SvcCompSelType[] svcComps)
        {
            // Null and empty arrays are both omitted, so on reading back they come back as null.
            if (svcComps == null || svcComps.Length == 0)
                return;

            XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elSvcComponents,
                                                          "Components taken from input services");
            for (int i = 0; i < svcComps.Length; i++)
            {
                // Each component gets its own wrapper element, so the two selectors stay paired
                // when GetSvcComponents reads them.
                XmlNode compNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, elSvcComponent, "");
                CXmlSelectors.SetSvcSelector(xmlDoc, compNode, svcComps[i].SvcSel);
                CXmlSelectors.SetCompSelector(xmlDoc, compNode, svcComps[i].CompSel);
            }
        }
    }
}
