using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using Logger;
using System.Runtime.InteropServices;

namespace DescriptorUtils
{
    public partial class CDescriptorUtils
    {
        Logger.CLogging m_gLogging;

        /// <summary>
        /// Descriptor Utilities Constructor
        /// </summary>
        /// <param name="gEventLogHandler">Error fields found during configuration reading are
        ///                  reported to this log handler</param>
        /// <param name="gDebugLogHandler">Debugging information is reported to this log handler</param>
        /// <param name="iLogLevel">Initial Log Level</param>
        public CDescriptorUtils(Logger.LogHandlerType gEventLogHandler,
                                    Logger.LogHandlerType gDebugLogHandler, 
                                    int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>
        /// Descriptor Utilities Constructor
        /// </summary>
        public CDescriptorUtils()
        {
            m_gLogging = new CLogging();
        }

        /// <summary>
        /// Set the logging level
        /// </summary>
        /// <param name="iLogLevel">Log level</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// Create descriptor loop from descriptors
        /// </summary>
        /// <param name="gTssCompose">Service Multiplex to refer to for resolving descriptors. Null means no context</param>
        /// <param name="gTsCompose">Transport Stream to refer to for resolving descriptors. Null means no context</param>
        /// <param name="gSvcCompose">Service to refer to for resolving descriptors. Null means no context</param>
        /// <param name="gCompCompose">Component to refer to for resolving descriptors. Null means no context</param>
        /// <param name="gDescrs">Descriptors to order into a loop</param>
        /// <param name="bDescrAttrRelocation">When true, Descriptor attribute relocation may be applied</param>
        /// <param name="gDescrSortingOrder">Array of sorting orders to apply to the descriptors when created in the loop</param>
        /// <param name="rgDescrs">Output descriptor array in sorting order</param>
        /// <param name="riLoopLength">Output the total number of bytes destined for the descriptor loop</param>
        public void CreateLoopDescrs(CTsCollection gTssCompose, CTs gTsCompose, CSvc gSvcCompose, CComp gCompCompose, CDescrCollection gDescrs,
                                        [MarshalAs(UnmanagedType.U1)] bool bDescrAttrRelocation,
                                        DescrSortOrderType[] gDescrSortingOrder,
                                        ref CDescr[] rgDescrs, ref int riLoopLength)
        {
            // Return empty result when no descriptors is provided
            if (gDescrs == null)
            {
                rgDescrs = new CDescr[0];
                riLoopLength = 0;
                return;
            }

            // Start by copying all descrptors to sort.
            rgDescrs = new CDescr[gDescrs.NumDescrs];
            for (int iDescrIdx = 0; iDescrIdx < gDescrs.NumDescrs; iDescrIdx++)
            {
                rgDescrs[iDescrIdx] = (CDescr)gDescrs[iDescrIdx].DeepCopy();
                if (bDescrAttrRelocation && rgDescrs[iDescrIdx].RequiresRelocation)
                {
                    RelocateDescrAttributes(rgDescrs[iDescrIdx],
                        gTssCompose, gTsCompose, gSvcCompose, gCompCompose);
                }
                ResolveDescrAttributes(rgDescrs[iDescrIdx],
                        gTssCompose, gTsCompose, gSvcCompose, gCompCompose);
            }

            // Sort the descrptors
            SortDescriptors(ref rgDescrs, gDescrSortingOrder);

            // Total up the full length of all sorted descriptors.
            riLoopLength = 0;
            foreach (CDescr gDescr in rgDescrs)
            {
                int iDescrLen = gDescr.DescrData.Length;
                riLoopLength += iDescrLen + 2;
            }
        }

        /// <summary>
        /// Sort a collection of descriptors
        /// </summary>
        /// <param name="rgDescrs">to be sorted descriptor array collection</param>
        /// <param name="gDescrSortOrders">Sorting Order Specifications</param>
        public void SortDescriptors(ref CDescr[] rgDescrs, DescrSortOrderType[] gDescrSortOrders)
        {
            // Start by creating a list with all descriptors.
            List<CDescr> gListDescrs_UnSorted = new List<CDescr>();
            foreach (CDescr gDescr in rgDescrs)
            {
                gListDescrs_UnSorted.Add(gDescr);
            }

            // rgDescrs will be the resulting descriptor array.
            int iSrtIdx = 0;

            // Unless the first sorting item addresses the undefined scope, sort that scope first.
            if (gDescrSortOrders == null ||
               gDescrSortOrders.Length == 0 ||
               gDescrSortOrders[0].m_DescrTagScope != DescrTagScope.Public)
            {
                // clean up the sort list.
                DescrSortOrderType gDummySort = new DescrSortOrderType(DescrTagScope.Public, PrivDataSpecifierType.Undefined, null);
                SortDescrInScope(gListDescrs_UnSorted, gDummySort, ref rgDescrs, ref iSrtIdx);
            }

            // Run provided sorting options.
            for (int idx = 0; idx < ((gDescrSortOrders == null) ? 0 : gDescrSortOrders.Length); idx++)
            {
                SortDescrInScope(
                    gListDescrs_UnSorted,       // unsorted list of descriptors
                    gDescrSortOrders[idx],      // sorting requirements
                    ref rgDescrs, ref iSrtIdx); // descriptor output table (list) and # processed.
            }

            // Finally fit all remaining descriptors in to a configuration using dummy table sorting.
            DescrSortOrderType gSort_Last;
            while (gListDescrs_UnSorted.Count > 0)
            {
                PrivDataSpecifierType gPds = gListDescrs_UnSorted[0].PrivDataSpecifier;

                gSort_Last = new DescrSortOrderType(gListDescrs_UnSorted[0].TagScope, gPds, null);

                SortDescrInScope(gListDescrs_UnSorted, gSort_Last, ref rgDescrs, ref iSrtIdx);
            }

            if (rgDescrs.Length != iSrtIdx)
            {
                Array.Resize(ref rgDescrs, iSrtIdx);
            }
        }

        /// <summary>
        /// Sort a set fof descriptors according to a sorting/scope setting
        /// </summary>
        /// <param name="gUnsortedSortedDescrs">Not yet sorted list of descriptors (to be searched)</param>
        /// <param name="gDescrSortOrder">Sorting desxription</param>
        /// <param name="rgSortedDescr">Resulting descriptor array</param>
        /// <param name="riSrtIdx">Number of descriptors sorted</param>
        private void SortDescrInScope(List<CDescr> gUnsortedSortedDescrs,
                                 DescrSortOrderType gDescrSortOrder,
                                 ref CDescr[] rgSortedDescr, ref int riSrtIdx)
        {
            if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
            {
                m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                    "Sort Descriptors" + " Scope: " +
                    ((DescrTagScope)gDescrSortOrder.m_DescrTagScope).ToString() +
                    " PDS: " + gDescrSortOrder.m_PrivDataSpecifier.ToString());
            }

            // Done with input check.

            if (gDescrSortOrder.m_DescrTagScope == DescrTagScope.Private)
            {
                // This is a special case to translate a PDS into an in statement descriptor
                byte[] bBytes = new byte[4];
                bBytes[0] = (byte)(gDescrSortOrder.m_PrivDataSpecifier.m_PrivDataSpecifier >> 24);
                bBytes[1] = (byte)(gDescrSortOrder.m_PrivDataSpecifier.m_PrivDataSpecifier >> 16);
                bBytes[2] = (byte)(gDescrSortOrder.m_PrivDataSpecifier.m_PrivDataSpecifier >> 8);
                bBytes[3] = (byte)(gDescrSortOrder.m_PrivDataSpecifier.m_PrivDataSpecifier);

                // Private data specifier descriptor
                CDescr gInStatmentDescr = new CDescr(new DescrTagType(0x5F),
                                                    gDescrSortOrder.m_PrivDataSpecifier, DescrTagScope.Private, bBytes, false);
                if (rgSortedDescr.Length < (riSrtIdx + 1))
                {
                    Array.Resize(ref rgSortedDescr, (riSrtIdx + 1));
                }
                rgSortedDescr[riSrtIdx] = gInStatmentDescr;
                riSrtIdx++;
            }
            // Start with explicitly specified tags.
            // => specified INCL pds
            for (int iTagIdx = 0;
                 (gDescrSortOrder.m_gTags != null) && (iTagIdx < gDescrSortOrder.m_gTags.Length);
                 iTagIdx++)
            {
                // for all of the descriptors in the Unsorted list. 
                for (int iDescrSrchIdx = 0; iDescrSrchIdx < gUnsortedSortedDescrs.Count; iDescrSrchIdx++)
                {

                    // Order by tag and specified scope (and PDS)
                    if (gUnsortedSortedDescrs[iDescrSrchIdx].DescrTag == gDescrSortOrder.m_gTags[iTagIdx] &&
                        gUnsortedSortedDescrs[iDescrSrchIdx].TagScope == gDescrSortOrder.m_DescrTagScope &&
                        (gUnsortedSortedDescrs[iDescrSrchIdx].TagScope == DescrTagScope.Public ||
                          (gUnsortedSortedDescrs[iDescrSrchIdx].PrivDataSpecifier == gDescrSortOrder.m_PrivDataSpecifier)))
                    { // If a match is found put the matching descriptor in the order array. Remove the  descriptor from the sort array.
                        if (new DescrTagType(0x5F) !=
                                                 gUnsortedSortedDescrs[iDescrSrchIdx].DescrTag)
                        {
                            if (rgSortedDescr.Length < (riSrtIdx + 1))
                            {
                                Array.Resize(ref rgSortedDescr, (riSrtIdx + 1));
                            }
                            rgSortedDescr[riSrtIdx] = gUnsortedSortedDescrs[iDescrSrchIdx];
                            riSrtIdx++;
                        }
                        gUnsortedSortedDescrs.RemoveAt(iDescrSrchIdx);
                        iDescrSrchIdx--;
                    }
                } // For all remaining Descrptors in our sorting list.

            } // For all explicitly sorted index tags that are specified in order

            // Now add other descriptors that are of the correct type but have not been specified by order.
            for (int iDescrSrchIdx = 0; iDescrSrchIdx < gUnsortedSortedDescrs.Count; iDescrSrchIdx++)
            {
                // Order by scope and scope specific specifier.
                if (gUnsortedSortedDescrs[iDescrSrchIdx].TagScope == gDescrSortOrder.m_DescrTagScope &&
                    (gUnsortedSortedDescrs[iDescrSrchIdx].TagScope == DescrTagScope.Public ||
                     (gUnsortedSortedDescrs[iDescrSrchIdx].PrivDataSpecifier == gDescrSortOrder.m_PrivDataSpecifier)))
                {
                    // move mathing descriptor from unsorted to sorted list.
                    if (new DescrTagType(0x5F) != gUnsortedSortedDescrs[iDescrSrchIdx].DescrTag)
                    {
                        if (rgSortedDescr.Length < (riSrtIdx + 1))
                        {
                            Array.Resize(ref rgSortedDescr, (riSrtIdx + 1));
                        }
                        rgSortedDescr[riSrtIdx] = gUnsortedSortedDescrs[iDescrSrchIdx];
                        riSrtIdx++;
                    }
                    gUnsortedSortedDescrs.RemoveAt(iDescrSrchIdx);
                    iDescrSrchIdx--;
                }
            } // For all descriptors remaining in the sort list.
        } // SortDescrInScope

        /// <summary>
        /// Resolve section data attributes
        /// </summary>
        /// <param name="data">Section data</param>
        /// <param name="attribResolutions">Attribute resolution description</param>
        /// <param name="tss">Service multiplex to refer to for resolving</param>
        /// <param name="ts">Transport Stream to refer to for resolving</param>
        public void ResolveSectionDataAttributes(ref byte[] data,
                                            AttrResolutionType[] attribResolutions,
                                            CTsCollection tss, CTs ts)
        {
            if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.FULL))
            {
                m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.FULL,
                    "ResolveSectionDataAttributes()");
            }

            // Not required.
            if (attribResolutions == null)
                return;

            // Initial section data, copy just to be sure we never change original.
            data = (byte[])data.Clone();

            // Iterate through resolutions
            for (int iIdx = 0; iIdx < attribResolutions.Length; iIdx++)
            {
                // Resolve
                ResolveAttribute(data, attribResolutions[iIdx],
                                 tss, ts, null, null);
            }
        }

        /// <summary>
        /// Resolve descriptor attributes
        /// </summary>
        /// <param name="gDescr">Descriptor</param>
        /// <param name="gTss">Service multiplex to refer to for resolving</param>
        /// <param name="gTs">Transport Stream to refer to for resolving</param>
        /// <param name="gSvc">Service to refer to for resolving</param>
        /// <param name="gComp">Component to refer to for resolving</param>
        private void ResolveDescrAttributes(CDescr gDescr,
                                           CTsCollection gTss, CTs gTs,
                                           CSvc gSvc, CComp gComp)
        {
            if (gDescr == null)
                return;

            if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.FULL))
            {
                m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.FULL,
                    "ResolveDescrAttributes()");
            }

            // Iterate through resolutions
            if (gDescr.AttrResolutions != null)
            {
                foreach (AttrResolutionType gAttrRes in gDescr.AttrResolutions)
                {
                    // Resolve
                    ResolveAttribute(gDescr.DescrData, gAttrRes,
                                     gTss, gTs, gSvc, gComp);
                }
            }
        }

        /// <summary>
        /// Find a selected component
        /// </summary>
        /// <param name="gSvcSel">Service selection criteria</param>
        /// <param name="gCompSel">Component selection criteria</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to</param>
        /// <param name="gSvc">Service to refer to</param>
        /// <param name="gComp">Default component</param>
        /// <returns>Component on success, default component when no criteria are
        /// provided, null to indicate selection failure</returns>
        private CComp FindSelComp(SvcSelType gSvcSel, CompSelType gCompSel,
                                 CTsCollection gTss, CTs gTs, CSvc gSvc, CComp gComp)
        {
            // Component selection fails when service does not match
            // No compselect assume you got the correct one.
            if (gCompSel == null)
            {
                return gComp;
            }

            // Collecting service
            CSvc gSelSvc = FindSelSvc(gSvcSel, gTss, gTs, gSvc);
            if (gSelSvc == null)
            {
                // Try current component
                if ((gComp != null) && gComp.IsSelected(SelectionMethod.Positive, gCompSel))
                {
                    return gComp;
                }
                return null;
            }

            // Collecting components
            if (gCompSel.SingleGroup != CompSelMode.Single)
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "FindSelComp() (Attribute resolution) Single Component Selection Expected");
                }
                m_gLogging.EventLog("FindSelComp() (Attribute resolution) Single Component Selection Expected");
            }
            CComp gSelectedComp = null;
            CCompCollection gCompCollection = gSelSvc.SvcComps.GetCompGroup(gCompSel);
            if (gCompCollection.NumComps > 0)
                gSelectedComp = gCompCollection[0];

            if ((gCompCollection.NumComps > 1) && (gCompSel.SingleGroup == CompSelMode.Single))
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "FindSelComp() (Attribute resolution) Assumption failed multiple components match selection" +
                                        " OnwId: " + ((COrgTs)gSelectedComp.ElemStream).OnwId.ToString() +
                                        " TsId: " + ((COrgTs)gSelectedComp.ElemStream).TsId.ToString() +
                                        " SvcId: " + gSelSvc.SvcId.ToString() +
                                        " Pid: " + gSelectedComp.ElemStream.Pid.ToString());
                }
                m_gLogging.EventLog("FindSelComp() (Attribute resolution) Assumption failed multiple components match selection" +
                                    " OnwId: " + ((COrgTs)gSelectedComp.ElemStream).OnwId.ToString() +
                                    " TsId: " + ((COrgTs)gSelectedComp.ElemStream).TsId.ToString() +
                                    " SvcId: " + gSelSvc.SvcId.ToString() +
                                    " Pid: " + gSelectedComp.ElemStream.Pid.ToString());
                // this is unexpected but we use the first one.
            }

            return gSelectedComp;
        }

        /// <summary>
        /// Find a selected service
        /// </summary>
        /// <param name="gSvcSel">Service selection criteria</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to</param>
        /// <param name="gSvc">Default service</param>
        /// <returns>Service on success, default service when no criteria are
        /// provided, null to indicate selection failure</returns>
        private CSvc FindSelSvc(SvcSelType gSvcSel,
                           CTsCollection gTss, CTs gTs, CSvc gSvc)
        {
            CSvc gSelSvc = null;

            // When no svc selection is required use default
            if (gSvcSel == null)
            {
                gSelSvc = gSvc;
            }
            else
            {
                // Try default service
                if (gSvc != null && gSvc.IsSelected(SelectionMethod.Positive, gSvcSel))
                {
                    gSelSvc = gSvc;
                }
                else if (gTs != null)
                {
                    gSelSvc = gTs.TsSvcs.GetSvc(gSvcSel);
                }
            }

            // To be carefull search through complete service_multiplex as well
            if ((gSelSvc == null) && (gTss != null))
            {
                gSelSvc = gTss.GetSvc(gSvcSel);
            }

            return gSelSvc;
        }

        /// <summary>
        /// Find a selected transport stream
        /// </summary>
        /// <param name="gTsSel">Transport Stream selection criteria</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Default Transport Stream</param>
        /// <returns>Transport Stream on success, default Transport Stream when no criteria are
        /// provided, null to indicate selection failure</returns>
        private CTs FindSelTs(TsSelType gTsSel,
                         CTsCollection gTss, CTs gTs)
        {
            CTs gSelTs = null;

            if (gTsSel == null)
            {
                gSelTs = gTs;
            }
            else if (gTs != null)
            {
                if (gTs.IsSelected(SelectionMethod.Positive, gTsSel))
                    gSelTs = gTs;
                else
                    gSelTs = gTss.GetTs(gTsSel);
            }

            return gSelTs;
        }

        /// <summary>
        /// Find a selected elementary stream
        /// </summary>
        /// <param name="gElemSel">Elemtary stream selection criteria</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to</param>
        /// <returns>Elemtary stream on success, null to indicate selection failure</returns>
        private CElem FindSelElem(PidSelType gElemSel,
                        CTsCollection gTss, CTs gTs)
        {
            // We have no model for a stream PID++ As a work around we ignore the maxpid.
            if (gElemSel.MinPid != gElemSel.MaxPid)
            {
                m_gLogging.EventLog("Attribute Resolution() No PID range supported");
            }

            CElem gElem = null;

            // An unreferenced TS provides the easiest way to access a stream.
            if (gTs != null)
                gElem = gTs.TsUnrefElems.GetElemSingle(gElemSel);

            // To be carefull search through complete service_multiplex as well
            if (gElem == null && gTss != null)
                gElem = gTss.GetElemSingle(gElemSel);

            return gElem;
        }

        /// <summary>
        /// Relocate descriptor attributes
        /// </summary>
        /// <param name="gDescr">Descriptor</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to</param>
        /// <param name="gSvc">Service to refer to</param>
        /// <param name="gComp">Component to refer to</param>
        public void RelocateDescrAttributes(CDescr gDescr,
                                           CTsCollection gTss, CTs gTs,
                                           CSvc gSvc, CComp gComp)
        {
            if (gDescr == null)
                return;

            if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
            {
                m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                    "RelocateDescrAttributes()" +
                                    " DescrTag: " + gDescr.DescrTag.ToString());
            }

            switch (gDescr.DescrTag.m_DescrTag)
            {
                case 0x09: // CA descriptor
                {
                    RelocateCaCompPid(gDescr, gTss, gTs, gSvc, gComp, 0, 16, 19, 13);
                    break;
                }
                case 0x41: // Service list descriptor
                {
                    if (3 <= gDescr.DescrData.Length) // 3 bytes of svc_id and svc_type per structure.
                    {
                        // Relocate multiple services.
                        for (int iStructBase = 24; iStructBase / 8 <= gDescr.DescrData.Length; iStructBase += 24)
                        {
                            RelocateSvcIdSvcType(gDescr, gTss, gTs, gSvc, gComp,
                                iStructBase - 24, 16, iStructBase - 8, 8);
                        }
                    }
                    break;
                }
                case 0x48: // Service descriptor
                {
                    if (gSvc != null && !gSvc.AssignedSvcType.IsUndefined)
                    // No need to relocate ServiceType Descriptor when service type is undefined.
                    {
                        SubstData(gDescr.DescrData, 0, 8, gSvc.AssignedSvcType.m_SvcType);
                    }
                    break;
                }
                case 0x4A: // Linkage descriptor
                {
                    RelocateSvcId(gDescr, gTss, gTs, gSvc, gComp, 16, 16, 0, 16, 32, 16);
                    break;
                }
                case 0x4B: // NVOD reference descriptor
                {
                    if (6 <= gDescr.DescrData.Length) // 6 bytes of ts_id, org_nw_id and svc_id per structure.
                    {
                        // Relocate multiple references
                        for (int iStructBase = 16; (iStructBase + 32) / 8 <= gDescr.DescrData.Length; iStructBase += 48)
                        {
                            RelocateSvcId(gDescr, gTss, gTs, gSvc, gComp,
                                iStructBase, 16, iStructBase - 16, 16, iStructBase + 16, 16);
                        }
                    }
                    break;
                }
                case 0x4C: // Time shifted service descriptor
                {
                    RelocateSvcId(gDescr, gTss, gTs, gSvc, gComp, 0, 16);
                    break;
                }
                case 0x4F: // Time shifted event descriptor
                {
                    RelocateSvcId(gDescr, gTss, gTs, gSvc, gComp, 0, 16);
                    break;
                }
                case 0x50: // Component descriptor
                {
                    RelocateCompTag(gDescr, gTss, gTs, gSvc, gComp, 16, 8);
                    break;
                }
                case 0x51: // Mosaic descriptor
                {
                    // Relocate applicable mosaics.
                    int iMosaicCell = 8;                        // Reserved bits.
                    if (1 < gDescr.DescrData.Length)            // does the structure fit in data?
                    {
                        do
                        {
                            int iMosaicElemType;

                            iMosaicCell += 16;                  // Position and etc.
                            int iBytePos = iMosaicCell / 8;

                            if (iBytePos >= gDescr.DescrData.Length)
                                break;                      // partial structure complete.

                            iMosaicCell += 8 * gDescr.DescrData[iBytePos] + 8;
                            iBytePos = iMosaicCell / 8;
                            if (iBytePos >= gDescr.DescrData.Length)
                                break;                      // partial structure complete.

                            iMosaicElemType = gDescr.DescrData[iBytePos];
                            // Need to relocate ?
                            iMosaicCell += 8;                   // Elem Type.
                            switch (iMosaicElemType)
                            {
                                case 1:
                                    iMosaicCell += 16;
                                    break;
                                case 2:
                                    RelocateSvcId(gDescr, gTss, gTs, gSvc, gComp,
                                        iMosaicCell, 16, iMosaicCell + 16, 16, iMosaicCell + 32, 16);
                                    iMosaicCell += 48;
                                    break;
                                case 3:
                                    RelocateSvcId(gDescr, gTss, gTs, gSvc, gComp,
                                        iMosaicCell, 16, iMosaicCell + 16, 16, iMosaicCell + 32, 16);
                                    iMosaicCell += 48;
                                    break;
                                case 4:
                                    RelocateSvcId(gDescr, gTss, gTs, gSvc, gComp,
                                        iMosaicCell, 16, iMosaicCell + 16, 16, iMosaicCell + 32, 16);
                                    iMosaicCell += 64;
                                    break;
                                // No Identifiers needing relocation.
                                default:
                                    break;
                            }
                        } while (iMosaicCell / 8 < gDescr.DescrData.Length); // Does another structure fit in data that was passed on.
                    }
                    break;
                }
                case 0x52: // Stream identifier descriptor
                {
                    RelocateCompTag(gDescr, gTss, gTs, gSvc, gComp, 0, 8);
                    break;
                }
                case 0x5E: // Multilingual component descriptor
                {
                    RelocateCompTag(gDescr, gTss, gTs, gSvc, gComp, 0, 8);
                    break;
                }
                case 0x60: // Service move descriptor
                {
                    RelocateSvcId(gDescr, gTss, gTs, gSvc, gComp, 0, 16, 16, 16, 32, 16);
                    break;
                }
                case 0x64: // Data broadcast descriptor
                {
                    RelocateCompTag(gDescr, gTss, gTs, gSvc, gComp, 16, 8);
                    break;
                }
                case 0x6E: // Announcement support descriptor
                {
                    int iBitPos = 16;
                    if (10 <= gDescr.DescrData.Length)
                    {
                        int iEndBit = 80;
                        do
                        {
                            // Only entries with a reference type carry service and component identifiers.
                            if ((gDescr.DescrData[iBitPos / 8] & 0x03) != 0)
                            {
                                RelocateSvcComp(gDescr, gTss, gTs, gSvc, gComp,
                                    iBitPos + 8, 16, iBitPos + 24, 16, iBitPos + 40, 16, iBitPos + 56, 8);
                                iBitPos += 64;
                                iEndBit += 64;
                            }
                            else
                            {
                                iBitPos += 8;
                                iEndBit += 8;
                            }
                        } while (iEndBit / 8 <= gDescr.DescrData.Length);
                    }
                    break;
                }
                case 0x83: // Service id loop, 4 bytes per entry
                {
                    // Just relocate whatever fits in the tables.
                    for (int iBitsCounter = 0; (iBitsCounter + 32) / 8 <= gDescr.DescrData.Length; iBitsCounter += 32)
                    {
                        RelocateSvcId(gDescr, gTss, gTs, gSvc, gComp, iBitsCounter, 16);
                    }
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Relocate a service identifier
        /// </summary>
        /// <param name="gDescr">Descriptor</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to</param>
        /// <param name="gSvc">Service to refer to</param>
        /// <param name="gComp">Component to refer to</param>
        /// <param name="iOnwIdBitOffset">NWID bitoffset in descriptor data</param>
        /// <param name="iOnwIdLength">NWID lenth in bits in descriptor data</param>
        /// <param name="iTsIdBitOffset">TSID bitoffset in descriptor data</param>
        /// <param name="iTsIdLength">TSID length in bits in descriptor data</param>
        /// <param name="iSvcIdBitOffset">SVCID bitoffset in descriptor data</param>
        /// <param name="iSvcIdLength">SVCID length in bits in descriptor data</param>
        private void RelocateSvcId(CDescr gDescr,
                          CTsCollection gTss, CTs gTs,
                          CSvc gSvc, CComp gComp,
                          int iOnwIdBitOffset, int iOnwIdLength,
                          int iTsIdBitOffset, int iTsIdLength,
                          int iSvcIdBitOffset, int iSvcIdLength)
        {
            // Get identifiers from descriptor
            NwIdType gOnwId = new NwIdType(GetDescrDataValue(gDescr, iOnwIdBitOffset, iOnwIdLength));
            TsIdType gTsId = new TsIdType(GetDescrDataValue(gDescr, iTsIdBitOffset, iTsIdLength));
            SvcIdType gSvcId = new SvcIdType(GetDescrDataValue(gDescr, iSvcIdBitOffset, iSvcIdLength));

            if (!gOnwId.IsUndefined && !gTsId.IsUndefined && !gSvcId.IsUndefined)
            {
                // Initialize resulting service info
                CSvc gSelSvc = null;

                // Perform selection
                DvbSvcSelType gSvcSel = new DvbSvcSelType(gOnwId, gTsId, gSvcId);

                // Check if default service matches criteria
                if (gSvc != null && gSvc.IsSelected(SelectionMethod.Positive, ((SvcSelType)gSvcSel)))
                    gSelSvc = gSvc;

                if (gSelSvc == null)
                {
                    // Search TS
                    if (gTs != null)
                        gSelSvc = gTs.TsSvcs.GetSvc(gSvcSel);

                    if (gSelSvc == null)
                    {
                        // In case out of multiplex traps
                        if (gTss != null)
                            gSelSvc = gTss.GetSvc(gSvcSel);

                        if (gSelSvc == null)
                        {
                            if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                            {
                                m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                                    "RelocateSvcId() Relocation NOT POSSIBLE" +
                                                    " DescrTag: " + gDescr.DescrTag.ToString() +
                                                    " OnwId: " + gOnwId.ToString() +
                                                    " TsId: " + gTsId.ToString() +
                                                    " SvcId: " + gSvcId.ToString());
                            }
                            return;
                        }
                    }
                }

                // Bingo relocate the service
                SubstData(gDescr.DescrData, iOnwIdBitOffset, iOnwIdLength, gSelSvc.AssignedOnwId.m_NwId);
                SubstData(gDescr.DescrData, iTsIdBitOffset, iTsIdLength, gSelSvc.AssignedTsId.m_TsId);
                SubstData(gDescr.DescrData, iSvcIdBitOffset, iSvcIdLength, gSelSvc.AssignedSvcId.m_SvcId);

                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                        "RelocateSvcId()" +
                                        " DescrTag: " + gDescr.DescrTag.ToString() +
                                        " OnwId: " + gOnwId.ToString() +
                                        " TsId: " + gTsId.ToString() +
                                        " SvcId: " + gSvcId.ToString() +
                                        " NewOnwId: " + gSelSvc.AssignedOnwId.ToString() +
                                        " NewTsId: " + gSelSvc.AssignedTsId.ToString() +
                                        " NewSvcId: " + gSelSvc.AssignedSvcId.ToString());
                }
            }
            else
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "RelocateSvcId() Relocation FAILED" +
                                        " DescrTag: " + gDescr.DescrTag.ToString() +
                                        " OnwId: " + gOnwId.ToString() +
                                        " TsId: " + gTsId.ToString() +
                                        " SvcId: " + gSvcId.ToString());
                }
                m_gLogging.EventLog("RelocateSvcId() Relocation FAILED" +
                                    " DescrTag: " + gDescr.DescrTag.ToString() +
                                    " OnwId: " + gOnwId.ToString() +
                                    " TsId: " + gTsId.ToString() +
                                    " SvcId: " + gSvcId.ToString());
            }
        }

        /// <summary>
        /// Relocate a service identifier
        /// </summary>
        /// <param name="gDescr">Descriptor</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to</param>
        /// <param name="gSvc">Service to refer to</param>
        /// <param name="gComp">Component to refer to</param>
        /// <param name="iSvcIdBitOffset">SVCID bitoffset in descriptor data</param>
        /// <param name="iSvcIdLength">SVCID length in bits in descriptor data</param>
        private void RelocateSvcId(CDescr gDescr,
                          CTsCollection gTss, CTs gTs,
                          CSvc gSvc, CComp gComp,
                          int iSvcIdBitOffset, int iSvcIdLength)
        {
            // Get identifiers from descriptor
            SvcIdType gSvcId = new SvcIdType(GetDescrDataValue(gDescr, iSvcIdBitOffset, iSvcIdLength));

            if (!gSvcId.IsUndefined)
            {
                // Initialize resulting service info
                CSvc gSelSvc = null;

                // perform selection, since the svcs available are OnId & Svc_id based
                // just try any possible onw & ts ID.
                // Check if default service matches criteria
                if (gSvc != null && gSvc.SvcId == gSvcId) // Use default.
                    gSelSvc = gSvc;
                else
                {
                    // Combine in possible SVCSEL..
                    SvcSelType gSvcSel = null;

                    // List of possible options for service selection.
                    if (null != gSvc)
                    {
                        DvbSvcSelType gSvcSelSvc = new DvbSvcSelType(gSvc.OnwId, gSvc.TsId, gSvcId);
                        gSvcSel = (SvcSelType)gSvcSelSvc;
                    }
                    if (gSvcSel == null)
                    {
                        if (null != gTs)
                        {
                            DvbSvcSelType gSvcSelTs = new DvbSvcSelType(gTs.OnwId, gTs.TsId, gSvcId);
                            gSvcSel = (SvcSelType)gSvcSelTs;
                        }
                        if (gSvcSel == null)
                        {
                            if (null != gComp)
                            {
                                DvbSvcSelType gSvcSelElem = new DvbSvcSelType(gComp.ElemStream.OnwId, gComp.ElemStream.TsId, gSvcId);
                                gSvcSel = (SvcSelType)gSvcSelElem;
                            }
                        }
                    }

                    // Without options to search for the service no relocation is possible.
                    if (gSvcSel != null)
                    {
                        // Search TS
                        if (gTs != null)
                            gSelSvc = gTs.TsSvcs.GetSvc(gSvcSel);

                        // In case out of multiplex traps
                        if (gSelSvc == null && gTss != null)
                            gSelSvc = gTss.GetSvc(gSvcSel);
                    }
                }

                if (gSelSvc != null)
                {
                    // Bingo relocate the service
                    SubstData(gDescr.DescrData, iSvcIdBitOffset, iSvcIdLength, gSelSvc.AssignedSvcId.m_SvcId);

                    if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                    {
                        m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                            "RelocateSvcId()" +
                                            " DescrTag: " + gDescr.DescrTag.ToString() +
                                            " SvcId: " + gSvcId.ToString() +
                                            " NewSvcId: " + gSelSvc.AssignedSvcId.ToString());
                    }
                }
                else if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                        "RelocateSvcId() Relocation NOT POSSIBLE" +
                                        " DescrTag: " + gDescr.DescrTag.ToString() +
                                        " SvcId: " + gSvcId.ToString());
                }
            }
            else
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "RelocateSvcId() Relocation FAILED" +
                                        " DescrTag: " + gDescr.DescrTag.ToString() +
                                        " SvcId: " + gSvcId.ToString());
                }
                m_gLogging.EventLog("RelocateSvcId() Relocation FAILED" +
                                    " DescrTag: " + gDescr.DescrTag.ToString() +
                                    " SvcId: " + gSvcId.ToString());
            }
        }

        /// <summary>
        /// Relocate a service  identifier and service type
        /// </summary>
        /// <param name="gDescr">Descriptor</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to</param>
        /// <param name="gSvc">Service to refer to</param>
        /// <param name="gComp">Component to refer to</param>
        /// <param name="iSvcIdBitOffset">SVCID bitoffset in descriptor data</param>
        /// <param name="iSvcIdLength">SVCID length in bits in descriptor data</param>
        /// <param name="iSvcTypeBitOffset">SVCTYPE bitoffset in descriptor data</param>
        /// <param name="iSvcTypeLength">SVCTYPE length in bits in descriptor data</param>
        private void RelocateSvcIdSvcType(CDescr gDescr,
                          CTsCollection gTss, CTs gTs,
                          CSvc gSvc, CComp gComp,
                          int iSvcIdBitOffset, int iSvcIdLength,
                          int iSvcTypeBitOffset, int iSvcTypeLength)
        {
            // Get identifiers from descriptor
            SvcIdType gSvcId = new SvcIdType(GetDescrDataValue(gDescr, iSvcIdBitOffset, iSvcIdLength));
            SvcTypeType gSvcType = new SvcTypeType(GetDescrDataValue(gDescr, iSvcTypeBitOffset, iSvcTypeLength));

            if (!gSvcId.IsUndefined)
            {
                // Initialize resulting service info
                CSvc gSelSvc = null;

                // perform selection, since the svcs available are OnId & Svc_id based
                // just try any possible onw & ts ID.
                // Check if default service matches criteria
                if (gSvc != null && gSvc.SvcId == gSvcId) // Use default.
                    gSelSvc = gSvc;
                else
                {
                    // Combine in possible SVCSEL..
                    SvcSelType gSvcSel = null;

                    // Try all possible service selection options to find a service.
                    if (gSvc != null)
                    {
                        DvbSvcSelType gSvcSelSvc = new DvbSvcSelType(gSvc.OnwId, gSvc.TsId, gSvcId);
                        gSvcSel = (SvcSelType)gSvcSelSvc;
                    }
                    if (gSvcSel == null)
                    {
                        if (gTs != null)
                        {
                            DvbSvcSelType gSvcSelTs = new DvbSvcSelType(gTs.OnwId, gTs.TsId, gSvcId);
                            gSvcSel = (SvcSelType)gSvcSelTs;
                        }
                        if (gSvcSel == null)
                        {
                            if (gComp != null)
                            {
                                DvbSvcSelType gSvcSelElem = new DvbSvcSelType(gComp.ElemStream.OnwId, gComp.ElemStream.TsId, gSvcId);
                                gSvcSel = (SvcSelType)gSvcSelElem;
                            }
                        }
                    }

                    // Without options to search for the service no relocation is possible.
                    if (gSvcSel != null)
                    {
                        // Search TS
                        if (gTs != null)
                            gSelSvc = gTs.TsSvcs.GetSvc(gSvcSel);

                        // In case out of multiplex traps
                        if (gSelSvc == null && gTss != null)
                            gSelSvc = gTss.GetSvc(gSvcSel);
                    }
                }

                if (gSelSvc != null)
                {
                    // Bingo relocate the service
                    SubstData(gDescr.DescrData, iSvcIdBitOffset, iSvcIdLength, gSelSvc.AssignedSvcId.m_SvcId);
                    if (!gSelSvc.AssignedSvcType.IsUndefined)
                    {
                        SubstData(gDescr.DescrData, iSvcTypeBitOffset, iSvcTypeLength, gSelSvc.AssignedSvcType.m_SvcType);
                    }

                    if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                    {
                        m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                            "RelocateSvcIdSvcType()" +
                                            " DescrTag: " + gDescr.DescrTag.ToString() +
                                            " SvcId: " + gSvcId.ToString() +
                                            " SvcType: " + gSvcType.ToString() +
                                            " NewSvcId: " + gSelSvc.AssignedSvcId.ToString() +
                                            " NewSvcType: " + gSelSvc.AssignedSvcType.ToString());
                    }
                }
                else if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                        "RelocateSvcIdSvcType() Relocation NOT POSSIBLE" +
                                        " DescrTag: " + gDescr.DescrTag.ToString() +
                                        " SvcId: " + gSvcId.ToString());
                }
            }
            else
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "RelocateSvcIdSvcType() Relocation FAILED" +
                                        " DescrTag: " + gDescr.DescrTag.ToString() +
                                        " SvcId: " + gSvcId.ToString());
                }
                m_gLogging.EventLog("RelocateSvcIdSvcType() Relocation FAILED" +
                                    " DescrTag: " + gDescr.DescrTag.ToString() +
                                    " SvcId: " + gSvcId.ToString());
            }
        }

        /// <summary>
        /// Relocate a service identifier
        /// </summary>
        /// <param name="gDescr">Descriptor</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to</param>
        /// <param name="gSvc">Service to refer to</param>
        /// <param name="gComp">Component to refer to</param>
        /// <param name="iOnwIdBitOffset">NWID bitoffset in descriptor data</param>
        /// <param name="iOnwIdLength">NWID lenth in bits in descriptor data</param>
        /// <param name="iTsIdBitOffset">TSID bitoffset in descriptor data</param>
        /// <param name="iTsIdLength">TSID length in bits in descriptor data</param>
        /// <param name="iSvcIdBitOffset">SVCID bitoffset in descriptor data</param>
        /// <param name="iSvcIdLength">SVCID length in bits in descriptor data</param>
        /// <param name="iCompTagBitOffset">Component tag bitoffset in descriptor data</param>
        /// <param name="iCompTagLength">Component tag length in bits in descriptor data</param>
        private void RelocateSvcComp(CDescr gDescr,
                          CTsCollection gTss, CTs gTs,
                          CSvc gSvc, CComp gComp,
                          int iOnwIdBitOffset, int iOnwIdLength,
                          int iTsIdBitOffset, int iTsIdLength,
                          int iSvcIdBitOffset, int iSvcIdLength,
                          int iCompTagBitOffset, int iCompTagLength)
        {
            // Get identifiers from descriptor
            NwIdType gOnwId = new NwIdType(GetDescrDataValue(gDescr, iOnwIdBitOffset, iOnwIdLength));
            TsIdType gTsId = new TsIdType(GetDescrDataValue(gDescr, iTsIdBitOffset, iTsIdLength));
            SvcIdType gSvcId = new SvcIdType(GetDescrDataValue(gDescr, iSvcIdBitOffset, iSvcIdLength));
            ComponentTagType gCompTag = new ComponentTagType(GetDescrDataValue(gDescr, iCompTagBitOffset, iCompTagLength));

            if (!gOnwId.IsUndefined && !gTsId.IsUndefined && !gSvcId.IsUndefined && !gCompTag.IsUndefined)
            {
                // Initialize resulting service info
                CSvc gSelSvc = null;

                // Perform service selection
                DvbSvcSelType gSvcSel = new DvbSvcSelType(gOnwId, gTsId, gSvcId);

                // Check if default service matches criteria
                if (gSvc != null && gSvc.IsSelected(SelectionMethod.Positive, ((SvcSelType)gSvcSel)))
                {
                    gSelSvc = gSvc;
                }

                if (gSelSvc == null)
                {
                    // Search Tss
                    if (gTs != null)
                        gSelSvc = gTs.TsSvcs.GetSvc(gSvcSel);

                    if (gSelSvc == null)
                    {
                        // In case out of multiplex traps
                        if (gTss != null)
                            gSelSvc = gTss.GetSvc(gSvcSel);

                        if (gSelSvc == null)
                        {
                            if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                            {
                                m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                                    "RelocateSvcComp() Service not found Relocation NOT POSSIBLE " +
                                                    " DescrTag: " + gDescr.DescrTag.ToString() +
                                                    " OnwId: " + gOnwId.ToString() +
                                                    " TsId: " + gTsId.ToString() +
                                                    " SvcId: " + gSvcId.ToString() +
                                                    " CompTag: " + gCompTag.ToString());
                            }
                            return;
                        }
                    }
                }

                // Comp tag is component tag within service.
                // Rather than use the general compcollection method we perform our own selection.
                TagCompSelType gCompSel = new TagCompSelType(gCompTag);
                // Any list of components with the right tag.
                CCompCollection gSearchComp = gSelSvc.SvcComps.GetCompGroup(gCompSel);

                // we do require that the component matches up within our selection criteria though.
                CComp gSelComp = null;
                for (int i = 0; gSelComp == null; i++)
                {
                    if (i >= gSearchComp.NumComps)
                    {
                        if (gSelComp == null)
                        {
                            if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                            {
                                m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                    "RelocateSvcComp() Component not found Relocation NOT POSSIBLE " +
                                    " DescrTag: " + gDescr.DescrTag.ToString() +
                                    " OnwId: " + gOnwId.ToString() +
                                    " TsId: " + gTsId.ToString() +
                                    " SvcId: " + gSvcId.ToString() +
                                    " CompTag: " + gCompTag.ToString());
                            }
                        }
                        break;
                    }
                    if (gSearchComp[i].ElemStream.OnwId == gOnwId
                        && gSearchComp[i].ElemStream.TsId == gTsId)
                    {
                        gSelComp = gSearchComp[i];
                        if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.FULL))
                        {
                            m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.FULL,
                                "RelocateSvcComp()  Component found in TS");
                        }
                    }
                }

                if (gSelComp != null)
                {
                    // Bingo relocate the component to its assigned tag within the assigned new service
                    SubstData(gDescr.DescrData, iOnwIdBitOffset, iOnwIdLength, gSelSvc.AssignedOnwId.m_NwId);
                    SubstData(gDescr.DescrData, iTsIdBitOffset, iTsIdLength, gSelSvc.AssignedTsId.m_TsId);
                    SubstData(gDescr.DescrData, iSvcIdBitOffset, iSvcIdLength, gSelSvc.AssignedSvcId.m_SvcId);
                    SubstData(gDescr.DescrData, iCompTagBitOffset, iCompTagLength, gSelComp.AssignedComponentTag.m_ComponentTag);

                    if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                    {
                        m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                            "RelocateSvcComp()" +
                                            " DescrTag: " + gDescr.DescrTag.ToString() +
                                            " OnwId: " + gOnwId.ToString() +
                                            " TsId: " + gTsId.ToString() +
                                            " SvcId: " + gSvcId.ToString() +
                                            " CompTag: " + gCompTag.ToString() +
                                            " NewOnwId: " + gSelSvc.AssignedOnwId.ToString() +
                                            " NewTsId: " + gSelSvc.AssignedTsId.ToString() +
                                            " NewSvcId: " + gSelSvc.AssignedSvcId.ToString() +
                                            " NewCompTag: " + gSelComp.AssignedComponentTag.ToString());
                    }
                }
            }
            else
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "RelocateSvcComp() Relocation FAILED" +
                                        " DescrTag: " + gDescr.DescrTag.ToString() +
                                        " OnwId: " + gOnwId.ToString() +
                                        " TsId: " + gTsId.ToString() +
                                        " SvcId: " + gSvcId.ToString() +
                                        " CompTag: " + gCompTag.ToString());
                }
                m_gLogging.EventLog("RelocateSvcComp() Relocation FAILED" +
                                    " DescrTag: " + gDescr.DescrTag.ToString() +
                                    " OnwId: " + gOnwId.ToString() +
                                    " TsId: " + gTsId.ToString() +
                                    " SvcId: " + gSvcId.ToString() +
                                    " CompTag: " + gCompTag.ToString());
            }
        }

        /// <summary>
        /// Relocate a component tag
        /// </summary>
        /// <param name="gDescr">Descriptor</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to</param>
        /// <param name="gSvc">Service to refer to</param>
        /// <param name="gComp">Component to refer to</param>
        /// <param name="iCompTagBitOffset">Component tag bitoffset in descriptor data</param>
        /// <param name="iCompTagLength">Component tag length in bits in descriptor data</param>
        private void RelocateCompTag(CDescr gDescr,
                          CTsCollection gTss, CTs gTs,
                          CSvc gSvc, CComp gComp,
                          int iCompTagBitOffset, int iCompTagLength)
        {
            // Get tag from descriptor
            ComponentTagType gCompTag = new ComponentTagType(GetDescrDataValue(gDescr, iCompTagBitOffset, iCompTagLength));

            if (gCompTag.IsUndefined)
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "RelocateCompTag() Relocation FAILED" +
                                        " DescrTag: " + gDescr.DescrTag.ToString() +
                                        " CompTag: " + gCompTag.ToString());
                }
                m_gLogging.EventLog("RelocateCompTag() Relocation FAILED" +
                                    " DescrTag: " + gDescr.DescrTag.ToString() +
                                    " CompTag: " + gCompTag.ToString());
                return;
            }

            if (gComp == null && gSvc == null)
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "RelocateCompTag()  Context is missing");
                }
                m_gLogging.EventLog("RelocateCompTag()  Context is missing");
                return;
            }
            // Initialize resulting component info
            CComp gSelComp = null;

            // First priority is Comp attribute matches current comp tag, no relocation needed.
            if (gComp != null && gComp.ComponentTag == gCompTag)
            {
                gSelComp = gComp;
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.FULL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.FULL,
                                        "RelocateCompTag()  Current component is used");
                }
            }

            if (gSelComp == null)
            {
                // Second priority is branch relocation...
                if (gSvc != null)
                {
                    // Comp tag is component tag within service.
                    // Rather than use the general compcollection method we perform our own selection.
                    TagCompSelType gCompSel = new TagCompSelType(gCompTag);
                    // Any list of components with the right tag should exist within the expected service.
                    CCompCollection gSearchComp = gSvc.SvcComps.GetCompGroup(gCompSel);

                    // Single comp found on CompTag. (Relocate assumption).
                    if (gSearchComp.NumComps == 1)
                    {
                        gSelComp = gSearchComp[0];
                    }

                    // we do require that the component matches up within our selection criteria though.
                    for (int iSrchIdx = 0; gSelComp == null; iSrchIdx++)
                    {
                        if (iSrchIdx >= gSearchComp.NumComps)
                        {
                            break;
                        }
                        if (gSvc.OnwId == gSearchComp[iSrchIdx].ElemStream.OnwId
                            && gSvc.TsId == gSearchComp[iSrchIdx].ElemStream.TsId)
                        {
                            gSelComp = gSearchComp[iSrchIdx];
                            if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.FULL))
                            {
                                m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.FULL,
                                    "RelocateCompTag()  Component found in Service");
                            }
                        }
                    }
                }

                if (gSelComp == null)
                {
                    if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                    {
                        m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                            "RelocateCompTag() Relocation NOT POSSIBLE" +
                            " DescrTag: " + gDescr.DescrTag.ToString() +
                            " CompTag: " + gCompTag.ToString());
                    }
                }
            }

            if (gSelComp != null)
            {
                // relocate the component
                SubstData(gDescr.DescrData, iCompTagBitOffset, iCompTagLength, gSelComp.AssignedComponentTag.m_ComponentTag);
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                        "RelocateCompTag()" +
                                        " DescrTag: " + gDescr.DescrTag.ToString() +
                                        " CompTag: " + gCompTag.ToString() +
                                        " NewCompTag: " + gSelComp.AssignedComponentTag.ToString());
                }
            }
        }

        /// <summary>
        /// Get a pds independent descriptor data value
        /// </summary>
        /// <param name="gDescr">The descriptor to operate upon.</param>
        /// <param name="iBitOffset">Bit offset for the data value</param>
        /// <param name="iLength">Length in bits of the data value</param>
        /// <returns>The value in the data at that bit offset with that length.</returns>
        private int GetDescrDataValue(CDescr gDescr, int iBitOffset, int iLength)
        {
            // Detect invalid offsets.
            if (iBitOffset < 0 || iLength <= 0 || iLength > 32)
            {
                return -1;
            }
            // ensure descriptor provided has a valid descriptor.
            if (gDescr == null
                || gDescr.DescrData == null
                || gDescr.DescrData.Length < (iLength + iBitOffset - 1) / 8 + 1)
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "GetDescrDataValue()  Unexpected parameters");
                }
                m_gLogging.EventLog("GetDescrDataValue()  Unexpected parameters");
                return -1;
            }

            // Get requested data value.
            int iValue = 0;
            for (int i = iBitOffset, j = iLength; j != 0; i++, j--)
            {
                iValue = iValue << 1;

                if ((gDescr.DescrData[i / 8] & (1 << (7 - (i % 8)))) != 0)
                {
                    iValue = iValue | 1;
                }
            }
            return iValue;
        }
        /// <summary>
        /// Substitute the provided value in the bit field of the specified length.
        /// </summary>
        /// <param name="gData">The data on which this operation works.</param>
        /// <param name="iBitOffset">The offset of the bit field</param>
        /// <param name="iLength">The length of the bit field</param>
        /// <param name="iValue">The value to substitute in the data</param>
        public void SubstData(byte[] gData, int iBitOffset, int iLength, int iValue)
        {
            // Detect invalid offsets and lengths.
            if (iBitOffset < 0 ||
                (iLength - 1) < 0 ||
                (iLength - 1) > 31)
            {
                return;
            }
            // ensure descriptor provided has a valid descriptor.
            if (gData == null ||
                gData.Length < (iLength + iBitOffset - 1) / 8 + 1)
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "SubstDescrData()  Unexpected parameters");
                }
                m_gLogging.EventLog("SubstDescrData()  Unexpected parameters");
                return;
            }

            // Set requested data value.  Start with highest bit and shift toward lsb.
            for (int i = iLength - 1, j = i + iBitOffset; i >= 0; i--, j--)
            {
                if ((iValue & 1) != 0)
                {
                    gData[j / 8] = (byte)(gData[j / 8] | (1 << (7 - (j % 8))));
                }
                else
                {
                    gData[j / 8] = (byte)(gData[j / 8] & ~(1 << (7 - (j % 8))));
                }
                iValue = iValue >> 1;
            }
        }

        /// <summary>
        /// Create a service list descriptor
        /// </summary>
        /// <param name="gSvcs">Source services to list</param>
        /// <returns>Service list descriptor on success, null to indicate failure</returns>
        public CDescr CreateSvcListDescr(CSvcCollection gSvcs)
        {
            CDescr gResultDescr = null;

            if (gSvcs != null && gSvcs.NumSvcs != 0)
            {
                byte[] data = new byte[gSvcs.NumSvcs * 3];

                int dataPosByte = 0;
                int dataPosBit = 2;
                int data16BitValue;
                for (int i = 0; i < gSvcs.NumSvcs; i++, dataPosByte += 3, dataPosBit += 3)
                {
                    if (!gSvcs[i].AssignedSvcType.IsUndefined)
                    {
                        data[dataPosBit] = (byte)(gSvcs[i].AssignedSvcType.m_SvcType);
                    }
                    else
                    {
                        data[dataPosBit] = 0xFE;
                        m_gLogging.EventLog("CreateSvcListDescr() no Service Type Assigned" +
                                            " OnwId: " + ((COrgTs)gSvcs[i]).OnwId.ToString() +
                                            " TsId: " + ((COrgTs)gSvcs[i]).TsId.ToString() +
                                            " SvcId: " + gSvcs[i].SvcId.ToString());
                    }

                    data16BitValue = gSvcs[i].AssignedSvcId.m_SvcId;
                    data[dataPosByte] = (byte)(data16BitValue >> 8);
                    data[dataPosBit - 1] = (byte)(data16BitValue);
                }

                // Trim the data array to the written length.
                if (dataPosByte != data.Length)
                {
                    Array.Resize(ref data, dataPosByte);
                }

                // Service list descriptor
                gResultDescr = new CDescr(new DescrTagType(0x41),
                                          PrivDataSpecifierType.Undefined, DescrTagScope.Public, data, false);

            }
            else
            {
                if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.NORMAL))
                {
                    m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.NORMAL,
                                        "CreateSvcListDescr()  ServiceList not available");
                }
                m_gLogging.EventLog("CreateSvcListDescr()   ServiceList not available");
            }

            return gResultDescr;
        }
    }
}
