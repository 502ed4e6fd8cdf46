/*
 * Models service-level changes behind SvcAdaptationType, whose only member is the read-only SvcSel
 * that each struct returns from its m_gSvcSel field. The service id and service type changes
 * implement it directly. The two NewPcrType structs instead name a Pcr source, either by a service
 * plus component selector or by a PidSelType element selector.
 */
using GarleRio.Mux.CommonTypes;

namespace TsAdapter
{
    /// <summary>
    /// Redeclaring SvcSel hides the inherited member. Each implementing struct's single public
    /// SvcSel property still satisfies both declarations.
    /// </summary>
    public interface NewPcrType : SvcAdaptationType
    {
        SvcSelType SvcSel { get; }
    }

    public interface SvcAdaptationType
    {
        SvcSelType SvcSel { get; }
    }

    /// <summary>
    /// It adds no members, so a type implementing it needs only SvcSel.
    /// </summary>
    public interface SdtActualAdaptationType : SvcAdaptationType
    {
    }

    public struct NewSvcIdType : SvcAdaptationType
    {
        public SvcSelType m_gSvcSel;
        public SvcIdType m_SvcId;
        public AssignmentType m_eAssignment;

        public NewSvcIdType(SvcSelType gSvcSel, SvcIdType SvcId, AssignmentType eAssignment)
        {
            this.m_gSvcSel = gSvcSel;
            this.m_SvcId = SvcId;
            this.m_eAssignment = eAssignment;
        }

        public SvcSelType SvcSel
        {
            get { return m_gSvcSel; }
        }
    }

    public struct NewSvcTypeType : SvcAdaptationType
    {
        public SvcSelType m_gSvcSel;
        public SvcTypeType m_SvcType;

        public NewSvcTypeType(SvcSelType gSvcSel, SvcTypeType SvcType)
        {
            this.m_gSvcSel = gSvcSel;
            this.m_SvcType = SvcType;
        }

        public SvcSelType SvcSel
        {
            get { return m_gSvcSel; }
        }
    }

    public struct NewPcrByCompSelType : NewPcrType
    {
        public SvcSelType m_gSvcSel;
        /// <summary>
        /// This is kept apart from m_gSvcSel, which SvcSel returns, so the service being changed
        /// and the service named for the Pcr need not be the same.
        /// </summary>
        public SvcSelType m_gPcrSvcSel;
        public CompSelType m_gPcrCompSel;

        #region Public Types
        public NewPcrByCompSelType(SvcSelType gSvcSel,
                                   SvcSelType gPcrSvcSel,
                                   CompSelType gPcrCompSel)
        {
            this.m_gSvcSel = gSvcSel;
            this.m_gPcrSvcSel = gPcrSvcSel;
            this.m_gPcrCompSel = gPcrCompSel;
        }

        public SvcSelType SvcSel
        {
            get { return m_gSvcSel; }
        }
        #endregion
    }

    public struct NewPcrByElemSelType : NewPcrType
    {
        public SvcSelType m_gSvcSel;
        public PidSelType m_gPcrElemSel;

        #region Public Types
        public NewPcrByElemSelType(SvcSelType gSvcSel,
                                   PidSelType gPcrElemSel)
        {
            this.m_gSvcSel = gSvcSel;
            this.m_gPcrElemSel = gPcrElemSel;
        }

        public SvcSelType SvcSel
        {
            get { return m_gSvcSel; }
        }
        #endregion
    }
}
