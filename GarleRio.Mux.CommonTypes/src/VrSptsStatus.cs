using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Variable rate SPTS status</summary>
    /// <remarks>Flags, you can apply multiple flags at once.</remarks>
    [Serializable]
    public enum VrSptsStatus
    {
        NotSupported = -1,
        Ok = 0,
        PcrsIgnored = 1 << 0,
        PcrFreqInvalid = 1 << 1,
        NoPcrsInTs = 1 << 2
    }
}
