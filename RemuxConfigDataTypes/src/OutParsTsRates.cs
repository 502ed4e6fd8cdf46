using GarleRio.Mux.CommonTypes;

namespace RemuxConfigDataTypes
{
    public partial struct Dvbc2OutParsType
    {
        /// <summary>TS rate of the output: the rate of its data PLP</summary>
        public int C2Pars2TsRate()
        {
            return DSlice0.Plp0.TsRate.m_Bitrate;
        }
    }

    public partial struct Dvbt2OutParsType
    {
        // Information bits (Kbch) of a FEC frame per code rate (1/2, 3/5, 2/3, 3/4, 4/5, 5/6)
        private static readonly int[] s_Kbch16K = { 7032, 9552, 10632, 11712, 12432, 13152 };
        private static readonly int[] s_Kbch64K = { 32208, 38688, 43040, 48408, 51648, 53840 };
        // Elementary period T in 1/10^12 s per bandwidth (1.7, 5, 6, 7, 8, 10 MHz)
        private static readonly long[] s_TpPs = { 71000000L / 131, 7000000L / 40, 7000000L / 48, 7000000L / 56, 7000000L / 64, 7000000L / 80 };
        // FFT size and number of P2 symbols per FFT mode (1K .. 32K)
        private static readonly int[] s_FftSize = { 1024, 2048, 4096, 8192, 16384, 32768 };
        private static readonly int[] s_NumP2 = { 16, 8, 4, 2, 1, 1 };
        // Guard interval fraction per guard interval (1/128, 1/32, 1/16, 19/256, 1/8, 19/128, 1/4)
        private static readonly int[] s_GiNum = { 1, 1, 1, 19, 1, 19, 1 };
        private static readonly int[] s_GiDen = { 128, 32, 16, 256, 8, 128, 4 };

        /// <summary>TS rate of the output: the bits of the PLP's FEC blocks per T2 frame (less the
        /// BB header; the sync byte back in with HEM) over the frame time (P1, P2 and data symbols)</summary>
        public int T2Pars2TsRate()
        {
            int fft = (int)General.FftMode, gi = (int)General.GuardInterval, bw = (int)General.Bandwidth;
            int cr = (int)Plp0.CodeRate;
            if (fft < 0 || fft >= s_FftSize.Length || gi < 0 || gi >= s_GiNum.Length || bw < 0 || bw >= s_TpPs.Length
                || cr < 0 || cr >= s_Kbch64K.Length)
                return 0;
            int kbch = (Plp0.Fec == Dvbt2PlpFec.LDPC_16K) ? s_Kbch16K[cr] : s_Kbch64K[cr];
            long symbolT = s_FftSize[fft] + (long)s_FftSize[fft] * s_GiNum[gi] / s_GiDen[gi];
            long frameT = 2048 + (s_NumP2[fft] + T2Frame.NumDataSymbols) * symbolT;
            double frameSec = frameT * s_TpPs[bw] * 1e-12;
            double bits = (double)Plp0.NumBlocks * (kbch - 80);
            if (Plp0.Hem)
                bits = bits * 188 / 187;
            return (frameSec > 0) ? (int)(bits / frameSec) : 0;
        }
    }
}
