/*
 * Defines element-level changes picked by PidSelType: a remove-level change and a Pid change with
 * an AssignmentType, both reachable through ElemAdaptationType.
 */
using GarleRio.Mux.CommonTypes;

namespace TsAdapter
{
    public interface ElemAdaptationType
    {
        /// <summary>
        /// This is settable through the interface, but on a boxed struct the set reaches only the
        /// boxed copy.
        /// </summary>
        PidSelType m_gElemSel { get; set; }
    }

    public struct NewElemRemoveLevelType : ElemAdaptationType
    {
        public PidSelType m_gElemSel { get; set; }
        public RemoveLevelType m_RemoveLevel;
    
        #region Public Types
        public NewElemRemoveLevelType(PidSelType gElemSel, RemoveLevelType RemoveLevel)
        {
            this.m_gElemSel = gElemSel;
            this.m_RemoveLevel = RemoveLevel;
       }
        #endregion
    }

    public struct NewElemPidType : ElemAdaptationType
    {
        public PidSelType m_gElemSel { get; set; }
        public PidType m_Pid;
        public AssignmentType m_eAssignment;

        #region Public Types
        public NewElemPidType(PidSelType gElemSel, PidType Pid, AssignmentType eAssignment)
        {
            this.m_gElemSel = gElemSel;
            this.m_Pid = Pid;
            this.m_eAssignment = eAssignment;
        }
        #endregion
    }
}
