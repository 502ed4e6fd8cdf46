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
			for (int i = 0; i < IoPorts.Count; i++)
			{
				// Skip if not tsout
				if (IoPorts[i].IsOutput == false)
					continue;

				LogTsIdType lTsId = IoPorts[i].LogTsId;
				TsOutConfigType tsOutCfg = new TsOutConfigType();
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
					tsOutCfg.m_TsOutParams = (RemuxConfigDataTypes.TsOutParsType)TsInUtils.ConvertPars(tsOut.OutPars.OutPars, typeof(RemuxConfigDataTypes.TsOutParsType));
					tsOutCfg.m_TsComposition = TsCompositionUtils.ConvertTsComposition(tsOut.Composition);
					tsOutCfg.m_KeepOrigPid = tsOut.Adaptation.KeepOrigPid;
					tsOutCfg.m_TsAdaptation = TsAdaptationUtils.ConvertTsAdaptation(tsOut.Adaptation);
					tsOutCfg.m_TsTableParams = new TableParamsType(tsOut.Tables.MaxTableBitrate);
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
				tsOutsConfig[lTsId] = tsOutCfg;
			}
			return tsOutsConfig;
		}

		/// <summary>
		/// Convert stored ts outs.
		/// </summary>
		private void ConvertTsOuts(Dictionary<LogTsIdType, TsOutConfigType> inTsOuts, TsOutCollection tsOuts)
		{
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
				if (tsOutCfg.m_TsTableParams != null)
					tsOut.Tables.MaxTableBitrate = ((TableParamsType)tsOutCfg.m_TsTableParams).m_MaxTableBitrate;
				for (int j = 0; j < 256; j++)
				{
					if (tsOutCfg.m_TableAsmAndGenInstr[j] == null && tsOutCfg.m_TableCycleProps[j] == null && tsOutCfg.m_TableDescrSorting[j] == null)
						continue;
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
			if (inTable == null || inTable is TableNotGeneratedType)
				return;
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
				NitActualFromScratch nitAsm = ((NitActualAsmCollection)table.Assembly).Set(new NitActualFromScratchType());
				DescrUtils.ConvertDescrs(fromScratch.m_gNit1LoopDescrs, nitAsm.Nit1stLoop);
				for (int i = 0; fromScratch.m_gNitForeignTsDescriptions != null && i < fromScratch.m_gNitForeignTsDescriptions.Length; i++)
				{
					ForeignNitTsDescriptionType foreignTs = (ForeignNitTsDescriptionType)fromScratch.m_gNitForeignTsDescriptions[i];
					DescrUtils.ConvertDescrs(foreignTs.m_gNewTsDescrs, nitAsm.Nit2ndLoopForeignTss.Set(new DvbTsSelType(foreignTs.m_OnwId, foreignTs.m_TsId)).Descrs);
				}
				for (int i = 0; fromScratch.m_gNitNativeTsDescriptions != null && i < fromScratch.m_gNitNativeTsDescriptions.Length; i++)
				{
					NativeNitTsDescriptionType nativeTs = (NativeNitTsDescriptionType)fromScratch.m_gNitNativeTsDescriptions[i];
					DescrUtils.ConvertDescrs(nativeTs.m_gNewTsDescrs, nitAsm.Nit2ndLoopNativeTss.Set(nativeTs.m_gTsSel).Descrs);
				}
				nitAsm.Nit2ndLoopNativeTss.AutoGenSvcList = fromScratch.m_bAutoGenerateSvcList;
			}
			else if (inTable is EitActualTableAsmInstrType)
				ConvertEitActualGeneration((EitActualTableAsmInstrType)inTable, table.Assembly);
			else if (inTable is TableAssembler.TotFromScratchType)
				DescrUtils.ConvertDescrs(((TableAssembler.TotFromScratchType)inTable).m_gNewTotLoopDescrs,
					((TotAsmCollection)table.Assembly).Set(new GarleRio.Mux.MuxConfigItf.Tables.TotFromScratchType()).Descrs);
			else
				throw new MuxGeneralException("Invalid table assembly instruction type");
			if (table.GenerationMode != TableGenerationMode.FromComposition)
				table.GenerationMode = TableGenerationMode.Assembled;
		}

		/// <summary>
		/// Convert the stored generation of an EIT actual table (present/following or schedule).
		/// </summary>
		private static void ConvertEitActualGeneration(EitActualTableAsmInstrType inEit, SubtableAsmCollection eitAsm)
		{
			EitPfActualAsmCollection pfAsm = eitAsm as EitPfActualAsmCollection;
			EitSchedActualAsmCollection schedAsm = eitAsm as EitSchedActualAsmCollection;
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
			for (int i = 0; inEit.m_gEitActualSubTableAsmInstrs != null && i < inEit.m_gEitActualSubTableAsmInstrs.Length; i++)
			{
				EitActualSubTableAsmInstrType inSub = inEit.m_gEitActualSubTableAsmInstrs[i];
				if (inSub is EitActualSubTableFromEitOtherType)
				{
					EitActualSubTableFromEitOtherType fromEitOther = (EitActualSubTableFromEitOtherType)inSub;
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
					EitEventCollection events = (pfAsm != null ? pfAsm.Set(sub) : schedAsm.Set(sub)).Events;
					for (int j = 0; fromScratch.m_gEventDescriptions != null && j < fromScratch.m_gEventDescriptions.Length; j++)
					{
						EventDescriptionType ev = (EventDescriptionType)fromScratch.m_gEventDescriptions[j];
						DescrUtils.ConvertDescrs(ev.m_gEventDescrs, events.Set(ev.m_EventId, ev.m_EventType, ev.m_StartTime.ToDateTime(),
							TimeSpan.FromSeconds(ev.m_Duration.ToNumSeconds()), ev.m_RunningStatus, ev.m_FreeCaMode).Descrs);
					}
				}
				else
					throw new MuxGeneralException("Invalid EIT subtable assembly instruction type");
			}
		}
	}
}
