using System;
using System.Xml;

using GarleRio.Mux.CommonTypes;

using TsComposer;

namespace RemuxConfigReader
{
    internal partial class CXmlTsComposition
    {
        public static ValueType GetTsComposition(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            XmlNode tsWide = gNode.SelectSingleNode(elTsWideComposition);
            if (tsWide == null)
                throw new ConfigReaderException("GetTsComposition() " + elTsWideComposition + " missing XML: " + gNode.OuterXml);

            XmlNodeList subsetNodes = tsWide.SelectNodes(elTsSvcsSubset);
            TsSvcsSubsetType[] subsets = new TsSvcsSubsetType[subsetNodes.Count];
            for (int i = 0; i < subsetNodes.Count; i++)
                subsets[i] = new TsSvcsSubsetType(CXmlSelectors.GetTsSelector(subsetNodes[i].SelectSingleNode("TsSelector")),
                                                  CXmlSelectors.GetSvcSubsetSelector(subsetNodes[i].SelectSingleNode("SvcSubsetSelector")));

            SvcSelType[] directSvcs = new SvcSelType[0];
            XmlNode directNode = tsWide.SelectSingleNode(elDirectSelectedSvcs);
            if (directNode != null)
            {
                XmlNodeList svcNodes = directNode.SelectNodes("SvcSelector");
                directSvcs = new SvcSelType[svcNodes.Count];
                for (int i = 0; i < svcNodes.Count; i++)
                    directSvcs[i] = CXmlSelectors.GetSvcSelector(svcNodes[i]);
            }

            XmlNode compNode = tsWide.SelectSingleNode(elTsSvcComponents);
            CompSubsetSelType comps = CXmlSelectors.GetCompSubsetSelector(compNode == null ? null : compNode.SelectSingleNode("CompSubsetSelector"));

            TsEmmSubsetType[] emms = new TsEmmSubsetType[0];
            XmlNode emmNode = tsWide.SelectSingleNode(elEmmStreams);
            if (emmNode != null)
            {
                XmlNodeList emmNodes = emmNode.SelectNodes(elEmmsSubset);
                emms = new TsEmmSubsetType[emmNodes.Count];
                for (int i = 0; i < emmNodes.Count; i++)
                    emms[i] = new TsEmmSubsetType(CXmlSelectors.GetTsSelector(emmNodes[i].SelectSingleNode("TsSelector")),
                                                  CXmlSelectors.GetCaCompSubsetSelector(emmNodes[i].SelectSingleNode("CaCompSubsetSelector")));
            }

            TsWideCompositionType tsWideComposition = new TsWideCompositionType(subsets, directSvcs, comps, emms,
                                                                                GetElemStreams(tsWide.SelectSingleNode(elElemStreams)));
            return new TsCompositionType(tsWideComposition, GetSvcWideCompositions(gNode.SelectSingleNode(elSvcWideCompositions)));
        }

        public static void SetTsComposition(XmlDocument xmlDoc, XmlNode parentNode, ValueType tsCompos)
        {
            if (parentNode == null || tsCompos == null)
                return;

            TsCompositionType composition = (TsCompositionType)tsCompos;
            TsWideCompositionType tsWideComposition = composition.m_gTsWideComposition;
            string comment = " ************************************************************************************ \n" +
                             " =*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*= TS Composition *=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*= \n" +
                             " ************************************************************************************ ";
            XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elTsComposition, comment);
            XmlElement tsWide = ConfigUtils.CreateXmlChildElem(xmlDoc, node, elTsWideComposition, "");

            for (int i = 0; tsWideComposition.m_gTsSvcsSubsets != null && i < tsWideComposition.m_gTsSvcsSubsets.Length; i++)
            {
                XmlElement subset = ConfigUtils.CreateXmlChildElem(xmlDoc, tsWide, elTsSvcsSubset, "");
                CXmlSelectors.SetTsSelector(xmlDoc, subset, tsWideComposition.m_gTsSvcsSubsets[i].m_gTsSel);
                CXmlSelectors.SetSvcSubsetSelector(xmlDoc, subset, tsWideComposition.m_gTsSvcsSubsets[i].m_gSvcSubsetSel);
            }

            if (tsWideComposition.m_gDirectSelectedSvcs != null && tsWideComposition.m_gDirectSelectedSvcs.Length != 0)
            {
                XmlElement direct = ConfigUtils.CreateXmlChildElem(xmlDoc, tsWide, elDirectSelectedSvcs, "");
                for (int i = 0; i < tsWideComposition.m_gDirectSelectedSvcs.Length; i++)
                    CXmlSelectors.SetSvcSelector(xmlDoc, direct, tsWideComposition.m_gDirectSelectedSvcs[i]);
            }

            CXmlSelectors.SetCompSubsetSelector(xmlDoc, ConfigUtils.CreateXmlChildElem(xmlDoc, tsWide, elTsSvcComponents, ""),
                                                tsWideComposition.m_gTsSvcComponents);

            if (tsWideComposition.m_gEmmStreams != null && tsWideComposition.m_gEmmStreams.Length != 0)
            {
                XmlElement emms = ConfigUtils.CreateXmlChildElem(xmlDoc, tsWide, elEmmStreams, "");
                for (int i = 0; i < tsWideComposition.m_gEmmStreams.Length; i++)
                {
                    XmlElement emm = ConfigUtils.CreateXmlChildElem(xmlDoc, emms, elEmmsSubset, "");
                    CXmlSelectors.SetTsSelector(xmlDoc, emm, tsWideComposition.m_gEmmStreams[i].TsSel);
                    CXmlSelectors.SetCaCompSubsetSelector(xmlDoc, emm, tsWideComposition.m_gEmmStreams[i].EmmSubset);
                }
            }

            SetElemStreams(xmlDoc, tsWide, tsWideComposition.m_gElemStreams);
            SetSvcWideCompositions(xmlDoc, node, composition.m_gSvcWideCompositions);
        }

        private static ValueType GetSvcWideComposition(XmlNode gNode)
        {
            XmlNode svcNode = gNode.SelectSingleNode(elSvcFromScratch);
            bool fromScratch = svcNode != null;
            if (!fromScratch)
                svcNode = gNode.SelectSingleNode(elSvcFromTsComposition);
            if (svcNode == null)
                throw new ConfigReaderException("GetSvcWideComposition() Invalid type XML: " + gNode.OuterXml);

            SvcSelType svcSel = CXmlSelectors.GetSvcSelector(svcNode.SelectSingleNode(elSelectedSvc));

            CompSubsetSelType comps = new CompSubsetSelType(SelectionMethod.Negative, null);
            SvcCompSelType[] svcComps = new SvcCompSelType[0];
            XmlNode compsNode = svcNode.SelectSingleNode(elSvcComponents);
            if (compsNode != null)
            {
                comps = CXmlSelectors.GetCompSubsetSelector(compsNode.SelectSingleNode("CompSubsetSelector"));
                XmlNodeList compNodes = compsNode.SelectNodes(elSvcComponent);
                svcComps = new SvcCompSelType[compNodes.Count];
                for (int i = 0; i < compNodes.Count; i++)
                    svcComps[i] = new SvcCompSelType(CXmlSelectors.GetSvcSelector(compNodes[i].SelectSingleNode("SvcSelector")),
                                                     CXmlSelectors.GetCompSelector(compNodes[i].SelectSingleNode("CompSelector")));
            }

            return new SvcWideCompositionType(fromScratch, svcSel, comps, svcComps,
                                              GetElemStreams(svcNode.SelectSingleNode(elElemStreams)));
        }

        private static void SetSvcWideComposition(XmlDocument xmlDoc, XmlNode parentNode, ValueType svcCompos)
        {
            SvcWideCompositionType composition = (SvcWideCompositionType)svcCompos;
            XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elSvcWideComposition, "");
            XmlElement svcNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node,
                                        composition.m_bFromScratch ? elSvcFromScratch : elSvcFromTsComposition, "");
            CXmlSelectors.SetSvcSelector(xmlDoc, svcNode, composition.m_gSvcSel, elSelectedSvc);

            XmlElement compsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, svcNode, elSvcComponents, "");
            CXmlSelectors.SetCompSubsetSelector(xmlDoc, compsNode, composition.m_gSvcComponents);
            for (int i = 0; composition.m_gSvcComps != null && i < composition.m_gSvcComps.Length; i++)
            {
                XmlElement compNode = ConfigUtils.CreateXmlChildElem(xmlDoc, compsNode, elSvcComponent, "");
                CXmlSelectors.SetSvcSelector(xmlDoc, compNode, composition.m_gSvcComps[i].SvcSel);
                CXmlSelectors.SetCompSelector(xmlDoc, compNode, composition.m_gSvcComps[i].CompSel);
            }

            SetElemStreams(xmlDoc, svcNode, composition.m_gElemStreams);
        }

        //Get the unreferenced PIDs taken into the TS or service
        private static PidSelType[] GetElemStreams(XmlNode gNode)
        {
            if (gNode == null)
                return new PidSelType[0];

            XmlNodeList pidSelectorNodes = gNode.SelectNodes("PidSelector");
            PidSelType[] pidSels = new PidSelType[pidSelectorNodes.Count];
            for (int i = 0; i < pidSelectorNodes.Count; i++)
                pidSels[i] = CXmlSelectors.GetPidSelector(pidSelectorNodes[i]);
            return pidSels;
        }

        //Set the unreferenced PIDs taken into the TS or service
        private static void SetElemStreams(XmlDocument xmlDoc, XmlNode parentNode, PidSelType[] pidSels)
        {
            if (pidSels == null || pidSels.Length == 0)
                return;

            XmlNode esStreamsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elElemStreams, "");
            for (int i = 0; i < pidSels.Length; i++)
                CXmlSelectors.SetPidSelector(xmlDoc, esStreamsNode, pidSels[i]);
        }
    }
}
