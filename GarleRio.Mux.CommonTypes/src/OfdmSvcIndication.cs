using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>OFDM service indication</summary>
    /// <remarks>The enum values are DVBT-apecific</remarks>
    [Serializable]
    public enum OfdmSvcIndication
    {
        None = 0,
        S48 = 1 << 20,
        S49 = 1 << 21,
        Dis4849 = 1 << 22
    }
}
