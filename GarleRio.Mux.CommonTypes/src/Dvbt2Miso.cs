using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>
    /// MISO modes for DVBT2
    /// </summary>
    [Serializable]
    public enum Dvbt2Miso
    {
        Off = 0,
        Tx1 = 1,
        Tx2 = 2,
        Tx1Tx2 = 3
    }
}
