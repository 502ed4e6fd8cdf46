/*
 * Time interleaving options; neither member is zero, so the default matches none.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>OFDM time interleaving</summary>
    [Serializable]
    public enum OfdmInterleaving
    {
        Indepth = 4096,
        Native = 8192
    }
}
