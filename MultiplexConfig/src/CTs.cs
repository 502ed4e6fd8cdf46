/*
 * Models one transport stream as a CTs that extends COrgTs and adds four table identifiers, a
 * current network id, an allocator reference and seven owned collections: services, loose
 * elementary streams, EMMs, other TSs, networks, bouquets and TOT descriptors. The id setters
 * start at the TS and walk down through every collection, services and the PCRs, ECMs and
 * components hanging off them, so all parts carry matching ids. DeepCopy rebuilds the whole tree
 * through each collection's own copy method but leaves the allocator unset. The two PID scans fold
 * the streams' assigned PIDs into 8192-entry flag arrays. Other TSs are checked before they are
 * added and must carry only service-level information.
 */
using System;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace MultiplexConfig
{
	/// <summary>Class containing information about a transport stream</summary> 
	/// <history>
	///	1. 27-01-2006: Created
	/// </history>
	public partial class CTs : COrgTs, IItem
	{
		#region Private Data Members

		/// <summary>Private Data Member:
		/// Unique identifier of the PAT for this TS</summary>
		Guid m_gPatUid;
		/// <summary>Private Data Member:
		/// Unique identifier of the SDT for this TS</summary>
		Guid m_gSdtUid;
		/// <summary>Private Data Member:
		/// Unique identifier of the CAT for this TS</summary>
		Guid m_gCatUid;
		/// <summary>Private Data Member:
		/// Unique identifier of the TOT for this TS</summary>
		Guid m_gTotUid;

		/// <summary>Private Data Member:
		/// Data member containing the current Network Id</summary>
		NwIdType m_NwId;

		/// <summary>Private Data Member:
		/// Data member containing a reference to the allocator
		/// object this TS is currently under. This field is maintained
		/// by the allocator itself and used to check if a TS consistency
		/// check is still valid. If the TS changes, or the TS is removed
		/// or modified, the Allocator-field for the associated TS allocator
		/// is set to null.
		/// </summary>
		Object m_gAllocator;

		/// <summary>Private Data Member:
		/// Services in this TS</summary>
		CSvcCollection m_gTsSvcs = new CSvcCollection();
		/// <summary>Private Data Member:
		/// Unreferenced elementary streams in this TS</summary> 
		CElemCollection m_gTsUnrefElems = new CElemCollection();
		/// <summary>Private Data Member:
		/// Conditional Access EMMs in this TS</summary>
		CCaCompCollection m_gTsEmms = new CCaCompCollection();
		/// <summary>Private Data Member:
		/// Other transport streams (in current network) with similar set-tops and preds.</summary> 
		CTsCollection m_gTsOtherTss = new CTsCollection();
		/// <summary>Private Data Member:
		/// Other networks with similar set-tops and preds.</summary>
		CNwCollection m_gTsNws = new CNwCollection();
		/// <summary>Private Data Member:
		/// Bouquets that a service in this TS belongs to</summary>
		CBouquetCollection m_gTsBouquets = new CBouquetCollection();
		/// <summary>Private Data Member:
		/// Collection of descriptors in TOT</summary>
		CDescrCollection m_gTsTotDescrs = new CDescrCollection();

		#endregion

		#region Public Construction/Destruction

		/// <summary>Constructor of a CTs.</summary>
		/// <param name="OnwId">In:Network Id of this Ts</param>
		/// <param name="TsId">In:MPEG Ts Id of this Ts</param>
		/// <param name="LogTsId">In:Logical Ts Id of this Ts</param>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public CTs(NwIdType OnwId, TsIdType TsId, LogTsIdType LogTsId)
			: base(OnwId, TsId, LogTsId)
		{
			// Every table identifier starts as Guid.Empty and NwId as Undefined; ClearAll writes
			// these same values back, so a cleared TS matches a freshly built one in these fields
			// while keeping its own ids.
			m_gPatUid = Guid.Empty;
			m_gSdtUid = Guid.Empty;
			m_gCatUid = Guid.Empty;
			m_gTotUid = Guid.Empty;
			m_NwId = NwIdType.Undefined;
			// The allocator starts null, and DeepCopy builds its copy through this constructor
			// without assigning one, so a copy never carries the original's allocator.
			m_gAllocator = null;
		}

		#endregion

		#region Public Properties

		/// <summary>Public Properties:
		/// Unique identifier of the PAT for this TS</summary> 
		/// <history>
		///	1. 27-01-2006: Created
		/// </history>
		public Guid PatUid
		{
			get
			{
				return m_gPatUid;
			}

			set 
			{ 
				m_gPatUid = value;
			}
		}

		/// <summary>Public Properties:
		/// Unique identifier of the SDT for this TS</summary> 
		/// <history>
		///	1. 27-01-2006: Created
		/// </history>
		public Guid SdtUid
		{
			get
			{
				return m_gSdtUid;
			}

			set 
			{ 
				m_gSdtUid = value;
			}
		}

		/// <summary>Public Properties:
		/// Unique identifier of the CAT for this TS</summary> 
		/// <history>
		///	1. 27-01-2006: Created
		/// </history>
		public Guid CatUid
		{
			get
			{
				return m_gCatUid;
			}

			set 
			{ 
				m_gCatUid = value;
			}
		}

		/// <summary>Public Properties:
		/// Unique identifier of the TOT for this TS</summary> 
		/// <history>
		///	1. 27-01-2006: Created
		/// </history>
		public Guid TotUid
		{
			get
			{
				return m_gTotUid;
			}

			set 
			{ 
				m_gTotUid = value;
			}
		}

		/// <summary>Public Properties:
		/// Current Network Id</summary> 
		/// <history>
		///	1. 27-01-2006: Created
		/// </history>
		public NwIdType NwId
		{
			// NwId is held apart from the OnwId inherited from COrgTs; none of the TsWide setters
			// touch it, and ClearAll resets only this one to Undefined.
			get
			{
				return m_NwId;
			}

			set 
			{ 
				m_NwId = value;
			}
		}

		/// <summary>Public Property:
		/// Reference to allocator object</summary> 
		/// <history>
		///	1. 27-01-2006: Created
		/// </history>
		public Object Allocator
		{
			// Any object can be stored here; the TS never reads or resets it itself, and neither
			// ClearAll nor the id setters change it.
			get
			{
				return m_gAllocator;
			}

			set 
			{ 
				m_gAllocator = value;
			}
		}

		/// <summary>Public Property:
		/// Services, related Pcrs, and related Emms for this TS</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public CSvcCollection TsSvcs
		{
			get
			{
				// The collection properties are get-only, but ClearAll and the Clear methods swap
				// in new collection instances, so a reference fetched earlier keeps pointing at
				// the old, now detached collection.
				return m_gTsSvcs;
			}
		}

		/// <summary>Public Property:
		/// Elementary streams in this TS which are currently
		/// not related (e.g. to a service)</summary> 
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public CElemCollection TsUnrefElems
		{
			get
			{
				return m_gTsUnrefElems;
			}
		}

		/// <summary>Public Property:
		/// Conditional Access components (Emms)in this TS</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public CCaCompCollection TsEmms
		{
			get
			{
				return m_gTsEmms;
			}
		}

		/// <summary>Public Property:
		/// Other Networks with similar set-tops and preds this TS</summary>
		/// <history>
		///	1. 11-14-2009: Created
		/// </history>
		public CNwCollection TsNws
		{
			get
			{
				return m_gTsNws;
			}
		}

		/// <summary>Public Property:
		/// Bouquets that a service in this TS belongs to</summary>
		/// <history>
		///	1. 17-03-2009: Created
		/// </history>
		public CBouquetCollection TsBouquets
		{
			get
			{
				return m_gTsBouquets;
			}
		}

		/// <summary>Public Property:
		/// List of top-level descriptors for the TOT table</summary> 
		/// <history>
		///	1. 27-01-2006: Created
		/// </history>
		public CDescrCollection TsTotDescrs
		{
			get
			{
				return m_gTsTotDescrs;
			}
		}

		/// <summary>Public Property:
		/// Other transport streams which have similar set-tops and preds as this TS</summary> 
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public CTsCollection TsOtherTss
		{
			get
			{
				return m_gTsOtherTss;
			}
		}

		/// <summary>Public Property:
		/// Boolean value indicating wether TS has any relations</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public Boolean HasRelations
		{
			// MarshalAs U1 makes the Boolean cross into unmanaged code as a single byte.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				Boolean bRetVal;
				// Any one non-empty collection is enough, for example a TS with no services but
				// one TOT descriptor reports true; the table Guids, NwId and the allocator are not
				// considered.
				if ((m_gTsSvcs.NumSvcs > 0) || (m_gTsUnrefElems.NumElems > 0) || (m_gTsEmms.NumCaComps > 0)
					|| (m_gTsOtherTss.NumTss > 0) || (m_gTsBouquets.NumBouquets > 0)  || (m_gTsNws.NumNws > 0) || (m_gTsTotDescrs.NumDescrs > 0))
					bRetVal = true;
				else
					bRetVal = false;

				// GC.KeepAlive keeps this instance reachable until this point, after all field
				// reads are done.
				GC.KeepAlive(this);
				return bRetVal;
			}
		}

		#endregion
		
		#region Public Methodes

		/// <summary>Public Methode:
		/// Creates a Deep Copy of this TS, everything except the Allocator member is copied.</summary> 
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public virtual IItem DeepCopy()
		{
			// The copy is built from the current ids, and the pending new ids are then copied
			// across so an unfinished id change survives in the copy.
			CTs gTs = new CTs(this.m_OnwId, this.m_TsId, this.m_LogTsId);
			gTs.m_NewOnwId = this.m_NewOnwId;
			gTs.m_NewTsId = this.m_NewTsId;
			gTs.m_NewLogTsId = this.m_NewLogTsId;

			// Create a Deep Copy of the services, unreferenced Elements, and Emms.
			gTs.m_gTsSvcs = m_gTsSvcs.DeepCopySvcs();
			// Each collection supplies its own deep copy, so changes to the copy's services,
			// streams or descriptors do not reach the original.
			gTs.m_gTsUnrefElems = m_gTsUnrefElems.DeepCopyElems();
			gTs.m_gTsEmms = m_gTsEmms.DeepCopyCaComps();
			gTs.m_gTsOtherTss = m_gTsOtherTss.DeepCopyTss();
			gTs.m_gTsBouquets = m_gTsBouquets.DeepCopyBouquets();
			gTs.m_gTsNws = m_gTsNws.DeepCopyNws();
			gTs.m_gTsTotDescrs = m_gTsTotDescrs.DeepCopyDescrs();

			// Set Table section tables identifiers
			gTs.m_gPatUid = m_gPatUid;
			// Guids are value types, so plain assignment gives the copy its own identifiers.
			gTs.m_gSdtUid = m_gSdtUid;
			gTs.m_gTotUid = m_gTotUid;
			gTs.m_gCatUid = m_gCatUid;

			// The network id is copied too, and the allocator stays null as set by the
			// constructor.
			gTs.m_NwId = m_NwId;

			GC.KeepAlive(this);
			return gTs;
		}
		
		/// <summary>Public Methode:
		/// Test if the Ids of 2 ITs are equal. This is true when both TS ids
		/// and the Network Id are equal.</summary> 
		/// <history>
		///	1. 06-07-2006: Created
		/// </history>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual Boolean IdsAreEqual(IItem gItem)
		{
			// A null argument never counts as equal.
			if (gItem == null)
				return false;

			// The direct cast throws InvalidCastException when the item is not a CTs.
			CTs gRhsTs = (CTs)gItem;
			Boolean bRetVal;
			// All three of original network id, TS id and logical TS id must match; two TSs that
			// differ only in logical TS id are not equal.
			if ((m_OnwId == gRhsTs.m_OnwId) && (m_TsId == gRhsTs.m_TsId) && (m_LogTsId == gRhsTs.m_LogTsId))
				bRetVal = true;
			else
				bRetVal = false;

			GC.KeepAlive(this);
			return bRetVal;
		}

		/// <summary>Public Methode:
		/// Compare the ID of 2 Item.</summary> 
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public virtual int Compare(IItem gItem)
		{
			// A null argument compares as equal, returning 0, instead of ordering before or after
			// this TS.
			if (gItem == null)
				return 0;

			CTs gRhsTs = (CTs)gItem;
			// Ordering uses only the TS id, as a difference: TS id 5 against 12 gives -7, so this
			// TS sorts first; equal TS ids in different networks compare as 0.
			return m_TsId.m_TsId - gRhsTs.m_TsId.m_TsId;
		}

		/// <summary>Public Methode:
		/// Returns true if the Item is selected</summary> 
		/// <history>
		///	1. 04-04-2006: Created
		/// </history>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual Boolean IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels)
		{
			// A null selection list selects nothing.
			if (gItemSels == null)
				return false;

			Boolean bSelected = false;
			for (int i = 0; i < gItemSels.Length; i++)
			{
				// Each entry is tested with the single-selection overload; the first match stops
				// the loop.
				bSelected = IsSelected(eSelMethod, gItemSels[i]);
				if (bSelected)
					break;
			}
			// An empty list leaves the flag false, so the TS is selected only if at least one
			// entry matches.
			return bSelected;
		}

		/// <summary>Public Method:
		/// Remove all services, related PCRs, Emms in TS</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public void ClearAll()
		{
			// New collection instances are created rather than existing ones emptied, so anything
			// still holding the old collections keeps its contents.
			m_gTsSvcs = new CSvcCollection();
			m_gTsUnrefElems = new CElemCollection();
			m_gTsEmms = new CCaCompCollection();
			m_gTsOtherTss = new CTsCollection();
			m_gTsNws = new CNwCollection();
			m_gTsBouquets = new CBouquetCollection();
			m_gTsTotDescrs = new CDescrCollection();
			m_gPatUid = Guid.Empty;
			m_gSdtUid = Guid.Empty;
			m_gTotUid = Guid.Empty;
			m_gCatUid = Guid.Empty;
			// The ids, pending new ids and the allocator are kept; only contents, table
			// identifiers and NwId are reset.
			m_NwId = NwIdType.Undefined;
		}

		/// <summary>Public Method:
		/// Remove all services</summary>
		/// <history>
		///	1. 24-03-2006: Created
		/// </history>
		public void ClearSvcs()
		{
			// Clear the services
			m_gTsSvcs = new CSvcCollection();
		}
		/// <summary>Public Method:
		/// Remove all Unreferenced Elements</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public void ClearElems()
		{
			// Clear the Unreferenced Elements
			m_gTsUnrefElems = new CElemCollection();
		}

		/// <summary>Public Method:
		/// Remove all Emms</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public void ClearEmms()
		{
			// Clear the Emms
			m_gTsEmms = new CCaCompCollection();
		}

		/// <summary>Public Method:
		/// Filter Service and Unreferenced Components</summary>
		/// <history>
		///	1. 25-03-2006: Created
		/// </history>
		public void FilterComps(CompSubsetSelType CompSubsetSel)
		{
			int iSvc;

			// Traverse all Services
			for (iSvc = 0; iSvc < m_gTsSvcs.NumSvcs; iSvc++)
			{
				// Only services are traversed here, so streams in TsUnrefElems are left as they
				// are.
				m_gTsSvcs[iSvc].SvcComps.FilterComps(CompSubsetSel);
			} //end for 

			GC.KeepAlive(this);
		}

		/// <summary>Public Method:
		/// Filter Service and Unreferenced Component Ecms</summary>
		/// <history>
		///	1. 25-03-2006: Created
		/// </history>
		public void FilterEcms(CaCompSubsetSelType EcmSubsetSel)
		{
			int iSvc;

			// Traverse all Services
			for (iSvc = 0; iSvc < m_gTsSvcs.NumSvcs; iSvc++)
			{
				// Service-level ECMs are filtered first, then the service filters the ECMs
				// attached to its components.
				m_gTsSvcs[iSvc].SvcEcms.FilterCaComps(EcmSubsetSel);
				// Both filters use the same subset, so a service and its components end up with
				// ECMs from the same selection.
				m_gTsSvcs[iSvc].FilterCompsEcms(EcmSubsetSel);
			} //end for 

			GC.KeepAlive(this);
		}

		/// <summary>Public Method:
		/// Remove all Other Transport Streams</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public void ClearOtherTss()
		{
			// Clear the other Transport Streams
			m_gTsOtherTss = new CTsCollection();
		}

        /// <summary>Public Method:
        /// Add new Other Transport Streams; can only be with PSI/SI info</summary>
        /// <history>
        ///	1. 25-01-2006: Created
        /// </history>
        public void AddOtherTss(CTsCollection gOtherTss)
        {
            // Check that we don't have SI info for DVB in other TSs
            for (Int32 i = 0; i < gOtherTss.NumTss; ++i)
            { 
                // Check that there aren't any TS-Others within other TSs
                if (gOtherTss[i].m_gTsOtherTss.NumTss > 0)
                    throw new MuxGeneralException("No TS-Other expected in TS-Other" + "OnwId: " + gOtherTss[i].OnwId + "TsId: " + gOtherTss[i].TsId);

                // Check that there aren't any EMMs within other TSs
                if (gOtherTss[i].m_gTsEmms.NumCaComps > 0)
                    throw new MuxGeneralException("No EMMs expected in TS-Other" + "OnwId: " + gOtherTss[i].OnwId + "TsId: " + gOtherTss[i].TsId);

                // Check that there aren't any elements within other TSs
                if (gOtherTss[i].m_gTsUnrefElems.NumElems > 0)
                    throw new MuxGeneralException("No Elems expected in TS-Other" + "OnwId: " + gOtherTss[i].OnwId + "TsId: " + gOtherTss[i].TsId);

                //for each service
                for (Int32 j = 0; j < gOtherTss[i].m_gTsSvcs.NumSvcs; ++j)
                {
                    // Check that there aren't any components within other TSs
                    if (gOtherTss[i].m_gTsSvcs[j].SvcComps.NumComps > 0)
                        throw new MuxGeneralException("No Components expected in TS-Other" + "OnwId: " + gOtherTss[i].OnwId + "TsId: " + gOtherTss[i].TsId);

                    // Check that there aren't any PMT descriptors within other TSs
                    if (gOtherTss[i].m_gTsSvcs[j].Pmt1LoopDescrs.NumDescrs > 0)
                        throw new MuxGeneralException("No Pmt Info expected in TS-Other" + "OnwId: " + gOtherTss[i].OnwId + "TsId: " + gOtherTss[i].TsId);
                }
            }

            // Add Other transport stream ID's without doubles
            m_gTsOtherTss.AddTss(gOtherTss);

            // Reached only when every entry passed the checks above, so one offending TS throws
            // before anything is added and the other-TS collection stays unchanged; AddTss then
            // handles merging.
            GC.KeepAlive(this);
        }

		/// <summary>Public Method:
		/// Adds this Ts as an OtherTs, the Ts is added
		/// without replacing an Ts with the same Ids</summary>
		/// <returns>Retrurns true if this Ts was sucessfully added,
		///			 false if a Ts is present with the same Ids.</returns>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		[return: MarshalAs(UnmanagedType.U1)]
		public Boolean AddOtherTs(CTs gOtherTs)
		{	
			// Check that there aren't any TS-Others within other TSs
			if (gOtherTs.m_gTsOtherTss.NumTss > 0)
				throw new MuxGeneralException("No TS-Other expected in TS-Other" + "OnwId: " + gOtherTs.OnwId + "TsId: " + gOtherTs.TsId);

			// Check that there aren't any EMMs within other TSs.
			if (gOtherTs.m_gTsEmms.NumCaComps > 0)
				throw new MuxGeneralException("No EMMs expected in TS-Other" + "OnwId: " + gOtherTs.OnwId + "TsId: " + gOtherTs.TsId);

			// Check that there aren't any elements within other TSs.
			if (gOtherTs.m_gTsUnrefElems.NumElems > 0)
				throw new MuxGeneralException("No Elems expected in TS-Other" + "OnwId: " + gOtherTs.OnwId + "TsId: " + gOtherTs.TsId);

			//for each service
			for (Int32 i = 0; i < gOtherTs.m_gTsSvcs.NumSvcs; ++i)
			{
				// Check that there aren't any components within other TSs
				if (gOtherTs.m_gTsSvcs[i].SvcComps.NumComps > 0)
					throw new MuxGeneralException("No Components expected in TS-Other" + "OnwId: " + gOtherTs.OnwId + "TsId: " + gOtherTs.TsId);

				// Check that there aren't any PMT descriptors within other TSs
				if (gOtherTs.m_gTsSvcs[i].Pmt1LoopDescrs.NumDescrs > 0)
					throw new MuxGeneralException("No Pmt Info expected in TS-Other" + "OnwId: " + gOtherTs.OnwId + "TsId: " + gOtherTs.TsId);
			}
			
			// Add Multiple Transport Stream ID to the other TS list, without doubles.
			Boolean bRetVal = m_gTsOtherTss.AddTs(gOtherTs);

			// The checks run before adding, so a rejected TS throws and leaves the collection
			// untouched; the returned flag comes straight from AddTs.
			GC.KeepAlive(this);
			return bRetVal;
		}

		/// <summary>Public Method:
		/// Get a specific Other TS</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public CTs GetOtherTs(TsSelType gOtherTsSel)
		{
			// The lookup is delegated to the other-TS collection, and the TS it returns is that
			// collection's own instance, not a copy.
			CTs gTs = m_gTsOtherTss.GetTs(gOtherTsSel);

			GC.KeepAlive(this);
			return gTs;
		}

		/// <summary>Public Method:
		/// Get Other TSs based on Onw Id or Ts Id</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public CTsCollection GetOtherTss(TsSubsetSelType TsSubsetSel)
		{
			// The subset comes from the collection's GetTss, and the stored collection itself is
			// not changed.
			CTsCollection gTss = m_gTsOtherTss.GetTss(TsSubsetSel);

			GC.KeepAlive(this);
			return gTss;
		}

		/// <summary>Public Method:
		/// Filter Other TSs based on Onw Id or Ts Id</summary>
		/// <history>
		///	1. 05-09-2008: Created
		/// </history>
		public void FilterOtherTss(TsSubsetSelType TsSubsetSel)
		{
			// Unlike GetOtherTss, this filters the stored collection in place, so removed TSs are
			// gone from this TS.
			m_gTsOtherTss.FilterTss(TsSubsetSel);

			GC.KeepAlive(this);
		}

		/// <summary>Public Method:
		/// Remove all Bouquets that this TS is a part of</summary>
		/// <history>
		///	1. 17-03-2009: Created
		/// </history>
		public void ClearBouquets()
		{
			// Clear the Bouquets
			m_gTsBouquets = new CBouquetCollection();
		}

		/// <summary>Public Method:
		/// Remove all TOT descriptors</summary>
		/// <history>
		///	1. 12-04-2009: Created
		/// </history>
		public void ClearTotDescrs()
		{
			// Clear the TOT descriptors
			m_gTsTotDescrs = new CDescrCollection();
		}

		/// <summary>Public Method:
		/// Remove all Neighbouring/Candidate Networks of the TS</summary>
		/// <history>
		///	1. 13-10-2009: Created
		/// </history>
		public void ClearNws()
		{
			// Clear the Networks
			m_gTsNws = new CNwCollection();
		}

		/// <summary>Public Method:
		/// Set Logical TS Id for all items within TS</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public new void SetLogTsIdTsWide(LogTsIdType LogTsId)
		{
			// First policy yourself
			m_LogTsId = LogTsId;

			// Set TS ids of all Unreferenced Elems
			for (Int32 i = 0; i < m_gTsUnrefElems.NumElems; i++)
				m_gTsUnrefElems[i].m_LogTsId = LogTsId;

			// Set TS ids of all Emms
			for (Int32 i = 0; i < m_gTsEmms.NumCaComps; i++)
				m_gTsEmms[i].ElemStream.m_LogTsId = LogTsId;

			// Set TS ids of all Neighbouring/Candidate Networks
			for (Int32 i = 0; i < m_gTsNws.NumNws; ++i)
				m_gTsNws[i].m_LogTsId = LogTsId;

			// Set TS ids of all Bouquets
			for (Int32 i = 0; i < m_gTsBouquets.NumBouquets; ++i)
				m_gTsBouquets[i].m_LogTsId = LogTsId;

			// Traverse all Services and set TS ids of it, its related Pcr,
			// its related Ecms and the Elems related to it's Components
			for (Int32 i = 0; i < m_gTsSvcs.NumSvcs; i++)
			{
				// Marked new, this hides the COrgTs method of the same name, so a call through a
				// COrgTs reference runs the base version and skips this walk. The walk covers the
				// TS, loose streams, EMMs, networks, bouquets and each service with its PCR, ECMs,
				// components and component ECMs; other TSs and TOT descriptors keep their old ids.
				m_gTsSvcs[i].m_LogTsId = LogTsId;
				// A service may have no PCR, and the null check skips it.
				if (m_gTsSvcs[i].Pcr != null)
					m_gTsSvcs[i].Pcr.m_LogTsId = LogTsId;
				
				// Set TS ids of all Attached Ecms
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcEcms.NumCaComps; j++)
					m_gTsSvcs[i].SvcEcms[j].ElemStream.m_LogTsId = LogTsId;

				// Set TS ids of all attached Elems
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcComps.NumComps; j++)
				{
					// Components store their id on their ElemStream, and each component's own ECMs
					// are reached one level further down.
					m_gTsSvcs[i].SvcComps[j].ElemStream.m_LogTsId = LogTsId;

					// Set TS ids of all ECMS relates to the component
					for (Int32 k = 0; k < m_gTsSvcs[i].SvcComps[j].CompEcms.NumCaComps; k++)
						m_gTsSvcs[i].SvcComps[j].CompEcms[k].ElemStream.m_LogTsId = LogTsId;
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>Public Method:
		/// Set Ts Id for all items within TS</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public new void SetTsIdTsWide(TsIdType TsId)
		{
			// First policy yourself
			m_TsId = TsId;

			// Set TS ids of all Unreferenced Elems
			for (Int32 i = 0; i < m_gTsUnrefElems.NumElems; i++)
				m_gTsUnrefElems[i].m_TsId = TsId;

			// Set TS ids of all Emms
			for (Int32 i = 0; i < m_gTsEmms.NumCaComps; i++)
				m_gTsEmms[i].ElemStream.m_TsId = TsId;

			// Set TS ids of all Neighbouring/Candidate Networks
			for (Int32 i = 0; i < m_gTsNws.NumNws; ++i)
				m_gTsNws[i].m_TsId = TsId;

			// Set TS ids of all Bouquets
			for (Int32 i = 0; i < m_gTsBouquets.NumBouquets; ++i)
				m_gTsBouquets[i].m_TsId = TsId;

			// Traverse all Services and set TS ids of it, its related Pcr,
			// its related Ecms and the Elems related to it's Components
			for (Int32 i = 0; i < m_gTsSvcs.NumSvcs; i++)
			{
				// Same walk as the logical id setter, for the TS id; other TSs keep their own TS
				// ids.
				m_gTsSvcs[i].m_TsId = TsId;
				if (m_gTsSvcs[i].Pcr != null)
					m_gTsSvcs[i].Pcr.m_TsId = TsId;
				
				// Set TS ids of all Attached Ecms
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcEcms.NumCaComps; j++)
					m_gTsSvcs[i].SvcEcms[j].ElemStream.m_TsId = TsId;

				// Set TS ids of all attached Elems
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcComps.NumComps; j++)
				{
					m_gTsSvcs[i].SvcComps[j].ElemStream.m_TsId = TsId;

					// Set TS ids of all ECMS relates to the component
					for (Int32 k = 0; k < m_gTsSvcs[i].SvcComps[j].CompEcms.NumCaComps; k++)
						m_gTsSvcs[i].SvcComps[j].CompEcms[k].ElemStream.m_TsId = TsId;
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>Public Method:
		/// Set Original Network Id for all items within TS</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public new void SetOnwIdTsWide(NwIdType OnwId)
		{
			// First policy yourself
			m_OnwId = OnwId;

			// Set TS ids of all Unreferenced Elems
			for (Int32 i = 0; i < m_gTsUnrefElems.NumElems; i++)
				m_gTsUnrefElems[i].m_OnwId = OnwId;

			// Set TS ids of all Emms
			for (Int32 i = 0; i < m_gTsEmms.NumCaComps; i++)
				m_gTsEmms[i].ElemStream.m_OnwId = OnwId;

			// Set TS ids of all Neighbouring/Candidate Networks
			for (Int32 i = 0; i < m_gTsNws.NumNws; ++i)
				m_gTsNws[i].m_OnwId = OnwId;

			// Set TS ids of all Bouquets
			for (Int32 i = 0; i < m_gTsBouquets.NumBouquets; ++i)
				m_gTsBouquets[i].m_OnwId = OnwId;

			// Traverse all Services and set TS ids of it, its related Pcr,
			// its related Ecms and the Elems related to it's Components
			for (Int32 i = 0; i < m_gTsSvcs.NumSvcs; i++)
			{
				// Same walk, for the original network id; NwId is not affected.
				m_gTsSvcs[i].m_OnwId = OnwId;
				if (m_gTsSvcs[i].Pcr != null)
					m_gTsSvcs[i].Pcr.m_OnwId = OnwId;
				
				// Set TS ids of all Attached Ecms
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcEcms.NumCaComps; j++)
					m_gTsSvcs[i].SvcEcms[j].ElemStream.m_OnwId = OnwId;

				// Set TS ids of all attached Elems
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcComps.NumComps; j++)
				{
					m_gTsSvcs[i].SvcComps[j].ElemStream.m_OnwId = OnwId;

					// Set TS ids of all ECMS relates to the component
					for (Int32 k = 0; k < m_gTsSvcs[i].SvcComps[j].CompEcms.NumCaComps; k++)
						m_gTsSvcs[i].SvcComps[j].CompEcms[k].ElemStream.m_OnwId = OnwId;
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>Public Method:
		/// Set New TS Id for all items within TS</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public new void SetNewTsIdTsWide(TsIdType NewTsId)
		{
			// First policy yourself
			m_NewTsId = NewTsId;

			// Set TS ids of all Unreferenced Elems
			for (Int32 i = 0; i < m_gTsUnrefElems.NumElems; i++)
				m_gTsUnrefElems[i].m_NewTsId = NewTsId;

			// Set TS ids of all Emms
			for (Int32 i = 0; i < m_gTsEmms.NumCaComps; i++)
				m_gTsEmms[i].ElemStream.m_NewTsId = NewTsId;

			// Set TS ids of all Neighbouring/Candidate Networks
			for (Int32 i = 0; i < m_gTsNws.NumNws; ++i)
				m_gTsNws[i].m_NewTsId = NewTsId;

			// Set TS ids of all Bouquets
			for (Int32 i = 0; i < m_gTsBouquets.NumBouquets; ++i)
				m_gTsBouquets[i].m_NewTsId = NewTsId;

			// Traverse all Services and set TS ids of it, its related Pcr,
			// its related Ecms and the Elems related to it's Components
			for (Int32 i = 0; i < m_gTsSvcs.NumSvcs; i++)
			{
				// Only the pending new TS id is written; the current m_TsId throughout the tree is
				// left as it is.
				m_gTsSvcs[i].m_NewTsId = NewTsId;
				if (m_gTsSvcs[i].Pcr != null)
					m_gTsSvcs[i].Pcr.m_NewTsId = NewTsId;
				
				// Set TS ids of all Attached Ecms
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcEcms.NumCaComps; j++)
					m_gTsSvcs[i].SvcEcms[j].ElemStream.m_NewTsId = NewTsId;

				// Set TS ids of all attached Elems
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcComps.NumComps; j++)
				{
					m_gTsSvcs[i].SvcComps[j].ElemStream.m_NewTsId = NewTsId;

					// Set TS ids of all ECMS relates to the component
					for (Int32 k = 0; k < m_gTsSvcs[i].SvcComps[j].CompEcms.NumCaComps; k++)
						m_gTsSvcs[i].SvcComps[j].CompEcms[k].ElemStream.m_NewTsId = NewTsId;
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>Public Method:
		/// Set New Original Network Id for all items within TS</summary>
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public new void SetNewOnwIdTsWide(NwIdType NewOnwId)
		{
			// First policy yourself
			m_NewOnwId = NewOnwId;

			// Set TS ids of all Unreferenced Elems
			for (Int32 i = 0; i < m_gTsUnrefElems.NumElems; i++)
				m_gTsUnrefElems[i].m_NewOnwId = NewOnwId;

			// Set TS ids of all Emms
			for (Int32 i = 0; i < m_gTsEmms.NumCaComps; i++)
				m_gTsEmms[i].ElemStream.m_NewOnwId = NewOnwId;

			// Set TS ids of all Neighbouring/Candidate Networks
			for (Int32 i = 0; i < m_gTsNws.NumNws; ++i)
				m_gTsNws[i].m_NewOnwId = NewOnwId;

			// Set TS ids of all Bouquets
			for (Int32 i = 0; i < m_gTsBouquets.NumBouquets; ++i)
				m_gTsBouquets[i].m_NewOnwId = NewOnwId;

			// Traverse all Services and set TS ids of it, its related Pcr,
			// its related Ecms and the Elems related to it's Components
			for (Int32 i = 0; i < m_gTsSvcs.NumSvcs; i++)
			{
				// Only the pending new network id is written, along the same path as the other
				// setters.
				m_gTsSvcs[i].m_NewOnwId = NewOnwId;
				if (m_gTsSvcs[i].Pcr != null)
					m_gTsSvcs[i].Pcr.m_NewOnwId = NewOnwId;
				
				// Set TS ids of all Attached Ecms
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcEcms.NumCaComps; j++)
					m_gTsSvcs[i].SvcEcms[j].ElemStream.m_NewOnwId = NewOnwId;

				// Set TS ids of all attached Elems
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcComps.NumComps; j++)
				{
					m_gTsSvcs[i].SvcComps[j].ElemStream.m_NewOnwId = NewOnwId;

					// Set TS ids of all ECMS relates to the component
					for (Int32 k = 0; k < m_gTsSvcs[i].SvcComps[j].CompEcms.NumCaComps; k++)
						m_gTsSvcs[i].SvcComps[j].CompEcms[k].ElemStream.m_NewOnwId = NewOnwId;
				}
			}

			GC.KeepAlive(this);
		}
        
		/// <summary>Private Method:
		/// Marks the given PID as referenced when it lies within the valid PID range</summary> 
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		private void SetPid(Boolean[] gReffedPids, PidType gPid)
		{
			// PIDs are 13-bit values, so only 0 to 8191 map to a slot; a PID of 8192 or a negative
			// one is silently ignored. Setting a flag twice leaves it true, so shared PIDs are not
			// counted.
			if (gPid.m_Pid >= 0 && gPid.m_Pid <= 8191)
				gReffedPids[gPid.m_Pid] = true;
		}

		/// <summary>Public Method:
		/// Returns a flag per PID telling whether it is referenced by an Emm,
		/// a PMT, a PCR, an Ecm or a service component of this TS</summary> 
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public Boolean[] GetReffedPids()
		{	
            // 8192 entries, one per possible PID, indexed directly by PID value.
            Boolean[] gReffedPids = new Boolean[8192];
			for (Int32 i = 0; i < gReffedPids.Length; i++)
				gReffedPids[i] = false;
			
			// -------------------------------------------
			// First all PIDs refered by Emms
			// -------------------------------------------
			for (Int32 i = 0; i < m_gTsEmms.NumCaComps; i++)
				SetPid(gReffedPids, m_gTsEmms[i].ElemStream.AssignedPid);

			// Traverse services
			for (Int32 i = 0; i < m_gTsSvcs.NumSvcs; i++)
			{
				// -------------------------------------------
				// All Pids refered by Pmt for this program
				// -------------------------------------------
				SetPid(gReffedPids, m_gTsSvcs[i].AssignedPmtPid);						
				// A service without a PCR adds no PCR PID; one whose PCR shares a component's PID
				// just sets the same flag again.
				if (m_gTsSvcs[i].Pcr != null)
					SetPid(gReffedPids, m_gTsSvcs[i].Pcr.AssignedPid);

				// -------------------------------------------
				// All Pids refered by Ecm of
				// the current Service (Program)
				// -------------------------------------------
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcEcms.NumCaComps; j++)
					SetPid(gReffedPids, m_gTsSvcs[i].SvcEcms[j].ElemStream.AssignedPid);						
				// -------------------------------------------
				// All Pids refered by the elementary streams
				// of the current Program or by the relative Ecms
				// of these Elements.
				// -------------------------------------------
				for (Int32 j = 0; j < m_gTsSvcs[i].SvcComps.NumComps; j++)
				{
					// Component PIDs and their ECM PIDs go into the same array, so the result
					// cannot tell which kind of stream uses a PID.
					SetPid(gReffedPids, m_gTsSvcs[i].SvcComps[j].ElemStream.AssignedPid);						
					
					// Loose streams, networks, bouquets, other TSs and TOT descriptors are not
					// scanned here; loose streams are reported by GetUnreffedPidStreams.
					for (Int32 k = 0; k < m_gTsSvcs[i].SvcComps[j].CompEcms.NumCaComps; k++)
						SetPid(gReffedPids, m_gTsSvcs[i].SvcComps[j].CompEcms[k].ElemStream.AssignedPid);						
				}
			}

			GC.KeepAlive(this);
			// The array is built fresh on every call, so the caller may change it without
			// affecting the TS.
			return gReffedPids;
		}

		/// <summary>Public Method:
		/// Returns a flag per PID telling whether it is used by an
		/// unreferenced elementary stream of this TS</summary> 
		/// <history>
		///	1. 25-01-2006: Created
		/// </history>
		public Boolean[] GetUnreffedPidStreams()
		{	
            // Same 8192-slot layout as GetReffedPids, so both arrays can be compared index by
            // index.
            Boolean[] gReffedPids = new Boolean[8192];
			for (Int32 i = 0; i < gReffedPids.Length; i++)
				gReffedPids[i] = false;
			
			// Only the loose streams' assigned PIDs are marked, through the same range check in
			// SetPid.
			for (Int32 i = 0; i < m_gTsUnrefElems.NumElems; i++)
				SetPid(gReffedPids, m_gTsUnrefElems[i].AssignedPid);

			GC.KeepAlive(this);
			// With no loose streams the array comes back all false.
			return gReffedPids;
		}

		#endregion
	}
}
