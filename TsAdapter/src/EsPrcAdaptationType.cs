/*
 * Gives per-service changes, a remove-level change and a Pid change with an AssignmentType, under
 * PcrAdaptationType, whose only member is a read-only SvcSel.
 */
using GarleRio.Mux.CommonTypes;

namespace TsAdapter
{
    public interface PcrAdaptationType
    {
        /// <summary>
        /// This is read-only here, unlike the component selectors. The implementing structs still
        /// expose m_gSvcSel as a public field, so the selector can be changed directly on a struct
        /// value.
        /// </summary>
        SvcSelType SvcSel { get; }
    }

    public struct NewPcrRemoveLevelType : PcrAdaptationType
    {
        public SvcSelType m_gSvcSel;
        public RemoveLevelType m_RemoveLevel;

        public SvcSelType SvcSel
        {
            get { return m_gSvcSel; }
        }

        #region Public Types
        public NewPcrRemoveLevelType(SvcSelType gSvcSel, RemoveLevelType RemoveLevel)
        {
            this.m_gSvcSel = gSvcSel;
            this.m_RemoveLevel = RemoveLevel;
        }
        #endregion
    }

    public struct NewPcrPidType : PcrAdaptationType
    {
        public SvcSelType m_gSvcSel;
        public PidType m_Pid;
        public AssignmentType m_eAssignment;

        public SvcSelType SvcSel
        {
            get { return m_gSvcSel; }
        }

        #region Public Types
        public NewPcrPidType(SvcSelType gSvcSel, PidType Pid, AssignmentType eAssignment)
        {
            this.m_gSvcSel = gSvcSel;
            this.m_Pid = Pid;
            this.m_eAssignment = eAssignment;
        }
        #endregion
    }
}
