/*
 * Converts transport-stream output and input parameters between typed parameter objects and XML
 * configuration nodes, and also handles an input's time correction and per-table properties. On
 * the read side, each private Get method takes the node of one transmission standard, reads its
 * attributes one by one through CXmlAttributes and passes them to the matching constructor. On the
 * write side, SetTsOutPars and SetTsInPars add a commented TsOutPars or TsInPars element and pick
 * the standard by testing the runtime type of the parameter object. They then write one child
 * element whose name and nested children (DSlice, Plp, Fef, Layer, RelativeTs, Slots, LayerA to
 * LayerC) match what the Get methods look for. Structural problems raise ConfigReaderException.
 */
using System;
using System.Xml;
using GarleRio.Mux.CommonTypes;
using RemuxConfigDataTypes;

namespace RemuxConfigReader
{
    internal partial class CXmlTsOutPars
    {
        //Get the output parameters of one output standard
        //================================================
        private static TsOutParsType GetAsiOutPars(XmlNode node)
        {
            // Reads only the bitrate and transmit mode attributes of the node. The SPI reader
            // below reads the same two attributes, so only the element name written by
            // SetTsOutPars, ASI or SPI, tells the two apart.
            return new AsiOutParsType(CXmlAttributes.GetBitrate(node), CXmlAttributes.GetTransmitMode(node));
        }

        private static TsOutParsType GetSpiOutPars(XmlNode node)
        {
            // Same two attributes as ASI, wrapped in an SpiOutParsType instead.
            return new SpiOutParsType(CXmlAttributes.GetBitrate(node), CXmlAttributes.GetTransmitMode(node));
        }

        private static TsOutParsType GetIpOutPars(XmlNode node)
        {
            // Builds an IP output from nine attributes of one node. The false given to
            // GetIpProtocol and GetFecMode is the same argument GetIpInPars passes when reading an
            // IP input.
            return new IpOutParsType(CXmlAttributes.GetBitrate(node), CXmlAttributes.GetIpAddress(node),
                                     CXmlAttributes.GetIpPortNr(node), CXmlAttributes.GetIpProtocol(node, false),
                                     CXmlAttributes.GetFecMode(node, false), CXmlAttributes.GetFecNumRows(node),
                                     CXmlAttributes.GetFecNumCols(node), CXmlAttributes.GetIpTimeToLive(node),
                                     CXmlAttributes.GetNumTpPerIp(node));
        }

        private static TsOutParsType GetAtscOutPars(XmlNode node)
        {
            // An ATSC output carries no symbol rate or bitrate: just the constellation plus the
            // shared RF frequency and level attributes.
            return new AtscOutParsType(CXmlAttributes.GetAtscConstellation(node), CXmlAttributes.GetRfFrequency(node),
                                       CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetDvbcOutPars(XmlNode node)
        {
            // DVB-C reads a symbol rate and a QAM modulation type before the shared RF frequency
            // and level.
            return new DvbcOutParsType(CXmlAttributes.GetSymbolRate(node), CXmlAttributes.GetQamModulationType(node),
                                       CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetQambOutPars(XmlNode node)
        {
            // QAM-B swaps the symbol rate for an interleaving attribute; modulation, frequency and
            // level are read with the same getters as DVB-C.
            return new QambOutParsType(CXmlAttributes.GetQamModulationType(node), CXmlAttributes.GetQambInterleaving(node),
                                       CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetQamcOutPars(XmlNode node)
        {
            // Reads exactly the same four attributes as DVB-C; the two differ only in the
            // parameter type built and the element name SetTsOutPars writes for it.
            return new QamcOutParsType(CXmlAttributes.GetSymbolRate(node), CXmlAttributes.GetQamModulationType(node),
                                       CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetDvbsOutPars(XmlNode node)
        {
            // DVB-S uses its own modulation, code rate and rolloff getters, which are separate
            // from the DVB-S2 ones below.
            return new DvbsOutParsType(CXmlAttributes.GetSymbolRate(node), CXmlAttributes.GetDvbsModulationType(node),
                                       CXmlAttributes.GetDvbsCodeRate(node), CXmlAttributes.GetDvbsRolloff(node),
                                       CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetDvbs2OutPars(XmlNode node)
        {
            // The leading false, also passed to every DVB-S2 specific getter, marks plain DVB-S2.
            // SetTsOutPars reads it back through IsDvbS2X to write the element as DVBS2 rather
            // than DVBS2X.
            return new Dvbs2OutParsType(false, CXmlAttributes.GetSymbolRate(node),
                                        CXmlAttributes.GetDvbS2ModulationType(node, false), CXmlAttributes.GetDvbS2CodeRate(node, false),
                                        CXmlAttributes.GetDvbS2Pilots(node, false), CXmlAttributes.GetDvbS2FecFrameSize(node, false),
                                        CXmlAttributes.GetDvbS2Rolloff(node, false), CXmlAttributes.GetRfFrequency(node),
                                        CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetDvbs2XOutPars(XmlNode node)
        {
            // Same constructor and getters as GetDvbs2OutPars, but with true everywhere. This
            // makes the result a DVB-S2X output even though the type is the shared
            // Dvbs2OutParsType.
            return new Dvbs2OutParsType(true, CXmlAttributes.GetSymbolRate(node),
                                        CXmlAttributes.GetDvbS2ModulationType(node, true), CXmlAttributes.GetDvbS2CodeRate(node, true),
                                        CXmlAttributes.GetDvbS2Pilots(node, true), CXmlAttributes.GetDvbS2FecFrameSize(node, true),
                                        CXmlAttributes.GetDvbS2Rolloff(node, true), CXmlAttributes.GetRfFrequency(node),
                                        CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetDvbtOutPars(XmlNode node)
        {
            // DVB-T reads six OFDM attributes and then the RF frequency and level.
            return new DvbtOutParsType(CXmlAttributes.GetOfdmModulationType(node), CXmlAttributes.GetOfdmCodeRate(node),
                                       CXmlAttributes.GetOfdmBandwidth(node), CXmlAttributes.GetOfdmConstellation(node),
                                       CXmlAttributes.GetOfdmGuardInterval(node), CXmlAttributes.GetOfdmTransmissionMode(node),
                                       CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetDvbhOutPars(XmlNode node)
        {
            // DVB-H extends the DVB-T attribute set with interleaving, cell identifier, time
            // slicing and MPE-FEC. All of them are read from the same node.
            return new DvbhOutParsType(CXmlAttributes.GetOfdmModulationType(node), CXmlAttributes.GetOfdmCodeRate(node),
                                       CXmlAttributes.GetOfdmBandwidth(node), CXmlAttributes.GetOfdmConstellation(node),
                                       CXmlAttributes.GetOfdmGuardInterval(node), CXmlAttributes.GetOfdmInterleaving(node),
                                       CXmlAttributes.GetOfdmTransmissionMode(node), CXmlAttributes.GetOfdmCellIdentifier(node),
                                       CXmlAttributes.GetOfdmTimeSlicing(node), CXmlAttributes.GetOfdmMpeFec(node),
                                       CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetDmbthOutPars(XmlNode node)
        {
            // DMB-T/H and ADTB-T share the Dtmb attribute getters; the ModType passed first
            // records which of the two standards the object is.
            return new DmbthOutParsType(ModType.Dmbth, CXmlAttributes.GetDtmbBandwidth(node),
                                        CXmlAttributes.GetDtmbConstellation(node), CXmlAttributes.GetDtmbFrameHeader(node),
                                        CXmlAttributes.GetDtmbCodeRate(node), CXmlAttributes.GetDtmbInterleaverMode(node),
                                        CXmlAttributes.GetDtmbFrameNumbering(node), CXmlAttributes.GetRfFrequency(node),
                                        CXmlAttributes.GetRfLevel(node));
        }

        private static TsOutParsType GetAdtbtOutPars(XmlNode node)
        {
            // Same Dtmb attributes as DMB-T/H, plus a pilots attribute, with ModType.Adtbt as the
            // first argument.
            return new AdtbtOutParsType(ModType.Adtbt, CXmlAttributes.GetDtmbBandwidth(node),
                                        CXmlAttributes.GetDtmbConstellation(node), CXmlAttributes.GetDtmbFrameHeader(node),
                                        CXmlAttributes.GetDtmbCodeRate(node), CXmlAttributes.GetDtmbInterleaverMode(node),
                                        CXmlAttributes.GetDtmbFrameNumbering(node), CXmlAttributes.GetDtmbPilots(node),
                                        CXmlAttributes.GetRfFrequency(node),
                                        CXmlAttributes.GetRfLevel(node));
        }

        //DVB-C2: general and RF parameters on the node, the data slice and its PLP in child nodes
        private static TsOutParsType GetDvbc2OutPars(XmlNode node)
        {
            // Only the first DSlice child is used, and only its first Plp child. This matches
            // SetTsOutPars, which writes just DSlice0 and its Plp0.
            XmlNode dsNode = node.SelectSingleNode("DSlice");
            // When DSlice is absent plpNode stays null, so the single check below rejects both a
            // missing DSlice and a DSlice without a Plp.
            XmlNode plpNode = dsNode == null ? null : dsNode.SelectSingleNode("Plp");
            // The whole outer XML of the node goes into the message so the faulty element can be
            // found in the file.
            if (plpNode == null)
                throw new ConfigReaderException("GetDvbc2OutPars() DSlice/Plp missing XML: " + node.OuterXml);

            // The PLP is built first because the data slice constructor takes it as its last
            // argument. The PLP attributes are read from the Plp node, not from the parent.
            Dvbc2PlpParsType plp = new Dvbc2PlpParsType(CXmlAttributes.GetDvbc2PlpModulation(plpNode),
                CXmlAttributes.GetDvbc2PlpCodeRate(plpNode), CXmlAttributes.GetDvbc2PlpFec(plpNode),
                CXmlAttributes.GetDvbc2PlpIssy(plpNode), CXmlAttributes.GetDvbc2PlpIssyBufs(plpNode),
                CXmlAttributes.GetDvbc2PlpHem(plpNode), CXmlAttributes.GetDvbc2PlpNpd(plpNode),
                CXmlAttributes.GetDvbc2PlpHeaderCounter(plpNode), CXmlAttributes.GetDvbc2PlpTsRate(plpNode));
            // Data slice attributes come from the DSlice node, and the PLP built above is nested
            // inside the slice.
            Dvbc2DSliceParsType dslice = new Dvbc2DSliceParsType(CXmlAttributes.GetDvbc2DSliceType(dsNode),
                CXmlAttributes.GetDvbc2DSliceTunePosition(dsNode), CXmlAttributes.GetDvbc2DSliceOffsetLeft(dsNode),
                CXmlAttributes.GetDvbc2DSliceOffsetRight(dsNode), CXmlAttributes.GetDvbc2DSliceFecHdr(dsNode),
                CXmlAttributes.GetDvbc2DSliceTiDepth(dsNode), plp);
            // Network-wide values such as bandwidths, start frequency, network id and system id
            // are attributes of the DVBC2 node itself.
            Dvbc2GeneralType general = new Dvbc2GeneralType(CXmlAttributes.GetDvbc2Bandwidth(node),
                CXmlAttributes.GetDvbc2C2Bandwidth(node), CXmlAttributes.GetDvbc2StartFrequency(node),
                CXmlAttributes.GetDvbc2GuardInterval(node), CXmlAttributes.GetDvbc2ReservedTone(node),
                CXmlAttributes.GetDvbc2L1TiMode(node), CXmlAttributes.GetDvbc2NetworkId(node),
                CXmlAttributes.GetDvbc2SystemId(node));
            // RF frequency and level are read from the top node and wrapped in their own
            // Dvbc2RfType, as the third part of the output.
            return new Dvbc2OutParsType(general, dslice,
                new Dvbc2RfType(CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetRfLevel(node)));
        }

        //DVB-T2: general, T2 frame and RF parameters on the node, FEF (when enabled) and PLP in child nodes
        private static TsOutParsType GetDvbt2OutPars(XmlNode node)
        {
            // Unlike DVB-C2, the Plp node sits directly under the DVBT2 node and is mandatory; a
            // missing Plp throws before any attribute is read.
            XmlNode plpNode = node.SelectSingleNode("Plp");
            if (plpNode == null)
                throw new ConfigReaderException("GetDvbt2OutPars() Plp missing XML: " + node.OuterXml);
            // The Fef child is optional, and its absence is not an error.
            XmlNode fefNode = node.SelectSingleNode("Fef");

            // General T2 values, including network, system and cell ids and a separate DVB-T2
            // frequency, are all attributes of the DVBT2 node.
            Dvbt2T2GeneralType general = new Dvbt2T2GeneralType(CXmlAttributes.GetDvbt2Bandwidth(node),
                CXmlAttributes.GetDvbt2ExtBandwidth(node), CXmlAttributes.GetDvbt2FftMode(node),
                CXmlAttributes.GetDvbt2GuardInterval(node), CXmlAttributes.GetDvbt2L1Modulation(node),
                CXmlAttributes.GetDvbt2PilotPattern(node), CXmlAttributes.GetDvbt2Papr(node), CXmlAttributes.GetDvbt2Miso(node),
                CXmlAttributes.GetDvbt2NetworkId(node), CXmlAttributes.GetDvbt2SystemId(node),
                CXmlAttributes.GetDvbt2CellId(node), CXmlAttributes.GetDvbt2Frequency(node));
            // The number of T2 frames and data symbols come from the same node but are grouped
            // into a separate frame object.
            Dvbt2T2FrameType t2Frame = new Dvbt2T2FrameType(CXmlAttributes.GetDvbt2NumT2Frames(node),
                CXmlAttributes.GetDvbt2NumDataSymbols(node));
            // Without a Fef child the parameterless constructor is kept. SetTsOutPars writes a Fef
            // element only when the object's Enable is set; here the explicit constructor is given
            // true as its first argument.
            Dvbt2FefType fef = new Dvbt2FefType();
            if (fefNode != null)
                fef = new Dvbt2FefType(true, CXmlAttributes.GetDvbt2FefType(fefNode), CXmlAttributes.GetDvbt2FefS1(fefNode),
                    CXmlAttributes.GetDvbt2FefS2(fefNode), CXmlAttributes.GetDvbt2FefSignal(fefNode),
                    CXmlAttributes.GetDvbt2FefLength(fefNode), CXmlAttributes.GetDvbt2FefInterval(fefNode));
            // PLP parameters are read from the Plp child only; only one PLP is supported, matching
            // the single Plp0 written back.
            Dvbt2PlpType plp = new Dvbt2PlpType(CXmlAttributes.GetDvbt2PlpModulation(plpNode),
                CXmlAttributes.GetDvbt2PlpCodeRate(plpNode), CXmlAttributes.GetDvbt2PlpFec(plpNode),
                CXmlAttributes.GetDvbt2PlpIlType(plpNode), CXmlAttributes.GetDvbt2PlpIlLength(plpNode),
                CXmlAttributes.GetDvbt2PlpIssy(plpNode), CXmlAttributes.GetDvbt2PlpHem(plpNode),
                CXmlAttributes.GetDvbt2PlpRotation(plpNode), CXmlAttributes.GetDvbt2PlpNumBlocks(plpNode));
            return new Dvbt2OutParsType(general, t2Frame, fef, plp,
                new Dvbt2RfType(CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetRfLevel(node)));
        }

        //ISDB-S: the layers, the TS ids of the relative TSs and the slot ranges of each relative TS in child nodes
        private static TsOutParsType GetIsdbsOutPars(XmlNode node)
        {
            // The array has cNumLayers entries, and each Layer child fills the entry selected by
            // its layer attribute. A later Layer with the same index overwrites an earlier one,
            // and an index outside the array throws IndexOutOfRangeException.
            IsdbsLayerParsType[] layers = new IsdbsLayerParsType[IsdbsOutParsType.cNumLayers];
            foreach (XmlNode layerNode in node.SelectNodes("Layer"))
                layers[CXmlAttributes.GetIsdbsLayer(layerNode)] = new IsdbsLayerParsType(CXmlAttributes.GetIsdbsNumSlots(layerNode),
                                                                                       CXmlAttributes.GetIsdbsModCod(layerNode));
            // Every relative TS first gets the TS id 65535. RelativeTs children then overwrite
            // only the entries they name, so unnamed entries keep 65535 and are written back that
            // way by SetTsOutPars.
            TsIdType[] relTs2TsId = new TsIdType[IsdbsOutParsType.cNumTSs];
            for (int i = 0; i < relTs2TsId.Length; i++)
                relTs2TsId[i] = new TsIdType(65535);
            foreach (XmlNode tsNode in node.SelectNodes("RelativeTs"))
                relTs2TsId[CXmlAttributes.GetIsdbsRelativeTs(tsNode)] = CXmlAttributes.GetTsIdAttr(tsNode);
            // Slots not covered by any Slots range stay at relative TS 0, the int default. Each
            // range is inclusive at both ends, so min 2 and max 4 with relative TS 1 sets slots 2,
            // 3 and 4 to 1. A later overlapping range wins.
            int[] slot2RelTs = new int[IsdbsOutParsType.cNumSlots];
            foreach (XmlNode slotNode in node.SelectNodes("Slots"))
                for (int i = CXmlAttributes.GetIsdbsMinSlotNr(slotNode); i <= CXmlAttributes.GetIsdbsMaxSlotNr(slotNode); i++)
                    slot2RelTs[i] = CXmlAttributes.GetIsdbsRelativeTs(slotNode);
            // Emergency, RF frequency and level come from the ISDBS node, while the three arrays
            // built above carry the child element data.
            return new IsdbsOutParsType(CXmlAttributes.GetIsdbsEmergency(node), CXmlAttributes.GetRfFrequency(node),
                                        CXmlAttributes.GetRfLevel(node), relTs2TsId, slot2RelTs, layers);
        }

        //ISDB-T: the layers A, B and C in child nodes with their EMM streams, elementary streams and tables
        private static TsOutParsType GetIsdbtOutPars(XmlNode node)
        {
            // Missing LayerA, LayerB or LayerC children give null layers via GetIsdbtLayerPars,
            // and SetIsdbtLayerPars then skips them on writing.
            return new IsdbtOutParsType(CXmlAttributes.GetIsdbtBroadcastType(node), CXmlAttributes.GetIsdbtTransmissionMode(node),
                                        CXmlAttributes.GetIsdbtGuardInterval(node), CXmlAttributes.GetIsdbtPartialRx(node),
                                        CXmlAttributes.GetIsdbtEmergency(node), CXmlAttributes.GetIsdbtIipPid(node),
                                        CXmlAttributes.GetIsdbtDefaultLayer(node), CXmlAttributes.GetRfFrequency(node),
                                        CXmlAttributes.GetRfLevel(node), GetIsdbtLayerPars(node.SelectSingleNode("LayerA")),
                                        GetIsdbtLayerPars(node.SelectSingleNode("LayerB")), GetIsdbtLayerPars(node.SelectSingleNode("LayerC")));
        }

        /// <summary>
        /// Returned as ValueType so that the layer struct is boxed and null can stand for an absent
        /// layer.
        /// </summary>
        private static ValueType GetIsdbtLayerPars(XmlNode node)
        {
            if (node == null)
                return null;

            // The two nulls are passed as they are, and the EMM streams, elementary streams and
            // tables are read from the EmmStreams, ElemStreams and Tables children of the layer
            // node.
            return new IsdbtLayerParsType(CXmlAttributes.GetIsdbtNumSegments(node), CXmlAttributes.GetIsdbtModulationType(node),
                                          CXmlAttributes.GetIsdbtCodeRate(node), CXmlAttributes.GetIsdbtTimeInterleaving(node),
                                          null, null, GetEmmStreams(node.SelectSingleNode("EmmStreams")),
                                          GetElemStreams(node.SelectSingleNode("ElemStreams")), GetTables(node.SelectSingleNode("Tables")));
        }

        /// <summary>
        /// Write-side counterpart of GetIsdbtLayerPars, creating the LayerA, LayerB or LayerC
        /// element named by the caller.
        /// </summary>
        private static void SetIsdbtLayerPars(XmlDocument xmlDoc, XmlNode parentNode, string name, ValueType layerPars)
        {
            // A null layer writes no element at all, so reading the file back gives null for that
            // layer again.
            if (layerPars == null)
                return;

            // Unboxing requires layerPars to hold an IsdbtLayerParsType; any other boxed value
            // throws InvalidCastException.
            IsdbtLayerParsType layer = (IsdbtLayerParsType)layerPars;
            // The layer element is created before its attributes and nested stream and table
            // children are added to it.
            XmlElement node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, name, "");
            CXmlAttributes.SetIsdbtNumSegments(node, layer.NumSegments);
            CXmlAttributes.SetIsdbtModulationType(node, layer.ModulationType);
            CXmlAttributes.SetIsdbtCodeRate(node, layer.CodeRate);
            CXmlAttributes.SetIsdbtTimeInterleaving(node, layer.TimeInterleave);
            SetEmmStreams(xmlDoc, node, layer.EmmStreams);
            SetElemStreams(xmlDoc, node, layer.ElemStreams);
            SetTables(xmlDoc, node, layer.Tables);
        }

        //Set output parameters
        //=====================
        public static void SetTsOutPars(XmlDocument xmlDoc, XmlNode outNode, IoItfType ioItf, TsOutParsType tsOutPars)
        {
            //The outNode should be valid but check just in case
            if (outNode == null)
                throw new ConfigReaderException(string.Format("SetTsOutPars() invalid TsOut"));

            //Nothing to write without parameters
            if (tsOutPars == null)
                return;

            // The dashed text is passed to CreateXmlChildElem together with the TsOutPars element,
            // as the same kind of separator used for input, time correction and table properties.
            string comment = " -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- TS output parameters -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- ";
            // All standard-specific elements below are children of this TsOutPars element, one per
            // call.
            XmlElement parsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, outNode, "TsOutPars", comment);
            XmlElement node;

            // ASI and SPI share a branch because both carry only a bitrate and transmit mode.
            if (tsOutPars is AsiOutParsType || tsOutPars is SpiOutParsType)
            {
                // The flag picks the element name and which cast is used to reach the two
                // properties.
                bool asi = tsOutPars is AsiOutParsType;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, asi ? "ASI" : "SPI", "");
                CXmlAttributes.SetBitrate(node, asi ? ((AsiOutParsType)tsOutPars).Bitrate : ((SpiOutParsType)tsOutPars).Bitrate);
                CXmlAttributes.SetTransmitMode(node, asi ? ((AsiOutParsType)tsOutPars).TransmitMode : ((SpiOutParsType)tsOutPars).TransmitMode);
            }
            else if (tsOutPars is IpOutParsType)
            {
                // The IP branch writes the same nine values that GetIpOutPars reads, one attribute
                // per property.
                IpOutParsType ip = (IpOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "IP", "");
                CXmlAttributes.SetBitrate(node, ip.Bitrate);
                CXmlAttributes.SetIpAddress(node, ip.IpAddress);
                CXmlAttributes.SetIpPortNr(node, ip.IpPortNr);
                CXmlAttributes.SetIpProtocol(node, ip.Protocol);
                CXmlAttributes.SetFecMode(node, ip.FecMode);
                CXmlAttributes.SetFecNumRows(node, ip.FecNumRows);
                CXmlAttributes.SetFecNumCols(node, ip.FecNumCols);
                CXmlAttributes.SetIpTimeToLive(node, ip.IpTimeToLive);
                CXmlAttributes.SetNumTpPerIp(node, ip.NumTpPerIp);
            }
            else if (tsOutPars is AtscOutParsType)
            {
                // The order of the type tests matters only in that each parameter object matches
                // exactly one branch; unmatched types fall through to the final throw.
                AtscOutParsType atsc = (AtscOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "ATSC", "");
                CXmlAttributes.SetAtscConstellation(node, atsc.Constellation);
                CXmlAttributes.SetRfFrequency(node, atsc.RfFrequency);
                CXmlAttributes.SetRfLevel(node, atsc.RfLevel);
            }
            else if (tsOutPars is DvbcOutParsType)
            {
                // DVB-C writes the symbol rate and QAM modulation before the RF values.
                DvbcOutParsType dvbc = (DvbcOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DVBC", "");
                CXmlAttributes.SetSymbolRate(node, dvbc.SymbolRate);
                CXmlAttributes.SetQamModulationType(node, dvbc.ModulationType);
                CXmlAttributes.SetRfFrequency(node, dvbc.RfFrequency);
                CXmlAttributes.SetRfLevel(node, dvbc.RfLevel);
            }
            else if (tsOutPars is QambOutParsType)
            {
                // QAM-B writes interleaving where DVB-C writes a symbol rate.
                QambOutParsType qamb = (QambOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "QAMB", "");
                CXmlAttributes.SetQamModulationType(node, qamb.ModulationType);
                CXmlAttributes.SetQambInterleaving(node, qamb.Interleaving);
                CXmlAttributes.SetRfFrequency(node, qamb.RfFrequency);
                CXmlAttributes.SetRfLevel(node, qamb.RfLevel);
            }
            else if (tsOutPars is QamcOutParsType)
            {
                // QAM-C writes the same attributes as DVB-C under a QAMC element.
                QamcOutParsType qamc = (QamcOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "QAMC", "");
                CXmlAttributes.SetSymbolRate(node, qamc.SymbolRate);
                CXmlAttributes.SetQamModulationType(node, qamc.ModulationType);
                CXmlAttributes.SetRfFrequency(node, qamc.RfFrequency);
                CXmlAttributes.SetRfLevel(node, qamc.RfLevel);
            }
            else if (tsOutPars is DvbsOutParsType)
            {
                // DVB-S writes its own modulation, code rate and rolloff attributes, distinct from
                // the DVB-S2 setters.
                DvbsOutParsType dvbs = (DvbsOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DVBS", "");
                CXmlAttributes.SetSymbolRate(node, dvbs.SymbolRate);
                CXmlAttributes.SetDvbsModulationType(node, dvbs.ModulationType);
                CXmlAttributes.SetDvbsCodeRate(node, dvbs.CodeRate);
                CXmlAttributes.SetDvbsRolloff(node, dvbs.Rolloff);
                CXmlAttributes.SetRfFrequency(node, dvbs.RfFrequency);
                CXmlAttributes.SetRfLevel(node, dvbs.RfLevel);
            }
            else if (tsOutPars is Dvbs2OutParsType)
            {
                Dvbs2OutParsType dvbs2 = (Dvbs2OutParsType)tsOutPars;
                // IsDvbS2X chooses both the element name and the flag passed to each DVB-S2
                // setter, mirroring the true or false the two Get methods pass.
                bool s2x = dvbs2.IsDvbS2X;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, s2x ? "DVBS2X" : "DVBS2", "");
                CXmlAttributes.SetSymbolRate(node, dvbs2.SymbolRate);
                CXmlAttributes.SetDvbS2ModulationType(node, dvbs2.ModulationType, s2x);
                CXmlAttributes.SetDvbS2CodeRate(node, dvbs2.CodeRate, s2x);
                CXmlAttributes.SetDvbS2Pilots(node, dvbs2.Pilots, s2x);
                CXmlAttributes.SetDvbS2FecFrameSize(node, dvbs2.FecFrameSize, s2x);
                CXmlAttributes.SetDvbS2Rolloff(node, dvbs2.Rolloff, s2x);
                CXmlAttributes.SetRfFrequency(node, dvbs2.RfFrequency);
                CXmlAttributes.SetRfLevel(node, dvbs2.RfLevel);
            }
            else if (tsOutPars is DvbtOutParsType)
            {
                DvbtOutParsType dvbt = (DvbtOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DVBT", "");
                CXmlAttributes.SetOfdmModulationType(node, dvbt.ModulationType);
                CXmlAttributes.SetOfdmCodeRate(node, dvbt.CodeRate);
                CXmlAttributes.SetOfdmBandwidth(node, dvbt.Bandwidth);
                CXmlAttributes.SetOfdmConstellation(node, dvbt.Constellation);
                CXmlAttributes.SetOfdmGuardInterval(node, dvbt.GuardInterval);
                CXmlAttributes.SetOfdmTransmissionMode(node, dvbt.TransmissionMode);
                CXmlAttributes.SetRfFrequency(node, dvbt.RfFrequency);
                CXmlAttributes.SetRfLevel(node, dvbt.RfLevel);
            }
            else if (tsOutPars is DvbhOutParsType)
            {
                // DVB-H writes the DVB-T set plus interleaving, cell identifier, time slicing and
                // MPE-FEC.
                DvbhOutParsType dvbh = (DvbhOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DVBH", "");
                CXmlAttributes.SetOfdmModulationType(node, dvbh.ModulationType);
                CXmlAttributes.SetOfdmCodeRate(node, dvbh.CodeRate);
                CXmlAttributes.SetOfdmBandwidth(node, dvbh.Bandwidth);
                CXmlAttributes.SetOfdmConstellation(node, dvbh.Constellation);
                CXmlAttributes.SetOfdmGuardInterval(node, dvbh.GuardInterval);
                CXmlAttributes.SetOfdmInterleaving(node, dvbh.Interleaving);
                CXmlAttributes.SetOfdmTransmissionMode(node, dvbh.TransmissionMode);
                CXmlAttributes.SetOfdmCellIdentifier(node, dvbh.CellIdentifier);
                CXmlAttributes.SetOfdmTimeSlicing(node, dvbh.TimeSlicing);
                CXmlAttributes.SetOfdmMpeFec(node, dvbh.MpeFec);
                CXmlAttributes.SetRfFrequency(node, dvbh.RfFrequency);
                CXmlAttributes.SetRfLevel(node, dvbh.RfLevel);
            }
            else if (tsOutPars is DmbthOutParsType)
            {
                DmbthOutParsType dmbth = (DmbthOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DMBTH", "");
                CXmlAttributes.SetDtmbBandwidth(node, dmbth.Bandwidth);
                CXmlAttributes.SetDtmbConstellation(node, dmbth.Constellation);
                // The frame header attribute is filled from the object's GuardInterval property;
                // GetDmbthOutPars reads it back with GetDtmbFrameHeader.
                CXmlAttributes.SetDtmbFrameHeader(node, dmbth.GuardInterval);
                CXmlAttributes.SetDtmbCodeRate(node, dmbth.CodeRate);
                CXmlAttributes.SetDtmbInterleaverMode(node, dmbth.InterleaverMode);
                CXmlAttributes.SetDtmbFrameNumbering(node, dmbth.FrameNumbering);
                CXmlAttributes.SetRfFrequency(node, dmbth.RfFrequency);
                CXmlAttributes.SetRfLevel(node, dmbth.RfLevel);
            }
            else if (tsOutPars is AdtbtOutParsType)
            {
                AdtbtOutParsType adtbt = (AdtbtOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "ADTBT", "");
                CXmlAttributes.SetDtmbBandwidth(node, adtbt.Bandwidth);
                CXmlAttributes.SetDtmbConstellation(node, adtbt.Constellation);
                // As for DMB-T/H, the frame header attribute carries the GuardInterval property.
                CXmlAttributes.SetDtmbFrameHeader(node, adtbt.GuardInterval);
                CXmlAttributes.SetDtmbCodeRate(node, adtbt.CodeRate);
                CXmlAttributes.SetDtmbInterleaverMode(node, adtbt.InterleaverMode);
                CXmlAttributes.SetDtmbFrameNumbering(node, adtbt.FrameNumbering);
                // Pilots is the one attribute ADTB-T writes beyond DMB-T/H.
                CXmlAttributes.SetDtmbPilots(node, adtbt.Pilots);
                CXmlAttributes.SetRfFrequency(node, adtbt.RfFrequency);
                CXmlAttributes.SetRfLevel(node, adtbt.RfLevel);
            }
            else if (tsOutPars is Dvbc2OutParsType)
            {
                Dvbc2OutParsType dvbc2 = (Dvbc2OutParsType)tsOutPars;
                // General values and RF values are written as attributes of the DVBC2 element
                // itself, as GetDvbc2OutPars expects.
                Dvbc2GeneralType general = dvbc2.General;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DVBC2", "");
                CXmlAttributes.SetDvbc2Bandwidth(node, general.Bandwidth);
                CXmlAttributes.SetDvbc2C2Bandwidth(node, general.C2Bandwidth);
                CXmlAttributes.SetDvbc2StartFrequency(node, general.StartFrequency);
                CXmlAttributes.SetDvbc2GuardInterval(node, general.GuardInterval);
                CXmlAttributes.SetDvbc2ReservedTone(node, general.ReservedTone);
                CXmlAttributes.SetDvbc2L1TiMode(node, general.L1TiMode);
                CXmlAttributes.SetDvbc2NetworkId(node, general.NetworkId);
                CXmlAttributes.SetDvbc2SystemId(node, general.C2SystemId);
                CXmlAttributes.SetRfFrequency(node, dvbc2.Rf.RfFrequency);
                CXmlAttributes.SetRfLevel(node, dvbc2.Rf.RfLevel);

                // Only the first data slice is written, as a DSlice child of DVBC2.
                Dvbc2DSliceParsType dslice = dvbc2.DSlice0;
                XmlElement dsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "DSlice", "");
                CXmlAttributes.SetDvbc2DSliceType(dsNode, dslice.Type);
                CXmlAttributes.SetDvbc2DSliceTunePosition(dsNode, dslice.TunePosition);
                CXmlAttributes.SetDvbc2DSliceOffsetLeft(dsNode, dslice.OffsetLeft);
                CXmlAttributes.SetDvbc2DSliceOffsetRight(dsNode, dslice.OffsetRight);
                CXmlAttributes.SetDvbc2DSliceFecHdr(dsNode, dslice.FecHdr);
                CXmlAttributes.SetDvbc2DSliceTiDepth(dsNode, dslice.TiDepth);

                // Only that slice's first PLP is written, as a Plp child of DSlice.
                Dvbc2PlpParsType plp = dslice.Plp0;
                XmlElement plpNode = ConfigUtils.CreateXmlChildElem(xmlDoc, dsNode, "Plp", "");
                CXmlAttributes.SetDvbc2PlpModulation(plpNode, plp.Modulation);
                // The code rate setter also receives the FEC value, while the FEC is written
                // separately on the next line.
                CXmlAttributes.SetDvbc2PlpCodeRate(plpNode, plp.CodeRate, plp.Fec);
                CXmlAttributes.SetDvbc2PlpFec(plpNode, plp.Fec);
                CXmlAttributes.SetDvbc2PlpIssy(plpNode, plp.Issy);
                CXmlAttributes.SetDvbc2PlpIssyBufs(plpNode, plp.IssyBufs);
                CXmlAttributes.SetDvbc2PlpHem(plpNode, plp.Hem);
                CXmlAttributes.SetDvbc2PlpNpd(plpNode, plp.Npd);
                CXmlAttributes.SetDvbc2PlpHeaderCounter(plpNode, plp.HeaderCounter);
                CXmlAttributes.SetDvbc2PlpTsRate(plpNode, plp.TsRate);
            }
            else if (tsOutPars is Dvbt2OutParsType)
            {
                // General, T2 frame and RF values all become attributes of the single DVBT2
                // element.
                Dvbt2OutParsType dvbt2 = (Dvbt2OutParsType)tsOutPars;
                Dvbt2T2GeneralType general = dvbt2.General;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DVBT2", "");
                CXmlAttributes.SetDvbt2Bandwidth(node, general.Bandwidth);
                CXmlAttributes.SetDvbt2ExtBandwidth(node, general.ExtBandwidth);
                CXmlAttributes.SetDvbt2FftMode(node, general.FftMode);
                CXmlAttributes.SetDvbt2GuardInterval(node, general.GuardInterval);
                CXmlAttributes.SetDvbt2L1Modulation(node, general.L1Modulation);
                CXmlAttributes.SetDvbt2PilotPattern(node, general.PilotPattern);
                CXmlAttributes.SetDvbt2Papr(node, general.Papr);
                CXmlAttributes.SetDvbt2Miso(node, general.Miso);
                CXmlAttributes.SetDvbt2NetworkId(node, general.NetworkId);
                CXmlAttributes.SetDvbt2SystemId(node, general.T2SystemId);
                CXmlAttributes.SetDvbt2CellId(node, general.CellId);
                CXmlAttributes.SetDvbt2Frequency(node, general.Frequency);
                CXmlAttributes.SetDvbt2NumT2Frames(node, dvbt2.T2Frame.NumT2Frames);
                CXmlAttributes.SetDvbt2NumDataSymbols(node, dvbt2.T2Frame.NumDataSymbols);
                CXmlAttributes.SetRfFrequency(node, dvbt2.Rf.RfFrequency);
                CXmlAttributes.SetRfLevel(node, dvbt2.Rf.RfLevel);

                Dvbt2FefType fef = dvbt2.Fef;
                // A Fef child is written only when Enable is set, so a disabled FEF reads back
                // through the parameterless constructor in GetDvbt2OutPars.
                if (fef.Enable)
                {
                    XmlElement fefNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "Fef", "");
                    CXmlAttributes.SetDvbt2FefType(fefNode, fef.FefType);
                    CXmlAttributes.SetDvbt2FefS1(fefNode, fef.S1);
                    CXmlAttributes.SetDvbt2FefS2(fefNode, fef.S2);
                    CXmlAttributes.SetDvbt2FefSignal(fefNode, fef.Signal);
                    CXmlAttributes.SetDvbt2FefLength(fefNode, fef.Length);
                    CXmlAttributes.SetDvbt2FefInterval(fefNode, fef.Interval);
                }

                // The Plp child is always written, since GetDvbt2OutPars throws without it.
                Dvbt2PlpType plp = dvbt2.Plp0;
                XmlElement plpNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "Plp", "");
                CXmlAttributes.SetDvbt2PlpModulation(plpNode, plp.Modulation);
                CXmlAttributes.SetDvbt2PlpCodeRate(plpNode, plp.CodeRate);
                CXmlAttributes.SetDvbt2PlpFec(plpNode, plp.Fec);
                CXmlAttributes.SetDvbt2PlpIlType(plpNode, plp.IlType);
                CXmlAttributes.SetDvbt2PlpIlLength(plpNode, plp.IlLength);
                CXmlAttributes.SetDvbt2PlpIssy(plpNode, plp.Issy);
                CXmlAttributes.SetDvbt2PlpHem(plpNode, plp.Hem);
                CXmlAttributes.SetDvbt2PlpRotation(plpNode, plp.Rotation);
                CXmlAttributes.SetDvbt2PlpNumBlocks(plpNode, plp.NumBlocks);
            }
            else if (tsOutPars is IsdbsOutParsType)
            {
                IsdbsOutParsType isdbs = (IsdbsOutParsType)tsOutPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "ISDBS", "");
                CXmlAttributes.SetIsdbsEmergency(node, isdbs.Emergency);
                CXmlAttributes.SetRfFrequency(node, isdbs.RfFrequency);
                CXmlAttributes.SetRfLevel(node, isdbs.RfLevel);
                // One Layer element is written per array entry, with its index stored as the layer
                // attribute that GetIsdbsOutPars uses to place it.
                for (int i = 0; i < isdbs.LayerPars.Length; i++)
                {
                    XmlElement layerNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "Layer", "");
                    CXmlAttributes.SetIsdbsLayer(layerNode, i);
                    CXmlAttributes.SetIsdbsNumSlots(layerNode, isdbs.LayerPars[i].NumSlots);
                    CXmlAttributes.SetIsdbsModCod(layerNode, isdbs.LayerPars[i].ModCod);
                }
                // Every relative TS entry is written, including those still holding the 65535
                // default, each tagged with its index.
                for (int i = 0; i < isdbs.RelTs2TsId.Length; i++)
                {
                    XmlElement tsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "RelativeTs", "");
                    CXmlAttributes.SetIsdbsRelativeTs(tsNode, i);
                    CXmlAttributes.SetTsIdAttr(tsNode, isdbs.RelTs2TsId[i]);
                }
                // Consecutive slots mapped to the same relative TS are merged into one Slots
                // element. For example, {0,0,1,1,1,0} gives the ranges 0-1 to TS 0, 2-4 to TS 1
                // and 5-5 to TS 0.
                for (int i = 0, j; i < isdbs.Slot2RelTs.Length; i = j)
                {
                    // The empty-bodied loop advances j to the first slot whose relative TS differs
                    // from slot i, or to the array length. j - 1 is therefore the last slot of the
                    // run, and the next run starts at j.
                    for (j = i + 1; j < isdbs.Slot2RelTs.Length && isdbs.Slot2RelTs[j] == isdbs.Slot2RelTs[i]; j++) ;
                    XmlElement slotNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "Slots", "");
                    CXmlAttributes.SetIsdbsMinSlotNr(slotNode, i);
                    CXmlAttributes.SetIsdbsMaxSlotNr(slotNode, j - 1);
                    CXmlAttributes.SetIsdbsRelativeTs(slotNode, isdbs.Slot2RelTs[i]);
                }
            }
            else if (tsOutPars is IsdbtOutParsType)
            {
                IsdbtOutParsType isdbt = (IsdbtOutParsType)tsOutPars;
                // ISDB-T top-level settings are attributes of the ISDBT element, and the three
                // layers become optional children.
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "ISDBT", "");
                CXmlAttributes.SetIsdbtBroadcastType(node, isdbt.BroadcastType);
                CXmlAttributes.SetIsdbtTransmissionMode(node, isdbt.TransmissionMode);
                CXmlAttributes.SetIsdbtGuardInterval(node, isdbt.GuardInterval);
                CXmlAttributes.SetIsdbtPartialRx(node, isdbt.PartialRx);
                CXmlAttributes.SetIsdbtEmergency(node, isdbt.Emergency);
                CXmlAttributes.SetIsdbtIipPid(node, isdbt.IipPid);
                CXmlAttributes.SetIsdbtDefaultLayer(node, isdbt.DefaultLayer);
                CXmlAttributes.SetRfFrequency(node, isdbt.RfFrequency);
                CXmlAttributes.SetRfLevel(node, isdbt.RfLevel);
                // Each layer is written only when present, under the same names GetIsdbtOutPars
                // selects.
                SetIsdbtLayerPars(xmlDoc, node, "LayerA", isdbt.LayerA);
                SetIsdbtLayerPars(xmlDoc, node, "LayerB", isdbt.LayerB);
                SetIsdbtLayerPars(xmlDoc, node, "LayerC", isdbt.LayerC);
            }
            else
            {
                // ioItf is used only to name the interface in this message.
                throw new ConfigReaderException("SetTsOutPars() " + ioItf.ToString() + " settings not supported");
            }
        }
    }

    internal partial class CXmlTsInPars
    {
        //Get the input parameters of one input standard
        //==============================================
        private static TsInParsType GetFileInPars(XmlNode node)
        {
            // The play list attribute and the play list built from child nodes by GetPlayList are
            // both passed to the file input.
            return new FileInParsType(CXmlAttributes.GetPlayListAttr(node), GetPlayList(node));
        }

        private static TsInParsType GetIpInPars(XmlNode node)
        {
            // The IP input adds source-filter address and port and a variable-rate SPTS flag to
            // the address, port, protocol and FEC mode.
            return new IpInParsType(CXmlAttributes.GetIpAddress(node), CXmlAttributes.GetIpPortNr(node),
                                    CXmlAttributes.GetSrcFltIpAddress(node), CXmlAttributes.GetSrcFltIpPortNr(node),
                                    CXmlAttributes.GetIpProtocol(node, false), CXmlAttributes.GetFecMode(node, false),
                                    CXmlAttributes.GetVarRateSptsSupport(node));
        }

        private static TsInParsType GetAtscInPars(XmlNode node)
        {
            // An ATSC input needs only the RF frequency.
            return new AtscInParsType(CXmlAttributes.GetRfFrequency(node));
        }

        private static TsInParsType GetDvbcInPars(XmlNode node)
        {
            // On writing, DVB-C, QAM-B and QAM-C inputs are all cast to J83InParsType and handed
            // to SetJ83InPars, differing only in element name.
            return new DvbcInParsType(CXmlAttributes.GetQamModulationType(node), CXmlAttributes.GetRfFrequency(node));
        }

        private static TsInParsType GetQambInPars(XmlNode node)
        {
            // Same two attributes as DVB-C, for a QAM-B input.
            return new QambInParsType(CXmlAttributes.GetQamModulationType(node), CXmlAttributes.GetRfFrequency(node));
        }

        private static TsInParsType GetQamcInPars(XmlNode node)
        {
            // Same two attributes as DVB-C, for a QAM-C input.
            return new QamcInParsType(CXmlAttributes.GetQamModulationType(node), CXmlAttributes.GetRfFrequency(node));
        }

        private static TsInParsType GetDvbc2InPars(XmlNode node)
        {
            // A DVB-C2 input selects its PLP by id, next to the bandwidth and frequency.
            return new Dvbc2InParsType(CXmlAttributes.GetDvbc2Bandwidth(node), CXmlAttributes.GetPlpId(node),
                                       CXmlAttributes.GetRfFrequency(node));
        }

        private static TsInParsType GetDvbsInPars(XmlNode node)
        {
            // Satellite inputs read the LNB enable, tone and polarisation attributes besides the
            // frequency.
            return new DvbsInParsType(CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetLnbEnableAttr(node),
                                      CXmlAttributes.GetLnbToneAttr(node), CXmlAttributes.GetLnbPolarisationAttr(node));
        }

        private static TsInParsType GetDvbs2InPars(XmlNode node)
        {
            // DVB-S2 input reads exactly the DVB-S attributes into its own type; only the element
            // name distinguishes them on writing.
            return new Dvbs2InParsType(CXmlAttributes.GetRfFrequency(node), CXmlAttributes.GetLnbEnableAttr(node),
                                       CXmlAttributes.GetLnbToneAttr(node), CXmlAttributes.GetLnbPolarisationAttr(node));
        }

        private static TsInParsType GetDvbtInPars(XmlNode node)
        {
            // DVB-T input reads the OFDM bandwidth, frequency and antenna power.
            return new DvbtInParsType(CXmlAttributes.GetOfdmBandwidth(node), CXmlAttributes.GetRfFrequency(node),
                                      CXmlAttributes.GetAntPowerAttr(node));
        }

        private static TsInParsType GetDvbt2InPars(XmlNode node)
        {
            // DVB-T2 input uses the DVB-T2 bandwidth getter and a PLP id.
            return new Dvbt2InParsType(CXmlAttributes.GetDvbt2Bandwidth(node), CXmlAttributes.GetPlpId(node),
                                       CXmlAttributes.GetRfFrequency(node));
        }

        //Set input parameters
        //====================
        public static void SetTsInPars(XmlDocument xmlDoc, XmlNode inNode, TsInParsType tsInPars)
        {
            //The inNode should be valid but check just in case
            if (inNode == null)
                throw new ConfigReaderException(string.Format("SetTsInPars() invalid TsIn"));

            //Nothing to write without parameters
            if (tsInPars == null)
                return;

            // The separator text is passed along with the TsInPars element, the input counterpart
            // of TsOutPars.
            string comment = " -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- TS input parameters -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- ";
            XmlElement parsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, inNode, "TsInPars", comment);
            XmlElement node;

            if (tsInPars is FileInParsType)
            {
                FileInParsType file = (FileInParsType)tsInPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "File", "");
                // The play list attribute is written only for a non-null, non-empty name.
                if (file.PlayListFile != null && file.PlayListFile != "")
                    CXmlAttributes.SetPlayListAttr(node, file.PlayListFile);
                if (file.PlayList != null)
                {
                    // The cast requires PlayList to hold a PlayListType; the play settings go into
                    // a PlaySettings child.
                    PlayListType playList = (PlayListType)file.PlayList;
                    XmlElement settings = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "PlaySettings", "");
                    CXmlAttributes.SetPlayAttr(settings, playList.Play);
                    CXmlAttributes.SetLoopAttr(settings, playList.LoopFile);
                    CXmlAttributes.SetLoopListAttr(settings, playList.LoopList);
                    // The null test is part of the loop condition, so a play list without items
                    // writes only PlaySettings.
                    for (int i = 0; playList.PlayListItems != null && i < playList.PlayListItems.Length; i++)
                    {
                        PlayListItemType item = playList.PlayListItems[i];
                        // Each item element is a child of the File element, next to PlaySettings,
                        // not inside it.
                        XmlElement itemNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "PlayListItem", "");
                        CXmlAttributes.SetFilenameAttr(itemNode, item.Filename);
                        CXmlAttributes.SetFileIidAttr(itemNode, item.FileIid);
                        CXmlAttributes.SetBitrate(itemNode, item.Bitrate);
                        CXmlAttributes.SetVarTsRateAttr(itemNode, item.VarTsRate);
                        CXmlAttributes.SetStartPositionAttr(itemNode, item.StartPosition);
                        CXmlAttributes.SetEndPositionAttr(itemNode, item.EndPosition);
                        CXmlAttributes.SetNrLoopsAttr(itemNode, item.NrLoops);
                        // The local start time attribute is omitted when no start time is set.
                        if (item.LocalStartTime != null)
                            CXmlAttributes.SetLocalStartTimeAttr(itemNode, (DateTime)item.LocalStartTime);
                    }
                }
            }
            else if (tsInPars is IpInParsType)
            {
                IpInParsType ip = (IpInParsType)tsInPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "IP", "");
                CXmlAttributes.SetIpAddress(node, ip.IpAddress);
                CXmlAttributes.SetIpPortNr(node, ip.IpPortNr);
                CXmlAttributes.SetSrcFltIpAddress(node, ip.SrcFltIpAddress);
                CXmlAttributes.SetSrcFltIpPortNr(node, ip.SrcFltIpPortNr);
                CXmlAttributes.SetIpProtocol(node, ip.Protocol);
                CXmlAttributes.SetFecMode(node, ip.FecMode);
                CXmlAttributes.SetVarRateSptsSupport(node, ip.VarRateSptsSupport);
            }
            else if (tsInPars is AtscInParsType)
            {
                // ATSC input writes just the frequency under an ATSC element.
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "ATSC", "");
                CXmlAttributes.SetRfFrequency(node, ((AtscInParsType)tsInPars).RfFrequency);
            }
            else if (tsInPars is DvbcInParsType)
                SetJ83InPars(xmlDoc, parsNode, (J83InParsType)tsInPars, "DVBC");
            else if (tsInPars is QambInParsType)
                SetJ83InPars(xmlDoc, parsNode, (J83InParsType)tsInPars, "QAMB");
            else if (tsInPars is QamcInParsType)
                SetJ83InPars(xmlDoc, parsNode, (J83InParsType)tsInPars, "QAMC");
            else if (tsInPars is Dvbc2InParsType)
            {
                // The DVB-C2 input writes bandwidth, PLP id and frequency, as GetDvbc2InPars reads
                // them.
                Dvbc2InParsType dvbc2 = (Dvbc2InParsType)tsInPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DVBC2", "");
                CXmlAttributes.SetDvbc2Bandwidth(node, dvbc2.Bandwidth);
                CXmlAttributes.SetPlpId(node, dvbc2.PlpId);
                CXmlAttributes.SetRfFrequency(node, dvbc2.RfFrequency);
            }
            else if (tsInPars is DvbsInParsType || tsInPars is Dvbs2InParsType)
            {
                // DVB-S and DVB-S2 inputs share one branch, and the flag picks the element name
                // and the cast for each of the four properties.
                bool s2 = tsInPars is Dvbs2InParsType;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, s2 ? "DVBS2" : "DVBS", "");
                CXmlAttributes.SetRfFrequency(node, s2 ? ((Dvbs2InParsType)tsInPars).RfFrequency : ((DvbsInParsType)tsInPars).RfFrequency);
                CXmlAttributes.SetLnbEnableAttr(node, s2 ? ((Dvbs2InParsType)tsInPars).LnbEnable : ((DvbsInParsType)tsInPars).LnbEnable);
                CXmlAttributes.SetLnbToneAttr(node, s2 ? ((Dvbs2InParsType)tsInPars).LnbTone : ((DvbsInParsType)tsInPars).LnbTone);
                CXmlAttributes.SetLnbPolarisationAttr(node, s2 ? ((Dvbs2InParsType)tsInPars).LnbPolarisation : ((DvbsInParsType)tsInPars).LnbPolarisation);
            }
            else if (tsInPars is DvbtInParsType)
            {
                // DVB-T input writes bandwidth, frequency and antenna power.
                DvbtInParsType dvbt = (DvbtInParsType)tsInPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DVBT", "");
                CXmlAttributes.SetOfdmBandwidth(node, dvbt.Bandwidth);
                CXmlAttributes.SetRfFrequency(node, dvbt.RfFrequency);
                CXmlAttributes.SetAntPowerAttr(node, dvbt.AntPower);
            }
            else if (tsInPars is Dvbt2InParsType)
            {
                // DVB-T2 input writes bandwidth, PLP id and frequency.
                Dvbt2InParsType dvbt2 = (Dvbt2InParsType)tsInPars;
                node = ConfigUtils.CreateXmlChildElem(xmlDoc, parsNode, "DVBT2", "");
                CXmlAttributes.SetDvbt2Bandwidth(node, dvbt2.Bandwidth);
                CXmlAttributes.SetPlpId(node, dvbt2.PlpId);
                CXmlAttributes.SetRfFrequency(node, dvbt2.RfFrequency);
            }
            else
            {
                // Any input type not matched above is rejected rather than silently skipped.
                throw new ConfigReaderException("SetTsInPars() Invalid type");
            }
        }
    }

    internal partial class CXmlTsTimeOffset
    {
        //Get the TS time correction
        public static TsTimeCorrectionType GetTsTimeCorrection(XmlNode inNode)
        {
            //The node should be valid
            if (inNode == null)
                return null;

            //Get the node
            XmlNode Node = inNode.SelectSingleNode("TsTimeCorrection");
            // A missing TsTimeCorrection child means no correction and returns null; otherwise the
            // result is always a fixed-TS-time correction.
            if (Node == null)
                return null;

            //Read the time
            return new TsTimeCorrectionByFixedTsTime(CXmlAttributes.GetTsTimeAttr(Node));
        }

        //Set the TS time correction
        public static void SetTsTimeCorrection(XmlDocument xmlDoc, XmlNode parentNode, TsTimeCorrectionType timeCorr)
        {
            //The node should be valid and the correction set
            if (parentNode == null || timeCorr == null)
                return;

            //Create a new element with what is needed
            string comment = " -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- TS time correction -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- ";
            // GetOrCreateXmlElem reuses an existing TsTimeCorrection element. The cast means any
            // correction other than TsTimeCorrectionByFixedTsTime throws InvalidCastException.
            CXmlAttributes.SetTsTimeAttr(
                ConfigUtils.GetOrCreateXmlElem(xmlDoc, parentNode, "TsTimeCorrection", comment),
                    ((TsTimeCorrectionByFixedTsTime)timeCorr).TsTime);
        }
    }

    //-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.
    /// <summary>
    /// static class for reading and writing the table properties of an input in an XML configuration file.
    /// </summary>
    internal class CXmlTsTableProperties
    {
        //Get the table properties of one table
        public static ValueType GetTsTableProperties(XmlNode inNode, TableIdType tableId)
        {
            // Without a TableProperties child no table has properties, and null is returned.
            XmlNode Node = inNode.SelectSingleNode("TableProperties");
            if (Node == null)
                return null;

            // Returns the properties of the first Table whose id matches; later duplicates are
            // never reached.
            foreach (XmlNode tableNode in Node.SelectNodes("Table"))
            {
                if (CXmlAttributes.GetTableIdAttr(tableNode) == tableId)
                    return new TablePropertiesType(CXmlAttributes.GetSkipExtractionAttr(tableNode));
            }
            // Null means the table has no entry of its own.
            return null;
        }

        //Set the table properties of one table
        public static void SetTsTableProperties(XmlDocument xmlDoc, XmlNode parentNode, TableIdType tableId, ValueType tableProps)
        {
            if (parentNode == null || tableProps == null)
                return;

            string comment = " -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- Table properties -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- ";
            // All tables share one TableProperties element, reused across calls by
            // GetOrCreateXmlElem.
            XmlElement node = ConfigUtils.GetOrCreateXmlElem(xmlDoc, parentNode, "TableProperties", comment);
            // Each call adds a new Table element, so writing the same id twice leaves two entries,
            // of which GetTsTableProperties reads the first.
            XmlElement tableNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "Table", "");
            CXmlAttributes.SetTableIdAttr(tableNode, tableId);
            // tableProps must hold a boxed TablePropertiesType, or the unboxing throws
            // InvalidCastException.
            CXmlAttributes.SetSkipExtractionAttr(tableNode, ((TablePropertiesType)tableProps).SkipExtraction);
        }
    }
}
