namespace RemuxConfigData
{
    using GarleRio.Mux.CommonTypes;
    using RemuxConfigDataTypes;
    using System;

    public struct TsOutConfigType
    {
        public NwIdType m_OnwId;          // Original network id of output stream
        public NwIdType m_NwId;           // Network id of output stream
        public TsIdType m_TsId;           // Output stream id
        public TimeSpan m_TsTimeOffset;   // Timestamp offset
        public TsOutParsType m_TsOutParams; // Stream output parameters
        public PidType[] m_ReservedPids;  // PIDs reserved by Garlerio mux
        public ValueType m_TsComposition; // Stream composition settings
        public bool m_KeepOrigPid;        // Keep original PIDs (fixed PID mode)
        public ValueType m_TsAdaptation;  // Stream adaptation setttings
        public ValueType m_TsTableParams; // Table Parameters (insertion pace, randomization toggle, private ordering toggle)

        public bool[] m_CustomTable;       // Custom table property available
        
        // Table assembler and generator instructions
        public TableAssembler.TableAsmAndGenType[] m_TableAsmAndGenInstr;
        // Table props (insertion pace, insertion section, serial nr)
        public ValueType[] m_TableCycleProps;
        // Descriptor sorting order per table type
        public DescriptorUtils.DescrSortOrderType[][] m_TableDescrSorting;
    }
}
