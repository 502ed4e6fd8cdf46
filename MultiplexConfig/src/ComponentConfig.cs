/*
 * Models the program components of a multiplex. CCaComp binds a conditional-access system id and
 * its descriptor to an elementary stream. CComp holds one stream's type, component tag, language
 * lists, data-broadcast id, PMT second-loop descriptors and ECM entries. Each original setting has
 * a New counterpart, and the Assigned properties return the new value when one is set, otherwise
 * the original. Both classes implement IItem so CItemCollection can copy, match, order and select
 * them, and the typed collections add casts and selector conversions.
 */
using System;
using GarleRio.Mux.CommonTypes;


namespace MultiplexConfig
{
    /// <summary>
    /// CCaComp.
    /// </summary>
    public partial class CCaComp : IItem
    {
        private CasIdType m_CasId;
        private CDescr m_CaDescr;
        /// <summary>
        /// Stream the CA entry applies to; IdsAreEqual and DeepCopy both tolerate null here.
        /// </summary>
        private CElem m_ElemStream;

        /// <summary>
        /// Constructor for the CCaComp class
        /// </summary>
        /// <param name="gElemStream"></param>
        /// <param name="CasId"></param>
        /// <param name="gCaDescr"></param>
        public CCaComp(CElem gElemStream, CasIdType CasId, CDescr gCaDescr)
        {
            m_ElemStream = gElemStream;
            CasIdType T = CasId;
            m_CasId = T;
            m_CaDescr = gCaDescr;
        }

        public CasIdType CasId
        {
            get { return m_CasId; }
            set { m_CasId = value; }
        }

        public CDescr CaDescr
        {
            get { return m_CaDescr; }
            set { m_CaDescr = value; }
        }
        
        public CElem ElemStream
        {
            get { return m_ElemStream; }
            set { m_ElemStream = value; }
        }

        public bool HasRelations
        {
            get { return false; }
        }

        // IItem
        public virtual IItem DeepCopy()
        {
            // Both the descriptor and the stream are deep-copied, so CaDescr must be non-null or
            // this throws NullReferenceException; a null ElemStream stays null in the copy.
            CDescr Tmp = (CDescr)m_CaDescr.DeepCopy();
            CasIdType CasId = m_CasId;
            return new CCaComp(m_ElemStream == null ? null : (CElem)m_ElemStream.DeepCopy(), CasId, Tmp);
        }

        // IItem
        public virtual bool IdsAreEqual(IItem gItem)
        {
            if (gItem == null) return false;
            CCaComp T = (CCaComp)gItem;
            CElem TmpElemStream = T.m_ElemStream;
            CasIdType TmpCasId = T.m_CasId;
            // Ids match when the CAS ids are equal and the PIDs do not differ; a null stream on
            // either side skips the PID test. E.g. CasId 5 on both with one stream null gives
            // true, while PIDs 0x100 and 0x101 give false.
            bool bResult = !(this.m_ElemStream != null && TmpElemStream != null
                && this.m_ElemStream.Pid != TmpElemStream.Pid)
                && (this.m_CasId == TmpCasId);
            GC.KeepAlive(this);
            return bResult;
        }

        // IItem
        public virtual int Compare(IItem gItem)
        {
            if (gItem == null) return 0;
            CCaComp T = (CCaComp)gItem;
            // Orders by CAS id difference only; e.g. 10 against 3 gives 7, so this entry sorts
            // after. A null argument counts as equal.
            int Result = this.m_CasId.m_CasId - T.m_CasId.m_CasId;
            GC.KeepAlive(this);
            return Result;
        }

        // IItem
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels)
        {
            // Stops at the first selector that matches through the single-selector overload; a
            // null or empty array gives false.
            if (gItemSels == null) return false;
            bool Result = false;
            for (int Idx = 0; Idx < gItemSels.Length; Idx++)
            {
                Result = IsSelected(eSelMethod, gItemSels[Idx]);
                if (Result == true) break;
            }
            return Result;
        }



    }

    /// <summary>
    /// Collection of elem objects.
    /// </summary>
    public class CCaCompCollection : CItemCollection
    {
        public CCaCompCollection(CItemCollection gCaComps)
            : base(gCaComps)
        {
        }

        public CCaCompCollection(CCaCompCollection gCaComps)
            : base(gCaComps)
        {
        }

        public CCaCompCollection()
            : base()
        {
        }

        public int NumCaComps
        {
            get { return base.NumItems; }
        }

        public CCaComp this[int iIdx]
        {
            // The cast requires every stored item to be a CCaComp.
            get { return (CCaComp)base.GetItemAt(iIdx); }
        }

        public void CleanCaComps()
        {
            base.CleanItems();
        }

        public void AddCaComps(CCaCompCollection gCaComps)
        {
            base.AddItems(gCaComps);
        }

        public bool AddCaComp(CCaComp gCaComp)
        {
            return base.AddItem(gCaComp);
        }

        public bool RemoveCaComp(CCaComp gCaComp)
        {
            return base.RemoveItem(gCaComp);
        }

        public void RemoveCaCompAt(int iIdx)
        {
            base.RemoveItemAt(iIdx);
        }

        public CCaComp GetCaComp(CaCompSelType gCaCompSel)
        {
            return (CCaComp)base.GetItemSingle(gCaCompSel);
        }

        public CCaCompCollection GetCaComps(CaCompSubsetSelType CaCompSubsetSel)
        {
            // Converts the CA-specific subset selector into the generic form, then wraps the base
            // result in a new CCaCompCollection.
            ItemSubsetSelType ItemSubsetSel
                = new ItemSubsetSelType(CaCompSubsetSel.SelMethod, CaCompSubsetSel.CaCompSels);
            CCaCompCollection Result = new CCaCompCollection(base.GetItems(ItemSubsetSel));
            GC.KeepAlive(this);
            return Result;
        }

        public void FilterCaComps(CaCompSubsetSelType CaCompSubsetSel)
        {
            ItemSubsetSelType ItemSubsetSel
                = new ItemSubsetSelType(CaCompSubsetSel.SelMethod, CaCompSubsetSel.CaCompSels);
            // Same conversion, applied as a filter on this collection instead of returning a new
            // one.
            base.FilterItems(ItemSubsetSel);
        }

        public CCaCompCollection DeepCopyCaComps()
        {
            return new CCaCompCollection(base.DeepCopy());
        }
    }

    /// <summary>
    /// CComp.
    /// </summary>
    public partial class CComp : IItem
    {
        /// <summary>
        /// Stream that gives the component its identity; it is fixed after construction and drives
        /// IdsAreEqual.
        /// </summary>
        private CElem m_gElemStream;
        private StreamTypeType m_StreamType;
        private ComponentTagType m_ComponentTag;
        private LanguageCodeType[] m_gLanguageCodes;
        private LanguageCodeType[] m_gSubtLanguageCodes;
        private LanguageCodeType[] m_gTxtLanguageCodes;
        private DataBroadCastIdType m_DataBroadCastId;
        /// <summary>
        /// Original PMT second-loop descriptors; HasRelations looks only at this collection.
        /// </summary>
        private CDescrCollection m_gPmt2LoopDescrs;
        /// <summary>
        /// CA entries of this component; DeepCopy copies each entry together with its stream and
        /// descriptor.
        /// </summary>
        private CCaCompCollection m_gCompEcms;
        private ComponentTagType m_NewComponentTag;
        private ComponentTagType m_NewMandatoryComponentTag;
        private ComponentTagType m_NewPreferredComponentTag;
        private StreamTypeType m_NewStreamType;
        /// <summary>
        /// Null means no replacement is requested; an empty collection is a replacement that leaves
        /// no descriptors.
        /// </summary>
        private CDescrCollection m_gNewPmt2LoopDescrs;

        /// <summary>
        /// Constructor for the CComp class
        /// Brand new, empty component
        /// </summary>
        /// <param name="gElemStream"></param>
        public CComp(CElem gElemStream)
        {
            // Initialise the elementary stream descriptor
            m_gElemStream = gElemStream;
            // Init all defaults
            m_StreamType = StreamTypeType.Undefined;
            m_ComponentTag = ComponentTagType.Undefined;
            m_DataBroadCastId = DataBroadCastIdType.Undefined;
            m_NewComponentTag = ComponentTagType.Undefined;
            m_NewMandatoryComponentTag = ComponentTagType.Undefined;
            m_NewPreferredComponentTag = ComponentTagType.Undefined;
            m_NewStreamType = StreamTypeType.Undefined;
            // Left null, unlike the original descriptors, so AssignedPmt2LoopDescrs falls back to
            // m_gPmt2LoopDescrs until a replacement is set.
            m_gNewPmt2LoopDescrs = null;
            // Empty arrays rather than null, which the Array.Copy calls in DeepCopy and the Length
            // checks in CompareLanguageCodes depend on.
            m_gLanguageCodes = new LanguageCodeType[0];
            m_gSubtLanguageCodes = new LanguageCodeType[0];
            m_gTxtLanguageCodes = new LanguageCodeType[0];
            m_gPmt2LoopDescrs = new CDescrCollection();
            m_gCompEcms = new CCaCompCollection();
        }

        /// <summary>
        /// Elem part
        /// </summary>
        public CElem ElemStream
        {
            get
            {
                return m_gElemStream;
            }
        }

        public StreamTypeType StreamType
        {
            get { return m_StreamType; }
            set { m_StreamType = value; }
        }
        public ComponentTagType ComponentTag
        {
            get { return m_ComponentTag; }
            set { m_ComponentTag = value; }
        }
        public LanguageCodeType[] LanguageCodes
        {
            get { return m_gLanguageCodes; }
            set { m_gLanguageCodes = value; }
        }
        public LanguageCodeType[] SubtLanguageCodes
        {
            get { return m_gSubtLanguageCodes; }
            set { m_gSubtLanguageCodes = value; }
        }
        public LanguageCodeType[] TxtLanguageCodes
        {
            get { return m_gTxtLanguageCodes; }
            set { m_gTxtLanguageCodes = value; }
        }
        public DataBroadCastIdType DataBroadCastId
        {
            get { return m_DataBroadCastId; }
            set { m_DataBroadCastId = value; }
        }
        public CDescrCollection Pmt2LoopDescrs
        {
            // No setter; ClearPmt2LoopDescrs is the only way to replace this collection, and it
            // swaps in a new object rather than emptying the old one.
            get { return m_gPmt2LoopDescrs; }
        }
        public CCaCompCollection CompEcms
        {
            get { return m_gCompEcms; }
            set { m_gCompEcms = value; }
        }
        public ComponentTagType NewComponentTag
        {
            get { return m_NewComponentTag; }
            set { m_NewComponentTag = value; }
        }
        public ComponentTagType NewMandatoryComponentTag
        {
            get { return m_NewMandatoryComponentTag; }
            set
            {
                // Is mandatory value already set
                if (m_NewMandatoryComponentTag.IsUndefined == false)
                {
                    // Same one-time rule as CElem.NewMandatoryPid: once defined, only an equal tag
                    // may be set again, and any other value throws MuxGeneralException.
                    if ((m_NewMandatoryComponentTag == value) == false)
                    {
                        throw new MuxGeneralException("Mandatory ComponentTag value already set" + "Tag:" + value.m_ComponentTag);
                    }
                }
                // Set ComponentTag
                m_NewMandatoryComponentTag = value;
                GC.KeepAlive(this);
            }
        }
        public ComponentTagType NewPreferredComponentTag
        {
            get { return m_NewPreferredComponentTag; }
            set { m_NewPreferredComponentTag = value; }
        }
        public StreamTypeType NewStreamType
        {
            get { return m_NewStreamType; }
            set { m_NewStreamType = value; }
        }
        public CDescrCollection NewPmt2LoopDescrs
        {
            get { return m_gNewPmt2LoopDescrs; }
            set { m_gNewPmt2LoopDescrs = value; }
        }
        // If set, return new ComponentTag, otherwise existing ComponentTag
        public ComponentTagType AssignedComponentTag
        {
            get
            {
                // Example: ComponentTag 0x10 with NewComponentTag Undefined gives 0x10; after
                // NewComponentTag = 0x20 it gives 0x20.
                ComponentTagType result = m_NewComponentTag;
                if (!result.IsUndefined)
                {
                    GC.KeepAlive(this);
                    return m_NewComponentTag;
                }
                return m_ComponentTag;
            }
        }
        public StreamTypeType AssignedStreamType
        {
            get
            {
                // Same fallback for the stream type: NewStreamType when defined, otherwise
                // StreamType.
                StreamTypeType result = m_NewStreamType;
                if (!result.IsUndefined)
                {
                    GC.KeepAlive(this);
                    return m_NewStreamType;
                }
                return m_StreamType;
            }
        }
        public CDescrCollection AssignedPmt2LoopDescrs
        {
            get
            {
                // Tests for null, not emptiness, so after ClearNewPmt2LoopDescrs this returns the
                // empty new collection instead of the originals.
                CDescrCollection result = m_gNewPmt2LoopDescrs;
                if (result != null) return result;
                return m_gPmt2LoopDescrs;
            }
        }

        public bool HasRelations
        {
            get
            {
                // Counts only the original descriptors; a pending replacement collection never
                // makes this true.
                bool result = (m_gPmt2LoopDescrs.NumDescrs > 0);
                GC.KeepAlive(this);
                return result;
            }
        }

        // IItem
        public virtual IItem DeepCopy()
        {
            // The copy's stream is itself a deep copy, so remapping it leaves the source stream
            // alone.
            CComp Result = new CComp((CElem)m_gElemStream.DeepCopy());
            Result.m_StreamType = m_StreamType;
            Result.m_ComponentTag = m_ComponentTag;
            Result.m_DataBroadCastId = m_DataBroadCastId;
            Result.m_NewComponentTag = m_NewComponentTag;
            // Goes through the setter, which cannot throw because the fresh copy's mandatory tag
            // is still Undefined.
            Result.NewMandatoryComponentTag = m_NewMandatoryComponentTag;
            Result.m_NewPreferredComponentTag = m_NewPreferredComponentTag;
            Result.m_NewStreamType = m_NewStreamType;

            // Deep copy the language code arrays
            LanguageCodeType[] NewLanguageCode = new LanguageCodeType[m_gLanguageCodes.Length];
            // Each language array gets a new array of equal length, so later changes to the copy's
            // lists leave the source's lists alone.
            Result.m_gLanguageCodes = NewLanguageCode;
            LanguageCodeType[] TmpLanguageCode = m_gLanguageCodes;
            Array.Copy(TmpLanguageCode, NewLanguageCode, TmpLanguageCode.Length);
            LanguageCodeType[] NewSubtLanguageCode = new LanguageCodeType[m_gSubtLanguageCodes.Length];
            Result.m_gSubtLanguageCodes = NewSubtLanguageCode;
            LanguageCodeType[] TmpSubtLanguageCode = m_gSubtLanguageCodes;
            Array.Copy(TmpSubtLanguageCode, NewSubtLanguageCode, TmpSubtLanguageCode.Length);
            LanguageCodeType[] NewTxtLanguageCode = new LanguageCodeType[m_gTxtLanguageCodes.Length];
            Result.m_gTxtLanguageCodes = NewTxtLanguageCode;
            LanguageCodeType[] TmpTxtLanguageCode = m_gTxtLanguageCodes;
            Array.Copy(TmpTxtLanguageCode, NewTxtLanguageCode, TmpTxtLanguageCode.Length);

            CDescrCollection TmpDescrs = m_gPmt2LoopDescrs;
            Result.m_gPmt2LoopDescrs = TmpDescrs.DeepCopyDescrs();
            CDescrCollection TmpNewDescrs = m_gNewPmt2LoopDescrs;
            // A null replacement stays null in the copy, so its AssignedPmt2LoopDescrs still falls
            // back to the originals.
            if (TmpNewDescrs != null)
            {
                Result.m_gNewPmt2LoopDescrs = TmpNewDescrs.DeepCopyDescrs();
            }
            else
            {
                Result.m_gNewPmt2LoopDescrs = null;
            }
            CCaCompCollection TmpCaComps = m_gCompEcms;
            Result.m_gCompEcms = TmpCaComps.DeepCopyCaComps();
            GC.KeepAlive(this);
            return Result;
        }

        // IItem
        public virtual bool IdsAreEqual(IItem gItem)
        {
            if (gItem == null) return false;
            CComp Comp = (CComp)gItem;
            CElem TmpElemStream = Comp.m_gElemStream;
            // Identity is that of the elementary stream: network, TS and logical-TS ids and PID
            // must all match, while tags and languages are ignored.
            bool bResult = m_gElemStream.IdsAreEqual(TmpElemStream);
            GC.KeepAlive(this);
            return bResult;
        }

        // IItem
        public virtual int Compare(IItem gItem)
        {
            if (gItem == null) return 0;
            CComp Comp = (CComp)gItem;
            ComponentTagType Tag = m_ComponentTag;
            ComponentTagType Tag2 = Comp.m_ComponentTag;
            // Orders by the original tag, not AssignedComponentTag; e.g. 5 against 12 gives -7, so
            // this component sorts first.
            int Result = Tag.m_ComponentTag - Tag2.m_ComponentTag;
            GC.KeepAlive(this);
            return Result;
        }

        // IItem
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels)
        {
            // Stops at the first selector that matches through the single-selector overload; a
            // null or empty array gives false.
            if (gItemSels == null) return false;
            bool Result = false;
            for (int Idx = 0; Idx < gItemSels.Length; Idx++)
            {
                Result = IsSelected(eSelMethod, gItemSels[Idx]);
                if (Result == true) break;
            }
            return Result;
        }

        /// <summary>
        /// CompareLanguageCodes: Compare presentent lang codes and selected lang codes.
        /// </summary>
        /// <param name="gPresLangCodes"></param>
        /// <param name="gSelLangCodes"></param>
        /// <param name="eSelMethod"></param>
        /// <returns></returns>
        private bool CompareLanguageCodes(LanguageCodeType[] gPresLangCodes,
        LanguageCodeType[] gSelLangCodes, SelectionMethod eSelMethod)
        {
            // Empty set does not match
            if (gPresLangCodes.Length == 0) return false;
            // Match on empty selection list
            if (gSelLangCodes.Length == 0) return true;
            // Selection method value 0 needs any one presenting code to appear in the selection
            // list; any other value needs every presenting code to appear there.
            bool Result, Found;
            int Idx2;
            if (eSelMethod == 0)
            {
                // If one presentinglang code matches one selected lang code --> return true
                Result = false;
                int Idx1 = 0;
                // The do-while body always runs once, which the earlier length check makes safe.
                // Example: present {A, B} against selected {B} misses on A and matches on the
                // second pass.
                do
                {
                    // Take one presenting lang code
                    for (Idx2 = 0; Idx2 < gSelLangCodes.Length; Idx2++)
                    {
                        bool res = (((gPresLangCodes[Idx1] == gSelLangCodes[Idx2])) || Result);
                        Result = res;
                        // Find matching selected lang code
                        if (Result == true) break;
                    }
                    Idx1++;
                } while (Result != true && Idx1 < gPresLangCodes.Length);
            }
            else
            {
                // If all presenting lang codes match and at least one selected lang code --> return true
                Result = true;
                // Example: present {A, B} against selected {A} stops at B with false; against {A,
                // B, C} every code is found and the result is true.
                for (int Idx = 0; Idx < gPresLangCodes.Length; Idx++)
                {
                    Found = false;
                    for (Idx2 = 0; Idx2 < gSelLangCodes.Length; Idx2++)
                    {
                        bool res = (((gPresLangCodes[Idx] == gSelLangCodes[Idx2])) || Found);
                        Found = res;
                        if (Found == true) break;
                    }
                    Result = Found;
                    if (Found == false) break;
                }
            }
            GC.KeepAlive(this);
            return Result;
        }

        /// <summary>
        /// ClearPmt2LoopDescrs: Clears PMT2 loop descriptors.
        /// </summary>
        public void ClearPmt2LoopDescrs()
        {
            // Replaces rather than empties the collection, so a reference obtained earlier from
            // Pmt2LoopDescrs keeps its contents.
            m_gPmt2LoopDescrs = new CDescrCollection();
        }

        /// <summary>
        /// ClearNewPmt2LoopDescrs: Clears New PMT2 loop descriptors.
        /// </summary>
        public void ClearNewPmt2LoopDescrs()
        {
            // Sets an empty replacement, not null, so AssignedPmt2LoopDescrs afterwards returns no
            // descriptors instead of the originals.
            m_gNewPmt2LoopDescrs = new CDescrCollection();
        }


        /// <summary>
        /// ClearEcms: Clears all ECMs.
        /// </summary>
        public void ClearEcms()
        {
            // Replaces the collection; a reference obtained earlier from CompEcms still holds the
            // old entries.
            m_gCompEcms = new CCaCompCollection();
        }

    }

    /// <summary>
    /// Collection of comp objects.
    /// </summary>
    public class CCompCollection : CItemCollection
    {
        public CCompCollection(CItemCollection gComps)
            : base(gComps)
        {
        }

        public CCompCollection(CCompCollection gComps)
            : base(gComps)
        {
        }

        public CCompCollection()
            : base()
        {
        }

        public int NumComps
        {
            get { return base.NumItems; }
        }

        public CComp this[int iIdx]
        {
            // The cast requires every stored item to be a CComp.
            get { return (CComp)base.GetItemAt(iIdx); }
        }

        public void CleanComps()
        {
            base.CleanItems();
        }

        public void AddComps(CCompCollection gComps)
        {
            base.AddItems(gComps);
        }

        public bool AddComp(CComp gComp)
        {
            return base.AddItem(gComp);
        }

        public bool RemoveComp(CComp gComp)
        {
            return base.RemoveItem(gComp);
        }

        public void RemoveCompAt(int iIdx)
        {
            base.RemoveItemAt(iIdx);
        }

        public CComp GetCompSingle(CompSelType gCompSel)
        {
            return (CComp)base.GetItemSingle(gCompSel);
        }

        public CCompCollection GetCompGroup(CompSelType gCompSel)
        {
            return new CCompCollection(base.GetItemGroup(gCompSel));
        }

        public CCompCollection GetComps(CompSubsetSelType CompSubsetSel)
        {
            // Converts the component-specific subset selector into the generic form, then wraps
            // the base result in a new CCompCollection.
            ItemSubsetSelType ItemSubsetSel
                = new ItemSubsetSelType(CompSubsetSel.SelMethod, CompSubsetSel.CompSels);
            CCompCollection Result = new CCompCollection(base.GetItems(ItemSubsetSel));
            GC.KeepAlive(this);
            return Result;
        }

        public void FilterComps(CompSubsetSelType CompSubsetSel)
        {
            ItemSubsetSelType ItemSubsetSel
                = new ItemSubsetSelType(CompSubsetSel.SelMethod, CompSubsetSel.CompSels);
            // Same conversion, applied as a filter on this collection instead of returning a new
            // one.
            base.FilterItems(ItemSubsetSel);
        }

        public CCompCollection DeepCopyComps()
        {
            return new CCompCollection(base.DeepCopy());
        }

    }
}
