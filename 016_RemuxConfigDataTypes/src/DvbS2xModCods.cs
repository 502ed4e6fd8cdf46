using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace RemuxConfigDataTypes
{
    /// <summary>
    /// The valid combinations of DVB-S2X ModCod pairs
    /// </summary>
    public class DvbS2xModCods
    {
        /// <summary>
        /// Because of its construction, this is allocated only once,
        /// as a static field of the class.
        /// </summary>
        private static DvbS2XModCod[] m_DvbS2xModCods;

        /// <summary>
        /// Create the DVB-S2X modcod array
        /// </summary>
        private static void CreatemDvbS2xModCods()
        {
            m_DvbS2xModCods = new DvbS2XModCod[]
            {
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C1_4, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C1_4, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C1_3, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C1_3, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C2_5, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C2_5, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C1_2, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C1_2, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C3_5, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C3_5, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C2_3, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C2_3, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C4_5, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C4_5, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C5_6, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C5_6, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C8_9, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C8_9, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C9_10, DvbS2ModPars.PARS_NORMAL, false),

                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C3_5, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C3_5, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C2_3, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C2_3, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C5_6, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C5_6, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C8_9, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C8_9, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C9_10, DvbS2ModPars.PARS_NORMAL, false),

                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C2_3, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C2_3, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C4_5, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C4_5, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C5_6, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C5_6, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C8_9, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C8_9, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C9_10, DvbS2ModPars.PARS_NORMAL, false),

                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C4_5, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C4_5, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C5_6, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C5_6, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C8_9, DvbS2ModPars.PARS_NORMAL, false),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C8_9, DvbS2ModPars.PARS_SHORT, false),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C9_10, DvbS2ModPars.PARS_NORMAL, false),

                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C13_45, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C9_20, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C11_20, DvbS2ModPars.PARS_NORMAL, true),

                new DvbS2XModCod(ModType.MOD_8APSK_L, ModCodeRate.C5_9, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_8APSK_L, ModCodeRate.C26_45, DvbS2ModPars.PARS_NORMAL, true),

                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C23_36, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C25_36, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C13_18, DvbS2ModPars.PARS_NORMAL, true),

                new DvbS2XModCod(ModType.MOD_16APSK_L, ModCodeRate.C1_2, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK_L, ModCodeRate.C8_15, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK_L, ModCodeRate.C5_9, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C26_45, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C3_5, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK_L, ModCodeRate.C3_5, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C28_45, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C23_36, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK_L, ModCodeRate.C2_3, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C25_36, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C13_18, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C7_9, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C77_90, DvbS2ModPars.PARS_NORMAL, true),

                new DvbS2XModCod(ModType.MOD_32APSK_L, ModCodeRate.C2_3, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C32_45, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C11_15, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C7_9, DvbS2ModPars.PARS_NORMAL, true),

                new DvbS2XModCod(ModType.MOD_64APSK_L, ModCodeRate.C32_45, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_64APSK, ModCodeRate.C11_15, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_64APSK, ModCodeRate.C7_9, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_64APSK, ModCodeRate.C4_5, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_64APSK, ModCodeRate.C5_6, DvbS2ModPars.PARS_NORMAL, true),

                new DvbS2XModCod(ModType.MOD_128APSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_128APSK, ModCodeRate.C7_9, DvbS2ModPars.PARS_NORMAL, true),

                new DvbS2XModCod(ModType.MOD_256APSK_L, ModCodeRate.C29_45, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_256APSK_L, ModCodeRate.C2_3, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_256APSK_L, ModCodeRate.C31_45, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_256APSK, ModCodeRate.C32_45, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_256APSK_L, ModCodeRate.C11_15, DvbS2ModPars.PARS_NORMAL, true),
                new DvbS2XModCod(ModType.MOD_256APSK, ModCodeRate.C3_4, DvbS2ModPars.PARS_NORMAL, true),

                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C11_45, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C4_15, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C14_45, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C7_15, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C8_15, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_QPSK, ModCodeRate.C32_45, DvbS2ModPars.PARS_SHORT, true),

                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C7_15, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C8_15, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C26_45, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_8PSK, ModCodeRate.C32_45, DvbS2ModPars.PARS_SHORT, true),

                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C7_15, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C8_15, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C26_45, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C3_5, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_16APSK, ModCodeRate.C32_45, DvbS2ModPars.PARS_SHORT, true),

                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C2_3, DvbS2ModPars.PARS_SHORT, true),
                new DvbS2XModCod(ModType.MOD_32APSK, ModCodeRate.C32_45, DvbS2ModPars.PARS_SHORT, true),
            };
        }

        private struct DvbS2XModCod
        {
            public ModType Modulation;
            public ModCodeRate CodeRate;
            public DvbS2ModPars Fec;
            public bool IsS2X;

            public DvbS2XModCod(ModType modulation, ModCodeRate codeRate, DvbS2ModPars fec, bool isS2X)
            {
                Modulation = modulation;
                CodeRate = codeRate;
                Fec = fec;
                IsS2X = isS2X;
            }
        }

        /// <summary>
        /// Check if _Modulation, _CodeRate and _FEC form a valid combination
        /// This is implemented for DVB-S2, but manual propagation from
        /// DVB-S2X annex to DVB-S2 annex.
        /// Values for S2X only are valid only if _HasCapS2X is set
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsValid(
            ModType Modulation,
            ModCodeRate CodeRate,
            DvbS2ModPars Fec,
            [MarshalAs(UnmanagedType.U1)] bool HasCapS2X)
        {
            if (m_DvbS2xModCods == null)
                CreatemDvbS2xModCods();

            for (int i = 0; i < m_DvbS2xModCods.Length; i++)
            {
                if (m_DvbS2xModCods[i].Modulation == Modulation &&
                    m_DvbS2xModCods[i].CodeRate == CodeRate &&
                    m_DvbS2xModCods[i].Fec == Fec)
                {
                    // Found exact match
                    // If S2X feature is supported, everything is fine,
                    // if not, then it must not be a S2X-only feature 
                    return HasCapS2X || !m_DvbS2xModCods[i].IsS2X;
                }
            }
            // Not found
            return false;
        }

        /// <summary>
        /// This function makes sure _Modulation, _CodeRate and _FEC form a valid combination
        /// This is implemented for DVB-S2, but manual propagation from
        /// DVB-S2X annex to DVB-S2 annex.
        /// Values for S2X only are always valid for a supported S2X implementation
        /// </summary>
        public static void MakeConsistent(
            ref ModType Modulation,
            ref ModCodeRate CodeRate,
            ref DvbS2ModPars Fec,
            [MarshalAs(UnmanagedType.U1)] bool HasCapS2X)
        {
            if (!IsValid(Modulation, CodeRate, Fec, HasCapS2X))
            {
                // First try if we find any rate for the modulation
                for (int i = 0; i < m_DvbS2xModCods.Length; i++)
                {
                    if (m_DvbS2xModCods[i].Modulation == Modulation &&
                        m_DvbS2xModCods[i].CodeRate == CodeRate &&
                        (!m_DvbS2xModCods[i].IsS2X || HasCapS2X))
                    {
                        // Found first acceptable combination with the modulation
                        Fec = m_DvbS2xModCods[i].Fec;
                        return;
                    }
                }

                // Take any other rate for the modulation then
                for (int i = 0; i < m_DvbS2xModCods.Length; i++)
                {
                    if (m_DvbS2xModCods[i].Modulation == Modulation &&
                        (!m_DvbS2xModCods[i].IsS2X || HasCapS2X))
                    {
                        // Found first acceptable combination with the modulation
                        CodeRate = m_DvbS2xModCods[i].CodeRate;
                        Fec = m_DvbS2xModCods[i].Fec;
                        return;
                    }
                }

                // No modcod on this modulation found (probably not existing
                // in this configuration variant), fall back to QPSK C1_4
                Modulation = ModType.MOD_QPSK;
                CodeRate = ModCodeRate.C1_4;
                Fec = DvbS2ModPars.PARS_NORMAL;
            }
        }
    }
}
