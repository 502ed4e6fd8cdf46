/*
 * Pairs a service selector with a list of changes. EcmAdaptationType carries CaComp changes, and
 * SvcComponentAdaptationType carries the ComponentAdaptationType changes. The two CaComp structs
 * mirror the component remove-level and Pid changes, but they select with CaCompSelType.
 */
using GarleRio.Mux.CommonTypes;

namespace TsAdapter
{
    public interface CaCompAdaptationType
    {
        CaCompSelType m_gCaCompSel { get; set; }
    }

    public struct NewCaCompRemoveLevelType : CaCompAdaptationType
    {
        public CaCompSelType m_gCaCompSel { get; set; }
        public RemoveLevelType m_RemoveLevel;

        #region Public Types
        public NewCaCompRemoveLevelType(CaCompSelType gCaCompSel, RemoveLevelType RemoveLevel)
        {
            this.m_gCaCompSel = gCaCompSel;
            this.m_RemoveLevel = RemoveLevel;
        }
        #endregion
    }

    public struct NewCaCompPidType : CaCompAdaptationType
    {
        public CaCompSelType m_gCaCompSel { get; set; }
        public PidType m_Pid;
        public AssignmentType m_eAssignment;

        #region Public Types
        public NewCaCompPidType(CaCompSelType gCaCompSel, PidType Pid, AssignmentType eAssignment)
        {
            this.m_gCaCompSel = gCaCompSel;
            this.m_Pid = Pid;
            this.m_eAssignment = eAssignment;
        }
        #endregion
    }

    public struct EcmAdaptationType
    {
        public SvcSelType m_gSvcSel;
        /// <summary>
        /// The element kinds are told apart only by their concrete struct type, because the
        /// interface exposes nothing but the selector. The array reference is stored as passed, and
        /// it is null in a default value.
        /// </summary>
        public CaCompAdaptationType[] m_gCaCompAdaptation;

        #region Public Types
        public EcmAdaptationType(SvcSelType gSvcSel
                                        , CaCompAdaptationType[] gCaCompAdaptation)
        {
            this.m_gSvcSel = gSvcSel;
            this.m_gCaCompAdaptation = gCaCompAdaptation;
        }
        #endregion
    }

    public struct SvcComponentAdaptationType
    {
        public SvcSelType m_gSvcSel;
        /// <summary>
        /// The same rules as m_gCaCompAdaptation apply here: the struct kinds can be mixed, each
        /// element is boxed, and the reference is kept as passed.
        /// </summary>
        public ComponentAdaptationType[] m_gCompAdaptation;

        #region Public Types
        public SvcComponentAdaptationType(SvcSelType gSvcSel
                                        , ComponentAdaptationType[] gCompAdaptation)
        {
            this.m_gSvcSel = gSvcSel;
            this.m_gCompAdaptation = gCompAdaptation;
        }
        #endregion
    }
}
