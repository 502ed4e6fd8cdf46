/*
 * DVB-S polarisations; horizontal is zero and therefore the default.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBS(2) polarisation</summary>
    [Serializable]
    public enum Polarisation
    {
        Horz = 0,
        Vert = 1
    }
}
