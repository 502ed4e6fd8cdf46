using GarleRio.Mux.CommonTypes;
using Logger;
using MultiplexConfig;
using System;
using TableDefinitions;

namespace TableProcessor00
{
	/// <summary>
	/// Class that holds processing functionality for NIT sections. The following table_id values are handled: 0x40 (NIT-Actual), 0x41 (NIT-Other). Note that this processor only handles
	/// sections where current_next_indicator = 1.
	/// </summary>
	public class CNitProcessor
	{
		// Tag of the private_data_specifier_descriptor
		private const byte PrivDataSpecifierDescrTag = 0x5F;

		// General objects
		private CLogging m_gLogging;									// Logging object

		/// <summary>
		/// Constructor for the processor.
		/// </summary>
		/// <param name="gEventLogHandler">Class that implements the event logging interface.</param>
		/// <param name="gDebugLogHandler">Class that implements the debug logging interface.</param>
		/// <param name="iLogLevel">Debug log level.</param>
		public CNitProcessor(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
		{
			m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CNitProcessor()
		{
			m_gLogging = new CLogging();
		}

		/// <summary>
		/// Set the log level for debug logging.
		/// </summary>
		/// <param name="iLogLevel">Debug log level.</param>
		public void SetLogLevel(int iLogLevel)
		{
			m_gLogging.SetLogLevel(iLogLevel);
		}

		/// <summary>
		/// Processes NIT sections.
		/// </summary>
		/// <param name="gInTss">The container for the TSs where data from this section should be stored. Passed from handler.</param>
		/// <param name="LogTsIn">Input TS were the NIT sections were received. Passed from handler.</param>
		/// <param name="SubTableKey">Key defining this subtable. Passed from handler.</param>
		/// <param name="gSections">List of sections of the subtable. Passed from handler.</param>
		public bool ProcessNit(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey, SectionHolderType[] gSections)
		{
			CTs gTs = null;
			NwIdType OldNwId = NwIdType.Undefined;
			TableContentException Ex = null;

			if (m_gLogging.IsInLevel(3))
				m_gLogging.DebugLog(3, "Processing NIT");

			if(!LogTsIn.IsUndefined)
			{
				// Check for NIT-Actual or NIT-Other (otherwise throws table processing exception)
				int iTableId = SubTableKey.m_TableId;
				if (( iTableId == TableIdConst.Nit_Actual) || ( iTableId == TableIdConst.Nit_Other))
				{
					// Check if current
					if (SubTableKey.m_CurrentNextIndicator == 1)
					{
						bool bRes = true;
						gTs = null;
						OldNwId = NwIdType.Undefined;
						try
						{
							NwIdType NwId = GetNwIdFromNit(gSections);
							OldNwId = NwId;
							gTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
							if (SubTableKey.m_TableId == TableIdConst.Nit_Actual)
							{
								if(gTs == null)
								{
									// Should not get here, but just in case:
									gTs = new CTs(OldNwId, TsIdType.Undefined, LogTsIn);
									gInTss.AddTs(gTs);
								}
								else
								{
									// Sometimes can't get the OnwId from the TS (nor from the PAT), so get it from the 
									// network information since tha NIT-Actual says the OnwId too:
									if (gTs.OnwId.IsUndefined)
										gTs.SetOnwIdTsWide(OldNwId);
								}
								// The NIT-Actual defines the NwId at TS level:
								gTs.NwId = OldNwId;
							}
							else
							{
								// NIT-Other
								if (gTs == null)
								{
									gTs = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIn);
									gInTss.AddTs(gTs);
								}
							}
							// Clean out information for this NwId - if any
							CleanNitInfo(gTs, OldNwId);
							if (m_gLogging.IsInLevel(2))
							{
								if (SubTableKey.m_TableId == TableIdConst.Nit_Actual)
									m_gLogging.DebugLog(2, "Processing NIT-Actual" + " OnwId: " + gTs.OnwId + " TsId: " + gTs.TsId + " LogTsIn: " + gTs.LogTsId + " NIT NwId: " + OldNwId.ToString());
								else
								{
									m_gLogging.DebugLog(2, "Processing NIT-Other" + " OnwId: " + gTs.OnwId + " TsId: " + gTs.TsId + " LogTsIn: " + gTs.LogTsId + " NIT NwId: " + OldNwId.ToString());
								}
							}
							
							ProcessNitLoops(gTs, gSections);
						}
						catch(TableContentException Exception)
						{
							Ex = Exception;
							if (m_gLogging.IsInLevel(0))
								m_gLogging.DebugLog(0, Ex.Message.ToString() + " \n" + Ex.StackTrace.ToString());
							m_gLogging.EventLog(Ex.Message.ToString());
							if ((gTs != null) && (!OldNwId.IsUndefined))
							{
								CleanNitInfo(gTs, OldNwId);							
							}
							bRes = false;	// Indicate that we aborted with error
						}
						return bRes;
					}
				}				
			}
			if (m_gLogging.IsInLevel(0))
				m_gLogging.DebugLog(0, "ProcessNitActual() Invalid LogTsIn or TableKey");
			throw new TableProcessingException("ProcessNit() Invalid LogTsIn or TableKey");
		}

		/// <summary>
		/// Removes an NIT from the given TS.
		/// </summary>
		/// <param name="gInTss">The container for the TSs where data from this section should be removed. Passed from handler.</param>
		/// <param name="LogTsIn">Input TS. Passed from handler.</param>
		/// <param name="SubTableKey">Key defining this subtable. Passed from handler.</param>
		public void RemoveNit(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey)
		{
			if (m_gLogging.IsInLevel(3))
				m_gLogging.DebugLog(3, "Remove NIT");

			if(!LogTsIn.IsUndefined)
			{
				// Check for NIT-Actual or NIT-Other (otherwise throws table processing exception)
				int iTableId = SubTableKey.m_TableId;
				if (( iTableId == TableIdConst.Nit_Actual) || ( iTableId == TableIdConst.Nit_Other))
				{
					// Check if current
					if (SubTableKey.m_CurrentNextIndicator == 1)
					{
						CTs gTs;
						NwIdType RemovedNwId;

						gTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
						if (gTs != null)
						{
							if (SubTableKey.m_TableId == TableIdConst.Nit_Actual)
							{
								// NIT-Actual:
								if (m_gLogging.IsInLevel(2))
									m_gLogging.DebugLog(2, "Remove NIT-Actual " + " NwId: " + gTs.OnwId + " TsId: " + gTs.TsId + " LogTsIn: " + gTs.LogTsId);
								if (!gTs.NwId.IsUndefined)
								{
									RemovedNwId = gTs.NwId;
									CleanNitInfo(gTs, RemovedNwId);
									// Also clear TS based table_id_extension (network id)
									gTs.NwId = NwIdType.Undefined;
								}
							}
							else
							{	// NIT-Other:
								if (m_gLogging.IsInLevel(2))
								{
									int iTableIdExtension = SubTableKey.m_TableIdExtension;
									m_gLogging.DebugLog(2, "Remove NIT-Other " + " OnwId: " + gTs.OnwId + " TsId: " + gTs.TsId + " LogTsIn: " + gTs.LogTsId + " NwId: " + iTableIdExtension.ToString());
								}
								// Clean out this network information
								RemovedNwId = new NwIdType(SubTableKey.m_TableIdExtension);
								CleanNitInfo(gTs, RemovedNwId);
							}
						}
						return;	// Done
					}
				}				
			}
			if (m_gLogging.IsInLevel(0))
				m_gLogging.DebugLog(0, "RemoveNitActual() Invalid LogTsIn or TableKey");
			throw new TableProcessingException("RemoveNitActual() Invalid LogTsIn or TableKey");
		}

		/// <summary>
		/// Remove old NIT related structures for the given TS
		/// </summary>
		/// <param name="gTs">The container for the TS where data from this section should be deleted.</param>
		/// <param name="NwId">Target Network.</param>
		private void CleanNitInfo(CTs gTs, NwIdType NwId)
		{
			int i;

			// Remove first loop info
			CNw gNw = gTs.TsNws.GetNw(new DvbNwSelType(NwId));
			if (gNw != null)
				gTs.TsNws.RemoveNw(gNw);	// Clear old NwNitHolder member => 1st Loop cleared

			// Handle second loop info - first for other transport streams
			i = 0;
			while (i < gTs.TsOtherTss.NumTss)
			{
				// Over all other TSs
				CTs gOtherTs = gTs.TsOtherTss[i];
				CNw gOtherNw = gOtherTs.TsNws.GetNw(new DvbNwSelType(NwId));
				if (gOtherNw != null)
				{
					// Cleanup
					gOtherNw.NitUid = Guid.Empty;
					gOtherNw.ClearNit2LoopDescrs();	// Cleans out second loop descriptors
					// For possible cleanup
					if (!gOtherNw.HasRelations)
						gOtherTs.TsNws.RemoveNw(gOtherNw);
					// For possible cleanup
					if (!gOtherTs.HasRelations)
						gTs.TsOtherTss.RemoveTs(gOtherTs);
					else
						i++;	// Something to keep
				}
				else
					i++;
			}
		}

		/// <summary>
		/// Gets the network id from an NIT-Actual or NIT-Other section.
		/// </summary>
		/// <param name="gSections">NIT sections</param>
		/// <returns>The network_id of the first section.</returns>
		private NwIdType GetNwIdFromNit(SectionHolderType[] gSections)
		{
			byte[] gSection = gSections[0].m_gSectionData;
			byte chTableId = gSection[0];
			if ((chTableId == TableIdConst.Nit_Actual) || (chTableId == TableIdConst.Nit_Other))
			{
				// Now section Length check
				int iLength = gSection.Length;
				int iMaxLength = NitConst.MaxSectSize;
				int iMinLength = NitConst.MinSectSize;
				if((iLength >= iMinLength) && (iLength <= iMaxLength))
				{
					Int32 iNetworkId = (gSection[3] << 8) + gSection[4];
					NwIdType OldNwId = new NwIdType(iNetworkId);
					return OldNwId;
				}
			}
			throw new TableContentException("GetNwIdFromNit() Basic check failed" + " TableId: " + chTableId + " DataLength: " + gSection.Length);
		}
	


		/// <summary>
		/// Processes the various loops of an NIT section, and stores the resulting information inside the gNw of the given gTs. Used for NIT-Actual and NIT-Other.
		/// </summary>
		/// <param name="gTs">The container for the NW where data from this section should be stored.</param>
		/// <param name="gSections">Sections of NIT.</param>
		private void ProcessNitLoops(CTs gTs, SectionHolderType[] gSections)
		{
			byte[] gSection;
			Int32 iSectionLength;
			Int32 iNetworkDescrLength;
			Int32 iDescrOffset;
			Int32 iDummy;
			Int32 iTmpDescrOffset;
			for (int iSectionNr = 0; iSectionNr < gSections.Length; iSectionNr++)
			{

				gSection = gSections[iSectionNr].m_gSectionData;
				// Now section Length check
				byte chTableId = gSection[0];
				if (chTableId == TableIdConst.Nit_Actual || chTableId == TableIdConst.Nit_Other)
				{
					int iLength = gSection.Length;
					if (iLength >= 16 && iLength <= 1024)  // Min and Max nr of bytes
					{
						// SectionLength check
						iSectionLength = ((gSection[1] * 256) + gSection[2]) & 0xFFF;
						if (iSectionLength == (iLength - 3))  // remove preceeding bytes from length
						{
							// Insert nw in holder - (network_id stored as Int)
							Int32 lNetworkId = (gSection[3] << 8) + gSection[4];
							NwIdType NetworkId = new NwIdType(lNetworkId);
							CNw gNw = gTs.TsNws.GetNw(new DvbNwSelType(NetworkId));
							if (gNw == null)
							{
								gNw = new CNw(gTs.OnwId, gTs.TsId, gTs.LogTsId, NetworkId);
								gTs.TsNws.AddNw(gNw);
							}
							// Now add the new TableUid
							Guid NewTableUid = Guid.NewGuid();
							gNw.NitUid = NewTableUid;
							// Network loop
							int iCrcLength = 4;
							iDummy = iLength - iCrcLength;
							iNetworkDescrLength = ((((gSection[8]) * 256) + gSection[9]) & 0xFFF);
							if(10 + iNetworkDescrLength <= iDummy)
							{
								if (m_gLogging.IsInLevel(2))
									m_gLogging.DebugLog(2, "Process NIT Loops " +  " SectionNr: " + iSectionNr + " SectionLength: " + iSectionLength + " NwId: " + gNw.NwId);
								PrivDataSpecifierType lCurrentSpecifier = PrivDataSpecifierType.Undefined;
								DescrTagScope iTagScope = DescrTagScope.Public;
								iDescrOffset = 10;
								int iDescrLoopEnd = 10 + iNetworkDescrLength;
								if(iDescrOffset < iDescrLoopEnd - 1)
								{
									do
									{
										// Copy descriptor - Get Tag and Length
										byte chTag = gSection[iDescrOffset];
										byte chLength = gSection[iDescrOffset + 1];
										iDescrOffset += 2;
										// Length check
										iTmpDescrOffset = iDescrOffset + chLength;
										if(iTmpDescrOffset <= iDescrLoopEnd)
										{
											// Look for private_data_specifier
											if(chTag == PrivDataSpecifierDescrTag)
											{
												// Must be PrivDataSpecifierDescr, check length must be >= 4,
												// to make sure we can read private_data_specifier field of descriptor
												if(chLength >= 4)
												{
													uint lPrivateDataSpecifier = (((uint)(gSection[iDescrOffset + 1] + (gSection[iDescrOffset] * 256)) * 256) + gSection[iDescrOffset + 2]) * 256 + gSection[iDescrOffset + 3];
													lCurrentSpecifier = new PrivDataSpecifierType(lPrivateDataSpecifier);
													iTagScope = DescrTagScope.Private;
												}
												else
												{
													// Otherwise error
													throw new TableContentException("ProcessNitLoops()-1 PrivateDataSpecifierDescr length check failed" + " TableId: " + gSection[0] + " SectionNr: " + iSectionNr + " Offset: " + iDescrOffset + " Tag: " + PrivDataSpecifierDescrTag + " Length: " + chLength);
												}
											}
											// Insert descriptor
											byte[] gDescrData = new byte[chLength];
											System.Array.Copy(gSection, iDescrOffset, gDescrData, 0, chLength);
											DescrTagType DescrTag = new DescrTagType(chTag);
											CDescr gDescr = new CDescr(DescrTag, lCurrentSpecifier, iTagScope, gDescrData, true);
											gNw.Nit1LoopDescrs.AddDescr(gDescr);
											iDescrOffset = iTmpDescrOffset;
											if (m_gLogging.IsInLevel(3))
												m_gLogging.DebugLog(3, "NIT first Loop Descriptor " + " DescrTag: " + gDescr.DescrTag);											
										}
										else
										{
											throw new TableContentException("ProcessNitLoops()-1 DescrLength length check failed" + " TableId: " + gSection[0] + " SectionNr: " + iSectionNr + " Offset: " + iDescrOffset + " Tag: " + chTag + " Length: " + chLength);
										}
									}
									while(iDescrOffset + 1 < iDescrLoopEnd);
								}
								
								Int32 iTsLoopLength = (((gSection[iDescrLoopEnd]) * 256) + gSection[iDescrLoopEnd + 1]) & 0xFFF;
								Int32 iTsLoopEnd = iDescrLoopEnd + 2;
								if(iTsLoopEnd + iTsLoopLength <= iDummy)
								{
									Int32 iTempOffset;
									Int32 iOffset = iTsLoopEnd;

									Int32 lTempTsLoopEnd = iOffset + iTsLoopLength;
									Int32 lTempStop = iOffset + 5;
									if(lTempStop < lTempTsLoopEnd)
									{
										do
										{
											Int32 lTempTsId = (gSection[iOffset + 1] + (gSection[iOffset] * 256));
											Int32 lTempOnwId = ((gSection[iOffset + 2]) * 256) + gSection[iOffset + 3];
											Int32 iDescrLen = (((gSection[iOffset + 4]) * 256) + gSection[lTempStop]) & 0xFFF;
											iOffset += 6;
											Int32 lTmp = iDescrLen + iOffset;
											if(lTmp <= lTempTsLoopEnd)
											{
												// Locate the right CTs data
												CTs gSelTs = null;
												TsIdType tsId = new TsIdType(lTempTsId);
												if (gTs.TsId == tsId)
												{
													NwIdType tempId = new NwIdType(lTempOnwId);
													if (gTs.OnwId == tempId)
													{
														// Finally the right container
														gSelTs = gTs;
													}
												}
												if (gSelTs == null)
													gSelTs = gTs.TsOtherTss.GetTs(new DvbTsSelType(new NwIdType(lTempOnwId), new TsIdType(lTempTsId)));
												if(gSelTs == null)
												{
													TsIdType mTsId = new TsIdType(lTempTsId);
													NwIdType mOnwId = new NwIdType(lTempOnwId);
													gSelTs = new CTs(mOnwId, mTsId, LogTsIdType.Undefined);
													gTs.AddOtherTs(gSelTs);
												}
												CNw gSelNw = gSelTs.TsNws.GetNw(new DvbNwSelType(NetworkId));
												if (gSelNw == null)
												{
													LogTsIdType nLogTsId = gSelTs.LogTsId;
													TsIdType nTsId = gSelTs.TsId;
													gSelNw = new CNw(gSelTs.OnwId, nTsId, nLogTsId, NetworkId);
													gSelTs.TsNws.AddNw(gSelNw);
												}
												if (m_gLogging.IsInLevel(2))
												{
													TsIdType nTsId = gSelTs.TsId;
													NwIdType nOnwId = gSelTs.OnwId;
													m_gLogging.DebugLog(2, "NIT TS Loop " + " NwId: " + nOnwId + " TsId: " + nTsId);
												}
												lCurrentSpecifier = PrivDataSpecifierType.Undefined;
												iTagScope = DescrTagScope.Public;
												
												// Run thru descriptors, not to break any rules
												iTempOffset = iOffset + 1;
												if(iTempOffset < lTmp)
												{
													do
													{
														// Copy descriptor - Get Tag and Length
														byte dTag = gSection[iOffset];
														byte dLength = gSection[iTempOffset];
														iOffset += 2;
														// Length check
														iTmpDescrOffset = iOffset + dLength;
														if(iTmpDescrOffset <= lTmp)
														{
															// Look for private_data_specifier
															if(dTag == PrivDataSpecifierDescrTag)
															{
																// Must be PrivDataSpecifierDescr, check length must be >= 4,
																// to make sure we can read private_data_specifier field of descriptor
																if(dLength >= 4)
																{
																	uint lPrivateDataSpecifier = (((uint)(gSection[iOffset + 1] + (gSection[iOffset] * 256)) * 256) + gSection[iOffset + 2]) * 256 + gSection[iOffset + 3];
																	lCurrentSpecifier = new PrivDataSpecifierType(lPrivateDataSpecifier);
																	iTagScope = DescrTagScope.Private;
																}
																else
																{
																	// Otherwise error
																	throw new TableContentException("ProcessNitLoops()-2 PrivateDataSpecifierDescr length check failed" + " TableId: " + gSection[0] + " SectionNr: " + iSectionNr + " Offset: " + iOffset + " Tag: " + PrivDataSpecifierDescrTag + " Length: " + dLength);
																}
															}
															// Insert descriptor
															byte[] gDescrData = new byte[dLength];
															System.Array.Copy(gSection, iOffset, gDescrData, 0, dLength);
															DescrTagType DescrTag = new DescrTagType(dTag);
															CDescr gDescr = new CDescr(DescrTag, lCurrentSpecifier, iTagScope, gDescrData, true);
															gSelNw.Nit2LoopDescrs.AddDescr(gDescr);
															iOffset = iTmpDescrOffset;
															iTempOffset = iOffset + 1;
															if (m_gLogging.IsInLevel(3))
																m_gLogging.DebugLog(3, "NIT second Loop Descriptor " + " DescrTag: " + gDescr.DescrTag);
														}
														else
														{
															throw new TableContentException("ProcessNitLoops()-2 Descr length check failed" + " TableId: " + gSection[0] + " SectionNr: " + iSectionNr + " Offset: " + iOffset + " Tag: " + dTag + " Length: " + dLength);													
														}
													}
													while(iTempOffset < lTmp);
												}
											}
											else
											{
												throw new TableContentException("ProcessNitLoops() DescrLoopLength check failed" + " TableId: " + gSection[0] + " SectionNr: " + iSectionNr + " Offset: " + iOffset + " DescrLoopLength: " + iDescrLen);													
											}
											lTempStop = iOffset + 5;
										}
										while(lTempStop < lTempTsLoopEnd);
									}
								}
								else
								{
									throw new TableContentException("ProcessNitLoops() TsLoopLength check failed" + " TableId: " + gSection[0] + " SectionNr: " + iSectionNr + " Offset: " + iTsLoopEnd + " iTsLoopLength: " + iTsLoopLength);												
								}
							}
							else
							{
								throw new TableContentException("ProcessNitLoops() NwDescrLength length check failed" + " TableId: " + gSection[0] + " SectionNr: " + iSectionNr + " NwDescrLength: " + iNetworkDescrLength);
							}
						}
						else
						{
							throw new TableContentException("ProcessNitLoops() NIT section length check failed" + " TableId: " + gSection[0] + " SectionNr: " + iSectionNr + " NitSectionLength: " + iSectionLength + " DataLength: " + gSection.Length);												
						}				
					}
					else
					{
						throw new TableContentException("ProcessNitLoop() Basic check failed" + " TableId: " + gSection[0] + " DataLength: " + gSection.Length + " SectionNr: " + iSectionNr);
					}  
				}
				else
				{
					throw new TableContentException("ProcessNitLoop() Basic check failed" + " TableId: " + gSection[0] + " DataLength: " + gSection.Length + " SectionNr: " + iSectionNr);
				}
			}
		} 
	} 
}
