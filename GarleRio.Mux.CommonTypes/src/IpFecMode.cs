using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>IP FEC pattern</summary>
    [Serializable]
    public enum IpFecMode
    {
        /// <summary>Disable FEC</summary>
        Disable,
        /// <summary>2D-Parity pattern following SMPTE2022-1</summary>
        Fec2D
    }
}
