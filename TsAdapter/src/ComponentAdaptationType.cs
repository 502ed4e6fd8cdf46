/*
 * Describes per-component changes as small value types that share the ComponentAdaptationType
 * interface, so one array can mix remove-level, Pid, stream type, component tag and descriptor
 * changes. Each struct keeps its component selector behind the interface property and its own
 * payload in public fields that its constructor fills. Code that holds only the interface sees
 * just the selector, and must test for or cast to the concrete struct to reach the rest.
 */
using System;

using GarleRio.Mux.CommonTypes;

namespace TsAdapter
{
    /// <summary>
    /// Because the implementers are structs, storing one in an interface-typed variable or array
    /// boxes it. Setting m_gCompSel through that interface reference changes only the boxed copy,
    /// not the variable the struct was copied from.
    /// </summary>
    public interface ComponentAdaptationType
    {
        CompSelType m_gCompSel { get; set; }
    }

    public struct NewCompRemoveLevelType : ComponentAdaptationType
    {
        public CompSelType m_gCompSel { get; set; }
        public RemoveLevelType m_RemoveLevel;

        #region Public Types
        public NewCompRemoveLevelType(CompSelType gCompSel, RemoveLevelType RemoveLevel)
        {
            this.m_gCompSel = gCompSel;
            this.m_RemoveLevel = RemoveLevel;
        }
        #endregion
    }

    public struct NewCompPidType : ComponentAdaptationType
    {
        public CompSelType m_gCompSel { get; set; }
        public PidType m_Pid;
        public AssignmentType m_eAssignment;

        #region Public Types
        public NewCompPidType(CompSelType gCompSel, PidType Pid, AssignmentType eAssignment)
        {
            this.m_gCompSel = gCompSel;
            this.m_Pid = Pid;
            this.m_eAssignment = eAssignment;
        }
        #endregion
    }

    public struct NewCompStreamTypeType : ComponentAdaptationType
    {
        public CompSelType m_gCompSel { get; set; }
        public StreamTypeType m_StreamType;

        #region Public Types
        public NewCompStreamTypeType(CompSelType gCompSel, StreamTypeType StreamType)
        {
            this.m_gCompSel = gCompSel;
            this.m_StreamType = StreamType;
        }
        #endregion
    }

    public struct NewCompComponentTagType : ComponentAdaptationType
    {
        public CompSelType m_gCompSel { get; set; }
        public ComponentTagType m_ComponentTag;
        public AssignmentType m_eAssignment;

        #region Public Types
        public NewCompComponentTagType(CompSelType gCompSel, ComponentTagType ComponentTag, AssignmentType eAssignment)
        {
            this.m_gCompSel = gCompSel;
            this.m_ComponentTag = ComponentTag;
            this.m_eAssignment = eAssignment;
        }
        #endregion
    }

    public struct NewPmtEsInfoDescrsType : ComponentAdaptationType
    {
        public CompSelType m_gCompSel { get; set; }
        public DescrSubsetSelType m_DescrSubsetSel;
        /// <summary>
        /// The elements are System.ValueType, so any boxed struct fits here. The constructor keeps
        /// the caller's array reference rather than a copy, and a default-constructed value leaves
        /// this field null.
        /// </summary>
        public ValueType [] m_gNewDescrs;

        #region Public Types
        public NewPmtEsInfoDescrsType(CompSelType gCompSel
                                    , DescrSubsetSelType DescrSubsetSel
                                    , ValueType[] gNewDescrs)
        {
            this.m_gCompSel = gCompSel;
            this.m_DescrSubsetSel = DescrSubsetSel;
            this.m_gNewDescrs = gNewDescrs;
        }
        #endregion
    }
}
