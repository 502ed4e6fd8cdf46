using System;
using GarleRio.Mux.CommonTypes;

namespace TsAdapter
{
    /// <summary>Specifies the PCR_None adaptation</summary>
    public struct NewPcrNoneType : NewPcrType
    {
        /// <summary>Constructor for 'PCR_None'</summary>
        /// <param name="gSvcSel">Specifies service</param>
        public NewPcrNoneType(SvcSelType gSvcSel)
        {
            m_gSvcSel = gSvcSel;
        }

        public SvcSelType m_gSvcSel;

        /// <summary>Get service selector from service adaptation</summary>
        public SvcSelType SvcSel { get { return m_gSvcSel; } }
    }

    /// <summary>Specifies the Pmt_Pid adaptation</summary>
    public struct NewPmtPidType : SvcAdaptationType
    {
        /// <summary>Constructor for 'Pmt_Pid'</summary>
        /// <param name="gSvcSel">Specifies service</param>
        /// <param name="PmtPid">Specifies the PID of the PMT</param>
        /// <param name="eAssignment">Specifies the type of assignment</param>
        public NewPmtPidType(SvcSelType gSvcSel, PidType PmtPid, AssignmentType eAssignment)
        {
            m_gSvcSel = gSvcSel;
            m_PmtPid = PmtPid;
            m_eAssignment = eAssignment;
        }

        public SvcSelType m_gSvcSel;

        public PidType m_PmtPid;

        public AssignmentType m_eAssignment;

        /// <summary>Get service selector from service adaptation</summary>
        public SvcSelType SvcSel { get { return m_gSvcSel; } }
    }

    /// <summary>Specifies the Pmt_1LoopDescrs adaptation</summary>
    public struct NewPmt1LoopDescrsType : SvcAdaptationType
    {
        /// <summary>Constructor for 'Pmt_1LoopDescrs'</summary>
        /// <param name="gSvcSel">Specifies service</param>
        /// <param name="DescrSubsetSel">Specifies descriptor subset</param>
        /// <param name="gNewDescrs">Array containing the descriptors</param>
        public NewPmt1LoopDescrsType(SvcSelType gSvcSel, DescrSubsetSelType DescrSubsetSel,
                                     ValueType[] gNewDescrs)
        {
            m_gSvcSel = gSvcSel;
            m_DescrSubsetSel = DescrSubsetSel;
            m_gNewDescrs = gNewDescrs;
        }

        public SvcSelType m_gSvcSel;

        public DescrSubsetSelType m_DescrSubsetSel;

        public ValueType[] m_gNewDescrs;

        /// <summary>Get service selector from service adaptation</summary>
        public SvcSelType SvcSel { get { return m_gSvcSel; } }
    }

    /// <summary>Specifies the Eit_SchedFlag adaptation</summary>
    public struct NewEitSchedFlagType : SdtActualAdaptationType
    {
        /// <summary>Constructor for 'Eit_SchedFlag'</summary>
        /// <param name="gSvcSel">Specifies service</param>
        /// <param name="EitSchedFlag">Specifies value of EIT_schedule_flag</param>
        public NewEitSchedFlagType(SvcSelType gSvcSel, FlagType EitSchedFlag)
        {
            m_gSvcSel = gSvcSel;
            m_EitSchedFlag = EitSchedFlag;
        }

        public SvcSelType m_gSvcSel;

        public FlagType m_EitSchedFlag;

        /// <summary>Get service selector from service adaptation</summary>
        public SvcSelType SvcSel { get { return m_gSvcSel; } }
    }

    /// <summary>Specifies the EitPf adaptation</summary>
    public struct NewEitPfFlagType : SdtActualAdaptationType
    {
        /// <summary>Constructor for 'Eit_PfFlag'</summary>
        /// <param name="gSvcSel">Specifies service</param>
        /// <param name="EitPfFlag">Specifies value of EIT_present_following_flag</param>
        public NewEitPfFlagType(SvcSelType gSvcSel, FlagType EitPfFlag)
        {
            m_gSvcSel = gSvcSel;
            m_EitPfFlag = EitPfFlag;
        }

        public SvcSelType m_gSvcSel;

        public FlagType m_EitPfFlag;

        /// <summary>Get service selector from service adaptation</summary>
        public SvcSelType SvcSel { get { return m_gSvcSel; } }
    }

    /// <summary>Specifies the Free_CaMode adaptation</summary>
    public struct NewFreeCaModeType : SdtActualAdaptationType
    {
        /// <summary>Constructor for 'Free_CaMode'</summary>
        /// <param name="gSvcSel">Specifies service</param>
        /// <param name="FreeCaMode">Specifies value of free_ca_mode</param>
        public NewFreeCaModeType(SvcSelType gSvcSel, FlagType FreeCaMode)
        {
            m_gSvcSel = gSvcSel;
            m_FreeCaMode = FreeCaMode;
        }

        public SvcSelType m_gSvcSel;

        public FlagType m_FreeCaMode;

        /// <summary>Get service selector from service adaptation</summary>
        public SvcSelType SvcSel { get { return m_gSvcSel; } }
    }

    /// <summary>Specifies the RunningStatus adaptation</summary>
    public struct NewRunningStatusType : SdtActualAdaptationType
    {
        /// <summary>Constructor for 'RunningStatus'</summary>
        /// <param name="gSvcSel">Specifies service</param>
        /// <param name="RunningStatus">Specifies the new running status</param>
        public NewRunningStatusType(SvcSelType gSvcSel, RunningStatusType RunningStatus)
        {
            m_gSvcSel = gSvcSel;
            m_RunningStatus = RunningStatus;
        }

        public SvcSelType m_gSvcSel;

        public RunningStatusType m_RunningStatus;

        /// <summary>Get service selector from service adaptation</summary>
        public SvcSelType SvcSel { get { return m_gSvcSel; } }
    }

    /// <summary>Specifies the SdtSvcDescrs adaptation</summary>
    public struct NewSdtSvcDescrsType : SdtActualAdaptationType
    {
        /// <summary>Constructor for 'SdtSvcDescrs'</summary>
        /// <param name="gSvcSel">Specifies service</param>
        /// <param name="DescrSubsetSel">Specifies descriptor subset</param>
        /// <param name="gNewDescrs">Array containing the descriptors</param>
        public NewSdtSvcDescrsType(SvcSelType gSvcSel, DescrSubsetSelType DescrSubsetSel,
                                     ValueType[] gNewDescrs)
        {
            m_gSvcSel = gSvcSel;
            m_DescrSubsetSel = DescrSubsetSel;
            m_gNewDescrs = gNewDescrs;
        }

        public SvcSelType m_gSvcSel;

        public DescrSubsetSelType m_DescrSubsetSel;

        public ValueType[] m_gNewDescrs;

        /// <summary>Get service selector from service adaptation</summary>
        public SvcSelType SvcSel { get { return m_gSvcSel; } }
    }

    /// <summary>Defines all adaptations for a TS</summary>
    public struct TsAdaptationType
    {
        /// <summary>Constructor for 'TsAdaptationType'</summary>
        public TsAdaptationType(ComponentAdaptationType[] gTsWideCompAdaptations, ValueType[] gSvcWideCompAdaptations,
                SvcAdaptationType[] gSvcAdaptations, PcrAdaptationType[] gPcrAdaptations, ElemAdaptationType[] gElemAdaptations,
                CaCompAdaptationType[] gEmmAdaptations, ValueType[] gEcmAdaptations)
        {
            m_gTsWideCompAdaptations = gTsWideCompAdaptations;
            m_gSvcWideCompAdaptations = gSvcWideCompAdaptations;
            m_gSvcAdaptations = gSvcAdaptations;
            m_gPcrAdaptations = gPcrAdaptations;
            m_gElemAdaptations = gElemAdaptations;
            m_gEmmAdaptations = gEmmAdaptations;
            m_gEcmAdaptations = gEcmAdaptations;
        }

        public ComponentAdaptationType[] m_gTsWideCompAdaptations;

        public ValueType[] m_gSvcWideCompAdaptations;

        public SvcAdaptationType[] m_gSvcAdaptations;

        public PcrAdaptationType[] m_gPcrAdaptations;

        public ElemAdaptationType[] m_gElemAdaptations;

        public CaCompAdaptationType[] m_gEmmAdaptations;

        public ValueType[] m_gEcmAdaptations;
    }
} // TsAdapter
