using System;
using GarleRio.Mux.CommonTypes;
using TableDefinitions;
using MultiplexConfig;
using DescriptorUtils;

namespace TableAssembler
{
	public partial class CNitAssembler
	{
		/***********************************************************************
		Assembles the NIT Actual as the instructions say (from scratch, from a NIT
		Other or from a NIT Actual of an input TS).

		Input parameters
		gTssIn							Tss holding the input TSs
		gTssOut							Out TSS holding TS out information
		gTsOut							TS information for the TS to send
		nitVersionNr					Version to assemble; if undefined a new version number is assigned
		ForceNewAsm						Force a new version
		gNitAsmInstr					Instructions how to assemble the NIT Actual
		gDescrSorting					Specifies the desired sorting order in the descriptors loops

		Output parameters
		rgNitSubTables					Assembled NIT actual subtable
		rgNitSubTableKeys				Key of the assembled NIT actual subtable
		************************************************************************/
		public void AssembleNitActualTable(
			CTsCollection gTssIn,
			CTsCollection gTssOut,
			CTs gTsOut,
			VersionNrType nitVersionNr,
			ForceNewAsmGenType ForceNewAsm,
			TableAsmAndGenType gNitAsmInstr,
			DescrSortOrderType[] gDescrSorting,
			ref SubTableHolderType[] rgNitSubTables,
			ref SubTableKeyType[] rgNitSubTableKeys)
		{
			CTableUid gNewNitUids = new CTableUid();
			bool bForceNewVersion = ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0);
			rgNitSubTables = new SubTableHolderType[0];
			rgNitSubTableKeys = new SubTableKeyType[0];

			if (gNitAsmInstr is NitActualTableFromScratchType)
			{
				NitActualTableFromScratchType gFromScratch = (NitActualTableFromScratchType)gNitAsmInstr;
				AssembleNitActualFromScratch(gTssOut, gTsOut, gFromScratch.m_gNit1LoopDescrs, gFromScratch.m_gNitForeignTsDescriptions,
					gFromScratch.m_gNitNativeTsDescriptions, gFromScratch.m_bAutoGenerateSvcList, nitVersionNr, bForceNewVersion, gDescrSorting,
					ref rgNitSubTables, ref rgNitSubTableKeys, gNewNitUids);
			}
			else if (gNitAsmInstr is NitActualTableFromNitOtherType)
			{
				NitActualTableFromNitOtherType gFromNitOther = (NitActualTableFromNitOtherType)gNitAsmInstr;
				AssembleNitActualFromNitOther(gTssIn, gFromNitOther.m_gTsInSel, gFromNitOther.m_gNwSel, gTssOut, gTsOut, nitVersionNr,
					bForceNewVersion, gDescrSorting, ref rgNitSubTables, ref rgNitSubTableKeys, gNewNitUids);
			}
			else if (gNitAsmInstr is NitActualTableFromNitActual)
			{
				NitActualTableFromNitActual gFromNitActual = (NitActualTableFromNitActual)gNitAsmInstr;
				AssembleNitActualFromNitActual(gTssIn, gFromNitActual.m_gTsInSel, gTssOut, gTsOut, gFromNitActual.m_gNit1LoopDescrComp,
					gFromNitActual.m_TsSubsetSelection, gFromNitActual.m_gNit2LoopAdaptations, gFromNitActual.m_gNitForeignTsDescriptions,
					gFromNitActual.m_gNitNativeTsDescriptions, gFromNitActual.m_bAutoGenerateSvcList, nitVersionNr, bForceNewVersion,
					gDescrSorting, ref rgNitSubTables, ref rgNitSubTableKeys, gNewNitUids);
			}
			m_gNitActualUids = gNewNitUids;
		}

		/***********************************************************************
		Assembles the NIT Others as the instructions say (per subtable: from the
		NIT Actual of a TS, from the NIT Others of an input TS or from scratch).

		Input parameters
		gTssIn							Tss holding the input TSs
		gTssOut							Out TSS holding TS out information
		gTsOut							TS information for the TS to send
		nitVersionNr					Version to assemble; if undefined a new version number is assigned
		ForceNewAsm						Force a new version
		gNitAsmInstr					Instructions how to assemble the NIT Others
		gDescrSorting					Specifies the desired sorting order in the descriptors loops

		Output parameters
		rgNitSubTables					Assembled NIT other subtables
		rgNitSubTableKeys				Keys of the assembled NIT other subtables
		************************************************************************/
		public void AssembleNitOtherTable(
			CTsCollection gTssIn,
			CTsCollection gTssOut,
			CTs gTsOut,
			VersionNrType nitVersionNr,
			ForceNewAsmGenType ForceNewAsm,
			TableAsmAndGenType gNitAsmInstr,
			DescrSortOrderType[] gDescrSorting,
			ref SubTableHolderType[] rgNitSubTables,
			ref SubTableKeyType[] rgNitSubTableKeys)
		{
			CTableUid gNewNitUids = new CTableUid();
			bool bForceNewVersion = ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0);
			Int32 iNumSubTables = 0;
			rgNitSubTables = new SubTableHolderType[0];
			rgNitSubTableKeys = new SubTableKeyType[0];

			if ((gNitAsmInstr is NitOtherTableAsmInstrType) && (((NitOtherTableAsmInstrType)gNitAsmInstr).m_gNitOtherSubTableAsmInstrs != null))
			{
				foreach (NitOtherSubTableAsmInstrType gSubInstr in ((NitOtherTableAsmInstrType)gNitAsmInstr).m_gNitOtherSubTableAsmInstrs)
				{
					if (gSubInstr is NitOtherSubTableFromNitActualType)
					{
						AssembleNitOtherFromNitActual(gTssIn, ((NitOtherSubTableFromNitActualType)gSubInstr).m_gTsInOutSel, gTssOut, gTsOut,
							nitVersionNr, bForceNewVersion, gDescrSorting, ref rgNitSubTables, ref rgNitSubTableKeys, ref iNumSubTables, gNewNitUids);
					}
					else if (gSubInstr is NitOtherSubTableFromNitOtherType)
					{
						NitOtherSubTableFromNitOtherType gFromNitOther = (NitOtherSubTableFromNitOtherType)gSubInstr;
						AssembleNitOtherFromNitOther(gTssIn, gFromNitOther.m_gTsInSel, gFromNitOther.m_NwSubset, gTssOut, gTsOut,
							nitVersionNr, bForceNewVersion, gDescrSorting, ref rgNitSubTables, ref rgNitSubTableKeys, ref iNumSubTables, gNewNitUids);
					}
					else if (gSubInstr is NitOtherSubTableFromScratchType)
					{
						NitOtherSubTableFromScratchType gFromScratch = (NitOtherSubTableFromScratchType)gSubInstr;
						AssembleNitOtherFromScratch(gTssOut, gTsOut, gFromScratch.m_NwId, gFromScratch.m_gNit1LoopDescrs,
							gFromScratch.m_gNitForeignTsDescriptions, nitVersionNr, bForceNewVersion, gDescrSorting,
							ref rgNitSubTables, ref rgNitSubTableKeys, ref iNumSubTables, gNewNitUids);
					}
				}
			}
			System.Array.Resize(ref rgNitSubTables, iNumSubTables);
			System.Array.Resize(ref rgNitSubTableKeys, iNumSubTables);
			m_gNitOtherUids = gNewNitUids;
		}

		/***********************************************************************
		Builds the network that a NIT from scratch describes: a TS holding the
		network with its 1st loop descriptors, and as its other TSs the native TSs
		(output TSs) and foreign TSs with their 2nd loop descriptors.

		Input parameters
		gTssOut							Out TSS holding the native TSs
		gTsOut							TS information for the TS to send
		NwId							Network id
		gNit1LoopDescrs					Descriptors of the 1st loop (NewDescriptorType)
		gNitForeignTsDescriptions		Foreign TSs (ForeignNitTsDescriptionType)
		gNitNativeTsDescriptions		Native TSs (NativeNitTsDescriptionType)
		bAutoGenSvcList					Add a service list descriptor to a native TS that has none

		Output parameters
		rgTs							TS holding the network
		************************************************************************/
		private void AssembleNitFromScratch(
			CTsCollection gTssOut,
			CTs gTsOut,
			NwIdType NwId,
			ValueType[] gNit1LoopDescrs,
			ValueType[] gNitForeignTsDescriptions,
			ValueType[] gNitNativeTsDescriptions,
			bool bAutoGenSvcList,
			ref CTs rgTs)
		{
			rgTs = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIdType.Undefined);
			CNw gNw = new CNw(NwIdType.Undefined, TsIdType.Undefined, LogTsIdType.Undefined, NwId);
			gNw.Nit1LoopDescrs.AddDescrs(m_gExtTableAssembler.CreateDescrs(gNit1LoopDescrs));
			rgTs.TsNws.AddNw(gNw);

			AddNitNativeTss(gTssOut, NwId, gNitNativeTsDescriptions, bAutoGenSvcList, rgTs);
			AddNitForeignTss(NwId, gNitForeignTsDescriptions, rgTs);
		}

		/***********************************************************************
		Builds the network that a NIT from a NIT Actual describes: its 1st loop
		composed from the original one, the selected TSs of its 2nd loop with their
		adaptations, then the native and foreign TSs.

		Input parameters
		gTssOut							Out TSS holding the native TSs
		gTsOut							TS information for the TS to send
		gTsNit							Input TS holding the original NIT Actual
		NwId							Network id of the new NIT
		gNit1LoopDescrComp				Composition of the 1st loop (DescrCompositionType)
		TsSubsetSelection				TSs of the 2nd loop to keep
		gNit2LoopAdaptations			Adaptations of the 2nd loop (Nit2LoopAdaptationsType)
		gNitForeignTsDescriptions		Foreign TSs (ForeignNitTsDescriptionType)
		gNitNativeTsDescriptions		Native TSs (NativeNitTsDescriptionType)
		bAutoGenSvcList					Add a service list descriptor to a native TS that has none

		Output parameters
		rgTs							TS holding the network
		************************************************************************/
		private void AssembleNitFromNitActual(
			CTsCollection gTssOut,
			CTs gTsOut,
			CTs gTsNit,
			NwIdType NwId,
			ValueType gNit1LoopDescrComp,
			TsSubsetSelType TsSubsetSelection,
			ValueType[] gNit2LoopAdaptations,
			ValueType[] gNitForeignTsDescriptions,
			ValueType[] gNitNativeTsDescriptions,
			bool bAutoGenSvcList,
			ref CTs rgTs)
		{
			rgTs = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIdType.Undefined);
			DvbNwSelType gOrgNwSel = new DvbNwSelType(gTsNit.NwId);
			CNw gOrgNw = gTsNit.TsNws.GetNw(gOrgNwSel);
			CNw gNw = new CNw(NwIdType.Undefined, TsIdType.Undefined, LogTsIdType.Undefined, NwId);
			CDescrCollection gOrgNit1LoopDescrs = (gOrgNw != null) ? gOrgNw.Nit1LoopDescrs : new CDescrCollection();
			gNw.Nit1LoopDescrs.AddDescrs(m_gExtTableAssembler.ComposeDescrs(gOrgNit1LoopDescrs, gNit1LoopDescrComp));
			rgTs.TsNws.AddNw(gNw);

			// The TSs of the original 2nd loop: the input TS itself and its other TSs in the network
			CTsCollection gLoopTss = new CTsCollection();
			if ((gOrgNw != null) && (gOrgNw.Nit2LoopDescrs.NumDescrs > 0))
				gLoopTss.AddTs(CreateNitLoopTs(gTsNit.AssignedOnwId, gTsNit.AssignedTsId, NwId, gOrgNw.Nit2LoopDescrs));
			for (int i = 0; i < gTsNit.TsOtherTss.NumTss; i++)
			{
				CNw gOtherNw = gTsNit.TsOtherTss[i].TsNws.GetNw(gOrgNwSel);
				if (gOtherNw != null)
					gLoopTss.AddTs(CreateNitLoopTs(gTsNit.TsOtherTss[i].AssignedOnwId, gTsNit.TsOtherTss[i].AssignedTsId, NwId, gOtherNw.Nit2LoopDescrs));
			}
			gLoopTss.FilterTss(TsSubsetSelection);

			for (int i = 0; (gNit2LoopAdaptations != null) && (i < gNit2LoopAdaptations.Length); i++)
			{
				Nit2LoopAdaptationsType gAdaptation = (Nit2LoopAdaptationsType)gNit2LoopAdaptations[i];
				CTs gLoopTs = gLoopTss.GetTs(gAdaptation.m_gTsSel);
				if (gLoopTs == null)
					continue;
				gLoopTs.NewOnwId = gAdaptation.m_NewOnwId;
				gLoopTs.NewTsId = gAdaptation.m_NewTsId;
				CNw gLoopNw = gLoopTs.TsNws[0];
				CDescrCollection gDescrs = m_gExtTableAssembler.ComposeDescrs(gLoopNw.Nit2LoopDescrs, gAdaptation.m_gNit2LoopComposition);
				gLoopNw.ClearNit2LoopDescrs();
				gLoopNw.Nit2LoopDescrs.AddDescrs(gDescrs);
			}
			for (int i = 0; i < gLoopTss.NumTss; i++)
				rgTs.AddOtherTs(gLoopTss[i]);

			AddNitNativeTss(gTssOut, NwId, gNitNativeTsDescriptions, bAutoGenSvcList, rgTs);
			AddNitForeignTss(NwId, gNitForeignTsDescriptions, rgTs);
		}

		// A TS of the 2nd loop: the TS ids and its descriptors in the network
		private CTs CreateNitLoopTs(NwIdType OnwId, TsIdType TsId, NwIdType NwId, CDescrCollection gNit2LoopDescrs)
		{
			CTs gTs = new CTs(OnwId, TsId, LogTsIdType.Undefined);
			CNw gNw = new CNw(OnwId, TsId, LogTsIdType.Undefined, NwId);
			gNw.Nit2LoopDescrs.AddDescrs(gNit2LoopDescrs.DeepCopyDescrs());
			gTs.TsNws.AddNw(gNw);
			return gTs;
		}

		// Native TSs: output TSs, with a service list descriptor if asked and missing
		private void AddNitNativeTss(CTsCollection gTssOut, NwIdType NwId, ValueType[] gNitNativeTsDescriptions, bool bAutoGenSvcList, CTs gTs)
		{
			for (int i = 0; (gNitNativeTsDescriptions != null) && (i < gNitNativeTsDescriptions.Length); i++)
			{
				NativeNitTsDescriptionType gNative = (NativeNitTsDescriptionType)gNitNativeTsDescriptions[i];
				CTs gTsNative = null;
				if (gTssOut != null)
					gTsNative = gTssOut.GetTs(gNative.m_gTsSel);
				if (gTsNative == null)
				{
					m_gLogging.EventLog("AssembleNitFromScratch() Native TS: " + ((object)gNative.m_gTsSel).ToString() + " not found");
					continue;
				}
				CTs gLoopTs = CreateNitLoopTs(gTsNative.AssignedOnwId, gTsNative.AssignedTsId, NwId, m_gExtTableAssembler.CreateDescrs(gNative.m_gNewTsDescrs));
				CNw gLoopNw = gLoopTs.TsNws[0];
				bool bHasSvcList = false;
				for (int iDescr = 0; iDescr < gLoopNw.Nit2LoopDescrs.NumDescrs; iDescr++)
					bHasSvcList |= (gLoopNw.Nit2LoopDescrs[iDescr].DescrTag.m_DescrTag == DescrConst.ServiceList);
				if (bAutoGenSvcList && !bHasSvcList)
				{
					CDescr gSvcListDescr = m_gDescriptorUtils.CreateSvcListDescr(gTsNative.TsSvcs);
					if (gSvcListDescr != null)
						gLoopNw.Nit2LoopDescrs.AddDescr(gSvcListDescr);
				}
				gTs.AddOtherTs(gLoopTs);
			}
		}

		// Foreign TSs: given by their ids
		private void AddNitForeignTss(NwIdType NwId, ValueType[] gNitForeignTsDescriptions, CTs gTs)
		{
			for (int i = 0; (gNitForeignTsDescriptions != null) && (i < gNitForeignTsDescriptions.Length); i++)
			{
				ForeignNitTsDescriptionType gForeign = (ForeignNitTsDescriptionType)gNitForeignTsDescriptions[i];
				gTs.AddOtherTs(CreateNitLoopTs(gForeign.m_OnwId, gForeign.m_TsId, NwId, m_gExtTableAssembler.CreateDescrs(gForeign.m_gNewTsDescrs)));
			}
		}
	}
}
