/*
 * Converts the table assembly settings of one output between XML configuration elements and the
 * in-memory instruction types, in both directions. The reader class finds the Table or CustomTable
 * child with a given table id and builds objects from its child elements and attributes: assembly
 * and generation instructions, cycle properties and descriptor sorting. A separate getter builds
 * the table parameters from a Bitrate attribute. The writer class finds or creates the table
 * element under TsTableAssembly and adds child elements that use the same names the reader tests
 * for, so a written configuration reads back as the same kinds. Both classes use CXmlAttributes,
 * CXmlSelectors and CXmlDescriptors for the attribute, selector and descriptor details. All
 * conversion methods are static, and each constructor only replaces the static logger shared by
 * every instance of its class.
 */
using System;
using System.Xml;
using Logger;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using RemuxConfigDataTypes;
using TableAssembler;

namespace RemuxConfigReader
{
    //-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.
    /// <summary>
    /// static class for reading the table assembly of an output from an XML configuration file.
    /// </summary>
    internal class CXmlTableAssembly
    {
        //==================  static gLogging  ==================

        static CLogging m_gLogging                              ; //static logging instance 

        //==================  constructors  ==================

        //XML table assembly class constructor (with logging levels)
        public CXmlTableAssembly(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, Int32 iLogLevel)
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        //XML table assembly class constructor (without logging levels)
        public CXmlTableAssembly()
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging();
        }

        //Get the Table node of the given table id; bCustomTable tells whether it is a custom table
        private static XmlNode GetTableNode(XmlNode gNode, TableIdType tableId, ref bool bCustomTable)
        {
            // The flag is cleared before anything else. A null parent or a table id with no
            // matching child therefore reports false, never a value left in the caller's variable.
            bCustomTable = false;
            // A null parent makes all three public getters return null through their own null
            // checks on the result.
            if (gNode == null)
                return null;

            // Only direct children are scanned, in document order, and the first match returns at
            // once. For example, with a Table child and then a CustomTable child that carry the
            // same table id, the Table element is returned, the flag stays false, and the
            // CustomTable is never reached.
            foreach (XmlNode node in gNode.ChildNodes)
            {
                if ((node.Name == "Table" || node.Name == "CustomTable") && CXmlAttributes.GetTableIdAttr(node) == tableId)
                {
                    // The flag reports which of the two element names matched. The writer's
                    // GetOrCreateTableNode searches only one of those names, chosen by its
                    // isCustomTable argument, so the flag has to be carried back for a later write
                    // to reach the same element.
                    bCustomTable = node.Name == "CustomTable";
                    return node;
                }
            }
            return null;
        }

        //Get the assembly and generation instructions of a table
        public static TableAsmAndGenType GetTsTableAsmAndGeneration(XmlNode gNode, TableIdType tableId, ref bool bCustomTable)
        {
            // This lookup is shared with the cycle property and descriptor sorting getters. Each
            // getter does its own search, and each sets the caller's flag the same way.
            XmlNode tableNode = GetTableNode(gNode, tableId, ref bCustomTable);
            if (tableNode == null)
                return null;

            // This holder is reused by each test below. Assigning it inside a condition keeps the
            // matched element, so its children can be read once that kind is chosen.
            XmlNode node;
            // The assembly kinds are tested in this fixed order, and the first one present wins.
            // For example, a table element with both a NotGenerated child and a Bat child yields
            // TableNotGeneratedType, and the Bat child is ignored. Relative names passed to
            // SelectSingleNode select direct children only.
            if (tableNode.SelectSingleNode("NotGenerated") != null)
                return new TableNotGeneratedType();
            if (tableNode.SelectSingleNode("FromTsComposition") != null)
                return new TableFromTsCompositionType();
            if (tableNode.SelectSingleNode("TdtFromScratch") != null)
                return new TdtFromScratchType();
            // The SDT actual copied from an SDT other needs two TS selectors, read from the
            // TsInSelector and TsSdtSelector children of the matched element.
            if ((node = tableNode.SelectSingleNode("SdtActualFromSdtOther")) != null)
                return new SdtActualTableFromSdtOtherType(CXmlSelectors.GetTsSelector(node.SelectSingleNode("TsInSelector")),
                                                          CXmlSelectors.GetTsSelector(node.SelectSingleNode("TsSdtSelector")));
            // The NIT actual copied from a NIT other takes its input TS from TsInSelector and its
            // network from the NwSelector child.
            if ((node = tableNode.SelectSingleNode("NitActualFromNitOther")) != null)
                return new NitActualTableFromNitOtherType(CXmlSelectors.GetTsSelector(node.SelectSingleNode("TsInSelector")),
                                                          CXmlSelectors.GetNwSelector(node.SelectSingleNode("NwSelector")));
            if ((node = tableNode.SelectSingleNode("NitActualFromScratch")) != null)
                return new NitActualTableFromScratchType(CXmlDescriptors.GetChildNewDescriptors(node), GetForeignTsDescriptions(node),
                                                         GetNativeTsDescriptions(node), CXmlAttributes.GetAutoGenSvcListDescrFlag(node));
            if ((node = tableNode.SelectSingleNode("NitActualFromNitActual")) != null)
            {
                // Each TsAdaptation child becomes one boxed Nit2LoopAdaptationsType, in document
                // order. The array is sized from the match count, so no TsAdaptation children
                // gives an empty array, not null.
                XmlNodeList adapNodes = node.SelectNodes("TsAdaptation");
                ValueType[] adaps = new ValueType[adapNodes.Count];
                for (int i = 0; i < adapNodes.Count; i++)
                    adaps[i] = new Nit2LoopAdaptationsType(CXmlSelectors.GetTsSelector(adapNodes[i].SelectSingleNode("TsSelector")),
                        CXmlAttributes.GetNewOnwIdAttr(adapNodes[i], false), CXmlAttributes.GetNewTsIdAttr(adapNodes[i], false),
                        GetDescrComposition(adapNodes[i]));
                // The NitActualFromNitActual element supplies its own descriptor composition and
                // TS subset selector alongside the per-TS adaptations. The ForeignTs and NativeTs
                // lists and the service list flag are read the same way as for
                // NitActualFromScratch.
                return new NitActualTableFromNitActual(CXmlSelectors.GetTsSelector(node.SelectSingleNode("TsInSelector")),
                    GetDescrComposition(node), CXmlSelectors.GetTsSubsetSelector(node.SelectSingleNode("TsSubsetSelector")), adaps,
                    GetForeignTsDescriptions(node), GetNativeTsDescriptions(node), CXmlAttributes.GetAutoGenSvcListDescrFlag(node));
            }
            // The nesting of raw data is kept as it appears in the XML. For example, two SubTable
            // children holding three and one Section children give a subTables array of length 2,
            // whose section arrays have lengths 3 and 1.
            if ((node = tableNode.SelectSingleNode("ExternallySupplied")) != null)
            {
                XmlNodeList subNodes = node.SelectNodes("SubTable");
                ValueType[] subTables = new ValueType[subNodes.Count];
                for (int i = 0; i < subNodes.Count; i++)
                {
                    XmlNodeList sectionNodes = subNodes[i].SelectNodes("Section");
                    RawSectionDataType[] sections = new RawSectionDataType[sectionNodes.Count];
                    for (int j = 0; j < sectionNodes.Count; j++)
                        sections[j] = new RawSectionDataType(CXmlAttributes.GetSectionDataAttr(sectionNodes[j]), null);
                    subTables[i] = new RawSubTableDataType(sections);
                }
                // The table id comes from the caller's argument, not from this element. The PID,
                // the version management and CRC flags and the two indicators are attributes of
                // the ExternallySupplied element itself.
                return new TableExternallySuppliedType(new ExternalTablePropertiesType(tableId, CXmlAttributes.GetPidAttr(node),
                    CXmlAttributes.GetVersionMgmtFlagAttr(node), CXmlAttributes.GetAddCrcFlagAttr(node),
                    CXmlAttributes.GetSyntaxIndicatorAttr(node), CXmlAttributes.GetPrivateIndicatorAttr(node)), subTables);
            }
            // Each Bouquet child becomes a BatSubTableFromScratchType, the only BAT subtable kind
            // this reader builds. The writer casts every BAT subtable back to that type.
            if ((node = tableNode.SelectSingleNode("Bat")) != null)
            {
                XmlNodeList subNodes = node.SelectNodes("Bouquet");
                BatSubTableAsmInstrType[] subs = new BatSubTableAsmInstrType[subNodes.Count];
                for (int i = 0; i < subNodes.Count; i++)
                {
                    // Within one Bouquet, NativeTs and ForeignTs children are collected into
                    // separate arrays. Their relative order in the XML does not matter, because
                    // each list is selected by name.
                    XmlNodeList nativeNodes = subNodes[i].SelectNodes("NativeTs");
                    ValueType[] natives = new ValueType[nativeNodes.Count];
                    for (int j = 0; j < nativeNodes.Count; j++)
                    {
                        // A native BAT TS combines a TS selector, the service selectors found on
                        // the NativeTs element and its new descriptors.
                        natives[j] = new NativeBatTsDescriptionType(CXmlSelectors.GetTsSelector(nativeNodes[j].SelectSingleNode("TsSelector")),
                                                                    CXmlSelectors.GetSvcSelectors(nativeNodes[j]), CXmlDescriptors.GetChildNewDescriptors(nativeNodes[j]));
                    }
                    XmlNodeList foreignNodes = subNodes[i].SelectNodes("ForeignTs");
                    ValueType[] foreigns = new ValueType[foreignNodes.Count];
                    for (int j = 0; j < foreignNodes.Count; j++)
                    {
                        // A foreign BAT TS lists its services as Svc children. Each child gives
                        // one id and type pair, and no Svc children gives an empty array.
                        XmlNodeList svcNodes = foreignNodes[j].SelectNodes("Svc");
                        SvcParType[] svcPars = new SvcParType[svcNodes.Count];
                        for (int k = 0; k < svcNodes.Count; k++)
                            svcPars[k] = new SvcParType(CXmlAttributes.GetSvcIdAttr(svcNodes[k]), CXmlAttributes.GetSvcTypeAttr(svcNodes[k]));
                        foreigns[j] = new ForeignBatTsDescriptionType(CXmlAttributes.GetOnwIdAttr(foreignNodes[j]),
                                                                      CXmlAttributes.GetTsIdAttr(foreignNodes[j]), svcPars,
                                                                      CXmlDescriptors.GetChildNewDescriptors(foreignNodes[j]));
                    }
                    // The bouquet id attribute and the bouquet-level descriptors come from the
                    // Bouquet element, the TS lists from its children.
                    subs[i] = new BatSubTableFromScratchType(CXmlAttributes.GetBouquetIdAttr(subNodes[i]), CXmlDescriptors.GetChildNewDescriptors(subNodes[i]),
                                                             natives, foreigns);
                }
                return new BatTableAsmInstrType(subs);
            }
            if ((node = tableNode.SelectSingleNode("EitActual")) != null)
            {
                // A list is used here, unlike the arrays above, because all child nodes are walked
                // and filtered by name. Text, comment nodes and unrecognised element names are
                // skipped, and recognised subtables keep their document order.
                System.Collections.Generic.List<EitActualSubTableAsmInstrType> subs = new System.Collections.Generic.List<EitActualSubTableAsmInstrType>();
                foreach (XmlNode sub in node.ChildNodes)
                {
                    // The two selectors are read from the TsInSelector and TsEitSelector children;
                    // FromComposition needs only a service selector.
                    if (sub.Name == "FromEitOther")
                        subs.Add(new EitActualSubTableFromEitOtherType(CXmlSelectors.GetTsSelector(sub.SelectSingleNode("TsInSelector")),
                                                                       CXmlSelectors.GetTsSelector(sub.SelectSingleNode("TsEitSelector"))));
                    else if (sub.Name == "FromComposition")
                        subs.Add(new EitActualSubTableFromCompositionType(CXmlSelectors.GetSvcSelector(sub.SelectSingleNode("SvcSelector"))));
                    else if (sub.Name == "FromScratch")
                        subs.Add(new EitActualSubTableFromScratchType(CXmlSelectors.GetSvcSelector(sub.SelectSingleNode("SvcSelector")),
                                                                      GetEvents(sub)));
                }
                // The DefaultSubtable attribute is turned into the enum, so true gives Yes and
                // anything else gives No. The segment count and the P/F event filter flag apply to
                // the whole EIT actual table.
                return new EitActualTableAsmInstrType(subs.ToArray(),
                    CXmlAttributes.GetBooleanAttrValue(node, "DefaultSubtable", false, false) ? DefaultEitSubtable.Yes : DefaultEitSubtable.No,
                    CXmlAttributes.GetNum3HourSegmentsAttr(node), CXmlAttributes.GetFilterPfEventsAttr(node));
            }
            if ((node = tableNode.SelectSingleNode("EitOther")) != null)
            {
                System.Collections.Generic.List<EitOtherSubTableAsmInstrType> subs = new System.Collections.Generic.List<EitOtherSubTableAsmInstrType>();
                foreach (XmlNode sub in node.ChildNodes)
                {
                    // The EIT other subtables carry their own segment counts, read from each
                    // sub-element. The table-level count is read separately from the EitOther
                    // element further down.
                    if (sub.Name == "FromEitActual")
                        subs.Add(new EitOtherSubTableFromEitActualType(CXmlSelectors.GetTsSelector(sub.SelectSingleNode("TsSelector")),
                                                                       CXmlAttributes.GetNum3HourSegmentsAttr(sub)));
                    else if (sub.Name == "FromEitOther")
                        subs.Add(new EitOtherSubTableFromEitOtherType(CXmlSelectors.GetTsSelector(sub.SelectSingleNode("TsSelector")),
                                                                      CXmlSelectors.GetTsSubsetSelector(sub.SelectSingleNode("TsSubsetSelector")),
                                                                      CXmlAttributes.GetNum3HourSegmentsAttr(sub)));
                    else if (sub.Name == "FromScratch")
                        subs.Add(new EitOtherSubTableFromScratchType(CXmlAttributes.GetOnwIdAttr(sub), CXmlAttributes.GetTsIdAttr(sub),
                                                                     CXmlAttributes.GetSvcIdAttr(sub), GetEvents(sub)));
                }
                // An EitOther element with no recognised children still yields a table
                // instruction, holding an empty subtable array.
                return new EitOtherTableAsmInstrType(subs.ToArray(), CXmlAttributes.GetNum3HourSegmentsAttr(node),
                                                     CXmlAttributes.GetFilterPfEventsAttr(node));
            }
            if ((node = tableNode.SelectSingleNode("SdtOther")) != null)
            {
                // The SdtOther children are filtered by name as for EIT, so unknown children are
                // dropped without an error.
                XmlNodeList subNodes = node.ChildNodes;
                System.Collections.Generic.List<SdtOtherSubTableAsmInstrType> subs = new System.Collections.Generic.List<SdtOtherSubTableAsmInstrType>();
                foreach (XmlNode sub in subNodes)
                {
                    if (sub.Name == "FromSdtActual")
                        subs.Add(new SdtOtherSubTableFromSdtActualType(CXmlSelectors.GetTsSelector(sub.SelectSingleNode("TsSelector"))));
                    else if (sub.Name == "FromSdtOther")
                        subs.Add(new SdtOtherSubTableFromSdtOtherType(CXmlSelectors.GetTsSelector(sub.SelectSingleNode("TsSelector")),
                                                                      CXmlSelectors.GetTsSubsetSelector(sub.SelectSingleNode("TsSubsetSelector"))));
                    else if (sub.Name == "FromScratch")
                    {
                        // A from-scratch SDT other subtable lists its services as Svc children.
                        // Each one carries its own EIT schedule and P/F flags, running status,
                        // free CA mode and descriptors.
                        XmlNodeList svcNodes = sub.SelectNodes("Svc");
                        ValueType[] svcs = new ValueType[svcNodes.Count];
                        for (int i = 0; i < svcNodes.Count; i++)
                            svcs[i] = new SvcDescriptionType(CXmlAttributes.GetSvcIdAttr(svcNodes[i]),
                                CXmlAttributes.GetEitSchedFlagAttr(svcNodes[i]), CXmlAttributes.GetEitPfFlagAttr(svcNodes[i]),
                                CXmlAttributes.GetRunningStatusAttr(svcNodes[i]), CXmlAttributes.GetFreeCaModeAttr(svcNodes[i]),
                                CXmlDescriptors.GetChildNewDescriptors(svcNodes[i]));
                        // The original network id and TS id sit on the FromScratch element, and
                        // the service array built above is passed with them.
                        subs.Add(new SdtOtherSubTableFromScratchType(CXmlAttributes.GetOnwIdAttr(sub), CXmlAttributes.GetTsIdAttr(sub), svcs));
                    }
                }
                return new SdtOtherTableAsmInstrType(subs.ToArray());
            }
            // NIT other follows the same name-filtered pattern. Its from-scratch form takes only a
            // network id, first-loop descriptors and ForeignTs entries, with no NativeTs list.
            if ((node = tableNode.SelectSingleNode("NitOther")) != null)
            {
                System.Collections.Generic.List<NitOtherSubTableAsmInstrType> subs = new System.Collections.Generic.List<NitOtherSubTableAsmInstrType>();
                foreach (XmlNode sub in node.ChildNodes)
                {
                    if (sub.Name == "FromNitActual")
                        subs.Add(new NitOtherSubTableFromNitActualType(CXmlSelectors.GetTsSelector(sub.SelectSingleNode("TsSelector"))));
                    else if (sub.Name == "FromNitOther")
                        subs.Add(new NitOtherSubTableFromNitOtherType(CXmlSelectors.GetTsSelector(sub.SelectSingleNode("TsSelector")),
                                                                      CXmlSelectors.GetNwSubsetSelector(sub.SelectSingleNode("NwSubsetSelector"))));
                    else if (sub.Name == "FromScratch")
                        subs.Add(new NitOtherSubTableFromScratchType(CXmlAttributes.GetNwIdAttr(sub), CXmlDescriptors.GetChildNewDescriptors(sub),
                                                                     GetForeignTsDescriptions(sub)));
                }
                return new NitOtherTableAsmInstrType(subs.ToArray());
            }
            // Two TOT kinds follow. TotFromScratch holds only new descriptors, while TotFromTot
            // also selects a source TS and a subset of its descriptors.
            if ((node = tableNode.SelectSingleNode("TotFromScratch")) != null)
                return new TotFromScratchType(CXmlDescriptors.GetChildNewDescriptors(node));
            if ((node = tableNode.SelectSingleNode("TotFromTot")) != null)
                return new TotFromTotType(CXmlSelectors.GetTsSelector(node.SelectSingleNode("TsSelector")),
                                          CXmlSelectors.GetDescrSubsetSelector(node.SelectSingleNode("DescrSubsetSelector")),
                                          CXmlDescriptors.GetChildNewDescriptors(node));
            // A table element holding none of the assembly kinds is still accepted when it carries
            // cycle properties or descriptor sorting. The null result then means that no assembly
            // instructions are set, and the other two getters read those parts.
            if (tableNode.SelectSingleNode("CycleProperties") != null || tableNode.SelectSingleNode("TableDescriptorSorting") != null)
                return null;
            // Any other content is rejected, including an empty Table element, and the exception
            // message carries the element's full XML.
            throw new ConfigReaderException("GetTsTableAsmAndGeneration() Invalid type XML: " + tableNode.OuterXml);
        }

        //Get the event descriptions of an EIT subtable made from scratch
        private static ValueType[] GetEvents(XmlNode gNode)
        {
            // Event children are read in document order into boxed EventDescriptionType values. An
            // element without Event children gives an empty array.
            XmlNodeList eventNodes = gNode.SelectNodes("Event");
            ValueType[] events = new ValueType[eventNodes.Count];
            for (int i = 0; i < eventNodes.Count; i++)
                events[i] = new EventDescriptionType(CXmlAttributes.GetEventIdAttr(eventNodes[i]),
                    CXmlAttributes.GetEventTypeAttr(eventNodes[i]), CXmlAttributes.GetStartTimeAttr(eventNodes[i]),
                    CXmlAttributes.GetDurationAttr(eventNodes[i]), CXmlAttributes.GetRunningStatusAttr(eventNodes[i]),
                    CXmlAttributes.GetFreeCaModeAttr(eventNodes[i]), CXmlDescriptors.GetChildNewDescriptors(eventNodes[i]));
            return events;
        }

        //Get the descriptions of TSs of other networks in a NIT
        private static ValueType[] GetForeignTsDescriptions(XmlNode gNode)
        {
            // Only ForeignTs children are read here, each giving an original network id, a TS id
            // and new descriptors. Unlike the BAT form, no Svc children are read.
            XmlNodeList tsNodes = gNode.SelectNodes("ForeignTs");
            ValueType[] tss = new ValueType[tsNodes.Count];
            for (int i = 0; i < tsNodes.Count; i++)
                tss[i] = new ForeignNitTsDescriptionType(CXmlAttributes.GetOnwIdAttr(tsNodes[i]), CXmlAttributes.GetTsIdAttr(tsNodes[i]),
                                                         CXmlDescriptors.GetChildNewDescriptors(tsNodes[i]));
            return tss;
        }

        //Get the descriptions of TSs of the own network in a NIT
        private static ValueType[] GetNativeTsDescriptions(XmlNode gNode)
        {
            // NativeTs children of a NIT take a TS selector and new descriptors, without the
            // service selectors that the BAT form reads.
            XmlNodeList tsNodes = gNode.SelectNodes("NativeTs");
            ValueType[] tss = new ValueType[tsNodes.Count];
            for (int i = 0; i < tsNodes.Count; i++)
                tss[i] = new NativeNitTsDescriptionType(CXmlSelectors.GetTsSelector(tsNodes[i].SelectSingleNode("TsSelector")),
                                                        CXmlDescriptors.GetChildNewDescriptors(tsNodes[i]));
            return tss;
        }

        //Get a descriptor composition: the descriptors kept and the new ones
        private static ValueType GetDescrComposition(XmlNode gNode)
        {
            // Both halves of the composition are read from the same element. They are the subset
            // of existing descriptors named by its DescrSubsetSelector child and the new
            // descriptors below it.
            return new DescrCompositionType(CXmlSelectors.GetDescrSubsetSelector(gNode.SelectSingleNode("DescrSubsetSelector")),
                                            CXmlDescriptors.GetChildNewDescriptors(gNode));
        }

        //Get the cycle properties of a table
        public static ValueType GetTsTableCycleProperties(XmlNode gNode, TableIdType tableId, ref bool bCustomTable)
        {
            // The same lookup as for the assembly instructions, so the flag is set even when the
            // table has no cycle properties.
            XmlNode tableNode = GetTableNode(gNode, tableId, ref bCustomTable);
            if (tableNode == null)
                return null;

            // A table element without a CycleProperties child gives null rather than default
            // values.
            XmlNode node = tableNode.SelectSingleNode("CycleProperties");
            if (node == null)
                return null;

            // The table id is copied from the caller into the properties. The rates, distance,
            // priority, version number and version time are attributes of CycleProperties.
            return new TableCyclePropertiesType(tableId, CXmlAttributes.GetMinimumCycleRateAttr(node),
                                                CXmlAttributes.GetTargetCycleRateAttr(node),
                                                CXmlAttributes.GetMinimumSectionDistanceAttr(node),
                                                CXmlAttributes.GetPriorityAttr(node), CXmlAttributes.GetVersionNrAttr(node),
                                                CXmlAttributes.GetMinimumVersionTimeAttr(node));
        }

        //Get the descriptor sorting of a table
        public static DescrSortOrderType[] GetTsTableDescrSorting(XmlNode gNode, TableIdType tableId, ref bool bCustomTable)
        {
            XmlNode tableNode = GetTableNode(gNode, tableId, ref bCustomTable);
            // Both a missing table and a table without a TableDescriptorSorting child give null,
            // which the writer's null check also treats as nothing to write.
            if (tableNode == null || tableNode.SelectSingleNode("TableDescriptorSorting") == null)
                return null;

            // The table element itself is passed on, not its TableDescriptorSorting child. The
            // writer likewise hands the table element to SetTableDescriptorSorting.
            return CXmlDescriptors.GetTableDescriptorSorting(tableNode);
        }

        //Get the table parameters of the output
        public static ValueType GetTsTableParams(XmlNode gNode)
        {
            // The name indexer of XmlAttributeCollection returns null for an absent attribute, so
            // a node without Bitrate yields null and no parameters.
            if (gNode == null || gNode.Attributes["Bitrate"] == null)
                return null;

            // The maximum table bitrate is the only table parameter read.
            return new TableParamsType(CXmlAttributes.GetBitrate(gNode));
        }
    }

    //-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.
    /// <summary>
    /// static class for writing the table assembly of an output to an XML configuration file.
    /// </summary>
    internal class CXmlTableAssembly2
    {
        //==================  static gLogging  ==================

        static CLogging m_gLogging                              ; //static logging instance 

        //==================  constructors  ==================

        //XML table assembly class constructor (with logging levels)
        public CXmlTableAssembly2(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, Int32 iLogLevel)
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        //XML table assembly class constructor (without logging levels)
        public CXmlTableAssembly2()
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging();
        }

        //Get or create the Table node of the given table id in the TsTableAssembly node of the output
        private static XmlElement GetOrCreateTableNode(XmlDocument xmlDoc, XmlNode outNode, TableIdType tableId, bool isCustomTable)
        {
            // This banner text is passed along with the TsTableAssembly lookup on the output node.
            string comment = " ************************************************************************************ \n" +
                             " =*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*= Table Assembly =*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=* \n" +
                             " ************************************************************************************ ";
            // Table elements are stored under the output's TsTableAssembly element, which is
            // looked up, or created when missing, on each call.
            XmlElement asmNode = ConfigUtils.GetOrCreateXmlElem(xmlDoc, outNode, "TsTableAssembly", comment);
            string name = isCustomTable ? "CustomTable" : "Table";
            // Only elements with the requested name are searched. A Table and a CustomTable with
            // the same id are therefore kept as separate elements here, while the reader returns
            // whichever comes first.
            foreach (XmlNode node in asmNode.SelectNodes(name))
            {
                if (CXmlAttributes.GetTableIdAttr(node) == tableId)
                    return (XmlElement)node;
            }
            // A table id with no element yet gets a new child that carries only its table id
            // attribute. The Set methods then add the assembly, cycle or sorting children under
            // it.
            XmlElement tableNode = ConfigUtils.CreateXmlChildElem(xmlDoc, asmNode, name, "");
            CXmlAttributes.SetTableIdAttr(tableNode, tableId);
            return tableNode;
        }

        //Set the assembly and generation instructions of a table
        public static void SetTsTableAsmAndGeneration(XmlDocument xmlDoc, XmlNode outNode, TableIdType tableId,
                                                      bool isCustomTable, TableAsmAndGenType tableAsm)
        {
            // A null output node or a null instruction writes nothing. Because the check comes
            // before the lookup, no empty table element is created either.
            if (outNode == null || tableAsm == null)
                return;

            // Each branch below writes the element name that GetTsTableAsmAndGeneration tests for,
            // so reading back yields the same instruction kind. Its assembly child is created
            // inside the branch.
            XmlElement tableNode = GetOrCreateTableNode(xmlDoc, outNode, tableId, isCustomTable);
            if (tableAsm is TableNotGeneratedType)
                ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "NotGenerated", "");
            else if (tableAsm is TableFromTsCompositionType)
                ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "FromTsComposition", "");
            else if (tableAsm is TdtFromScratchType)
                ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "TdtFromScratch", "");
            else if (tableAsm is SdtActualTableFromSdtOtherType)
            {
                // The two TS selectors are written under the names the reader asks for,
                // TsInSelector and TsSdtSelector.
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "SdtActualFromSdtOther", "");
                CXmlSelectors.SetTsSelector(xmlDoc, node, ((SdtActualTableFromSdtOtherType)tableAsm).m_gTsInSel, "TsInSelector");
                CXmlSelectors.SetTsSelector(xmlDoc, node, ((SdtActualTableFromSdtOtherType)tableAsm).m_gTsSdtSel, "TsSdtSelector");
            }
            else if (tableAsm is NitActualTableFromNitOtherType)
            {
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "NitActualFromNitOther", "");
                CXmlSelectors.SetTsSelector(xmlDoc, node, ((NitActualTableFromNitOtherType)tableAsm).m_gTsInSel, "TsInSelector");
                // The network selector call takes no element name argument, unlike the TS selector
                // calls in this method.
                CXmlSelectors.SetNwSelector(xmlDoc, node, ((NitActualTableFromNitOtherType)tableAsm).m_gNwSel);
            }
            else if (tableAsm is NitActualTableFromScratchType)
            {
                NitActualTableFromScratchType nit = (NitActualTableFromScratchType)tableAsm;
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "NitActualFromScratch", "");
                // The service list flag is written first as an attribute. After it come the
                // first-loop descriptors and the foreign and native TS entries as children.
                CXmlAttributes.SetAutoGenSvcListDescrFlag(node, nit.m_bAutoGenerateSvcList);
                CXmlDescriptors.SetNewDescriptors(xmlDoc, node, nit.m_gNit1LoopDescrs);
                SetTsDescriptions(xmlDoc, node, nit.m_gNitForeignTsDescriptions);
                // Both arrays go through SetTsDescriptions, which picks ForeignTs or NativeTs from
                // each item's type. The reader selects the two by name, so their order does not
                // matter.
                SetTsDescriptions(xmlDoc, node, nit.m_gNitNativeTsDescriptions);
            }
            else if (tableAsm is NitActualTableFromNitActual)
            {
                NitActualTableFromNitActual nit = (NitActualTableFromNitActual)tableAsm;
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "NitActualFromNitActual", "");
                CXmlAttributes.SetAutoGenSvcListDescrFlag(node, nit.m_bAutoGenerateSvcList);
                CXmlSelectors.SetTsSelector(xmlDoc, node, nit.m_gTsInSel, "TsInSelector");
                SetDescrComposition(xmlDoc, node, nit.m_gNit1LoopDescrComp);
                CXmlSelectors.SetTsSubsetSelector(xmlDoc, node, nit.m_TsSubsetSelection);
                // A null adaptation array writes no TsAdaptation elements, and the reader then
                // builds an empty array.
                for (int i = 0; nit.m_gNit2LoopAdaptations != null && i < nit.m_gNit2LoopAdaptations.Length; i++)
                {
                    // Each element is unboxed from ValueType. An item of another type makes the
                    // cast throw an InvalidCastException.
                    Nit2LoopAdaptationsType adap = (Nit2LoopAdaptationsType)nit.m_gNit2LoopAdaptations[i];
                    XmlElement adapNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "TsAdaptation", "");
                    CXmlSelectors.SetTsSelector(xmlDoc, adapNode, adap.m_gTsSel);
                    CXmlAttributes.SetNewOnwIdAttr(adapNode, adap.m_NewOnwId);
                    CXmlAttributes.SetNewTsIdAttr(adapNode, adap.m_NewTsId);
                    // A null composition on an adaptation writes nothing; see SetDescrComposition.
                    SetDescrComposition(xmlDoc, adapNode, adap.m_gNit2LoopComposition);
                }
                SetTsDescriptions(xmlDoc, node, nit.m_gNitForeignTsDescriptions);
                SetTsDescriptions(xmlDoc, node, nit.m_gNitNativeTsDescriptions);
            }
            else if (tableAsm is TableExternallySuppliedType)
            {
                TableExternallySuppliedType supplied = (TableExternallySuppliedType)tableAsm;
                // The table id is not written on this element. It already sits on the table
                // element, and the reader takes it from its caller's argument.
                ExternalTablePropertiesType props = supplied.m_ExternalTableProperties;
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "ExternallySupplied", "");
                CXmlAttributes.SetPidAttr(node, props.m_Pid);
                CXmlAttributes.SetVersionMgmtFlagAttr(node, props.m_bVersionMgmt);
                CXmlAttributes.SetAddCrcFlagAttr(node, props.m_bAddCrc);
                CXmlAttributes.SetSyntaxIndicatorAttr(node, props.m_SyntaxIndicator);
                CXmlAttributes.SetPrivateIndicatorAttr(node, props.m_PrivateIndicator);
                // Each raw subtable becomes a SubTable element with one Section element for each
                // section. Only the raw section bytes are written, matching the reader, which
                // passes null for the second section part.
                for (int i = 0; supplied.m_gRawTableData != null && i < supplied.m_gRawTableData.Length; i++)
                {
                    XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "SubTable", "");
                    foreach (RawSectionDataType section in ((RawSubTableDataType)supplied.m_gRawTableData[i]).m_gRawSubTableData)
                        CXmlAttributes.SetSectionDataAttr(ConfigUtils.CreateXmlChildElem(xmlDoc, subNode, "Section", ""),
                                                          section.m_gRawSectionData);
                }
            }
            else if (tableAsm is BatTableAsmInstrType)
            {
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "Bat", "");
                // Every BAT subtable is cast to BatSubTableFromScratchType. Another subtable kind
                // makes the cast throw, because the reader builds no other kind.
                foreach (BatSubTableAsmInstrType sub in ((BatTableAsmInstrType)tableAsm).m_gBatSubTableAsmInstrs)
                {
                    BatSubTableFromScratchType bouquet = (BatSubTableFromScratchType)sub;
                    XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "Bouquet", "");
                    CXmlAttributes.SetBouquetIdAttr(subNode, bouquet.m_BouquetId);
                    CXmlDescriptors.SetNewDescriptors(xmlDoc, subNode, bouquet.m_gBat1LoopDescrs);
                    for (int i = 0; bouquet.m_gNativeBatTsDescriptions != null && i < bouquet.m_gNativeBatTsDescriptions.Length; i++)
                    {
                        NativeBatTsDescriptionType ts = (NativeBatTsDescriptionType)bouquet.m_gNativeBatTsDescriptions[i];
                        XmlElement tsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, subNode, "NativeTs", "");
                        CXmlSelectors.SetTsSelector(xmlDoc, tsNode, ts.m_gTsSel);
                        // Service selectors are written one by one onto the NativeTs element,
                        // where the reader's GetSvcSelectors finds them again.
                        for (int j = 0; ts.m_gSvcSels != null && j < ts.m_gSvcSels.Length; j++)
                            CXmlSelectors.SetSvcSelector(xmlDoc, tsNode, ts.m_gSvcSels[j]);
                        CXmlDescriptors.SetNewDescriptors(xmlDoc, tsNode, ts.m_gNewTsDescrs);
                    }
                    for (int i = 0; bouquet.m_gForeignBatTsDescriptions != null && i < bouquet.m_gForeignBatTsDescriptions.Length; i++)
                    {
                        ForeignBatTsDescriptionType ts = (ForeignBatTsDescriptionType)bouquet.m_gForeignBatTsDescriptions[i];
                        XmlElement tsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, subNode, "ForeignTs", "");
                        CXmlAttributes.SetOnwIdAttr(tsNode, ts.m_OnwId);
                        CXmlAttributes.SetTsIdAttr(tsNode, ts.m_TsId);
                        // Each service id and type pair becomes one Svc child, the form the reader
                        // turns back into SvcParType values.
                        for (int j = 0; ts.m_gSvcPars != null && j < ts.m_gSvcPars.Length; j++)
                        {
                            XmlElement svcNode = ConfigUtils.CreateXmlChildElem(xmlDoc, tsNode, "Svc", "");
                            CXmlAttributes.SetSvcIdAttr(svcNode, ts.m_gSvcPars[j].SvcId);
                            CXmlAttributes.SetSvcTypeAttr(svcNode, ts.m_gSvcPars[j].SvcType);
                        }
                        CXmlDescriptors.SetNewDescriptors(xmlDoc, tsNode, ts.m_gNewTsDescrs);
                    }
                }
            }
            else if (tableAsm is EitActualTableAsmInstrType)
            {
                EitActualTableAsmInstrType eit = (EitActualTableAsmInstrType)tableAsm;
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "EitActual", "");
                // The enum is stored as a boolean attribute, so Yes gives true and No gives false.
                // This mirrors the reader's mapping.
                CXmlAttributes.SetBooleanAttrValue(node, "DefaultSubtable", eit.m_eDefaultSubtable == DefaultEitSubtable.Yes);
                CXmlAttributes.SetNum3HourSegmentsAttr(node, eit.m_iMaxNrSegments);
                CXmlAttributes.SetFilterPfEventsAttr(node, eit.m_bFilterPfEvents);
                // The subtables are written in array order, and the reader keeps document order,
                // so the order survives a round trip.
                foreach (EitActualSubTableAsmInstrType sub in eit.m_gEitActualSubTableAsmInstrs)
                {
                    if (sub is EitActualSubTableFromEitOtherType)
                    {
                        XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromEitOther", "");
                        CXmlSelectors.SetTsSelector(xmlDoc, subNode, ((EitActualSubTableFromEitOtherType)sub).m_gTsInSel, "TsInSelector");
                        CXmlSelectors.SetTsSelector(xmlDoc, subNode, ((EitActualSubTableFromEitOtherType)sub).m_gTsEitSel, "TsEitSelector");
                    }
                    else if (sub is EitActualSubTableFromCompositionType)
                        CXmlSelectors.SetSvcSelector(xmlDoc, ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromComposition", ""),
                                                     ((EitActualSubTableFromCompositionType)sub).m_gSvcSel);
                    else
                    {
                        XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromScratch", "");
                        CXmlSelectors.SetSvcSelector(xmlDoc, subNode, ((EitActualSubTableFromScratchType)sub).m_gSvcSel);
                        SetEvents(xmlDoc, subNode, ((EitActualSubTableFromScratchType)sub).m_gEventDescriptions);
                    }
                }
            }
            else if (tableAsm is EitOtherTableAsmInstrType)
            {
                EitOtherTableAsmInstrType eit = (EitOtherTableAsmInstrType)tableAsm;
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "EitOther", "");
                CXmlAttributes.SetNum3HourSegmentsAttr(node, eit.m_iMaxNrSegments);
                CXmlAttributes.SetFilterPfEventsAttr(node, eit.m_bFilterPfEvents);
                foreach (EitOtherSubTableAsmInstrType sub in eit.m_gEitOtherSubTableAsmInstrs)
                {
                    if (sub is EitOtherSubTableFromEitActualType)
                    {
                        XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromEitActual", "");
                        // The selector written here comes from the field named m_gTsInOutSel. The
                        // per-subtable segment count sits on the FromEitActual element.
                        CXmlSelectors.SetTsSelector(xmlDoc, subNode, ((EitOtherSubTableFromEitActualType)sub).m_gTsInOutSel);
                        CXmlAttributes.SetNum3HourSegmentsAttr(subNode, ((EitOtherSubTableFromEitActualType)sub).m_iMaxNrSegments);
                    }
                    else if (sub is EitOtherSubTableFromEitOtherType)
                    {
                        // FromEitOther writes a TS selector, a TS subset selector and its own
                        // segment count, the three values the reader takes.
                        XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromEitOther", "");
                        CXmlSelectors.SetTsSelector(xmlDoc, subNode, ((EitOtherSubTableFromEitOtherType)sub).m_gTsInSel);
                        CXmlSelectors.SetTsSubsetSelector(xmlDoc, subNode, ((EitOtherSubTableFromEitOtherType)sub).m_TsEitSubset);
                        CXmlAttributes.SetNum3HourSegmentsAttr(subNode, ((EitOtherSubTableFromEitOtherType)sub).m_iMaxNrSegments);
                    }
                    else
                    {
                        // The remaining EIT other subtables are cast as FromScratch and written
                        // with their network, TS and service ids plus their events.
                        EitOtherSubTableFromScratchType scratch = (EitOtherSubTableFromScratchType)sub;
                        XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromScratch", "");
                        CXmlAttributes.SetOnwIdAttr(subNode, scratch.m_OnwId);
                        CXmlAttributes.SetTsIdAttr(subNode, scratch.m_TsId);
                        CXmlAttributes.SetSvcIdAttr(subNode, scratch.m_SvcId);
                        SetEvents(xmlDoc, subNode, scratch.m_gEventDescriptions);
                    }
                }
            }
            else if (tableAsm is SdtOtherTableAsmInstrType)
            {
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "SdtOther", "");
                foreach (SdtOtherSubTableAsmInstrType sub in ((SdtOtherTableAsmInstrType)tableAsm).m_gSdtOtherSubTableAsmInstrs)
                {
                    // An SDT other subtable copied from the SDT actual needs only its TS selector,
                    // written under FromSdtActual.
                    if (sub is SdtOtherSubTableFromSdtActualType)
                        CXmlSelectors.SetTsSelector(xmlDoc, ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromSdtActual", ""),
                                                    ((SdtOtherSubTableFromSdtActualType)sub).m_gTsInOutSel);
                    else if (sub is SdtOtherSubTableFromSdtOtherType)
                    {
                        XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromSdtOther", "");
                        CXmlSelectors.SetTsSelector(xmlDoc, subNode, ((SdtOtherSubTableFromSdtOtherType)sub).m_gTsInSel);
                        CXmlSelectors.SetTsSubsetSelector(xmlDoc, subNode, ((SdtOtherSubTableFromSdtOtherType)sub).m_TsSdtSubset);
                    }
                    else
                    {
                        // From-scratch SDT other subtables keep their original network id and TS
                        // id as attributes, and one Svc child is written for each service
                        // description.
                        SdtOtherSubTableFromScratchType scratch = (SdtOtherSubTableFromScratchType)sub;
                        XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromScratch", "");
                        CXmlAttributes.SetOnwIdAttr(subNode, scratch.m_OnwId);
                        CXmlAttributes.SetTsIdAttr(subNode, scratch.m_TsId);
                        // A null service array writes a FromScratch element without Svc children,
                        // which the reader turns into an empty array.
                        for (int i = 0; scratch.m_gSvcDescriptions != null && i < scratch.m_gSvcDescriptions.Length; i++)
                        {
                            SvcDescriptionType svc = (SvcDescriptionType)scratch.m_gSvcDescriptions[i];
                            XmlElement svcNode = ConfigUtils.CreateXmlChildElem(xmlDoc, subNode, "Svc", "");
                            CXmlAttributes.SetSvcIdAttr(svcNode, svc.m_SvcId);
                            CXmlAttributes.SetEitSchedFlagAttr(svcNode, svc.m_EitSchedFlag);
                            CXmlAttributes.SetEitPfFlagAttr(svcNode, svc.m_EitPfFlag);
                            CXmlAttributes.SetRunningStatusAttr(svcNode, svc.m_RunningStatus);
                            CXmlAttributes.SetFreeCaModeAttr(svcNode, svc.m_FreeCaMode);
                            CXmlDescriptors.SetNewDescriptors(xmlDoc, svcNode, svc.m_gSvcDescrs);
                        }
                    }
                }
            }
            else if (tableAsm is NitOtherTableAsmInstrType)
            {
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "NitOther", "");
                foreach (NitOtherSubTableAsmInstrType sub in ((NitOtherTableAsmInstrType)tableAsm).m_gNitOtherSubTableAsmInstrs)
                {
                    // NIT other subtables are written with the same three names the reader
                    // recognises: FromNitActual, FromNitOther and FromScratch.
                    if (sub is NitOtherSubTableFromNitActualType)
                        CXmlSelectors.SetTsSelector(xmlDoc, ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromNitActual", ""),
                                                    ((NitOtherSubTableFromNitActualType)sub).m_gTsInOutSel);
                    else if (sub is NitOtherSubTableFromNitOtherType)
                    {
                        XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromNitOther", "");
                        CXmlSelectors.SetTsSelector(xmlDoc, subNode, ((NitOtherSubTableFromNitOtherType)sub).m_gTsInSel);
                        CXmlSelectors.SetNwSubsetSelector(xmlDoc, subNode, ((NitOtherSubTableFromNitOtherType)sub).m_NwSubset);
                    }
                    else
                    {
                        // A from-scratch NIT other writes only foreign TS entries, matching the
                        // reader, which reads only ForeignTs for this kind.
                        NitOtherSubTableFromScratchType scratch = (NitOtherSubTableFromScratchType)sub;
                        XmlElement subNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "FromScratch", "");
                        CXmlAttributes.SetNwIdAttr(subNode, scratch.m_NwId);
                        CXmlDescriptors.SetNewDescriptors(xmlDoc, subNode, scratch.m_gNit1LoopDescrs);
                        SetTsDescriptions(xmlDoc, subNode, scratch.m_gNitForeignTsDescriptions);
                    }
                }
            }
            else if (tableAsm is TotFromScratchType)
                CXmlDescriptors.SetNewDescriptors(xmlDoc, ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "TotFromScratch", ""),
                               ((TotFromScratchType)tableAsm).m_gNewTotLoopDescrs);
            else if (tableAsm is TotFromTotType)
            {
                // The TOT copied from another TOT writes its source TS selector, its descriptor
                // subset selector and its new descriptors under one TotFromTot element.
                TotFromTotType tot = (TotFromTotType)tableAsm;
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, tableNode, "TotFromTot", "");
                CXmlSelectors.SetTsSelector(xmlDoc, node, tot.m_gTsSel);
                CXmlSelectors.SetDescrSubsetSelector(xmlDoc, node, tot.m_DescrSubsetSel);
                CXmlDescriptors.SetNewDescriptors(xmlDoc, node, tot.m_gNewTotLoopDescrs);
            }
            else
                throw new ConfigReaderException("SetTsTableAsmAndGeneration() " + tableAsm.GetType().Name + " not supported");
        }

        //Set the descriptions of TSs in a NIT: of other networks (ForeignTs) or of the own network (NativeTs)
        private static void SetTsDescriptions(XmlDocument xmlDoc, XmlElement parentNode, ValueType[] tss)
        {
            // A null array writes nothing. Items are written in array order, each as ForeignTs or
            // NativeTs according to its type.
            for (int i = 0; tss != null && i < tss.Length; i++)
            {
                // Anything that is not a foreign description is unboxed as a native one, so an
                // item of a third type makes the cast throw.
                if (tss[i] is ForeignNitTsDescriptionType)
                {
                    ForeignNitTsDescriptionType ts = (ForeignNitTsDescriptionType)tss[i];
                    XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "ForeignTs", "");
                    CXmlAttributes.SetOnwIdAttr(node, ts.m_OnwId);
                    CXmlAttributes.SetTsIdAttr(node, ts.m_TsId);
                    CXmlDescriptors.SetNewDescriptors(xmlDoc, node, ts.m_gNewTsDescrs);
                }
                else
                {
                    NativeNitTsDescriptionType ts = (NativeNitTsDescriptionType)tss[i];
                    XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "NativeTs", "");
                    CXmlSelectors.SetTsSelector(xmlDoc, node, ts.m_gTsSel);
                    CXmlDescriptors.SetNewDescriptors(xmlDoc, node, ts.m_gNewTsDescrs);
                }
            }
        }

        //Set a descriptor composition: the descriptors kept and the new ones
        private static void SetDescrComposition(XmlDocument xmlDoc, XmlElement node, ValueType descrComp)
        {
            // A null composition writes neither the subset selector nor any descriptors under the
            // given element.
            if (descrComp == null)
                return;

            // The subset selector and the new descriptors are written onto the same element.
            // GetDescrComposition reads both halves from that one element.
            DescrCompositionType comp = (DescrCompositionType)descrComp;
            CXmlSelectors.SetDescrSubsetSelector(xmlDoc, node, comp.m_DescrSubsetSel);
            CXmlDescriptors.SetNewDescriptors(xmlDoc, node, comp.m_gNewDescrs);
        }

        //Set the event descriptions of an EIT subtable made from scratch
        private static void SetEvents(XmlDocument xmlDoc, XmlElement parentNode, ValueType[] events)
        {
            // A null events array writes no Event elements. Each event keeps its position in the
            // array as document order.
            for (int i = 0; events != null && i < events.Length; i++)
            {
                // Each event is unboxed from ValueType, so an element of another type makes the
                // cast throw.
                EventDescriptionType ev = (EventDescriptionType)events[i];
                XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "Event", "");
                CXmlAttributes.SetEventIdAttr(node, ev.m_EventId);
                CXmlAttributes.SetEventTypeAttr(node, ev.m_EventType);
                CXmlAttributes.SetStartTimeAttr(node, ev.m_StartTime);
                CXmlAttributes.SetDurationAttr(node, ev.m_Duration);
                CXmlAttributes.SetRunningStatusAttr(node, ev.m_RunningStatus);
                CXmlAttributes.SetFreeCaModeAttr(node, ev.m_FreeCaMode);
                CXmlDescriptors.SetNewDescriptors(xmlDoc, node, ev.m_gEventDescrs);
            }
        }

        //Set the cycle properties of a table
        public static void SetTsTableCycleProperties(XmlDocument xmlDoc, XmlNode outNode, TableIdType tableId,
                                                     bool isCustomTable, ValueType tableProps)
        {
            // Nothing is written, and no table element is created, when the output node or the
            // properties are null.
            if (outNode == null || tableProps == null)
                return;

            // The properties arrive boxed as ValueType and are unboxed here. Another value type
            // makes the cast throw.
            TableCyclePropertiesType props = (TableCyclePropertiesType)tableProps;
            // The table element is found or created first, and the CycleProperties child is then
            // created under it.
            XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, GetOrCreateTableNode(xmlDoc, outNode, tableId, isCustomTable),
                                                             "CycleProperties", "");
            // The minimum and target cycle rates are always written, unlike the optional values
            // further down.
            CXmlAttributes.SetMinimumCycleRateAttr(node, props.m_MinimumCycleRate);
            CXmlAttributes.SetTargetCycleRateAttr(node, props.m_TargetCycleRate);
            // An undefined value is left out: the reader takes a missing attribute as undefined
            if (!props.m_MinimumSectionDistance.IsUndefined)
                CXmlAttributes.SetMinimumSectionDistanceAttr(node, props.m_MinimumSectionDistance);
            // Priority is also written unconditionally. Only the section distance, version number
            // and minimum version time are skipped when undefined.
            CXmlAttributes.SetPriorityAttr(node, props.m_Priority);
            if (!props.m_VersionNr.IsUndefined)
                CXmlAttributes.SetVersionNrAttr(node, props.m_VersionNr);
            if (!props.m_MinimumVersionTime.IsUndefined)
                CXmlAttributes.SetMinimumVersionTimeAttr(node, props.m_MinimumVersionTime);
        }

        //Set the descriptor sorting of a table
        public static void SetTsTableDescrSorting(XmlDocument xmlDoc, XmlNode outNode, TableIdType tableId,
                                                  bool isCustomTable, DescrSortOrderType[] descrSorting)
        {
            // A null sorting array writes nothing, matching the reader's null for a missing
            // TableDescriptorSorting child.
            if (outNode == null || descrSorting == null)
                return;

            // The table element is handed over whole, and SetTableDescriptorSorting adds the
            // sorting under it. The reader likewise passes the table element to
            // GetTableDescriptorSorting.
            CXmlDescriptors.SetTableDescriptorSorting(xmlDoc, GetOrCreateTableNode(xmlDoc, outNode, tableId, isCustomTable),
                                                      descrSorting);
        }

        //Set the table parameters of the output
        public static void SetTsTableParams(XmlDocument xmlDoc, XmlNode outNode, ValueType tableParams)
        {
            // Null parameters write no Bitrate attribute, which the reader then reports as null.
            if (outNode == null || tableParams == null)
                return;

            // The bitrate is stored as an attribute of the TsTableAssembly element.
            // GetTsTableParams reads Bitrate from whatever node it is given, so a round trip needs
            // that element passed to it.
            CXmlAttributes.SetBitrate(ConfigUtils.GetOrCreateXmlElem(xmlDoc, outNode, "TsTableAssembly", ""),
                                      ((TableParamsType)tableParams).m_MaxTableBitrate);
        }
    }
}
