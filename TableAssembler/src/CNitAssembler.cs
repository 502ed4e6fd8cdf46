using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using System.Windows.Forms;
using Logger;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;
using TableDefinitions;
using DescriptorUtils;
using MultiplexConfig;
using TableCreators;

namespace TableAssembler
{
	// NetDecSec does not support arrays of structs with second level array.
	// In that case use classes or return/add dynamy arrays as out parameters
	// Classes must be unsealed otherwise struct instead of class

	// Remarks:
	// -------------
	// The TsId is encoded in the subtable_extension of the NIT_act/NIT_act_PF
	// The OnwId is encoded in the subtable_extension of the NIT_other/NIT_other_PF

	/***************************************************************************************************
	 * Assembler for the NIT. 
	 * 
	 * This class will create NIT tables NIT_Act/NIT_Act_PF(=TABLE_ID 0x40) and 
	 * NIT_Others/NIT_Others_PF(=TABLE_ID 0x41) as specified in 
	 * ETSI EN 300 468 V1.11.1 (2010-04) 
	 * 
	 * A creator class creates the subtable(s) based on the given input information while
	 * the Assembler class takes care of the versioning.
	 * ***********************************************************************************************
	 */

	[SuppressMessage("Microsoft.Performance",
	    "CA1813:AvoidUnsealedAttributes")]
	public partial class CNitAssembler
	{
        #region "member variables"
		// Handle to logger
		private CLogging m_gLogging;

		// Handle to descriptor utilities
		private CDescriptorUtils m_gDescriptorUtils;

		// Handle to assembler for external subtables
		private CExtTableAssembler m_gExtTableAssembler;

		// Creator for NIT subtables
		private CNitCreator m_gNitCreator;

		// Version administration
		// ---------------------
		// Registered version numbers for NIT actual
		private CTableVersion m_gNitActVersions;
		// Registered version numbers for NIT other
		private CTableVersion m_gNitOthVersions;

		// Uid of each subtable that is assembled
		private CTableUid m_gNitActualUids;
		// Uid of each subtable that is assembled
		private CTableUid m_gNitOtherUids;
		// Single uid that member of the pool that is assigned to members of the Original NIT
		private System.Guid m_NitPresentUid;
        #endregion

        /***********************************************************************************
		 * Create new CNitAssembler object and initializes the object with the specified 
		 * log level and log handlers. 
		 * 
		 * iLogLevel				Verbose level for logging
		 * gEventLogHandler			Event log callback function
		 * gDebugLogHandler			Debug log callback function
		***********************************************************************************/
        public CNitAssembler(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, Int32 iLogLevel)
		{

			// Create Logger
			m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);

			// Create CDescriptorUtils
			m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);

			// Create CExtTableAssembler
			m_gExtTableAssembler = new CExtTableAssembler(gEventLogHandler, gDebugLogHandler, iLogLevel);

			// Create NIT creator
			m_gNitCreator = new CNitCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);

			// Create version administration for NIT actual
			m_gNitActVersions = new CTableVersion();
			// Create version administration for NIT other
			m_gNitOthVersions = new CTableVersion();

			// Create uid storage for actual NIT assembler
			m_gNitActualUids = new CTableUid();
			// Create uid storage for other NIT assembler
			m_gNitOtherUids = new CTableUid();

			// Create uid for original NIT
			m_NitPresentUid = System.Guid.NewGuid();

		}

		/***********************************************************************************
		Create new CNitAssembler object with default parameters. The all loggers are 
		initiliszed with null handlers, so callback will not be invoked.
		***********************************************************************************/
		public CNitAssembler()
		{

			// Create Logger
			m_gLogging = new CLogging();

			// Create CDescriptorUtils
			m_gDescriptorUtils = new CDescriptorUtils();

			// Create CExtTableAssembler
			m_gExtTableAssembler = new CExtTableAssembler();

			// Create NIT creator
			m_gNitCreator = new CNitCreator();

			// Create version administration for NIT actual
			m_gNitActVersions = new CTableVersion();
			// Create version administration for NIT other
			m_gNitOthVersions = new CTableVersion();

			// Create uid storage for actual NIT assembler
			m_gNitActualUids = new CTableUid();
			// Create uid storage for other NIT assembler
			m_gNitOtherUids = new CTableUid();

			// Create uid for original NIT
			m_NitPresentUid = System.Guid.NewGuid();

		}

		/*******************************************************************************************
		Changes the current log level within the Multiplexer object. 
		Input parameters
		iLogLevel	New log level
		********************************************************************************************/
        public void SetLogLevel(int iLogLevel)
		{

			m_gLogging.SetLogLevel(iLogLevel);
			m_gDescriptorUtils.SetLogLevel(iLogLevel);
			m_gExtTableAssembler.SetLogLevel(iLogLevel);
			m_gNitCreator.SetLogLevel(iLogLevel);

		}


		//-------------------------------------
		//
		// Methodes from "bottom up"
		//
		//-------------------------------------

		/***********************************************************************
		Assembles the NIT Actual from scratch.
		This method does not refurbish NIT or NIT PF.

		Input parameters
		gTssOut							Out TSS holding TS out information
		gTsOut							TS information for the TS to send
		gNit1LoopDescrs					Descriptors to be added to the 1st descriptor loop
		gNitForeignTsDescriptions		Descriptors to be added to the 2nd descriptor loop for foreign TS out
		gNitNativeTsDescriptions		Descriptors to be added to the 2nd descriptor loop for native TS out
		bAutoGenSvcList					Generate service list for native sections when.missing program info
		nitVersionNr					Version to assemble; if undefined a new version number is 
										assigned
		bForceNewVersion				Although the content of the tables are the same, the 
										assembler registers a new version; effectively meaning that new
										tables are signaled
		gDescrSorting					Specifies the desired sorting order in the descriptors loops
		
		Output parameters				
		rgNitSubTables					Assembled NIT actual subtable 
		rgNitSubTableKeys				Key of the assembled NIT actual subtable
		gNewNitUids						Holds the uid's of the NIT's created

		Throws TableAssemblingException when no valid TS out is passed.
		************************************************************************/
		private void  AssembleNitActualFromScratch(
			CTsCollection gTssOut, 
			CTs gTsOut, 
			[In] ValueType[] gNit1LoopDescrs, 
			[In] ValueType[] gNitForeignTsDescriptions, 
			[In] ValueType[] gNitNativeTsDescriptions,
			[In] [MarshalAs(UnmanagedType.U1)] bool bAutoGenSvcList,
			VersionNrType nitVersionNr, 
			[In] [MarshalAs(UnmanagedType.U1)] bool bForceNewVersion,
			[In] DescrSortOrderType[] gDescrSorting,
			ref SubTableHolderType[] rgNitSubTables, 
			ref SubTableKeyType[] rgNitSubTableKeys,
			CTableUid gNewNitUids)
		{
			// Assemble NIT actual from the sratch to contain all services in the multiple
			if (m_gLogging.IsInLevel(3))
			{
				m_gLogging.DebugLog(3, "Assembling NIT Actual from scratch");
			}

			// Check whether valid references are passed
			if (gTsOut == null)
			{
				if (m_gLogging.IsInLevel(0))
				{
					m_gLogging.DebugLog(0, "AssembleNitActualFromScratch() Invalid TS ");
				}
				throw new TableAssemblingException("AssembleNitActualFromScratch() Invalid TS");
			}
			// Create new NIT sub table
			SectionHolderType[] rgNitSections = null;
			SubTableKeyType key = new SubTableKeyType((Int32)TableIdConst.Nit_Actual, 0x1, 0x10);

			var uid = m_gNitActualUids.GetUid(key);

            if (Guid.Equals(uid, m_NitPresentUid ) && !bForceNewVersion)
			{
				// Uid already known and no new version forced
				rgNitSections = new SectionHolderType[0];
			}
			else
			{
				// Signaled through a non-PF subtable, so the section holders 
				// are created fresh from scratch and registered versionwise
				CTs gTs = null;
				AssembleNitFromScratch(gTssOut, gTsOut, gTsOut.NwId, gNit1LoopDescrs, gNitForeignTsDescriptions, gNitNativeTsDescriptions, bAutoGenSvcList, ref gTs);

				Int32 iVersionNr;
				if (!nitVersionNr.IsUndefined)
				{
					// Version number already specified --> use it .
					iVersionNr = nitVersionNr.m_VersionNr;
				}
				else
				{
					// Version number to be assigned--> get new one
					iVersionNr = m_gNitActVersions.GetNewVersion(key);
				}
                
				// Create Actual NIT subtable
				SubTableKeyType tempKey = new SubTableKeyType();
				m_gNitCreator.CreateNitActualSubTable(gTssOut, gTsOut, gTs, gTsOut.NwId, iVersionNr, gDescrSorting, true, ref rgNitSections, ref tempKey);

				SectionHolderType[] cached = m_gNitActVersions.GetCachedSubTable(key);
				bool nitVersionNrIsUndefined = nitVersionNr.IsUndefined;
				if (m_gNitActVersions.CompareSubTables(rgNitSections, cached, nitVersionNrIsUndefined))
				{
					// Subtable exist already --> undo new version, unless a new version is forced
					if (!bForceNewVersion)
					{
						rgNitSections = new SectionHolderType[0];
						m_gNitActVersions.UndoNewVersion(key);
					}
				}
				else
				{
					// Store newly created table
					m_gNitActVersions.StoreSubTable(key, rgNitSections);
				}
			}

			// Set output parameter
			gNewNitUids.SetUid(key, m_NitPresentUid);
			rgNitSubTables = new SubTableHolderType[1];
			rgNitSubTableKeys = new SubTableKeyType[1];

			rgNitSubTables[0].m_gSectionHolders = rgNitSections;
			rgNitSubTableKeys[0] = key;

		}

		/*****************************************************************************
		Assembler a NIT actual subtable based the input TS out configuration. This 
		consists of creating new sections from the selected network of the selected 
		input TS.
		This method does not refurbish NIT or NIT PF.
		
		Input parameters
		gTssIn							Tss holding TS information for table extensions
		gTsSel							Indicates the input TS for which we take the TableExtInfo
		gNwSel							Selects the network within the input TS
		gTssOut							Out TSS holding TS out information
		gTsOut							TS information for the TS to send
		nitVersionNr					Version to assemble; if undefined new version number will be assigned
		bForceNewVersion				Although the content of the NIT is the same, 
										the assembler registers a new version; effectively meaning +
										that new tables are signaled
		gDescrSorting					Specifies the desired sorting order in the descriptors loops

		Output parameters
		rgNitSubTables					Assembled NIT actual subtable 
		rgNitSubTableKeys				Key being assembled NIT actual subtable
		gNewNitUids						Holds the uid's of the NIT's created
										
		Throws TableAssemblingException when no valid TS out is passed.
		*******************************************************************************/
		private void  AssembleNitActualFromNitOther(
			        CTsCollection    gTssIn,
			        TsSelType        gTsSel,
			        NwSelType        gNwSel,
			        CTsCollection    gTssOut, 
			        CTs              gTsOut,
		VersionNrType nitVersionNr,
		[In][MarshalAs(UnmanagedType.U1)] bool bForceNewVersion, 
		[In]DescrSortOrderType[]  gDescrSorting,
		ref SubTableHolderType[] rgNitSubTables,
		ref SubTableKeyType[] rgNitSubTableKeys,
		CTableUid gNewNitUids)
		{

			// Assemble NIT actual from NIT other
			if (m_gLogging.IsInLevel(3))
			{
				m_gLogging.DebugLog(3, "Assembling NIT Actual from NIT ");
			}


			// Check whether valid references are passed
			if (gTsOut == null)
			{
				if (m_gLogging.IsInLevel(0))
				{
					m_gLogging.DebugLog(0, "AssembleNitActualFromNitOther() Invalid TS ");
				}
				throw new TableAssemblingException("AssembleNitActualFromNitOther() Invalid TS");
			}
   
			// Start by getting the NIT other for the specified TS
			CTs gTsNit = null;
			if (gTssIn != null)
			{
                var nitOther = gTssIn.GetTs(gTsSel);
                gTsNit = nitOther;
			}

			if (gTsNit != null)
			{
				// TS object found
				// Check if NIT information for this TS is received
                var originalONwId = gTsNit.AssignedOnwId;
                if (!originalONwId.IsUndefined)
				{
					// Get select network
					CNw gNwNit = gTsNit.TsNws.GetNw(gNwSel);
					if (gNwNit == null)
					{
						// Network not found
						if (m_gLogging.IsInLevel(1))
						{
							m_gLogging.DebugLog(1, "AssembleNitActualFromNitOther() Selected NW not found " + " TsId: " + gTsNit.TsId.ToString());
						}

						m_gLogging.EventLog("AssembleNitActualFromNitOther() Selected NW not found in TS" + " TsId: " + gTsNit.TsId.ToString());
						rgNitSubTables = new SubTableHolderType[0];
						rgNitSubTableKeys = new SubTableKeyType[0];

						return;
					}

					// Get new network identification and build new NIT actual subtable
					SubTableKeyType key = new SubTableKeyType((Int32)TableIdConst.Nit_Actual, (Int32)gTsOut.NwId.m_NwId, 0x1, 0x10);


					SectionHolderType[] rgNitSections = null;
				  	var originalNitUid = m_gNitActualUids.GetUid(key);
                    if (Guid.Equals(originalNitUid, gNwNit.NitUid) && !bForceNewVersion)
					{
						// Same section already signaled
						rgNitSections = new SectionHolderType[0];
					}
					else
					{
						// New section signaled, Create new NIT actual from NIT other
						Int32 iVersionNr;
						if (!nitVersionNr.IsUndefined)
						{
							// Version number already specified --> use it .
							iVersionNr = nitVersionNr.m_VersionNr;
						}
						else
						{
							// Version number to be assigned--> get new one
							iVersionNr = m_gNitActVersions.GetNewVersion(key);
						}
                        
						SubTableKeyType tempKey = new SubTableKeyType();
						m_gNitCreator.CreateNitActualSubTable(gTssOut, gTsOut, gTsNit, gNwNit.NwId, iVersionNr, gDescrSorting, true, ref rgNitSections, ref tempKey);

						// Check for duplicates
						SectionHolderType[] cached = m_gNitActVersions.GetCachedSubTable(key);
						bool nitVersionNrIsUndefined = nitVersionNr.IsUndefined;
						if (m_gNitActVersions.CompareSubTables(rgNitSections, cached, nitVersionNrIsUndefined))
						{
							// Sub table signaled before; no new version category
							rgNitSections = new SectionHolderType[0];
							m_gNitActVersions.UndoNewVersion(key);
						}
						else
						{
							// Store newly created table
							m_gNitActVersions.StoreSubTable(key, rgNitSections);
						}
					}
					// Set out parameters
					gNewNitUids.SetUid(key, gNwNit.NitUid);
					rgNitSubTables = new SubTableHolderType[1];
					rgNitSubTableKeys = new SubTableKeyType[1];

					rgNitSubTables[0].m_gSectionHolders = rgNitSections;

					SubTableKeyType tempKey2 = new SubTableKeyType((Int32)TableIdConst.Nit_Actual, 0x1, 0x10);
					rgNitSubTableKeys[0] = tempKey2;
					return;
				}
			}

			// TS object not found or NIT not received (yet)
			if (m_gLogging.IsInLevel(1))
			{
				m_gLogging.DebugLog(1, "AssembleNitActualFromNitOther() Selected TS:" + ((object)gTsSel).ToString() + " not found");
			}

			m_gLogging.EventLog("AssembleNitActualFromNitOther() TS:" + ((object)gTsSel).ToString() + " not found");
			// Set output parameter
			rgNitSubTables = new SubTableHolderType[0];
			rgNitSubTableKeys = new SubTableKeyType[0];

		}

		/***********************************************************************
		Assembles the NIT Other from scratch.

		Input parameters
		gTssOut							Out TSS holding TS out information
		gTsOut							TS information for the TS to send
		NwId							Onw id of the network where  the other NIT resides
		gNit1LoopDescrs					Descriptors to be added to the 1st descriptor loop
		gNitForeignTsDescriptions		Descriptors to be added to the 2nd descriptor loop
		nitVersionNr					Version to assemble; if undefined a new version number is assigned
		bForceNewVersion				Although the content of the tables are the same, the 
										assembler registers a new version; effectively meaning +
										that new tables are signaled
		gDescrSorting					Specifies the desired sorting order in the descriptors loops
		
		Output parameters
		riNumSubTables					Number of NIT other subtables assembled 
		rgNitSubTables					Assembled NIT other subtable(s)
		rNitSubTableKeys				Key(s) being assembled NIT other subtable(s)
		gNewNitUids						Holds the uid's of the NIT's created

		Throws TableAssemblingException when no valid TS out is passed.
		************************************************************************/
		private void  AssembleNitOtherFromScratch(
			        CTsCollection gTssOut, 
			        CTs gTsOut, 
			        NwIdType  NwId,
			        [In] ValueType[] gNit1LoopDescrs,
			        [In] ValueType[] gNitForeignTsDescriptions,
			        VersionNrType  nitVersionNr,
		[In][MarshalAs(UnmanagedType.U1)] bool bForceNewVersion, 
		[In]DescrSortOrderType[]  gDescrSorting,
		ref SubTableHolderType[] rgNitSubTables,
		ref SubTableKeyType[] rNitSubTableKeys,
		ref Int32 riNumSubTables,
		CTableUid gNewNitUids)
		{
			// Assemble NIT other from the scratch
			if (m_gLogging.IsInLevel(3))
			{
				m_gLogging.DebugLog(3, "Assembling NIT Other from scratch");
			}

			// Check whether valid references are passed
			if (gTsOut == null)
			{
				if (m_gLogging.IsInLevel(0))
				{
					m_gLogging.DebugLog(0, "AssembleNitOtherFromScratch() Invalid TS ");
				}
				throw new TableAssemblingException("AssembleNitActualFromScratch() Invalid TS");
			}
			// Create new NIT sub table
			SectionHolderType[] rgNitSections = null;
			SubTableKeyType key = new SubTableKeyType((Int32)TableIdConst.Nit_Other, (Int32)NwId.m_NwId, 0x1, 0x10);

			var originalKeyUid = m_gNitOtherUids.GetUid(key);
			if (Guid.Equals(originalKeyUid, m_NitPresentUid) && !bForceNewVersion)
			{
				// Signaled through a non-PF subtable && uid already known, no new version forced
				rgNitSections = new SectionHolderType[0];
			}
			else
			{
				// Signaled through a non-PF subtable, so the section holders 
				// are created fresh from scratch and registered versionwise
				CTs gTs = null;
				AssembleNitFromScratch(gTssOut, gTsOut, NwId, gNit1LoopDescrs, gNitForeignTsDescriptions, null, false,
					ref gTs);

				Int32 iVersionNr;
				if (!nitVersionNr.IsUndefined)
				{
					// Version number already specified --> use it .
					iVersionNr = nitVersionNr.m_VersionNr;
				}
				else
				{
					// Version number to be assigned--> get new one
					iVersionNr = m_gNitOthVersions.GetNewVersion(key);
				}

                              
				// Create NIT other subtable
				SubTableKeyType tempKey = new SubTableKeyType();
				m_gNitCreator.CreateNitOtherSubTable(gTssOut, gTsOut, gTs, NwId, iVersionNr, gDescrSorting, true, ref rgNitSections, ref tempKey);

				// Check for duplicates
				SectionHolderType[] cached = m_gNitOthVersions.GetCachedSubTable(key);
				bool nitVersionNrIsUndefined = nitVersionNr.IsUndefined;
				if (m_gNitOthVersions.CompareSubTables(rgNitSections, cached, nitVersionNrIsUndefined))
				{
					// Subtable exist already --> undo new version
					rgNitSections = new SectionHolderType[0];
					m_gNitOthVersions.UndoNewVersion(key);
				}
				else
				{
					// Store newly created table
					m_gNitOthVersions.StoreSubTable(key, rgNitSections);
				}
			}

			// Set output parameters
			gNewNitUids.SetUid(key, m_NitPresentUid);
			Int32 iTotalNumSubtables = riNumSubTables + 1;
			if (rgNitSubTables.Length < iTotalNumSubtables)
			{
				System.Array.Resize(ref rgNitSubTables, iTotalNumSubtables);
			}

			rgNitSubTables[riNumSubTables].m_gSectionHolders = rgNitSections;

			iTotalNumSubtables = riNumSubTables + 1;

			if (rNitSubTableKeys.Length < iTotalNumSubtables)
			{
				System.Array.Resize(ref rNitSubTableKeys, iTotalNumSubtables);
			}

            rNitSubTableKeys[riNumSubTables] = key;

			riNumSubTables = riNumSubTables + 1;

		}

		/*****************************************************************************
		Assembler a NIT actual subtable based the input TS out configuration. This 
		consists of creating new sections from the original NIT actual of the selected 
		input TS.
		This method does not refurbish NIT or NIT PF.
		
		Input parameters
		gTssIn							Tss holding TS information for table extensions
		gTsSel							Indicates the input TS to take TableExtInfo for the currently
		gTssOut							Out TSS holding the TS to use for writing them out
		gTsOut							Indicates the out TS
		gNit1LoopDescrComp				Composition of the 1st descriptor loop
		TsSubsetSelection				Selection of the TS's to take over
		gNit2LoopAdaptations			Adaptations of the 2nd descriptor loop
		gForeignNitTsDescriptions		Descriptors to be added to the 2nd descriptor loop for foreign TS out
		gNativeNitTsDescriptions		Descriptors to be added to the 2nd descriptor loop for native TS out
		bAutoGenSvcList					Generate service list for native sections when.missing program info
		nitVersionNr					Version to assemble; if undefined new version number will be assigned
		bForceNewVersion				Although the content of the NIT is the same, 
										the assembler registers a new version
		gDescrSorting					Specifies the desired sorting order in the descriptors loops

		Output parameters
		rgNitSubTables					Assembled NIT actual table
		rgNitSubTableKeys				Key being assembled NIT actual table
		gNewNitUids						Holds the uid's of the NIT's created
										
		Throws TableAssemblingException when no valid TS out is passed.
		*******************************************************************************/
		private void  AssembleNitActualFromNitActual(
			        CTsCollection   gTssIn,
			        TsSelType       gTsSel,
			        CTsCollection   gTssOut, 
			        CTs gTsOut,
			        [In] ValueType gNit1LoopDescrComp,
			        TsSubsetSelType TsSubsetSelection,
			        [In]ValueType[] gNit2LoopAdaptations,
			        [In]ValueType[] gForeignNitTsDescriptions,
			        [In]ValueType[] gNativeNitTsDescriptions,
		[In][MarshalAs(UnmanagedType.U1)] bool bAutoGenSvcList,
		VersionNrType nitVersionNr,
		[In][MarshalAs(UnmanagedType.U1)] bool bForceNewVersion, 
		[In]DescrSortOrderType[]  gDescrSorting,
		ref SubTableHolderType[] rgNitSubTables,
		ref SubTableKeyType[] rgNitSubTableKeys,
		CTableUid gNewNitUids)
		{

			// Assemble NIT actual from NIT actual
			if (m_gLogging.IsInLevel(3))
			{
				m_gLogging.DebugLog(3, "Assembling NIT Actual from NIT Actual");
			}

			// Check whether valid references are passed
			if (gTsOut == null)
			{
				if (m_gLogging.IsInLevel(0))
				{
					m_gLogging.DebugLog(0, "AssembleNitActualFromNitActual() Invalid TS ");
				}
				throw new TableAssemblingException("AssembleNitActualFromNitActual() Invalid TS");
			}

			// Get TS and network information from input to get the original NIT actual and its secified NW			
			// Start by getting the NIT actual for the specified TS
			CTs gTsNit = null;
			CNw gNwNit = null;
			if (gTssIn != null)
			{
                var nitActual = gTssIn.GetTs(gTsSel);
                gTsNit = nitActual;
			}

			if (gTsNit == null)
			{
                // TS object not found
                var originalNitActual = gTsSel;
                if (m_gLogging.IsInLevel(1))
				{
					m_gLogging.DebugLog(1, "AssembleNitActualFromNitActual() Selected TS:" + ((object)originalNitActual).ToString() + " not found");
				}

				m_gLogging.EventLog("AssembleNitActualFromNitActual() TS:" + ((object)originalNitActual).ToString() + " not found");
				// dummy used by all to prevent null's in if conditions 
				gTsNit = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIdType.Undefined);
			}
			else
			{
				// TS object found
				// Check if NIT information for this TS is received
				var originalONwId = gTsNit.AssignedOnwId;
				if (originalONwId.IsUndefined)
				{
					// ONW not yet known
					if (m_gLogging.IsInLevel(1))
					{
						m_gLogging.DebugLog(1, "AssembleNitActualFromNitActual() Selected TS:" + ((object)gTsSel).ToString() + " NIT not received (yet)");
					}
				}
				else
				{
					// ONW known; get select network
					var network = gTsNit.NwId;
					var selectedNwType =new DvbNwSelType(network);
				    gNwNit = (gTsNit).TsNws.GetNw(selectedNwType);
				}
			}

			if (gNwNit == null)
			{
				// Selected NIT Actual not found (yet)
				if (m_gLogging.IsInLevel(1))
				{
					TsIdType tmp = gTsNit.TsId;
					m_gLogging.DebugLog(1, "AssembleNitActualFromNitActual() Selected NIT Actual not found " + " TsId: " + tmp.ToString());
				}

				m_gLogging.EventLog("AssembleNitActualFromNitActual() Selected NIT Actual not found in TS" + " TsId: " + gTsNit.TsId.ToString());
				// create empty NW for compile
				gNwNit = new CNw(NwIdType.Undefined, TsIdType.Undefined, LogTsIdType.Undefined, NwIdType.Undefined);
			}

			// So, we have a TS, TS out and a network from the input. We are good to go
			// First check whether it is worthwhile creating a new NIT, i.e. whether network has its 
			// uid(s) changed If not we could simply signal it.

			// Get new network identification and build new NIT actual subtable
			SubTableKeyType key = new SubTableKeyType((Int32)TableIdConst.Nit_Actual, 0x1, 0x10);


			SectionHolderType[] rgNitSections = null;

			var originalUid = m_gNitActualUids.GetUid(key);
            if (Guid.Equals(originalUid, gNwNit.NitUid) && !bForceNewVersion)
            {
				// Same section already signaled
				rgNitSections = new SectionHolderType[0];
			}
			else
			{
				// Assemble new NIT to send
				CTs gTsNewNit = null;
                var oldNitActual = gTsNit;
                AssembleNitFromNitActual(gTssOut, gTsOut, oldNitActual, gTsOut.NwId, gNit1LoopDescrComp,
				TsSubsetSelection, gNit2LoopAdaptations, gForeignNitTsDescriptions, gNativeNitTsDescriptions, bAutoGenSvcList, 
                ref gTsNewNit);

				// New section signaled, Create new NIT actual
				Int32 iVersionNr;
				if (!nitVersionNr.IsUndefined)
				{
					// Version number already specified --> use it .
					iVersionNr = nitVersionNr.m_VersionNr;
				}
				else
				{
					// Version number to be assigned--> get new one
					iVersionNr = m_gNitActVersions.GetNewVersion(key);
				}
                
				SubTableKeyType tempKey = new SubTableKeyType();
				m_gNitCreator.CreateNitActualSubTable(gTssOut, gTsOut, gTsNewNit, gTsOut.NwId, iVersionNr, gDescrSorting, true, ref rgNitSections, ref tempKey);

				// Check for duplicates
				SectionHolderType[] cached = m_gNitActVersions.GetCachedSubTable(key);
				bool nitVersionNrIsUndefined = nitVersionNr.IsUndefined;
				if (m_gNitActVersions.CompareSubTables(rgNitSections, cached, nitVersionNrIsUndefined))
				{
					// Subtable already signaled before; no need to create new version category
					rgNitSections = new SectionHolderType[0];
					m_gNitActVersions.UndoNewVersion(key);
				}
				else
				{
					// Store newly created table
					m_gNitActVersions.StoreSubTable(key, rgNitSections);
				}

			}
			// Set out parameters
			gNewNitUids.SetUid(key, gNwNit.NitUid);
			rgNitSubTables = new SubTableHolderType[1];
			rgNitSubTableKeys = new SubTableKeyType[1];
			rgNitSubTables[0].m_gSectionHolders = rgNitSections;

			SubTableKeyType tempKey2 = new SubTableKeyType((Int32)TableIdConst.Nit_Actual, 0x1, 0x10);
			rgNitSubTableKeys[0] = tempKey2;

		}

		/*****************************************************************************
		Assembler a NIT other subtable for a single network of the given input TS.

		This method does not refurbish NIT or NIT PF.

		This method will only create a table section if the Network Uid has been changed. If not the NIT is
		not signaled. A network for which a NIT other has already been assembled in this
		run (see gNewNitUids) is skipped.
		
		Input parameters
		gTsNit							TS object holding the original NIT
		gNwNit							Network which NIT to signal; the key to the NIT
		gTssOut							Out TSs holding the TS to use for writing them out
		gTsOut							TS object indicating the TS to send
		nitVersionNr					Version to assemble; if undefined new version number will be assigned
		bForceNewVersion				Although the content of the NIT is the same, 
										the assembler registers a new version; effectively meaning +
										that new tables are signaled
		gDescrSorting					Specifies the desired sorting order in the descriptors loops

		Output parameters
		riNumSubTables					Number of assembled NIT other table(s)
		rgNitSubTables					Assembled NIT other table
		rgNitSubTableKeys				Key being assembled NIT other table
		gNewNitUids						Holds the uid's of the NIT's created
		
		Throws TableAssemblingException when no valid TS out is passed.
		*******************************************************************************/
		private void  AssembleNitOtherFromNitOther(
			        CTs gTsNit,
			        CNw gNwNit,
			        CTsCollection gTssOut, 
			        CTs gTsOut,
			        VersionNrType nitVersionNr,
		[In][MarshalAs(UnmanagedType.U1)] bool bForceNewVersion, 
		[In]DescrSortOrderType[]  gDescrSorting,
		ref SubTableHolderType[] rgNitSubTables,
		ref SubTableKeyType[] rgNitSubTableKeys,
		ref Int32 riNumSubTables,
		CTableUid gNewNitUids)
		{

			// Assemble NIT other from NIT Other
			if (m_gLogging.IsInLevel(3))
			{
				m_gLogging.DebugLog(3, "Assembling NIT Other from NIT ");
			}

			// Check whether valid references are passed
			if (gTsOut == null)
			{
				if (m_gLogging.IsInLevel(0))
				{
					m_gLogging.DebugLog(0, "AssembleNitOtherFromNitOther() Invalid TS ");
				}
				throw new TableAssemblingException("AssembleNitOtherFromNitOther() Invalid TS");
			}
            
			// Create new NIT sub table
			SectionHolderType[] rgNitSections = null;
			SubTableKeyType tempKey = new SubTableKeyType((Int32)TableIdConst.Nit_Other, (Int32)gNwNit.NwId.m_NwId, 0x1, 0x10);

			// Get uid of constructed Other NIT for this network
			SubTableKeyType key = tempKey;

			var newOtherUid = gNewNitUids.GetUid(key);

			if (System.Guid.Empty == newOtherUid)
			{
			var currentOtherUid = m_gNitOtherUids.GetUid(key);
			var nit1uid = gNwNit.NitUid;
				if (Guid.Equals(currentOtherUid, nit1uid) && !bForceNewVersion)
				{
					// Same section already signaled
					rgNitSections = new SectionHolderType[0];
				}
				else
				{
					// Create new sub table
					Int32 iVersionNr;
					if (!nitVersionNr.IsUndefined)
					{
						// Version number already specified --> use it .
						iVersionNr = nitVersionNr.m_VersionNr;
					}
					else
					{
						// Version number to be assigned--> get new one
						iVersionNr = m_gNitOthVersions.GetNewVersion(key);
					}
                    
					SubTableKeyType tempKey2 = new SubTableKeyType();
					m_gNitCreator.CreateNitOtherSubTable(gTssOut, gTsOut, gTsNit, gNwNit.NwId, iVersionNr, gDescrSorting, false, ref rgNitSections, ref tempKey2);

					// Check for duplicates
					SectionHolderType[] cached = m_gNitOthVersions.GetCachedSubTable(key);
					bool nitVersionNrIsUndefined = nitVersionNr.IsUndefined;
					if (m_gNitOthVersions.CompareSubTables(rgNitSections, cached, nitVersionNrIsUndefined))
					{
						// Subtable exist already --> undo new version
						rgNitSections = new SectionHolderType[0];
						m_gNitOthVersions.UndoNewVersion(key);
					}
					else
					{
						// Store newly created table
						m_gNitOthVersions.StoreSubTable(key, rgNitSections);
					}
				}

				// Set output parameters
				gNewNitUids.SetUid(key, gNwNit.NitUid);
				Int32 iTotalNumSubtables = riNumSubTables + 1;
				if (rgNitSubTables.Length < iTotalNumSubtables)
				{
					System.Array.Resize(ref rgNitSubTables, iTotalNumSubtables);
				}

				rgNitSubTables[riNumSubTables].m_gSectionHolders = rgNitSections;

				// Update key
				iTotalNumSubtables = riNumSubTables + 1;

				if (rgNitSubTableKeys.Length < iTotalNumSubtables)
				{
					System.Array.Resize(ref rgNitSubTableKeys, iTotalNumSubtables);
				}

				rgNitSubTableKeys[riNumSubTables] = key;

				riNumSubTables = riNumSubTables + 1;
			}

		}

		/*****************************************************************************
		Assembler NIT other subtables for the networks of the selected input TS.
		This method does not refurbish NIT or NIT PF.
		
		This method will only create a table section if the Network Uid has been changed. If not the NIT is
		not signaled
		
		Input parameters
		gTssIn							Tss holding TS information for table extensions, TS in
		gTsSel							Indicates the (selected) TS to take TableExtInfo for the currently
		NwSubsetSel						Subset of networks of the selected TS
		gTssOut							Out TSSs holding the TS to use for writing them out
		gTsOut							TS object indicating the TS to send
		nitVersionNr					Version to assemble; if undefined new version number will be assigned
		bForceNewVersion				Although the content of the NIT is the same, 
										the assembler registers a new version
		gDescrSortingOrder				Specifies the desired sorting order in the descriptors loops

		Output parameters
		riNumSubTables					Number of assembled NIT other table(s)
		rgNitSubTables					Assembled NIT other table
		rgNitSubTableKeys				Key being assembled NIT other table
		gNewNitUids						Holds the uid's of the NIT's created

		Throws TableAssemblingException when no valid TS out is passed.
		*******************************************************************************/
		private void  AssembleNitOtherFromNitOther(
			        CTsCollection gTssIn,
			        TsSelType     gTsSel,
			        NwSubsetSelType  NwSubsetSel,
			        CTsCollection gTssOut, 
			        CTs gTsOut,
		VersionNrType nitVersionNr,
		[In][MarshalAs(UnmanagedType.U1)] bool bForceNewVersion, 
		[In]DescrSortOrderType[]  gDescrSortingOrder,
		ref SubTableHolderType[] rgNitSubTables,
		ref SubTableKeyType[] rgNitSubTableKeys,
		ref Int32 riNumSubTables,
		CTableUid gNewNitUids)
		{

			// Assemble NIT other from NIT Other
			if (m_gLogging.IsInLevel(3))
			{
				m_gLogging.DebugLog(3, "Assembling NIT Other from NIT ");
			}

			// Check whether valid references are passed
			if (gTsOut == null)
			{
				if (m_gLogging.IsInLevel(0))
				{
					m_gLogging.DebugLog(0, "AssembleNitOtherFromNitOther() Invalid TS ");
				}
				throw new TableAssemblingException("AssembleNitOtherFromNitOther() Invalid TS");
			}

			// Start by getting the NIT actual for the (selected) TS
			CTs gTsNit = null;
			if (gTssIn != null)
			{
				gTsNit = gTssIn.GetTs(gTsSel);
			}

			if (gTsNit != null)
			{
				// TS object found
				// Check if NIT information for this TS is received
                var originalOnwId = gTsNit.AssignedOnwId;

                if (!originalOnwId.IsUndefined)
				{
					CNwCollection ss = gTsNit.TsNws.GetNws(NwSubsetSel);

					// Constrain to the network of the selected TS
                    NwSelType[] NwSels = new NwSelType[1];
                    var nwId = gTsNit.NwId;
                    DvbNwSelType dvbNwSel = new DvbNwSelType(nwId);
                    NwSels[0] = (NwSelType) (dvbNwSel);
					NwSubsetSelType tempNwSubtSel = new NwSubsetSelType(SelectionMethod.Positive, NwSels);
					ss.FilterNws(tempNwSubtSel);
         

					// Make sure arrays are large enough for worst case
					if (ss.NumNws > 1)
					{
						System.Array.Resize(ref rgNitSubTables, ss.NumNws + rgNitSubTables.Length);
						System.Array.Resize(ref rgNitSubTableKeys, ss.NumNws + rgNitSubTableKeys.Length);
					}

					// Assemble a NIT other for each network
					int iOriNw = 0;

					if (0 < ss.NumNws)
					{
                        do
						{
							AssembleNitOtherFromNitOther(gTsNit, ss[iOriNw], gTssOut, gTsOut, nitVersionNr, bForceNewVersion, gDescrSortingOrder, ref rgNitSubTables, ref rgNitSubTableKeys, ref riNumSubTables, gNewNitUids);
							++iOriNw;
						}
                        while (iOriNw < ss.NumNws);
					}
					return;

				}
			}

			// TS object not found or NIT not received (yet)
			if (m_gLogging.IsInLevel(1))
			{
				m_gLogging.DebugLog(1, "AssembleNitOtherFromNitOther() Selected TS: " + ((object)gTsSel).ToString() + " not found ");
			}

			m_gLogging.EventLog("AssembleNitOtherFromNitOther() Selected TS: " + ((object)gTsSel).ToString() + " not found");

		}

		/*****************************************************************************
		Assembler a NIT other subtable based the input TS in/out configuration. This 
		consists of creating new sections from the NIT actual of the selected TS.

		This method does not refurbish NIT or NIT PF.
		Input parameters
		gTssInOut						Tss holding TS information for table extensions, TS in, out
		gTsSel							Indicates the (selected) TS to take TableExtInfo for 
		gTssOut							Output TSS holding the TS to use for writing them out
		gTsOut							TS object indicating the out TS
		nitVersionNr					Version to assemble; if undefined new version number will be assigned
		bForceNewVersion				Although the content of the NIT is the same, 
										the assembler registers a new version
		gDescrSorting					Specifies the desired sorting order in the descriptors loops

		Output parameters
		riNumSubTables					Number of assembled NIT other table(s)
		rgNitSubTables					Assembled NIT other table
		rgNitSubTableKeys				Key being assembled NIT other table
		gNewNitUids						Holds the uid's of the NIT's created

		Throws TableAssemblingException when no valid TS out is passed.
		*******************************************************************************/
		private void  AssembleNitOtherFromNitActual(
			        CTsCollection gTssInOut,
			        TsSelType      gTsSel,
			        CTsCollection gTssOut, 
			        CTs gTsOut,
		VersionNrType nitVersionNr,
		[In][MarshalAs(UnmanagedType.U1)] bool bForceNewVersion, 
		[In]DescrSortOrderType[]  gDescrSorting,
		ref SubTableHolderType[] rgNitSubTables,
		ref SubTableKeyType[] rgNitSubTableKeys,
		ref Int32 riNumSubTables,
		CTableUid gNewNitUids)
		{

			// Assemble NIT other from NIT actual
			if (m_gLogging.IsInLevel(3))
			{
				m_gLogging.DebugLog(3, "Assembling NIT Other from NIT ");
			}
            
			// Check whether valid references are passed
			if (gTsOut == null)
			{
				if (m_gLogging.IsInLevel(0))
				{
					m_gLogging.DebugLog(0, "AssembleNitOtherFromNitActual() Invalid TS ");
				}
				throw new TableAssemblingException("AssembleNitOtherFromNitActual() Invalid TS");
			}

			// Start by getting the NIT actual for the (selected) TS
			CTs gTsNit = null;
			if (gTssInOut != null)
			{
				gTsNit = gTssInOut.GetTs(gTsSel);
			}

			if (gTsNit != null)
			{
				// TS object found
				// Check if the network of this TS is known
                var originalNwId = gTsNit.NwId;
                if (!originalNwId.IsUndefined)
				{
					// == ASSEMBLE NIT
					SectionHolderType[] rgNitSections = null;

					var network = gTsNit.NwId;
					SubTableKeyType tempKey = new SubTableKeyType((Int32)TableIdConst.Nit_Other, (Int32)network.m_NwId, 0x1, 0x10);
					SubTableKeyType key = tempKey;


					System.Guid keyUid = gNewNitUids.GetUid(key);
					if (!(System.Guid.Empty != keyUid))
					{
						// No NIT other constructed yet for this network in this run
						var i4Uid = m_gNitOtherUids.GetUid(key);
						var dvbNwSelect = new DvbNwSelType(network);
						CNw gNwNit = gTsOut.TsNws.GetNw((NwSelType)dvbNwSelect);

						System.Guid nitUid = System.Guid.Empty;
						if(gNwNit!= null )
						{
							nitUid = gNwNit.NitUid;
						}
						if (i4Uid == nitUid && System.Guid.Empty != nitUid && !bForceNewVersion)
						{
							// Same section already signaled
							rgNitSections = new SectionHolderType[0];
						}
						else
						{
							// Create new sub table
							var iVersionNr = 0;
							if (!nitVersionNr.IsUndefined)
							{
								// Version number already specified --> use it .
								iVersionNr = nitVersionNr.m_VersionNr;
							}
							else
							{
								// Version number to be assigned--> get new one
								iVersionNr = m_gNitOthVersions.GetNewVersion(key);
							}
                            
							SubTableKeyType tempKey2 = new SubTableKeyType();
							m_gNitCreator.CreateNitOtherSubTable(gTssOut, gTsOut, gTsNit, gTsNit.NwId, iVersionNr, gDescrSorting, false, ref rgNitSections, ref tempKey2);

							// Check for duplicates
							SectionHolderType[] cached = m_gNitOthVersions.GetCachedSubTable(key);
							bool nitVersionNrIsUndefined = nitVersionNr.IsUndefined;
							if (m_gNitOthVersions.CompareSubTables(rgNitSections, cached, nitVersionNrIsUndefined))
							{
								// Subtable exist already --> undo new version
								rgNitSections = new SectionHolderType[0];
								m_gNitOthVersions.UndoNewVersion(key);
							}
							else
							{
								// Store newly created table
								m_gNitOthVersions.StoreSubTable(key, rgNitSections);
							}
						}

						// Set output parameters
						gNewNitUids.SetUid(key, nitUid);

						Int32 iTotalNumSubtables = riNumSubTables + 1;
						if (rgNitSubTables.Length < iTotalNumSubtables)
						{
							System.Array.Resize(ref rgNitSubTables, iTotalNumSubtables);
						}

						rgNitSubTables[riNumSubTables].m_gSectionHolders = rgNitSections;

						// Update key
						iTotalNumSubtables = riNumSubTables + 1;

						if (rgNitSubTableKeys.Length < iTotalNumSubtables)
						{
							System.Array.Resize(ref rgNitSubTableKeys, iTotalNumSubtables);
						}

						rgNitSubTableKeys[riNumSubTables] = key;

						riNumSubTables = riNumSubTables + 1;

					}

					return;
				}
			}

			// TS object not found or network not known
			if (m_gLogging.IsInLevel(1))
			{
				m_gLogging.DebugLog(1, "AssembleNitOtherFromNitActual() Selected TS: " + ((object)gTsSel).ToString() + " not found ");
			}

			m_gLogging.EventLog("AssembleNitOtherFromNitActual() Selected TS: " + ((object)gTsSel).ToString() + " not found");
		} 
	}
}
