/*
 * Translates multiplexer configuration between the interface object model and the stored
 * configuration types, in both directions. The parameterless ConvertIoPorts and ConvertTsOuts
 * build storage objects from the IoPorts and TsOuts members, while the overloads that take stored
 * data add items into given interface collections. Output table settings are stored in four
 * 256-slot arrays indexed by table id. When reading, each slot that holds anything becomes a
 * table, and ConvertTableGeneration rebuilds that table's generation by dispatching on the stored
 * instruction type, with the NIT, event and EIT helpers serving that dispatch.
 */
using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using GarleRio.Mux.MuxConfigItf.In;
using GarleRio.Mux.MuxConfigItf.Out;
using GarleRio.Mux.MuxConfigItf.Tables;
using RemuxConfigData;
using RemuxConfigDataTypes;
using TableAssembler;
using ItfTsNicPortType = GarleRio.Mux.MuxConfigItf.Ports.TsNicPortType;

namespace RmxRemotingMuxConfig
{
	public partial class RoMuxConfig
	{
		/// <summary>
		/// Convert io ports to storage compatible objects.
		/// </summary>
		private LogTsIdDescrType[] ConvertIoPorts()
		{
			// Each entry must be a TSNIC port or the cast throws; the stored port takes the IP
			// address before IoItf, while the interface port built in the overload below takes the
			// description, then IoItf, then the IP address.
			LogTsIdDescrType[] ioPorts = new LogTsIdDescrType[IoPorts.Count];
			for (int i = 0; i < IoPorts.Count; i++)
			{
				ItfTsNicPortType port = (ItfTsNicPortType)IoPorts[i];
				ioPorts[i] = new LogTsIdDescrType(port.LogTsId, new TsNicPortType(port.IpAddress, port.IoItf), port.DescrName);
			}
			return ioPorts;
		}

		/// <summary>
		/// Convert stored io ports; the interface holds TSNIC ports only.
		/// </summary>
		private void ConvertIoPorts(LogTsIdDescrType[] inIoPorts, GarleRio.Mux.MuxConfigItf.Ports.IoPortCollection ioPorts)
		{
			// A null array leaves ioPorts unchanged, and stored ports of any other type are
			// skipped without notice.
			if (inIoPorts == null)
				return;
			for (int i = 0; i < inIoPorts.Length; i++)
			{
				if (inIoPorts[i].IoPort is TsNicPortType)
				{
					TsNicPortType port = (TsNicPortType)inIoPorts[i].IoPort;
					ioPorts.Add(new ItfTsNicPortType(inIoPorts[i].LogTsId, inIoPorts[i].DescrName, port.IoItf, port.IpAddress));
				}
			}
		}

		/// <summary>
		/// Convert stored ts ins.
		/// </summary>
		private void ConvertTsIns(Dictionary<LogTsIdType, TsInConfigType> inTsIns, TsInCollection tsIns)
		{
			if (inTsIns == null)
				return;
			// One TsIn is added per dictionary key, in the dictionary's enumeration order, and its
			// input parameters, time offset, time correction and table properties are then filled
			// from the stored entry.
			foreach (KeyValuePair<LogTsIdType, TsInConfigType> inTsIn in inTsIns)
			{
				TsIn tsIn = tsIns.Add(inTsIn.Key);
				tsIn.InPars.InPars = TsInUtils.ConvertTsInPars(inTsIn.Value.m_TsInParams);
				tsIn.TimeOffset.TimeOffset = inTsIn.Value.m_TsTimeOffset;
				TsInUtils.ConvertTsTimeCorrection(inTsIn.Value.m_TsTimeCorrection, tsIn.TimeCorrection);
				TsInUtils.ConvertTableProperties(inTsIn.Value.m_TableProps, tsIn.TableProperties);
			}
		}

		/// <summary>
		/// Convert ts outs to storage compatible objects.
		/// </summary>
		private Dictionary<LogTsIdType, TsOutConfigType> ConvertTsOuts()
		{
			Dictionary<LogTsIdType, TsOutConfigType> tsOutsConfig = new Dictionary<LogTsIdType, TsOutConfigType>();
			// Every output port gets an entry even when TsOuts has no matching TsOut; such an
			// entry holds only the empty 256-slot arrays and default values.
			for (int i = 0; i < IoPorts.Count; i++)
			{
				// Skip if not tsout
				if (IoPorts[i].IsOutput == false)
					continue;

				LogTsIdType lTsId = IoPorts[i].LogTsId;
				TsOutConfigType tsOutCfg = new TsOutConfigType();
				// Slots are indexed by table id, so a table with id 5 lands in slot 5 of all four
				// arrays, and the slots of absent tables stay null or false; the reading side
				// relies on those nulls to skip unused ids.
				tsOutCfg.m_CustomTable = new bool[256];
				tsOutCfg.m_TableAsmAndGenInstr = new TableAsmAndGenType[256];
				tsOutCfg.m_TableCycleProps = new ValueType[256];
				tsOutCfg.m_TableDescrSorting = new DescriptorUtils.DescrSortOrderType[256][];
				TsOut tsOut = TsOuts.Get(lTsId);
				if (tsOut != null)
				{
					tsOutCfg.m_OnwId = tsOut.Attributes.OnwId;
					tsOutCfg.m_NwId = tsOut.Attributes.NwId;
					tsOutCfg.m_TsId = tsOut.Attributes.TsId;
					tsOutCfg.m_TsTimeOffset = tsOut.TimeOffset.TimeOffset;
					// ConvertPars is given the target type, and its result is cast back to the
					// storage parameter type.
					tsOutCfg.m_TsOutParams = (RemuxConfigDataTypes.TsOutParsType)TsInUtils.ConvertPars(tsOut.OutPars.OutPars, typeof(RemuxConfigDataTypes.TsOutParsType));
					tsOutCfg.m_TsComposition = TsCompositionUtils.ConvertTsComposition(tsOut.Composition);
					tsOutCfg.m_KeepOrigPid = tsOut.Adaptation.KeepOrigPid;
					tsOutCfg.m_TsAdaptation = TsAdaptationUtils.ConvertTsAdaptation(tsOut.Adaptation);
					tsOutCfg.m_TsTableParams = new TableParamsType(tsOut.Tables.MaxTableBitrate);
					// Only tables present in tsOut.Tables fill slots, and a later table with the
					// same id overwrites the earlier one's slot.
					for (int j = 0; j < tsOut.Tables.Count; j++)
					{
						Table table = tsOut.Tables[j];
						TableCycleProperties cycle = table.CycleProperties;
						int id = table.TableId.m_TableId;
						tsOutCfg.m_CustomTable[id] = table.CustomTable;
						tsOutCfg.m_TableAsmAndGenInstr[id] = TableUtils.ConvertTable(table, lTsId);
						tsOutCfg.m_TableCycleProps[id] = new TableCyclePropertiesType(table.TableId, cycle.MinimumCycleRate,
							cycle.TargetCycleRate, cycle.MinimumSectionDistance, cycle.Priority, cycle.VersionNr, cycle.MinimumVersionTime);
						tsOutCfg.m_TableDescrSorting[id] = DescrUtils.ConvertDescrSortings(table.DescrSorting);
					}
				}
				// Uses indexer assignment, so if two output ports share a logical id, the later
				// port's settings are the ones kept.
				tsOutsConfig[lTsId] = tsOutCfg;
			}
			return tsOutsConfig;
		}

		/// <summary>
		/// Convert stored ts outs.
		/// </summary>
		private void ConvertTsOuts(Dictionary<LogTsIdType, TsOutConfigType> inTsOuts, TsOutCollection tsOuts)
		{
			// Null input adds nothing; otherwise each entry adds one TsOut to the collection under
			// its logical id.
			if (inTsOuts == null)
				return;
			foreach (KeyValuePair<LogTsIdType, TsOutConfigType> inTsOut in inTsOuts)
			{
				TsOutConfigType tsOutCfg = inTsOut.Value;
				TsOut tsOut = tsOuts.Add(inTsOut.Key);
				tsOut.Attributes.OnwId = tsOutCfg.m_OnwId;
				tsOut.Attributes.NwId = tsOutCfg.m_NwId;
				tsOut.Attributes.TsId = tsOutCfg.m_TsId;
				tsOut.TimeOffset.TimeOffset = tsOutCfg.m_TsTimeOffset;
				tsOut.OutPars.OutPars = (GarleRio.Mux.MuxConfigItf.Out.TsOutParsType)TsInUtils.ConvertPars(tsOutCfg.m_TsOutParams, typeof(GarleRio.Mux.MuxConfigItf.Out.TsOutParsType));
				TsCompositionUtils.ConvertTsComposition(tsOutCfg.m_TsComposition, tsOut.Composition);
				tsOut.Adaptation.KeepOrigPid = tsOutCfg.m_KeepOrigPid;
				// A missing adaptation or table parameter entry leaves the TsOut's own values in
				// place.
				if (tsOutCfg.m_TsAdaptation != null)
					TsAdaptationUtils.ConvertTsAdaptation((TsAdapter.TsAdaptationType)tsOutCfg.m_TsAdaptation, tsOut.Adaptation);
				if (tsOutCfg.m_TsTableParams != null)
					tsOut.Tables.MaxTableBitrate = ((TableParamsType)tsOutCfg.m_TsTableParams).m_MaxTableBitrate;
				for (int j = 0; j < 256; j++)
				{
					// A slot is skipped only when its generation, cycle and sorting entries are
					// all null, so m_CustomTable alone never creates a table; slot 7 with cycle
					// properties but no generation still gets a table, whose mode
					// ConvertTableGeneration then leaves untouched.
					if (tsOutCfg.m_TableAsmAndGenInstr[j] == null && tsOutCfg.m_TableCycleProps[j] == null && tsOutCfg.m_TableDescrSorting[j] == null)
						continue;
					// Tables.Set takes the table id and its custom flag, and the returned table is
					// filled in place.
					Table table = tsOut.Tables.Set(new TableIdType(j), tsOutCfg.m_CustomTable[j]);
					if (tsOutCfg.m_TableCycleProps[j] != null)
					{
						TableCyclePropertiesType cycle = (TableCyclePropertiesType)tsOutCfg.m_TableCycleProps[j];
						table.CycleProperties.MinimumCycleRate = cycle.m_MinimumCycleRate;
						table.CycleProperties.TargetCycleRate = cycle.m_TargetCycleRate;
						table.CycleProperties.MinimumSectionDistance = cycle.m_MinimumSectionDistance;
						table.CycleProperties.Priority = cycle.m_Priority;
						table.CycleProperties.VersionNr = cycle.m_VersionNr;
						table.CycleProperties.MinimumVersionTime = cycle.m_MinimumVersionTime;
					}
					// Sorting is converted before the generation, so an unknown instruction type
					// throws after the table was already set.
					DescrUtils.ConvertDescrSortings(tsOutCfg.m_TableDescrSorting[j], table.DescrSorting);
					ConvertTableGeneration(tsOutCfg.m_TableAsmAndGenInstr[j], table);
				}
			}
		}

		/// <summary>
		/// Convert the stored generation of a table (the kinds the configuration file holds).
		/// </summary>
		private static void ConvertTableGeneration(TableAsmAndGenType inTable, Table table)
		{
			// Null and not-generated instructions return before the final mode check, so the table
			// keeps whatever generation mode Tables.Set gave it.
			if (inTable == null || inTable is TableNotGeneratedType)
				return;
			// Each branch casts table.Assembly to the collection for its instruction kind, so the
			// table's Assembly must be of that type or the cast throws.
			if (inTable is TableFromTsCompositionType)
				table.GenerationMode = TableGenerationMode.FromComposition;
			else if (inTable is TableAssembler.TdtFromScratchType)
				TableUtils2.ConvertTdtAsmInstrs(inTable, (TdtAsmCollection)table.Assembly, table.TableId);
			else if (inTable is SdtActualTableFromSdtOtherType)
			{
				SdtActualTableFromSdtOtherType fromSdtOther = (SdtActualTableFromSdtOtherType)inTable;
				((SdtActualAsmCollection)table.Assembly).Set(new SdtActualFromSdtOtherType(fromSdtOther.m_gTsInSel, (DvbTsSelType)fromSdtOther.m_gTsSdtSel));
			}
			else if (inTable is NitActualTableFromNitOtherType)
			{
				NitActualTableFromNitOtherType fromNitOther = (NitActualTableFromNitOtherType)inTable;
				((NitActualAsmCollection)table.Assembly).Set(new NitActualFromNitOtherType(fromNitOther.m_gTsInSel, fromNitOther.m_gNwSel));
			}
			else if (inTable is NitActualTableFromScratchType)
			{
				NitActualTableFromScratchType fromScratch = (NitActualTableFromScratchType)inTable;
				// Set returns the new assembly, whose first loop and foreign and native second
				// loops are then filled from the stored descriptions; the helper loops skip null
				// description arrays.
				NitActualFromScratch nitAsm = ((NitActualAsmCollection)table.Assembly).Set(new NitActualFromScratchType());
				DescrUtils.ConvertDescrs(fromScratch.m_gNit1LoopDescrs, nitAsm.Nit1stLoop);
				ConvertForeignNit2ndLoops(fromScratch.m_gNitForeignTsDescriptions, nitAsm.Nit2ndLoopForeignTss);
				ConvertNativeNit2ndLoops(fromScratch.m_gNitNativeTsDescriptions, nitAsm.Nit2ndLoopNativeTss);
				// The automatic service list flag applies to the native TS loop only.
				nitAsm.Nit2ndLoopNativeTss.AutoGenSvcList = fromScratch.m_bAutoGenerateSvcList;
			}
			else if (inTable is NitActualTableFromNitActual)
			{
				NitActualTableFromNitActual fromNitActual = (NitActualTableFromNitActual)inTable;
				NitActualFromNitActual nitAsm = ((NitActualAsmCollection)table.Assembly).Set(new NitActualFromNitActualType(fromNitActual.m_gTsInSel));
				// The stored first-loop composition combines a subset selection of existing
				// descriptors with new descriptors.
				DescrCompositionType nit1stLoop = (DescrCompositionType)fromNitActual.m_gNit1LoopDescrComp;
				DescrUtils.ConvertDescrComposition(nit1stLoop.m_DescrSubsetSel, nit1stLoop.m_gNewDescrs, nitAsm.Nit1stLoop);
				CollectionUtils.ConvertTsFilter(fromNitActual.m_TsSubsetSelection, nitAsm.Nit2ndLoopFilter);
				// Each adaptation selects one TS of the second loop and can change its original
				// network id, its TS id and its descriptors; a null array means no adaptations.
				for (int i = 0; fromNitActual.m_gNit2LoopAdaptations != null && i < fromNitActual.m_gNit2LoopAdaptations.Length; i++)
				{
					Nit2LoopAdaptationsType inAdap = (Nit2LoopAdaptationsType)fromNitActual.m_gNit2LoopAdaptations[i];
					DescrCompositionType descrs = (DescrCompositionType)inAdap.m_gNit2LoopComposition;
					Nit2ndLoopAdap adap = nitAsm.Nit2ndLoops.Set(inAdap.m_gTsSel);
					adap.NewOnwId = inAdap.m_NewOnwId;
					adap.NewTsId = inAdap.m_NewTsId;
					DescrUtils.ConvertDescrComposition(descrs.m_DescrSubsetSel, descrs.m_gNewDescrs, adap.Descrs);
				}
				// TS descriptions added on top of the inherited loop go into the New collections,
				// not the ones the from-scratch branch fills.
				ConvertForeignNit2ndLoops(fromNitActual.m_gNitForeignTsDescriptions, nitAsm.NewNit2ndLoopForeignTss);
				ConvertNativeNit2ndLoops(fromNitActual.m_gNitNativeTsDescriptions, nitAsm.NewNit2ndLoopNativeTss);
				nitAsm.NewNit2ndLoopNativeTss.AutoGenSvcList = fromNitActual.m_bAutoGenerateSvcList;
			}
			else if (inTable is NitOtherTableAsmInstrType)
				foreach (NitOtherSubTableAsmInstrType inSub in ((NitOtherTableAsmInstrType)inTable).m_gNitOtherSubTableAsmInstrs)
				{
					// Entries are handled in stored order, and an unrecognised entry throws after
					// the earlier ones have already been set.
					NitOtherAsmCollection nitAsm = (NitOtherAsmCollection)table.Assembly;
					if (inSub is NitOtherSubTableFromNitActualType)
						nitAsm.Set(new NitOtherFromNitActualType(((NitOtherSubTableFromNitActualType)inSub).m_gTsInOutSel));
					else if (inSub is NitOtherSubTableFromNitOtherType)
					{
						NitOtherSubTableFromNitOtherType fromNitOther = (NitOtherSubTableFromNitOtherType)inSub;
						CollectionUtils.ConvertNwFilter(fromNitOther.m_NwSubset, nitAsm.Set(new NitOtherFromNitOtherType(fromNitOther.m_gTsInSel)).NitOtherSubtableFilter);
					}
					else if (inSub is NitOtherSubTableFromScratchType)
					{
						NitOtherSubTableFromScratchType fromScratch = (NitOtherSubTableFromScratchType)inSub;
						NitOtherFromScratch sub = nitAsm.Set(new NitOtherFromScratchType(fromScratch.m_NwId));
						DescrUtils.ConvertDescrs(fromScratch.m_gNit1LoopDescrs, sub.Nit1stLoop);
						ConvertForeignNit2ndLoops(fromScratch.m_gNitForeignTsDescriptions, sub.Nit2ndLoopForeignTss);
					}
					else
						throw new MuxGeneralException("Invalid NIT subtable assembly instruction type");
				}
			else if (inTable is SdtOtherTableAsmInstrType)
				foreach (SdtOtherSubTableAsmInstrType inSub in ((SdtOtherTableAsmInstrType)inTable).m_gSdtOtherSubTableAsmInstrs)
				{
					SdtOtherAsmCollection sdtAsm = (SdtOtherAsmCollection)table.Assembly;
					if (inSub is SdtOtherSubTableFromSdtActualType)
						sdtAsm.Set(new SdtOtherFromSdtActualType(((SdtOtherSubTableFromSdtActualType)inSub).m_gTsInOutSel));
					else if (inSub is SdtOtherSubTableFromSdtOtherType)
					{
						SdtOtherSubTableFromSdtOtherType fromSdtOther = (SdtOtherSubTableFromSdtOtherType)inSub;
						CollectionUtils.ConvertTsFilter(fromSdtOther.m_TsSdtSubset, sdtAsm.Set(new SdtOtherFromSdtOtherType(fromSdtOther.m_gTsInSel)).SdtOtherSubtableFilter);
					}
					else if (inSub is SdtOtherSubTableFromScratchType)
					{
						SdtOtherSubTableFromScratchType fromScratch = (SdtOtherSubTableFromScratchType)inSub;
						// The subtable is selected by original network id and TS id, and each
						// stored service adds a service loop entry with its EIT flags, running
						// status and free CA mode before its descriptors.
						SdtOtherFromScratch sub = sdtAsm.Set(new SdtOtherFromScratchType(new DvbTsSelType(fromScratch.m_OnwId, fromScratch.m_TsId)));
						for (int i = 0; fromScratch.m_gSvcDescriptions != null && i < fromScratch.m_gSvcDescriptions.Length; i++)
						{
							TableAssembler.SvcDescriptionType svc = (TableAssembler.SvcDescriptionType)fromScratch.m_gSvcDescriptions[i];
							DescrUtils.ConvertDescrs(svc.m_gSvcDescrs, sub.SvcLoops.Set(svc.m_SvcId, svc.m_EitSchedFlag, svc.m_EitPfFlag,
								svc.m_RunningStatus, svc.m_FreeCaMode).Descrs);
						}
					}
					else
						throw new MuxGeneralException("Invalid SDT subtable assembly instruction type");
				}
			else if (inTable is BatTableAsmInstrType)
				foreach (BatSubTableFromScratchType inSub in ((BatTableAsmInstrType)inTable).m_gBatSubTableAsmInstrs)
				{
					// Each stored BAT subtable is created by bouquet id, and then its first loop,
					// its native TS entries with their selected services, and its foreign TS
					// entries are added.
					BatFromScratch batAsm = ((BatAsmCollection)table.Assembly).Set(new BatFromScratchType(inSub.m_BouquetId));
					DescrUtils.ConvertDescrs(inSub.m_gBat1LoopDescrs, batAsm.Bat1stLoop);
					for (int i = 0; inSub.m_gNativeBatTsDescriptions != null && i < inSub.m_gNativeBatTsDescriptions.Length; i++)
					{
						NativeBatTsDescriptionType nativeTs = (NativeBatTsDescriptionType)inSub.m_gNativeBatTsDescriptions[i];
						Bat2ndLoopNativeTs ts = batAsm.Bat2ndLoopNativeTss.Set(nativeTs.m_gTsSel);
						CollectionUtils.ConvertSvcs(nativeTs.m_gSvcSels, ts.Svcs);
						DescrUtils.ConvertDescrs(nativeTs.m_gNewTsDescrs, ts.Descrs);
					}
					for (int i = 0; inSub.m_gForeignBatTsDescriptions != null && i < inSub.m_gForeignBatTsDescriptions.Length; i++)
					{
						ForeignBatTsDescriptionType foreignTs = (ForeignBatTsDescriptionType)inSub.m_gForeignBatTsDescriptions[i];
						// Service id and type pairs are copied only when present; otherwise null
						// is passed to the foreign TS Set call.
						SvcIdSvcTypePairType[] svcs = null;
						if (foreignTs.m_gSvcPars != null)
						{
							svcs = new SvcIdSvcTypePairType[foreignTs.m_gSvcPars.Length];
							for (int k = 0; k < svcs.Length; k++)
								svcs[k] = new SvcIdSvcTypePairType(foreignTs.m_gSvcPars[k].SvcId, foreignTs.m_gSvcPars[k].SvcType);
						}
						DescrUtils.ConvertDescrs(foreignTs.m_gNewTsDescrs,
							batAsm.Bat2ndLoopForeignTss.Set(new DvbTsSelType(foreignTs.m_OnwId, foreignTs.m_TsId), svcs).Descrs);
					}
				}
			else if (inTable is EitActualTableAsmInstrType)
				ConvertEitActualGeneration((EitActualTableAsmInstrType)inTable, table.Assembly);
			else if (inTable is EitOtherTableAsmInstrType)
				ConvertEitOtherGeneration((EitOtherTableAsmInstrType)inTable, table.Assembly);
			else if (inTable is TableAssembler.TotFromScratchType)
				DescrUtils.ConvertDescrs(((TableAssembler.TotFromScratchType)inTable).m_gNewTotLoopDescrs,
					((TotAsmCollection)table.Assembly).Set(new GarleRio.Mux.MuxConfigItf.Tables.TotFromScratchType()).Descrs);
			else if (inTable is TableAssembler.TotFromTotType)
			{
				TableAssembler.TotFromTotType fromTot = (TableAssembler.TotFromTotType)inTable;
				DescrUtils.ConvertDescrComposition(fromTot.m_DescrSubsetSel, fromTot.m_gNewTotLoopDescrs,
					((TotAsmCollection)table.Assembly).Set(new GarleRio.Mux.MuxConfigItf.Tables.TotFromTotType(fromTot.m_gTsSel)).Descrs);
			}
			else if (inTable is TableExternallySuppliedType)
			{
				TableExternallySuppliedType supplied = (TableExternallySuppliedType)inTable;
				// An external table takes its PID, version management, CRC and indicator settings,
				// then one subtable per stored raw subtable, each holding its raw sections in
				// stored order.
				ExtTableData data = table.Data.Set();
				data.Pid = supplied.m_ExternalTableProperties.m_Pid;
				data.ManageVersion = supplied.m_ExternalTableProperties.m_bVersionMgmt;
				data.AddCrc = supplied.m_ExternalTableProperties.m_bAddCrc;
				data.SyntaxIndicator = supplied.m_ExternalTableProperties.m_SyntaxIndicator;
				data.PrivateIndicator = supplied.m_ExternalTableProperties.m_PrivateIndicator;
				foreach (RawSubTableDataType subtable in supplied.m_gRawTableData)
				{
					SectionCollection sections = data.Subtables.Add().Sections;
					foreach (RawSectionDataType section in subtable.m_gRawSubTableData)
						sections.Add(new SectionDataType(section.m_gRawSectionData, DescrUtils.ConvertAttribResolutions(section.m_gAttribResolutions)));
				}
				// Setting ExternalData here, like FromComposition above, keeps the final check
				// from replacing the mode.
				table.GenerationMode = TableGenerationMode.ExternalData;
			}
			else
				throw new MuxGeneralException("Invalid table assembly instruction type");
			// The assembled branches all end here: a table still marked NotGenerated becomes
			// Assembled, while a mode set by a branch stays as it is.
			if (table.GenerationMode == TableGenerationMode.NotGenerated)
				table.GenerationMode = TableGenerationMode.Assembled;
		}

		/// <summary>
		/// Convert stored TS descriptions of a NIT 2nd loop (other networks / own network).
		/// </summary>
		private static void ConvertForeignNit2ndLoops(ValueType[] inTss, Nit2ndLoopForeignTsCollection tss)
		{
			// Foreign TSs are keyed by original network id and TS id, whereas the native variant
			// below uses the stored TS selection directly; a null array adds nothing.
			for (int i = 0; inTss != null && i < inTss.Length; i++)
			{
				ForeignNitTsDescriptionType foreignTs = (ForeignNitTsDescriptionType)inTss[i];
				DescrUtils.ConvertDescrs(foreignTs.m_gNewTsDescrs, tss.Set(new DvbTsSelType(foreignTs.m_OnwId, foreignTs.m_TsId)).Descrs);
			}
		}

		private static void ConvertNativeNit2ndLoops(ValueType[] inTss, Nit2ndLoopNativeTsCollection tss)
		{
			for (int i = 0; inTss != null && i < inTss.Length; i++)
			{
				NativeNitTsDescriptionType nativeTs = (NativeNitTsDescriptionType)inTss[i];
				DescrUtils.ConvertDescrs(nativeTs.m_gNewTsDescrs, tss.Set(nativeTs.m_gTsSel).Descrs);
			}
		}

		/// <summary>
		/// Convert stored event descriptions of an EIT subtable.
		/// </summary>
		private static void ConvertEvents(ValueType[] inEvents, EitEventCollection events)
		{
			// The start time is converted to a DateTime and the duration is taken as a number of
			// seconds, so if ToNumSeconds gives 5400, the event lasts a TimeSpan of 1:30:00.
			for (int j = 0; inEvents != null && j < inEvents.Length; j++)
			{
				EventDescriptionType ev = (EventDescriptionType)inEvents[j];
				DescrUtils.ConvertDescrs(ev.m_gEventDescrs, events.Set(ev.m_EventId, ev.m_EventType, ev.m_StartTime.ToDateTime(),
					TimeSpan.FromSeconds(ev.m_Duration.ToNumSeconds()), ev.m_RunningStatus, ev.m_FreeCaMode).Descrs);
			}
		}

		/// <summary>
		/// Convert the stored generation of an EIT other table (present/following or schedule).
		/// </summary>
		private static void ConvertEitOtherGeneration(EitOtherTableAsmInstrType inEit, SubtableAsmCollection eitAsm)
		{
			// The code treats anything that is not the present/following collection as the
			// schedule collection.
			EitPfOtherAsmCollection pfAsm = eitAsm as EitPfOtherAsmCollection;
			EitSchedOtherAsmCollection schedAsm = eitAsm as EitSchedOtherAsmCollection;
			// Present/following takes only the event filter flag, and schedule takes only the
			// segment count.
			if (pfAsm != null)
				pfAsm.FilterPfEvents = inEit.m_bFilterPfEvents;
			else
				schedAsm.PassNumSegments = inEit.m_iMaxNrSegments;
			// Each entry is set on whichever collection matched, and an unrecognised entry throws
			// after the earlier ones were set; from-scratch subtables are selected by original
			// network, TS and service id.
			foreach (EitOtherSubTableAsmInstrType inSub in inEit.m_gEitOtherSubTableAsmInstrs)
			{
				if (inSub is EitOtherSubTableFromEitActualType)
				{
					EitOtherFromEitActualType sub = new EitOtherFromEitActualType(((EitOtherSubTableFromEitActualType)inSub).m_gTsInOutSel);
					if (pfAsm != null) pfAsm.Set(sub); else schedAsm.Set(sub);
				}
				else if (inSub is EitOtherSubTableFromEitOtherType)
				{
					EitOtherSubTableFromEitOtherType fromEitOther = (EitOtherSubTableFromEitOtherType)inSub;
					EitOtherFromEitOtherType sub = new EitOtherFromEitOtherType(fromEitOther.m_gTsInSel);
					CollectionUtils.ConvertTsFilter(fromEitOther.m_TsEitSubset, (pfAsm != null ? pfAsm.Set(sub) : schedAsm.Set(sub)).EitOtherSubtableFilter);
				}
				else if (inSub is EitOtherSubTableFromScratchType)
				{
					EitOtherSubTableFromScratchType fromScratch = (EitOtherSubTableFromScratchType)inSub;
					EitOtherFromScratchType sub = new EitOtherFromScratchType(new DvbSvcSelType(fromScratch.m_OnwId, fromScratch.m_TsId, fromScratch.m_SvcId));
					ConvertEvents(fromScratch.m_gEventDescriptions, (pfAsm != null ? pfAsm.Set(sub) : schedAsm.Set(sub)).Events);
				}
				else
					throw new MuxGeneralException("Invalid EIT subtable assembly instruction type");
			}
		}

		/// <summary>
		/// Convert the stored generation of an EIT actual table (present/following or schedule).
		/// </summary>
		private static void ConvertEitActualGeneration(EitActualTableAsmInstrType inEit, SubtableAsmCollection eitAsm)
		{
			EitPfActualAsmCollection pfAsm = eitAsm as EitPfActualAsmCollection;
			EitSchedActualAsmCollection schedAsm = eitAsm as EitSchedActualAsmCollection;
			// Only DefaultEitSubtable.Yes maps to FromComposition, and every other stored value
			// gives an empty default subtable.
			GarleRio.Mux.MuxConfigItf.Tables.DefaultEitSubtable defaultSubtable = inEit.m_eDefaultSubtable == TableAssembler.DefaultEitSubtable.Yes ?
				GarleRio.Mux.MuxConfigItf.Tables.DefaultEitSubtable.FromComposition : GarleRio.Mux.MuxConfigItf.Tables.DefaultEitSubtable.Empty;
			if (pfAsm != null)
			{
				pfAsm.DefaultSubtable = defaultSubtable;
				pfAsm.FilterPfEvents = inEit.m_bFilterPfEvents;
			}
			else
			{
				schedAsm.DefaultSubtable = defaultSubtable;
				schedAsm.PassNumSegments = inEit.m_iMaxNrSegments;
			}
			// A null instruction array leaves the collection with only its default subtable and
			// flag settings.
			for (int i = 0; inEit.m_gEitActualSubTableAsmInstrs != null && i < inEit.m_gEitActualSubTableAsmInstrs.Length; i++)
			{
				EitActualSubTableAsmInstrType inSub = inEit.m_gEitActualSubTableAsmInstrs[i];
				if (inSub is EitActualSubTableFromEitOtherType)
				{
					EitActualSubTableFromEitOtherType fromEitOther = (EitActualSubTableFromEitOtherType)inSub;
					// The stored TS selection is cast to DvbTsSelType, so it must hold that type.
					EitActualFromEitOtherType sub = new EitActualFromEitOtherType(fromEitOther.m_gTsInSel, (DvbTsSelType)fromEitOther.m_gTsEitSel);
					if (pfAsm != null) pfAsm.Set(sub); else schedAsm.Set(sub);
				}
				else if (inSub is EitActualSubTableFromCompositionType)
				{
					EitActualFromCompositionType sub = new EitActualFromCompositionType(((EitActualSubTableFromCompositionType)inSub).m_gSvcSel);
					if (pfAsm != null) pfAsm.Set(sub); else schedAsm.Set(sub);
				}
				else if (inSub is EitActualSubTableFromScratchType)
				{
					EitActualSubTableFromScratchType fromScratch = (EitActualSubTableFromScratchType)inSub;
					EitActualFromScratchType sub = new EitActualFromScratchType(fromScratch.m_gSvcSel);
					ConvertEvents(fromScratch.m_gEventDescriptions, (pfAsm != null ? pfAsm.Set(sub) : schedAsm.Set(sub)).Events);
				}
				else
					throw new MuxGeneralException("Invalid EIT subtable assembly instruction type");
			}
		}
	}
}
