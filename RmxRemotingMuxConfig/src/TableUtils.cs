/*
 * Converts interface-side table configuration (MuxConfigItf types) into TableAssembler instruction
 * types, and supplies default instructions per table id. ConvertTable picks a path from the
 * table's generation mode. For assembled tables, ConvertAsmInstrs chooses a per-table converter by
 * the exact runtime type of the assembly collection, and each converter picks a TableAssembler
 * type by the exact runtime type of every instruction. Descriptor, filter and service conversions
 * are delegated to DescrUtils and CollectionUtils. All methods are static and keep no state, and
 * an unrecognised instruction type ends in a MuxGeneralException.
 */
using System;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using TableAssembler;
using GarleRio.Mux.MuxConfigItf.Tables;
using GarleRio.Mux.MuxConfigItf.Common;
using CommonTypes = GarleRio.Mux.CommonTypes;
using MuxConfigItf = GarleRio.Mux.MuxConfigItf;

namespace RmxRemotingMuxConfig
{
    public partial class TableUtils
    {
        // Convert EitEvent[] to EventDescriptionType[]
        public static System.ValueType[] ConvertEvents(EitEventCollection events)
        {
            // Null in gives null out rather than an empty array; an empty collection gives a
            // zero-length array.
            if (events == null)
                return null;
            // The result keeps input order, so element i describes events[i]; each element is a
            // boxed EventDescriptionType.
            System.ValueType[] convertedEvents =
                            new System.ValueType[events.Count];

            for (int i = 0; i < events.Count; i++)
            {
                CommonTypes.FlagType freeCaMode = events[i].FreeCaMode;
                CommonTypes.RunningStatusType runningStatus = events[i].RunningStatus;
                // The int cast drops the fractional part, so a Duration of 90.7 seconds becomes 90
                // seconds.
                CommonTypes.DurationType duration =
                            CommonTypes.DurationType.FromNumSeconds(
                                (int)events[i].Duration.TotalSeconds);
                // StartTime goes to TimeType.FromDateTime as is; no time-zone conversion is done
                // in this method.
                CommonTypes.TimeType timeUtc =
                            CommonTypes.TimeType.FromDateTime(
                                events[i].StartTime);
                CommonTypes.EventIdType eventId = events[i].EventId;

                // Arguments are reordered from the read order: id, type, start, duration, running
                // status, free CA mode, then the descriptors converted by
                // DescrUtils.ConvertDescrs.
                System.ValueType eventDescr = new EventDescriptionType(
                        eventId,
                        events[i].EventType,
                        timeUtc,
                        duration,
                        runningStatus,
                        freeCaMode,
                        DescrUtils.ConvertDescrs(events[i].Descrs));
                convertedEvents[i] = eventDescr;
            }
            return convertedEvents;
        }

        // Create default table assembly and/or generation type based on tableId
        public  static TableAsmAndGenType CreateAutoGenTable(
                        CommonTypes.TableIdType tableId,
                        bool custom,
                        CommonTypes.LogTsIdType logTsId)
        {
            // for custom tables always create TableNotGeneratedType
            if (custom == true)
                return new TableNotGeneratedType();

            // PAT, CAT and PMT default to being derived from the TS composition, as does SDT
            // actual further down.
            if (tableId == MuxConfigItf.Tables.Table.PatTableId)
                return new TableFromTsCompositionType();

            if (tableId == MuxConfigItf.Tables.Table.CatTableId)
                return new TableFromTsCompositionType();

            if (tableId == MuxConfigItf.Tables.Table.PmtTableId)
                return new TableFromTsCompositionType();

            // NIT actual is the only default with content built here: a first loop with one new
            // descriptor and a second loop with one native TS entry for logTsId.
            if (tableId == MuxConfigItf.Tables.Table.NitActualTableId)
            {
                // Used only as the tag of the single first-loop descriptor.
                const int defNetworkName = 0x40;
                byte[] networkName = {0x4D, 0x79, 0x20, 0x4E, 0x65,
                                        0x74, 0x77, 0x6F, 0x72, 0x6B};
                // The descriptor has public scope, Replace insert mode and an Undefined private
                // data specifier, and carries the byte array below as its data.
                System.ValueType[] firstLoop = new System.ValueType[1]
                {
                       // When all auto-gen in type is used the first loop must
                        // at least contain a network name descriptor
                        new NewDescriptorType(
                            new CommonTypes.DescrTagType(defNetworkName),
                            CommonTypes.PrivDataSpecifierType.Undefined,
                            CommonTypes.DescrTagScope.Public,
                            CommonTypes.DescrInsertMode.Replace,
                            networkName, null)
                };

                // One native TS entry selecting the logical TS given by logTsId, with no
                // descriptors (null).
                System.ValueType[] loop2 = new System.ValueType[1];
                loop2[0] = new NativeNitTsDescriptionType(
                    new CommonTypes.LogTsSelType(logTsId), null);
                // Arguments follow the same order as the from-scratch branch of
                // ConvertNitActualAsmInstrs: first loop, foreign TS loops (null here), native TS
                // loops, then the AutoGenSvcList flag, set to true.
                return new NitActualTableFromScratchType(
                                                            firstLoop, null,
                                                            loop2, true);
            }

            // NIT other, SDT other, BAT and both EIT other tables are not generated by default.
            if (tableId == MuxConfigItf.Tables.Table.NitOtherTableId)
                return new  TableNotGeneratedType();

            if (tableId == MuxConfigItf.Tables.Table.SdtActualTableId)
                return new  TableFromTsCompositionType();

            if (tableId == MuxConfigItf.Tables.Table.SdtOtherTableId)
                return new  TableNotGeneratedType();

            if (tableId == MuxConfigItf.Tables.Table.BatTableId)
                return new  TableNotGeneratedType();

            // No explicit subtable list (null) and DefaultEitSubtable.Yes; the -1 and false fill
            // the same slots that ConvertEitPfActualAsmInstrs fills with -1 and FilterPfEvents.
            if (tableId == MuxConfigItf.Tables.Table.EitPfActualTableId)
                return new  EitActualTableAsmInstrType(
                                                            null, TableAssembler.DefaultEitSubtable.Yes, -1, false);

            if (tableId == MuxConfigItf.Tables.Table.EitPfOtherTableId)
                return new  TableNotGeneratedType();

            if (tableId == MuxConfigItf.Tables.Table.EitSchedActualTableId)
                return new  EitActualTableAsmInstrType(
                                                            null, TableAssembler.DefaultEitSubtable.Yes, -1, false);

            if (tableId == MuxConfigItf.Tables.Table.EitSchedOtherTableId)
                return new  TableNotGeneratedType();

            // TDT and TOT are built from scratch; TOT gets a null descriptor list.
            if (tableId == MuxConfigItf.Tables.Table.TdtTableId)
                return new  TableAssembler.TdtFromScratchType();

            if (tableId == MuxConfigItf.Tables.Table.TotTableId)
                return new  TableAssembler.TotFromScratchType(null);

            // Any table id not listed above falls through to not generated.
            return new  TableNotGeneratedType();
        }

        // Convert one EitActualSubtableAsmInstr to legacy type.
        private static TableAssembler.EitActualSubTableAsmInstrType ConvertEitActualSubtable(
                                    EitActualSubtableAssembly inEitSubtable)
        {
            // A null instruction stays a null slot in the caller's output array instead of
            // throwing.
            if (inEitSubtable == null)
                return null;

            // GetType is compared for equality, so a subclass of a handled type does not match any
            // branch and reaches the exception at the end.
            if (inEitSubtable.GetType() ==
                                typeof(EitActualFromEitOther))
            {
                EitActualFromEitOther fromEitOther =
                            (EitActualFromEitOther)inEitSubtable;
                // The DVB TS selection travels together with the EIT other TS selection into the
                // new subtable.
                CommonTypes.TsSelType dvbTs = fromEitOther.DvbTsSel;
                return new TableAssembler.EitActualSubTableFromEitOtherType(
                                        fromEitOther.EitOtherTsSel, dvbTs);
            }

            if (inEitSubtable.GetType() ==
                                typeof(EitActualFromComposition))
            {
                EitActualFromComposition fromComposition =
                            (EitActualFromComposition)inEitSubtable;
                return new TableAssembler.EitActualSubTableFromCompositionType(
                                        fromComposition.SvcSel);
            }

            if (inEitSubtable.GetType() ==
                                typeof(EitActualFromScratch))
            {
                EitActualFromScratch fromScratch =
                            (EitActualFromScratch)inEitSubtable;
                // Events are converted with ConvertEvents, so a null Events collection becomes a
                // null event array.
                return new TableAssembler.EitActualSubTableFromScratchType(
                                        fromScratch.SvcSel,
                                        ConvertEvents(fromScratch.Events));
            }

            // Reached only for a non-null instruction whose type is none of the three handled
            // ones.
            throw new CommonTypes.MuxGeneralException(
                            "Invalid EIT subtable assembly instruction type");
        }

        /// <summary>
        /// eitAsm is not null-checked; Count is read directly. ConvertAsmInstrs only calls this
        /// after its own null test and an exact type match.
        /// </summary>
        private static System.ValueType ConvertEitPfActualAsmInstrs(
                                    EitPfActualAsmCollection eitAsm,
                                    TableIdType tableId)
        {
            // One output slot per instruction, in the same order; null instructions give null
            // slots.
            TableAssembler.EitActualSubTableAsmInstrType[] eitActualSubtable
                = new TableAssembler.EitActualSubTableAsmInstrType[eitAsm.Count];

            for (int i = 0; i < eitAsm.Count; ++i)
                eitActualSubtable[i] =
                        ConvertEitActualSubtable(eitAsm[i]);

            TableAssembler.DefaultEitSubtable defaultSubtable;

            // Only FromComposition maps to Yes; every other value of the interface enum maps to
            // No.
            if (eitAsm.DefaultSubtable ==
                        MuxConfigItf.Tables.DefaultEitSubtable.FromComposition)
                defaultSubtable = TableAssembler.DefaultEitSubtable.Yes;
            else
                defaultSubtable = TableAssembler.DefaultEitSubtable.No;

            // The segment count is fixed at -1 for present/following tables, while FilterPfEvents
            // is passed through from the collection.
            return     new TableAssembler.EitActualTableAsmInstrType(
                                        eitActualSubtable, defaultSubtable,
                                        -1, eitAsm.FilterPfEvents);
        }

        /// <summary>
        /// Same shape as the present/following variant, but the last two arguments differ.
        /// </summary>
        private static System.ValueType ConvertEitSchedActualAsmInstrs(
                                    EitSchedActualAsmCollection eitAsm,
                                    TableIdType tableId)
        {
            TableAssembler.EitActualSubTableAsmInstrType[] eitActualSubtable
                = new TableAssembler.EitActualSubTableAsmInstrType[eitAsm.Count];

            for (int i = 0; i < eitAsm.Count; ++i)
                eitActualSubtable[i] =
                        ConvertEitActualSubtable(eitAsm[i]);

            TableAssembler.DefaultEitSubtable defaultSubtable;

            if (eitAsm.DefaultSubtable ==
                        MuxConfigItf.Tables.DefaultEitSubtable.FromComposition)
                defaultSubtable = TableAssembler.DefaultEitSubtable.Yes;
            else
                defaultSubtable = TableAssembler.DefaultEitSubtable.No;

            // Schedule tables take PassNumSegments from the collection and always pass false for
            // p/f event filtering.
            return     new TableAssembler.EitActualTableAsmInstrType(
                                eitActualSubtable, defaultSubtable,
                                eitAsm.PassNumSegments, false);
        }

        /// <summary>
        /// passNumSegments reaches the FromEitActual and FromEitOther subtables but is not passed
        /// to FromScratch ones.
        /// </summary>
        private static TableAssembler.EitOtherSubTableAsmInstrType
                ConvertEitOtherSubtable(
                        EitOtherSubtableAssembly inEitSubtable,
                        int passNumSegments)
        {
            // A null instruction gives a null slot, as in ConvertEitActualSubtable.
            if (inEitSubtable == null)
                return null;

            if (inEitSubtable.GetType() ==
                                typeof(EitOtherFromEitActual))
            {
                EitOtherFromEitActual fromEitActual =
                            (EitOtherFromEitActual)inEitSubtable;
                return
                    new TableAssembler.EitOtherSubTableFromEitActualType(
                                fromEitActual.EitActualTsSel, passNumSegments);
            }

            if (inEitSubtable.GetType() ==
                                typeof(EitOtherFromEitOther))
            {
                EitOtherFromEitOther eitOther =
                            (EitOtherFromEitOther)inEitSubtable;
                // The subtable filter is turned into a TsSubsetSelType by
                // CollectionUtils.ConvertTsFilter before the subtable is built.
                CommonTypes.TsSubsetSelType tsFilter =
                            CollectionUtils.ConvertTsFilter(
                                eitOther.EitOtherSubtableFilter);
                return
                    new TableAssembler.EitOtherSubTableFromEitOtherType(
                                eitOther.EitOtherTsSel, tsFilter, passNumSegments);
            }

            if (inEitSubtable.GetType() ==
                                typeof(EitOtherFromScratch))
            {
                EitOtherFromScratch fromScratch =
                            (EitOtherFromScratch)inEitSubtable;
                // The DVB service id is split into its original network id, TS id and service id
                // parts, and the events go through ConvertEvents.
                return new TableAssembler.EitOtherSubTableFromScratchType(
                                    fromScratch.DvbSvcId.OnwId,
                                    fromScratch.DvbSvcId.TsId,
                                    fromScratch.DvbSvcId.SvcId,
                                    ConvertEvents(fromScratch.Events));
            }

            throw new CommonTypes.MuxGeneralException(
                            "Invalid EIT subtable assembly instruction type");
        }

        /// <summary>
        /// Every subtable and the table itself get -1 as the segment count, matching the
        /// present/following actual variant.
        /// </summary>
        private static System.ValueType ConvertEitPfOtherAsmInstrs(
                                    EitPfOtherAsmCollection eitAsm,
                                    TableIdType tableId)
        {
            TableAssembler.EitOtherSubTableAsmInstrType[] eitOtherSubtable
                = new TableAssembler.EitOtherSubTableAsmInstrType[eitAsm.Count];

            for (int i = 0; i < eitAsm.Count; ++i)
                eitOtherSubtable[i] =
                        ConvertEitOtherSubtable(eitAsm[i], -1);

            // FilterPfEvents is passed through from the collection.
            return     new TableAssembler.EitOtherTableAsmInstrType(
                                        eitOtherSubtable, -1, eitAsm.FilterPfEvents);
        }

        /// <summary>
        /// The schedule variant uses the collection's PassNumSegments everywhere the p/f variant
        /// uses -1.
        /// </summary>
        private static System.ValueType ConvertEitSchedOtherAsmInstrs(
                                    EitSchedOtherAsmCollection eitAsm,
                                    TableIdType tableId)
        {
            TableAssembler.EitOtherSubTableAsmInstrType[] eitOtherSubtable
                = new TableAssembler.EitOtherSubTableAsmInstrType[eitAsm.Count];

            // The same PassNumSegments value goes to every subtable and, below, to the table
            // itself, so subtables cannot differ from each other here.
            for (int i = 0; i < eitAsm.Count; ++i)
                eitOtherSubtable[i] =
                        ConvertEitOtherSubtable(eitAsm[i],
                                                eitAsm.PassNumSegments);

            return     new TableAssembler.EitOtherTableAsmInstrType(
                                     eitOtherSubtable, eitAsm.PassNumSegments, false);
        }

        /// <summary>
        /// Null in gives null out; otherwise there is one Nit2LoopAdaptationsType per entry, with
        /// the descriptors converted as a composition.
        /// </summary>
        private static System.ValueType[] ConvertNit2ndLoopAdaps(
                                            Nit2ndLoopAdapCollection nit2ndLoops)
        {
            if (nit2ndLoops == null)
                return null;
            System.ValueType[] type =
                            new System.ValueType[nit2ndLoops.Count];

            for (int i = 0; i < nit2ndLoops.Count; i++)
            {
                TableAssembler.DescrCompositionType descrs =
                    DescrUtils.ConvertDescrComposition(
                                        nit2ndLoops[i].Descrs);

                // Each adaptation keeps the TS selection and carries the new original network id
                // and TS id as read from the entry.
                System.ValueType newType =
                    new TableAssembler.Nit2LoopAdaptationsType(
                                          nit2ndLoops[i].TsSel,
                                          nit2ndLoops[i].NewOnwId,
                                          nit2ndLoops[i].NewTsId,
                                          descrs);
                type[i] = newType;
            }
            return type;
        }

        /// <summary>
        /// Null in gives null out; otherwise there is one ForeignNitTsDescriptionType per entry, in
        /// order.
        /// </summary>
        private static System.ValueType[] ConvertForeignNit2ndLoops(
                                            Nit2ndLoopForeignTsCollection nit2ndLoops)
        {
            if (nit2ndLoops == null)
                return null;
            System.ValueType[] loops =
                            new System.ValueType[nit2ndLoops.Count];

            for (int i = 0; i < nit2ndLoops.Count; i++)
            {
                // Each entry's Ts must hold a DvbTsSelType; any other runtime type makes this cast
                // throw. Only its OnwId and TsId are used.
                CommonTypes.DvbTsSelType ts = (CommonTypes.DvbTsSelType)nit2ndLoops[i].Ts;
                System.ValueType newType =
                    new TableAssembler.ForeignNitTsDescriptionType(
                                        ts.OnwId, ts.TsId, DescrUtils.ConvertDescrs(nit2ndLoops[i].Descrs));
                loops[i] = newType;
            }
            return loops;
        }

        /// <summary>
        /// Null in gives null out. Native entries keep their TS selection as is; only the
        /// descriptors are converted.
        /// </summary>
        private static System.ValueType[] ConvertNativeNit2ndLoops(
                                            Nit2ndLoopNativeTsCollection nit2ndLoops)
        {
            if (nit2ndLoops == null)
                return null;
            System.ValueType[] loops =
                            new System.ValueType[nit2ndLoops.Count];

            for (int i = 0; i < nit2ndLoops.Count; i++)
            {
                NativeNitTsDescriptionType newType =
                    new NativeNitTsDescriptionType(
                        nit2ndLoops[i].Ts,
                        DescrUtils.ConvertDescrs(nit2ndLoops[i].Descrs));
                loops[i] = newType;
            }
            return loops;
        }

        private static TableAssembler.TableAsmAndGenType ConvertNitActualAsmInstrs(
                                        NitActualAsmCollection nitAsm,
                                        TableIdType tableId)
        {
            // Zero or one instruction like for NIT (Act) table
            if ((nitAsm != null) && (nitAsm.Count == 1))
            {

                // Only a collection of exactly one instruction is converted. Null, empty or longer
                // collections return null, which ConvertAsmInstrs hands to its caller unchanged.
                if (nitAsm[0].GetType() ==
                                    typeof(NitActualFromNitOther))
                {
                    NitActualFromNitOther fromNitOther =
                            (NitActualFromNitOther)nitAsm[0];
                    return new TableAssembler.NitActualTableFromNitOtherType(
                                        fromNitOther.NitOtherTsSel,
                                        fromNitOther.NitOtherNwIdSel);
                }

                if (nitAsm[0].GetType() ==
                                    typeof(NitActualFromNitActual))
                {
                    // The NIT actual TS selection, the converted first loop, the filter and three
                    // kinds of second-loop data are combined into one instruction.
                    NitActualFromNitActual fromNitActual =
                                (NitActualFromNitActual)nitAsm[0];

                    // Convert Nit2ndLoopFilter
                    CommonTypes.TsSubsetSelType filter =
                        CollectionUtils.ConvertTsFilter(
                                            fromNitActual.Nit2ndLoopFilter);

                    // The first loop is converted as a composition with ConvertDescrComposition,
                    // unlike the from-scratch branch, which uses ConvertDescrs.
                    TableAssembler.DescrCompositionType descrs =
                        DescrUtils.ConvertDescrComposition(
                                            fromNitActual.Nit1stLoop);

                    // NewNit2ndLoopNativeTss is dereferenced for AutoGenSvcList, so it must be
                    // non-null here even though ConvertNativeNit2ndLoops itself accepts null.
                    return new TableAssembler.NitActualTableFromNitActual(
                                        fromNitActual.NitActualTsSel,
                                        descrs, filter,
                                        ConvertNit2ndLoopAdaps(fromNitActual.Nit2ndLoops),
                                        ConvertForeignNit2ndLoops(
                                                fromNitActual.NewNit2ndLoopForeignTss),
                                        ConvertNativeNit2ndLoops(
                                                fromNitActual.NewNit2ndLoopNativeTss),
                                        fromNitActual.NewNit2ndLoopNativeTss.AutoGenSvcList);
                }

                if (nitAsm[0].GetType() ==
                                    typeof(NitActualFromScratch))
                {
                    NitActualFromScratch fromScratch =
                            (NitActualFromScratch)nitAsm[0];
                    // As above, Nit2ndLoopNativeTss must be non-null because its AutoGenSvcList is
                    // read directly.
                    return new TableAssembler.NitActualTableFromScratchType(
                        DescrUtils.ConvertDescrs(fromScratch.Nit1stLoop),
                        ConvertForeignNit2ndLoops(
                                fromScratch.Nit2ndLoopForeignTss),
                        ConvertNativeNit2ndLoops(
                                fromScratch.Nit2ndLoopNativeTss),
                        fromScratch.Nit2ndLoopNativeTss.AutoGenSvcList);
                }

                // Reached when the single instruction is none of the three handled types.
                throw new CommonTypes.MuxGeneralException(
                                "Invalid NIT subtable assembly instruction type");
            }
            else
                return null;
        }

        /// <summary>
        /// Unlike NIT actual, any number of instructions is accepted, each giving one subtable in
        /// order. An unknown type aborts the whole conversion.
        /// </summary>
        private static System.ValueType ConvertNitOtherAsmInstrs(
                                        NitOtherAsmCollection nitAsm,
                                        TableIdType tableId)
        {
            TableAssembler.NitOtherSubTableAsmInstrType[] nitOtherSubtable
                                = new TableAssembler.NitOtherSubTableAsmInstrType[nitAsm.Count];
            for (int i = 0; i < nitAsm.Count; ++i)
            {
                // Entries must be non-null, since GetType is called on each one.
                if (nitAsm[i].GetType() ==
                                typeof(NitOtherFromNitActual))
                {
                    NitOtherFromNitActual fromNitActual =
                                (NitOtherFromNitActual)nitAsm[i];
                    nitOtherSubtable[i] =
                            new TableAssembler.NitOtherSubTableFromNitActualType(
                                        fromNitActual.NitActualTsSel);
                }
                else if (nitAsm[i].GetType() ==
                                    typeof(NitOtherFromNitOther))
                {
                    NitOtherFromNitOther eitOther =
                                (NitOtherFromNitOther)nitAsm[i];
                    // Network-level filter: ConvertNwFilter produces an NwSubsetSelType, not the
                    // TS subset used by the EIT and SDT other converters.
                    CommonTypes.NwSubsetSelType nwFilter =
                            CollectionUtils.ConvertNwFilter(
                                eitOther.NitOtherSubtableFilter);
                    nitOtherSubtable[i] =
                            new TableAssembler.NitOtherSubTableFromNitOtherType(
                                        eitOther.NitOtherTsSel, nwFilter);
                }
                else if (nitAsm[i].GetType() ==
                                    typeof(NitOtherFromScratch))
                {
                    NitOtherFromScratch fromScratch =
                                (NitOtherFromScratch)nitAsm[i];
                    CommonTypes.NwIdType nwId = fromScratch.NwId;
                    // Subtables built from scratch here carry a network id, a first loop and
                    // foreign TS loops only; there is no native TS loop.
                    nitOtherSubtable[i] =
                            new TableAssembler.NitOtherSubTableFromScratchType(
                                            nwId,
                                            DescrUtils.ConvertDescrs(fromScratch.Nit1stLoop),
                                            ConvertForeignNit2ndLoops(fromScratch.Nit2ndLoopForeignTss));
                }
                else
                    throw new CommonTypes.MuxGeneralException(
                            "Invalid NIT subtable assembly instruction type");

            }

            return    new TableAssembler.NitOtherTableAsmInstrType(nitOtherSubtable);
        }

        private static TableAssembler.TableAsmAndGenType ConvertSdtActualAsmInstrs(
                                        SdtActualAsmCollection sdtAsm,
                                        TableIdType tableId)
        {
            // Zero or one instruction like for SDT actual table
            if ((sdtAsm != null) && (sdtAsm.Count == 1))
            {

                // SdtActualFromSdtOther is the only instruction type handled for SDT actual; any
                // other single instruction throws.
                if (sdtAsm[0].GetType() ==
                                typeof(SdtActualFromSdtOther))
                {
                    SdtActualFromSdtOther fromSdtOther =
                            (SdtActualFromSdtOther)sdtAsm[0];
                    // Both the SDT other TS selection and the DVB TS selection are passed on.
                    return new TableAssembler.SdtActualTableFromSdtOtherType(
                                    fromSdtOther.SdtOtherTsSel,
                                    fromSdtOther.DvbTsSel);
                }

                throw new CommonTypes.MuxGeneralException(
                                "Invalid SDT subtable assembly instruction type");
            }
            else
                return null;
        }

        private static System.ValueType[] ConvertSdtLoops(
                                SdtSvcLoopCollection sdtLoops)
        {
            // Null in gives null out; otherwise there is one SvcDescriptionType per service loop,
            // in order.
            if (sdtLoops == null)
                return null;
            System.ValueType[] outLoops =
                            new System.ValueType[sdtLoops.Count];

            for (int i = 0; i < sdtLoops.Count; ++i)
            {
                CommonTypes.RunningStatusType runningStatus = sdtLoops[i].RunningStatus;
                CommonTypes.FlagType freeCaMode = sdtLoops[i].FreeCaMode;
                CommonTypes.FlagType eitScheduleFlag = sdtLoops[i].EitSchedFlag;
                CommonTypes.FlagType eitPresentFlag = sdtLoops[i].EitPfFlag;
                CommonTypes.SvcIdType svcId = sdtLoops[i].SvcId;
                // The argument order differs from the read order: service id, schedule flag, p/f
                // flag, running status, free CA mode, then the converted descriptors.
                outLoops[i] = new TableAssembler.SvcDescriptionType(
                                        svcId, eitScheduleFlag, eitPresentFlag,
                                        runningStatus, freeCaMode,
                                        DescrUtils.ConvertDescrs(sdtLoops[i].Descrs));
            }

            return outLoops;
        }

        /// <summary>
        /// Any number of instructions, one subtable each, in order; entries must be non-null, and
        /// an unknown type throws.
        /// </summary>
        private static System.ValueType ConvertSdtOtherAsmInstrs(
                                        SdtOtherAsmCollection sdtAsm,
                                        TableIdType tableId)
        {
            TableAssembler.SdtOtherSubTableAsmInstrType[] sdtOtherSubtable
                                = new TableAssembler.SdtOtherSubTableAsmInstrType[sdtAsm.Count];
            for (int i = 0; i < sdtAsm.Count; ++i)
            {
                if (sdtAsm[i].GetType() ==
                                typeof(SdtOtherFromSdtActual))
                {
                    SdtOtherFromSdtActual fromNitActual =
                                (SdtOtherFromSdtActual)sdtAsm[i];
                    sdtOtherSubtable[i] =
                            new TableAssembler.SdtOtherSubTableFromSdtActualType(
                                        fromNitActual.SdtActualTsSel);
                }
                else if (sdtAsm[i].GetType() ==
                                    typeof(SdtOtherFromSdtOther))
                {
                    SdtOtherFromSdtOther eitOther =
                                (SdtOtherFromSdtOther)sdtAsm[i];
                    // The filter is converted with ConvertTsFilter, as for EIT other.
                    CommonTypes.TsSubsetSelType tsFilter =
                            CollectionUtils.ConvertTsFilter(
                                eitOther.SdtOtherSubtableFilter);
                    sdtOtherSubtable[i] =
                            new TableAssembler.SdtOtherSubTableFromSdtOtherType(
                                        eitOther.SdtOtherTsSel, tsFilter);
                }
                else if (sdtAsm[i].GetType() ==
                                    typeof(SdtOtherFromScratch))
                {
                    SdtOtherFromScratch fromScratch =
                                (SdtOtherFromScratch)sdtAsm[i];
                    // Both ids come from DvbTsId; OnwId fills the network id parameter, placed
                    // before the TS id in the constructor.
                    CommonTypes.TsIdType tsId = fromScratch.DvbTsId.TsId;
                    CommonTypes.NwIdType nwId = fromScratch.DvbTsId.OnwId;
                    sdtOtherSubtable[i] =
                            new TableAssembler.SdtOtherSubTableFromScratchType(
                                            nwId, tsId, ConvertSdtLoops(fromScratch.SvcLoops));
                }
                else
                    throw new CommonTypes.MuxGeneralException(
                            "Invalid SDT subtable assembly instruction type");

            }

            return    new TableAssembler.SdtOtherTableAsmInstrType(sdtOtherSubtable);
        }

        private static TableAssembler.TableAsmAndGenType ConvertTotAsmInstrs(
                                        TotAsmCollection totAsm,
                                        TableIdType tableId)
        {
            // Zero or one instruction as for TOT table (No table = 0x73)
            if ((totAsm != null) && (totAsm.Count == 1))
            {
                // As for NIT and SDT actual, only a single instruction is converted; otherwise
                // null is returned to ConvertAsmInstrs.
                if (totAsm[0].GetType() ==
                                typeof(TotFromTot))
                {
                    TotFromTot fromTot = (TotFromTot)totAsm[0];
                    // descrSel starts as a freshly constructed selection and firstLoop as null;
                    // GetDescrComposition fills both through its ref parameters.
                    CommonTypes.DescrSubsetSelType descrSel =
                            new CommonTypes.DescrSubsetSelType();
                    ValueType[] firstLoop = null;
                    // First convert any tags to delete to DescrSelType

                    DescrUtils.GetDescrComposition(fromTot.Descrs,
                                        ref descrSel, ref firstLoop);

                    // The TOT TS selection is combined with the selection and first loop produced
                    // by GetDescrComposition.
                    return new TableAssembler.TotFromTotType(
                                            fromTot.TotTsSel, descrSel, firstLoop);
                }

                if (totAsm[0].GetType() ==
                                typeof(TotFromScratch))
                {
                    TotFromScratch fromScratch =
                            (TotFromScratch)totAsm[0];
                    // From scratch, only the descriptors are carried, converted with
                    // ConvertDescrs.
                    return new TableAssembler.TotFromScratchType(
                                            DescrUtils.ConvertDescrs(fromScratch.Descrs));
                }

                throw new CommonTypes.MuxGeneralException(
                                "Invalid TOT subtable assembly instruction type");
            }
            else
                return null;
        }

        private static TableAssembler.TableAsmAndGenType ConvertTdtAsmInstrs(
                                        TdtAsmCollection tdtAsm,
                                        TableIdType tableId)
        {
            // Zero or one instruction as for TDT table
            if ((tdtAsm != null) && (tdtAsm.Count == 1))
            {
                // TdtFromScratch has no fields read here, so a fresh TdtFromScratchType is
                // returned.
                if (tdtAsm[0].GetType() ==
                                typeof(TdtFromScratch))
                {
                    return new TableAssembler.TdtFromScratchType();
                }

                throw new CommonTypes.MuxGeneralException(
                                "Invalid TDT subtable assembly instruction type");
            }
            else
                return null;
        }

        /// <summary>
        /// One BAT subtable per instruction, in order; batAsm is read without a null check.
        /// </summary>
        private static System.ValueType ConvertBatAsmInstrs(
                                        BatAsmCollection batAsm,
                                        TableIdType tableId)
        {
            TableAssembler.BatSubTableAsmInstrType[] batSubtable
                                = new TableAssembler.BatSubTableAsmInstrType[batAsm.Count];
            for (int i = 0; i < batAsm.Count; ++i)
            {
                // Every instruction is cast to BatFromScratch; an instruction of another type
                // makes this cast throw an InvalidCastException, not a MuxGeneralException.
                BatFromScratch fromScratch = (BatFromScratch)batAsm[i];

                // Bat2ndLoopNativeTss must be non-null, since its Count sizes the array.
                System.ValueType[] nativeTss =
                            new System.ValueType[fromScratch.Bat2ndLoopNativeTss.Count];
                for (int j = 0; j < nativeTss.Length; ++j)
                {
                    Bat2ndLoopNativeTs nativeTs = fromScratch.Bat2ndLoopNativeTss[j];
                    // Native TS services go through CollectionUtils.ConvertSvcs; foreign TS
                    // services below are copied by hand.
                    nativeTss[j] = new TableAssembler.NativeBatTsDescriptionType(
                                        nativeTs.TsSel,
                                        CollectionUtils.ConvertSvcs(nativeTs.Svcs),
                                        DescrUtils.ConvertDescrs(nativeTs.Descrs));
                }

                System.ValueType[] foreignTss =
                            new System.ValueType[fromScratch.Bat2ndLoopForeignTss.Count];
                for (int j = 0; j < foreignTss.Length; ++j)
                {
                    Bat2ndLoopForeignTs foreignTs = fromScratch.Bat2ndLoopForeignTss[j];
                    // Foreign services become SvcParType pairs of service id and service type; a
                    // null Svcs array stays null.
                    TableAssembler.SvcParType[] svcPars = null;
                    if (foreignTs.Svcs != null)
                    {
                        svcPars = new TableAssembler.SvcParType[foreignTs.Svcs.Length];
                        for (int k = 0; k < svcPars.Length; ++k)
                            svcPars[k] = new TableAssembler.SvcParType(
                                        foreignTs.Svcs[k].SvcId, foreignTs.Svcs[k].SvcType);
                    }
                    // Foreign TSs are identified by original network id and TS id rather than a TS
                    // selection.
                    foreignTss[j] = new TableAssembler.ForeignBatTsDescriptionType(
                                        foreignTs.DvbTsId.OnwId, foreignTs.DvbTsId.TsId, svcPars,
                                        DescrUtils.ConvertDescrs(foreignTs.Descrs));
                }

                // The bouquet id, the converted first loop and both second-loop arrays form the
                // subtable.
                batSubtable[i] = new TableAssembler.BatSubTableFromScratchType(
                                        fromScratch.BouquetId,
                                        DescrUtils.ConvertDescrs(fromScratch.Bat1stLoop),
                                        nativeTss, foreignTss);
            }

            return    new TableAssembler.BatTableAsmInstrType(batSubtable);
        }

        // Convert the external table data (sections with their attribute
        // resolutions) to an externally supplied table
        private static TableAssembler.TableAsmAndGenType ConvertExtTableData(
                                        ExtTableDataHolder extData,
                                        CommonTypes.TableIdType tableId)
        {
            // Only the first entry of the holder is read; extData must be non-null and hold at
            // least one entry.
            ExtTableData data = extData[0];
            // Two nested levels: each subtable becomes an array of raw sections, and each section
            // keeps its raw bytes and gets its attribute resolutions converted.
            System.ValueType[] subtables = new System.ValueType[data.Subtables.Count];
            for (int i = 0; i < subtables.Length; ++i)
            {
                TableAssembler.RawSectionDataType[] sections =
                            new TableAssembler.RawSectionDataType[data.Subtables[i].Sections.Count];
                for (int j = 0; j < sections.Length; ++j)
                {
                    SectionDataType section = data.Subtables[i].Sections[j];
                    sections[j] = new TableAssembler.RawSectionDataType(
                                        section.SectionData,
                                        DescrUtils.ConvertAttribResolutions(section.AttrResolutions));
                }
                subtables[i] = new TableAssembler.RawSubTableDataType(sections);
            }

            // The table properties come from the data entry, while the table id comes from the
            // caller.
            return new TableAssembler.TableExternallySuppliedType(
                            new TableAssembler.ExternalTablePropertiesType(
                                        tableId, data.Pid, data.ManageVersion, data.AddCrc,
                                        data.SyntaxIndicator, data.PrivateIndicator),
                            subtables);
        }

        public static TableAssembler.TableAsmAndGenType ConvertAsmInstrs(
                                        SubtableAsmCollection subtableAsm,
                                        TableIdType tableId)
        {
            // A missing assembly gives TableNotGeneratedType rather than null.
            if (subtableAsm == null)
                return new TableAssembler.TableNotGeneratedType();

            CommonTypes.TableIdType id = tableId;

            // Converters that return System.ValueType are cast back to TableAsmAndGenType. NIT
            // actual, SDT actual, TOT and TDT converters can return null, which reaches the caller
            // as null.
            if (subtableAsm.GetType() ==
                                typeof(BatAsmCollection))
                return (TableAssembler.TableAsmAndGenType)ConvertBatAsmInstrs(
                                (BatAsmCollection)subtableAsm, id);
            else if (subtableAsm.GetType() ==
                                typeof(EitPfActualAsmCollection))
                // Convert to EitActualTableAsmInstr
                return (TableAssembler.TableAsmAndGenType)ConvertEitPfActualAsmInstrs(
                                (EitPfActualAsmCollection) subtableAsm, tableId);
            else if (subtableAsm.GetType() ==
                                typeof(EitSchedActualAsmCollection))
                return (TableAssembler.TableAsmAndGenType)ConvertEitSchedActualAsmInstrs(
                                (EitSchedActualAsmCollection) subtableAsm, tableId);
            else if (subtableAsm.GetType() ==
                                typeof(EitPfOtherAsmCollection))
                return (TableAssembler.TableAsmAndGenType)ConvertEitPfOtherAsmInstrs(
                                (EitPfOtherAsmCollection) subtableAsm, tableId);
            else if (subtableAsm.GetType() ==
                                typeof(EitSchedOtherAsmCollection))
                return (TableAssembler.TableAsmAndGenType)ConvertEitSchedOtherAsmInstrs(
                                (EitSchedOtherAsmCollection) subtableAsm, tableId);
            else if (subtableAsm.GetType() ==
                                typeof(NitActualAsmCollection))
                return ConvertNitActualAsmInstrs((NitActualAsmCollection)subtableAsm, tableId);
            else if (subtableAsm.GetType() ==
                                typeof(NitOtherAsmCollection))
                return (TableAssembler.TableAsmAndGenType)ConvertNitOtherAsmInstrs(
                                (NitOtherAsmCollection) subtableAsm, tableId);
            else if (subtableAsm.GetType() ==
                                typeof(SdtActualAsmCollection))
                return ConvertSdtActualAsmInstrs((SdtActualAsmCollection)subtableAsm, tableId);
            else if (subtableAsm.GetType() ==
                                typeof(SdtOtherAsmCollection))
                return (TableAssembler.TableAsmAndGenType)ConvertSdtOtherAsmInstrs(
                                (SdtOtherAsmCollection) subtableAsm, tableId);
            else if (subtableAsm.GetType() ==
                                typeof(NullAsmCollection))
                //  A NullAsmInstr was found => table should not be generated
                return new TableAssembler.TableNotGeneratedType();
            else if (subtableAsm.GetType() ==
                                typeof(TotAsmCollection))
                return ConvertTotAsmInstrs((TotAsmCollection)subtableAsm, tableId);
            else if (subtableAsm.GetType() ==
                                typeof(TdtAsmCollection))
                return ConvertTdtAsmInstrs((TdtAsmCollection)subtableAsm, tableId);
            else
                throw new CommonTypes.MuxGeneralException("Invalid Assembly Instruction Type");
        }
        // 
        // Convert Table's Assembly instructions and PSI/SI type to
        // legacy PsiSiType and TableAsmInstrType
        //
        public static TableAssembler.TableAsmAndGenType ConvertTable(
                                                        Table table,
                                                        CommonTypes.LogTsIdType logTsId)
        {
            // NotGenerated and FromComposition need no table content; ExternalData reads
            // table.Data, and Assembled reads table.Assembly.
            if (table.GenerationMode ==
                                MuxConfigItf.Tables.TableGenerationMode.NotGenerated)
                // Convert to NullAsmInstr() and etc.
                return new TableAssembler.TableNotGeneratedType();
            else if (table.GenerationMode ==
                            MuxConfigItf.Tables.TableGenerationMode.FromComposition)
            {
                return new TableAssembler.TableFromTsCompositionType();
            }
            else if (table.GenerationMode ==
                            MuxConfigItf.Tables.TableGenerationMode.ExternalData)
                return ConvertExtTableData(
                                table.Data,
                                (CommonTypes.TableIdType)table.TableId);
            else
            {
                // Any generation mode other than the four handled ones throws.
                if (table.GenerationMode !=
                                MuxConfigItf.Tables.TableGenerationMode.Assembled)
                    throw new CommonTypes.MuxGeneralException("Invalid TableGenerationMode");

                // Convert Table assembly instructions
                CommonTypes.TableIdType tableId =
                                (CommonTypes.TableIdType)table.TableId;
                // table.TableId is cast to CommonTypes.TableIdType before dispatch, as in the
                // ExternalData branch.
                return ConvertAsmInstrs(
                                table.Assembly, tableId);
            }
        }

    }
}
