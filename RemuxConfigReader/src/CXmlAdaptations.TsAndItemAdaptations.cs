/*
 * Reads and writes the transport stream adaptation section of the remux XML configuration, turning
 * XmlNodes into TsAdaptationType values and back again. GetTsAdaptation hands each of seven child
 * sections to a section reader. Each per-item reader here reads one selector element, applies it
 * to every adaptation child it recognises, and returns a flat array, skipping children with
 * unknown names. The per-item writers do the reverse and take the selector from the first array
 * entry, so they expect a non-empty array whose entries share one selector. Readers flatten nested
 * groups and writers emit one group element per entry, so a read-then-write round trip can change
 * the XML layout while keeping the values.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using GarleRio.Mux.CommonTypes;

using TsAdapter;


namespace RemuxConfigReader
{
    internal partial class CXmlAdaptations
    {
        /// <summary>
        /// Declared as constants because they are used as case labels in GetComponentAdaptation's
        /// switch, which needs compile-time constants. The component, CA component, elementary
        /// stream and PCR readers and writers all share these two element names.
        /// </summary>
        const string elNewRemoveLevel = "NewRemoveLevel";
        const string elNewPid = "NewPid";

        /// <summary>
        /// Returns null when the node is absent; otherwise it returns a boxed TsAdaptationType.
        /// Each section is looked up by element name directly under gNode, and SelectSingleNode
        /// yields null for a missing section, which is what that section's reader then receives.
        /// </summary>
        public static ValueType GetTsAdaptation(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            return new TsAdaptationType(GetTsWideComponentAdaptations(gNode.SelectSingleNode(elTsWideComponentAdaptations)),
                                        GetSvcComponentAdaptations(gNode.SelectSingleNode(elSvcWideComponentAdaptations)),
                                        GetSvcAdaptations(gNode.SelectSingleNode(elSvcAdaptations)),
                                        GetPcrAdaptations(gNode.SelectSingleNode(elPcrAdaptations)),
                                        GetEsAdaptations(gNode.SelectSingleNode(elTsWideEsAdaptations)),
                                        GetTsWideEmmAdaptations(gNode.SelectSingleNode(elTsWideEmmAdaptations)),
                                        GetSvcWideEcmAdaptations(gNode.SelectSingleNode(elSvcWideEcmAdaptations)));
        }

        /// <summary>
        /// Does nothing when either the parent node or the value is null. Otherwise tsAdap must
        /// hold a boxed TsAdaptationType, because the unboxing cast throws InvalidCastException for
        /// any other boxed type.
        /// </summary>
        public static void SetTsAdaptation(XmlDocument xmlDoc, XmlNode parentNode, ValueType tsAdap)
        {
            if (parentNode == null || tsAdap == null)
                return;

            TsAdaptationType adaptation = (TsAdaptationType)tsAdap;
            XmlNode node = ConfigUtils.GetOrCreateXmlElem(xmlDoc, parentNode, elTsAdaptation, "");
            SetTsWideComponentAdaptations(xmlDoc, node, adaptation.m_gTsWideCompAdaptations);
            SetSvcComponentAdaptations(xmlDoc, node, adaptation.m_gSvcWideCompAdaptations);
            SetSvcAdaptations(xmlDoc, node, adaptation.m_gSvcAdaptations);
            SetPcrAdaptations(xmlDoc, node, adaptation.m_gPcrAdaptations);
            SetEsAdaptations(xmlDoc, node, adaptation.m_gElemAdaptations);
            SetTsWideEmmAdaptations(xmlDoc, node, adaptation.m_gEmmAdaptations);
            // Unlike the other six sections, the ECM section is written inline here. Its wrapper
            // element is created only when there is at least one entry, so a null or empty array
            // leaves no trace in the XML. Each entry becomes its own element through
            // SetEcmAdaptation.
            if (adaptation.m_gEcmAdaptations != null && adaptation.m_gEcmAdaptations.Length != 0)
            {
                XmlNode ecmNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, elSvcWideEcmAdaptations, "");
                for (int i = 0; i < adaptation.m_gEcmAdaptations.Length; i++)
                    SetEcmAdaptation(xmlDoc, ecmNode, adaptation.m_gEcmAdaptations[i]);
            }
        }

        //Service adaptations of one service
        private static SvcAdaptationType[] GetSvcAdaptation(XmlNode gNode)
        {
            // The service selector is read once and shared by every adaptation built below. The
            // loop walks all child nodes, including the SvcSelector element itself; that element
            // matches no case and is skipped, as is any unrecognised element name. The resulting
            // array keeps document order.
            SvcSelType svcSel = CXmlSelectors.GetSvcSelector(gNode.SelectSingleNode("SvcSelector"));
            List<SvcAdaptationType> adaps = new List<SvcAdaptationType>();
            foreach (XmlNode node in gNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "NewSvcId":
                        // NewSvcId and NewPmtPid each carry an assignment attribute alongside the
                        // new value, and both are read from the attributes of this child.
                        adaps.Add(new NewSvcIdType(svcSel, CXmlAttributes.GetSvcIdAttr(node), CXmlAttributes.GetAssignmentAttr(node)));
                        break;
                    case "NewSvcType":
                        adaps.Add(new NewSvcTypeType(svcSel, CXmlAttributes.GetSvcTypeAttr(node)));
                        break;
                    case "NewPmtPid":
                        adaps.Add(new NewPmtPidType(svcSel, CXmlAttributes.GetPidAttr(node), CXmlAttributes.GetAssignmentAttr(node)));
                        break;
                    case "NewPmt1LoopDescrs":
                        adaps.Add(new NewPmt1LoopDescrsType(svcSel, CXmlSelectors.GetDescrSubsetSelector(node.SelectSingleNode("DescrSubsetSelector")),
                                                            CXmlDescriptors.GetChildNewDescriptors(node)));
                        break;
                    case "NewEitSchedFlag":
                        adaps.Add(new NewEitSchedFlagType(svcSel, CXmlAttributes.GetEitSchedFlagAttr(node)));
                        break;
                    case "NewEitPfFlag":
                        adaps.Add(new NewEitPfFlagType(svcSel, CXmlAttributes.GetEitPfFlagAttr(node)));
                        break;
                    case "NewFreeCaMode":
                        adaps.Add(new NewFreeCaModeType(svcSel, CXmlAttributes.GetFreeCaModeAttr(node)));
                        break;
                    case "NewRunningStatus":
                        adaps.Add(new NewRunningStatusType(svcSel, CXmlAttributes.GetRunningStatusAttr(node)));
                        break;
                    case "NewSdtSvcDescrs":
                        adaps.Add(new NewSdtSvcDescrsType(svcSel, CXmlSelectors.GetDescrSubsetSelector(node.SelectSingleNode("DescrSubsetSelector")),
                                                          CXmlDescriptors.GetChildNewDescriptors(node)));
                        break;
                    // NewPcrNone has no attributes, so only the shared selector is stored.
                    case "NewPcrNone":
                        adaps.Add(new NewPcrNoneType(svcSel));
                        break;
                    // NewPcrByCompSel carries its own SvcSelector and CompSelector, looked up
                    // under this child node rather than under gNode. They are kept apart from the
                    // svcSel that says which service is being adapted.
                    case "NewPcrByCompSel":
                        adaps.Add(new NewPcrByCompSelType(svcSel, CXmlSelectors.GetSvcSelector(node.SelectSingleNode("SvcSelector")),
                                                          CXmlSelectors.GetCompSelector(node.SelectSingleNode("CompSelector"))));
                        break;
                    case "NewPcrByElemSel":
                        adaps.Add(new NewPcrByElemSelType(svcSel, CXmlSelectors.GetPidSelector(node.SelectSingleNode("PidSelector"))));
                        break;
                }
            }
            return adaps.ToArray();
        }

        /// <summary>
        /// Expects a non-empty array. The single SvcSelector written comes from the first entry, so
        /// a later entry with a different selector is written under the first entry's selector.
        /// </summary>
        private static void SetSvcAdaptation(XmlDocument xmlDoc, XmlNode parentNode, SvcAdaptationType[] svcAdaps)
        {
            XmlElement svcNode = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elSvcAdaptation, "");
            CXmlSelectors.SetSvcSelector(xmlDoc, svcNode, svcAdaps[0].SvcSel);
            for (int i = 0; i < svcAdaps.Length; i++)
            {
                // The element name is the runtime class name with its trailing "Type" removed:
                // NewSvcIdType gives NewSvcId and NewPcrNoneType gives NewPcrNone. These match the
                // case labels in GetSvcAdaptation, so renaming one of these classes changes the
                // XML that is written.
                string name = svcAdaps[i].GetType().Name;
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, svcNode, name.Substring(0, name.Length - "Type".Length), "");
                // This chain only adds attributes or child selectors. An entry of a type not
                // listed here, such as NewPcrNoneType, keeps just the empty element created above.
                if (svcAdaps[i] is NewSvcIdType)
                {
                    CXmlAttributes.SetSvcIdAttr(node, ((NewSvcIdType)svcAdaps[i]).m_SvcId);
                    CXmlAttributes.SetAssignmentAttr(node, ((NewSvcIdType)svcAdaps[i]).m_eAssignment);
                }
                else if (svcAdaps[i] is NewSvcTypeType)
                    CXmlAttributes.SetSvcTypeAttr(node, ((NewSvcTypeType)svcAdaps[i]).m_SvcType);
                else if (svcAdaps[i] is NewPmtPidType)
                {
                    CXmlAttributes.SetPidAttr(node, ((NewPmtPidType)svcAdaps[i]).m_PmtPid);
                    CXmlAttributes.SetAssignmentAttr(node, ((NewPmtPidType)svcAdaps[i]).m_eAssignment);
                }
                else if (svcAdaps[i] is NewPmt1LoopDescrsType)
                {
                    CXmlSelectors.SetDescrSubsetSelector(xmlDoc, node, ((NewPmt1LoopDescrsType)svcAdaps[i]).m_DescrSubsetSel);
                    CXmlDescriptors.SetNewDescriptors(xmlDoc, node, ((NewPmt1LoopDescrsType)svcAdaps[i]).m_gNewDescrs);
                }
                else if (svcAdaps[i] is NewEitSchedFlagType)
                    CXmlAttributes.SetEitSchedFlagAttr(node, ((NewEitSchedFlagType)svcAdaps[i]).m_EitSchedFlag);
                else if (svcAdaps[i] is NewEitPfFlagType)
                    CXmlAttributes.SetEitPfFlagAttr(node, ((NewEitPfFlagType)svcAdaps[i]).m_EitPfFlag);
                else if (svcAdaps[i] is NewFreeCaModeType)
                    CXmlAttributes.SetFreeCaModeAttr(node, ((NewFreeCaModeType)svcAdaps[i]).m_FreeCaMode);
                else if (svcAdaps[i] is NewRunningStatusType)
                    CXmlAttributes.SetRunningStatusAttr(node, ((NewRunningStatusType)svcAdaps[i]).m_RunningStatus);
                else if (svcAdaps[i] is NewSdtSvcDescrsType)
                {
                    CXmlSelectors.SetDescrSubsetSelector(xmlDoc, node, ((NewSdtSvcDescrsType)svcAdaps[i]).m_DescrSubsetSel);
                    CXmlDescriptors.SetNewDescriptors(xmlDoc, node, ((NewSdtSvcDescrsType)svcAdaps[i]).m_gNewDescrs);
                }
                else if (svcAdaps[i] is NewPcrByCompSelType)
                {
                    CXmlSelectors.SetSvcSelector(xmlDoc, node, ((NewPcrByCompSelType)svcAdaps[i]).m_gPcrSvcSel);
                    CXmlSelectors.SetCompSelector(xmlDoc, node, ((NewPcrByCompSelType)svcAdaps[i]).m_gPcrCompSel);
                }
                else if (svcAdaps[i] is NewPcrByElemSelType)
                    CXmlSelectors.SetPidSelector(xmlDoc, node, ((NewPcrByElemSelType)svcAdaps[i]).m_gPcrElemSel);
            }
        }

        //Component adaptations of one component
        private static ComponentAdaptationType[] GetComponentAdaptation(XmlNode gNode)
        {
            // Reads the same way as GetSvcAdaptation but is keyed on a CompSelector. Here
            // NewRemoveLevel and NewPid change the selected component, whereas the same names
            // under a CA component, elementary stream or PCR element change those things instead.
            CompSelType compSel = CXmlSelectors.GetCompSelector(gNode.SelectSingleNode("CompSelector"));
            List<ComponentAdaptationType> adaps = new List<ComponentAdaptationType>();
            foreach (XmlNode node in gNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case elNewRemoveLevel:
                        adaps.Add(new NewCompRemoveLevelType(compSel, CXmlAttributes.GetRemoveLevelAttr(node)));
                        break;
                    case elNewPid:
                        adaps.Add(new NewCompPidType(compSel, CXmlAttributes.GetPidAttr(node), CXmlAttributes.GetAssignmentAttr(node)));
                        break;
                    case "NewStreamType":
                        adaps.Add(new NewCompStreamTypeType(compSel, CXmlAttributes.GetStreamTypeAttr(node)));
                        break;
                    case "NewComponentTag":
                        adaps.Add(new NewCompComponentTagType(compSel, CXmlAttributes.GetComponentTagAttr(node), CXmlAttributes.GetAssignmentAttr(node)));
                        break;
                    case "NewPmtEsInfoDescrs":
                        adaps.Add(new NewPmtEsInfoDescrsType(compSel, CXmlSelectors.GetDescrSubsetSelector(node.SelectSingleNode("DescrSubsetSelector")),
                                                             CXmlDescriptors.GetChildNewDescriptors(node)));
                        break;
                }
            }
            return adaps.ToArray();
        }

        /// <summary>
        /// Element names are written out explicitly instead of being derived from the type name,
        /// because class names such as NewCompStreamTypeType and NewCompPidType do not match the
        /// element names NewStreamType and NewPid. The names used must stay equal to the labels in
        /// GetComponentAdaptation for the XML to read back. The CompSelector comes from the first
        /// entry, so the array must not be empty.
        /// </summary>
        private static void SetComponentAdaptation(XmlDocument xmlDoc, XmlNode parentNode, ComponentAdaptationType[] compAdaps)
        {
            XmlElement compNode = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elComponentAdaptation, "");
            CXmlSelectors.SetCompSelector(xmlDoc, compNode, compAdaps[0].m_gCompSel);
            for (int i = 0; i < compAdaps.Length; i++)
            {
                if (compAdaps[i] is NewCompRemoveLevelType)
                    CXmlAttributes.SetRemoveLevelAttr(ConfigUtils.CreateXmlChildElem(xmlDoc, compNode, elNewRemoveLevel, ""),
                                                      ((NewCompRemoveLevelType)compAdaps[i]).m_RemoveLevel);
                else if (compAdaps[i] is NewCompPidType)
                {
                    XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, compNode, elNewPid, "");
                    CXmlAttributes.SetPidAttr(node, ((NewCompPidType)compAdaps[i]).m_Pid);
                    CXmlAttributes.SetAssignmentAttr(node, ((NewCompPidType)compAdaps[i]).m_eAssignment);
                }
                else if (compAdaps[i] is NewCompStreamTypeType)
                    CXmlAttributes.SetStreamTypeAttr(ConfigUtils.CreateXmlChildElem(xmlDoc, compNode, "NewStreamType", ""),
                                                     ((NewCompStreamTypeType)compAdaps[i]).m_StreamType);
                else if (compAdaps[i] is NewCompComponentTagType)
                {
                    XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, compNode, "NewComponentTag", "");
                    CXmlAttributes.SetComponentTagAttr(node, ((NewCompComponentTagType)compAdaps[i]).m_ComponentTag);
                    CXmlAttributes.SetAssignmentAttr(node, ((NewCompComponentTagType)compAdaps[i]).m_eAssignment);
                }
                else if (compAdaps[i] is NewPmtEsInfoDescrsType)
                {
                    XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, compNode, "NewPmtEsInfoDescrs", "");
                    CXmlSelectors.SetDescrSubsetSelector(xmlDoc, node, ((NewPmtEsInfoDescrsType)compAdaps[i]).m_DescrSubsetSel);
                    CXmlDescriptors.SetNewDescriptors(xmlDoc, node, ((NewPmtEsInfoDescrsType)compAdaps[i]).m_gNewDescrs);
                }
            }
        }

        //Component adaptations within one service
        private static ValueType GetSvcComponentAdaptation(XmlNode gNode)
        {
            // Flattens every ComponentAdaptation child into one array, so the component each entry
            // belongs to survives only through the CompSelector stored in the entry itself. For
            // example, two ComponentAdaptation elements with two children and one child give three
            // entries.
            XmlNodeList compNodes = gNode.SelectNodes(elComponentAdaptation);
            List<ComponentAdaptationType> adaps = new List<ComponentAdaptationType>();
            for (int i = 0; i < compNodes.Count; i++)
                adaps.AddRange(GetComponentAdaptation(compNodes[i]));
            return new SvcComponentAdaptationType(CXmlSelectors.GetSvcSelector(gNode.SelectSingleNode("SvcSelector")), adaps.ToArray());
        }

        /// <summary>
        /// Writes each entry in its own ComponentAdaptation element by passing a one-item array. A
        /// ComponentAdaptation read with two children therefore comes back as two elements, each
        /// repeating its CompSelector and holding one child. A null entry array writes only the
        /// SvcSelector.
        /// </summary>
        private static void SetSvcComponentAdaptation(XmlDocument xmlDoc, XmlNode parentNode, ValueType svcCompAdap)
        {
            SvcComponentAdaptationType adaptation = (SvcComponentAdaptationType)svcCompAdap;
            XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elSvcComponentAdaptation, "");
            CXmlSelectors.SetSvcSelector(xmlDoc, node, adaptation.m_gSvcSel);
            for (int i = 0; adaptation.m_gCompAdaptation != null && i < adaptation.m_gCompAdaptation.Length; i++)
                SetComponentAdaptation(xmlDoc, node, new ComponentAdaptationType[] { adaptation.m_gCompAdaptation[i] });
        }

        //CA component (EMM or ECM) adaptations of one CA component
        private static CaCompAdaptationType[] GetCaCompAdaptation(XmlNode gNode)
        {
            // Recognises only NewRemoveLevel and NewPid children; the CaCompSelector element and
            // any other child are ignored.
            CaCompSelType caCompSel = CXmlSelectors.GetCaCompSelector(gNode.SelectSingleNode("CaCompSelector"));
            List<CaCompAdaptationType> adaps = new List<CaCompAdaptationType>();
            foreach (XmlNode node in gNode.ChildNodes)
            {
                if (node.Name == elNewRemoveLevel)
                    adaps.Add(new NewCaCompRemoveLevelType(caCompSel, CXmlAttributes.GetRemoveLevelAttr(node)));
                else if (node.Name == elNewPid)
                    adaps.Add(new NewCaCompPidType(caCompSel, CXmlAttributes.GetPidAttr(node), CXmlAttributes.GetAssignmentAttr(node)));
            }
            return adaps.ToArray();
        }

        private static void SetCaCompAdaptation(XmlDocument xmlDoc, XmlNode parentNode, CaCompAdaptationType[] caCompAdaps)
        {
            XmlElement caNode = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elCaCompAdaptation, "");
            // The CaCompSelector is taken from the first entry, so an empty array throws
            // IndexOutOfRangeException here.
            CXmlSelectors.SetCaCompSelector(xmlDoc, caNode, caCompAdaps[0].m_gCaCompSel);
            for (int i = 0; i < caCompAdaps.Length; i++)
            {
                if (caCompAdaps[i] is NewCaCompRemoveLevelType)
                    CXmlAttributes.SetRemoveLevelAttr(ConfigUtils.CreateXmlChildElem(xmlDoc, caNode, elNewRemoveLevel, ""),
                                                      ((NewCaCompRemoveLevelType)caCompAdaps[i]).m_RemoveLevel);
                else if (caCompAdaps[i] is NewCaCompPidType)
                {
                    XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, caNode, elNewPid, "");
                    CXmlAttributes.SetPidAttr(node, ((NewCaCompPidType)caCompAdaps[i]).m_Pid);
                    CXmlAttributes.SetAssignmentAttr(node, ((NewCaCompPidType)caCompAdaps[i]).m_eAssignment);
                }
            }
        }

        //ECM adaptations within one service
        private static ValueType GetEcmAdaptation(XmlNode gNode)
        {
            // Uses the same flattening as GetSvcComponentAdaptation, but over CaCompAdaptation
            // children. The owning service is read from the SvcSelector.
            XmlNodeList caNodes = gNode.SelectNodes(elCaCompAdaptation);
            List<CaCompAdaptationType> adaps = new List<CaCompAdaptationType>();
            for (int i = 0; i < caNodes.Count; i++)
                adaps.AddRange(GetCaCompAdaptation(caNodes[i]));
            return new EcmAdaptationType(CXmlSelectors.GetSvcSelector(gNode.SelectSingleNode("SvcSelector")), adaps.ToArray());
        }

        /// <summary>
        /// Mirrors SetSvcComponentAdaptation, writing one CaCompAdaptation element per entry under
        /// an elEcmAdaptation element. SetTsAdaptation calls it once for each ECM entry.
        /// </summary>
        private static void SetEcmAdaptation(XmlDocument xmlDoc, XmlNode parentNode, ValueType ecmAdap)
        {
            EcmAdaptationType adaptation = (EcmAdaptationType)ecmAdap;
            XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elEcmAdaptation, "");
            CXmlSelectors.SetSvcSelector(xmlDoc, node, adaptation.m_gSvcSel);
            for (int i = 0; adaptation.m_gCaCompAdaptation != null && i < adaptation.m_gCaCompAdaptation.Length; i++)
                SetCaCompAdaptation(xmlDoc, node, new CaCompAdaptationType[] { adaptation.m_gCaCompAdaptation[i] });
        }

        //Adaptations of one unreferenced elementary stream
        private static ElemAdaptationType[] GetEsAdaptation(XmlNode gNode)
        {
            // Elementary streams are picked by a PidSelector rather than a component selector;
            // otherwise reading works as in GetCaCompAdaptation.
            PidSelType elemSel = CXmlSelectors.GetPidSelector(gNode.SelectSingleNode("PidSelector"));
            List<ElemAdaptationType> adaps = new List<ElemAdaptationType>();
            foreach (XmlNode node in gNode.ChildNodes)
            {
                if (node.Name == elNewRemoveLevel)
                    adaps.Add(new NewElemRemoveLevelType(elemSel, CXmlAttributes.GetRemoveLevelAttr(node)));
                else if (node.Name == elNewPid)
                    adaps.Add(new NewElemPidType(elemSel, CXmlAttributes.GetPidAttr(node), CXmlAttributes.GetAssignmentAttr(node)));
            }
            return adaps.ToArray();
        }

        private static void SetEsAdaptation(XmlDocument xmlDoc, XmlNode parentNode, ElemAdaptationType[] elemAdaps)
        {
            XmlElement esNode = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elEsAdaptation, "");
            // The PidSelector comes from the first entry, so the array must not be empty.
            CXmlSelectors.SetPidSelector(xmlDoc, esNode, elemAdaps[0].m_gElemSel);
            for (int i = 0; i < elemAdaps.Length; i++)
            {
                if (elemAdaps[i] is NewElemRemoveLevelType)
                    CXmlAttributes.SetRemoveLevelAttr(ConfigUtils.CreateXmlChildElem(xmlDoc, esNode, elNewRemoveLevel, ""),
                                                      ((NewElemRemoveLevelType)elemAdaps[i]).m_RemoveLevel);
                else if (elemAdaps[i] is NewElemPidType)
                {
                    XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, esNode, elNewPid, "");
                    CXmlAttributes.SetPidAttr(node, ((NewElemPidType)elemAdaps[i]).m_Pid);
                    CXmlAttributes.SetAssignmentAttr(node, ((NewElemPidType)elemAdaps[i]).m_eAssignment);
                }
            }
        }

        //PCR adaptations of one service
        private static PcrAdaptationType[] GetPcrAdaptation(XmlNode gNode)
        {
            // PCR adaptations are keyed on the service and recognise the same two children as the
            // other per-item readers.
            SvcSelType svcSel = CXmlSelectors.GetSvcSelector(gNode.SelectSingleNode("SvcSelector"));
            List<PcrAdaptationType> adaps = new List<PcrAdaptationType>();
            foreach (XmlNode node in gNode.ChildNodes)
            {
                if (node.Name == elNewRemoveLevel)
                    adaps.Add(new NewPcrRemoveLevelType(svcSel, CXmlAttributes.GetRemoveLevelAttr(node)));
                else if (node.Name == elNewPid)
                    adaps.Add(new NewPcrPidType(svcSel, CXmlAttributes.GetPidAttr(node), CXmlAttributes.GetAssignmentAttr(node)));
            }
            return adaps.ToArray();
        }

        private static void SetPcrAdaptation(XmlDocument xmlDoc, XmlNode parentNode, PcrAdaptationType[] pcrAdaps)
        {
            XmlElement pcrNode = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elPcrAdaptation, "");
            // Reads the selector through the SvcSel property, as SetSvcAdaptation does, instead of
            // a field. An empty array throws IndexOutOfRangeException here.
            CXmlSelectors.SetSvcSelector(xmlDoc, pcrNode, pcrAdaps[0].SvcSel);
            for (int i = 0; i < pcrAdaps.Length; i++)
            {
                if (pcrAdaps[i] is NewPcrRemoveLevelType)
                    CXmlAttributes.SetRemoveLevelAttr(ConfigUtils.CreateXmlChildElem(xmlDoc, pcrNode, elNewRemoveLevel, ""),
                                                      ((NewPcrRemoveLevelType)pcrAdaps[i]).m_RemoveLevel);
                else if (pcrAdaps[i] is NewPcrPidType)
                {
                    XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, pcrNode, elNewPid, "");
                    CXmlAttributes.SetPidAttr(node, ((NewPcrPidType)pcrAdaps[i]).m_Pid);
                    CXmlAttributes.SetAssignmentAttr(node, ((NewPcrPidType)pcrAdaps[i]).m_eAssignment);
                }
            }
        }
    }
}
