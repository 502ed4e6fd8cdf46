/*
 * DVB-T2 FFT sizes numbered 0 to 5 in ascending size, so the default is FFT_1K.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>
    /// DVBT2 FFT Modes
    /// </summary>
    [Serializable]
    public enum Dvbt2FftMode
    {
        FFT_1K = 0,
        FFT_2K = 1,
        FFT_4K = 2,
        FFT_8K = 3,
        FFT_16K = 4,
        FFT_32K = 5
    }
}
