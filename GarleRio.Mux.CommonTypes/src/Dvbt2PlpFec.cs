using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBT2 PLP-specific data; FEC type</summary>
    [Serializable]
    public enum Dvbt2PlpFec
    {
        LDPC_16K = 0,
        LDPC_64K = 1
    }
}
