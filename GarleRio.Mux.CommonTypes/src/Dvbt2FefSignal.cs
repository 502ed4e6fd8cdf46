/*
 * DVB-T2 FEF signal choices; value 1 names no member here.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBT2 FEF signal</summary>
    [Serializable]
    public enum Dvbt2FefSignal
    {
        FEF_Zero = 0,
        FEF_1kOfdm = 2
    }
}
