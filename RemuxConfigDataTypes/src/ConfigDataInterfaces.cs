using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace RemuxConfigDataTypes
{
    /// <summary>TS output parameters of one output standard</summary>
    public interface TsOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get; }
    }

    /// <summary>J.83 (QAM) output parameters</summary>
    public interface J83OutParsType : TsOutParsType
    {
    }

    /// <summary>TS input parameters of one input standard</summary>
    public interface TsInParsType
    {
    }

    /// <summary>J.83 (QAM) input parameters</summary>
    public interface J83InParsType : TsInParsType
    {
        /// <summary>QAM modulation type</summary>
        ModType ModulationType { get; set; }
        /// <summary>RF input frequency</summary>
        RfFrequencyType RfFrequency { get; set; }
    }

    /// <summary>Transport stream time correction</summary>
    public interface TsTimeCorrectionType
    {
    }

    /// <summary>IO port of a logical TS</summary>
    public interface IoPortType
    {
        /// <summary>Get IO-interface type</summary>
        IoItfType IoItf { get; }
        /// <summary>Get input/output type of this IO port</summary>
        bool IsInput { [return: MarshalAs(UnmanagedType.U1)] get; }
        /// <summary>Get input/output type of this IO port</summary>
        bool IsOutput { [return: MarshalAs(UnmanagedType.U1)] get; }
    }

    public partial struct Dvbs2OutParsType
    {
        /// <summary>Return true if modulation, code rate and FEC frame size form a DVB-S2 ModCod</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsValidDvbS2()
        {
            return DvbS2xModCods.IsValid(m_modulationType, m_codeRate, m_fecFrameSize, false);
        }

        /// <summary>Return true if modulation, code rate and FEC frame size form a DVB-S2X ModCod</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsValidDvbS2X()
        {
            return DvbS2xModCods.IsValid(m_modulationType, m_codeRate, m_fecFrameSize, true);
        }
    }

    public partial struct QambOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                switch (m_ModulationType)
                {
                    case ModType.QAM64:
                    case ModType.QAM256:
                        return true;

                    default:
                        return false;
                }
            }
        }
    }

    public partial struct AsiOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct AtscOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct SpiOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct DmbthOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct AdtbtOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct Dvbc2OutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct DvbhOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct DvbsOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct DvbtOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct Dvbt2OutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct IpOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct IsdbsOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }

    public partial struct IsdbtOutParsType
    {
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return true; } }
    }
}
