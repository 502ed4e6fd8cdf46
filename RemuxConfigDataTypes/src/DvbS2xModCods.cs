/*
 * Answers whether a modulation, code rate and frame-length triple is an allowed DVB-S2/S2X
 * combination, and repairs a triple that is not. A single static table of DvbS2XModCod rows is
 * built lazily on the first IsValid call and then shared by every later call. MakeConsistent reads
 * the same table directly, so it relies on its opening IsValid call to have created it. IsValid
 * does a linear first-match search. MakeConsistent widens its search step by step, keeping the
 * caller's modulation where it can and changing as few values as possible. Rows flagged IsS2X
 * count only when the caller passes HasCapS2X true. The U1 marshalling on the public signatures
 * passes each bool argument and the result as a single byte across an interop boundary.
 */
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
            // Row order matters: both methods stop at the first row that matches, so a
            // MakeConsistent repair takes the earliest acceptable row. The leading rows all have
            // IsS2X false and are the combinations usable without S2X capability. Among them,
            // every rate except 9/10 is listed for both LongFrame and ShortFrame, and 9/10 appears
            // only with LongFrame. Every row after the 32APSK 9/10 row has IsS2X true, and the
            // searches accept those rows only when HasCapS2X is set.
            m_DvbS2xModCods = new DvbS2XModCod[]
            {
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_1_4, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_1_4, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_1_3, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_1_3, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_2_5, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_2_5, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_1_2, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_1_2, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_3_5, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_3_5, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_2_3, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_2_3, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_3_4, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_3_4, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_4_5, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_4_5, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_5_6, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_5_6, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_8_9, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_8_9, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_9_10, DvbS2ModPars.LongFrame, false),

                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_3_5, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_3_5, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_2_3, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_2_3, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_3_4, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_3_4, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_5_6, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_5_6, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_8_9, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_8_9, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_9_10, DvbS2ModPars.LongFrame, false),

                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_2_3, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_2_3, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_3_4, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_3_4, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_4_5, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_4_5, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_5_6, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_5_6, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_8_9, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_8_9, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_9_10, DvbS2ModPars.LongFrame, false),

                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_3_4, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_3_4, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_4_5, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_4_5, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_5_6, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_5_6, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_8_9, DvbS2ModPars.LongFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_8_9, DvbS2ModPars.ShortFrame, false),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_9_10, DvbS2ModPars.LongFrame, false),

                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_13_45, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_9_20, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_11_20, DvbS2ModPars.LongFrame, true),

                new DvbS2XModCod(ModType.Dvbs2X_8APSK_L, ModCodeRate.CR_5_9, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_8APSK_L, ModCodeRate.CR_26_45, DvbS2ModPars.LongFrame, true),

                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_23_36, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_25_36, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_13_18, DvbS2ModPars.LongFrame, true),

                new DvbS2XModCod(ModType.Dvbs2X_16APSK_L, ModCodeRate.CR_1_2, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_16APSK_L, ModCodeRate.CR_8_15, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_16APSK_L, ModCodeRate.CR_5_9, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_26_45, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_3_5, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_16APSK_L, ModCodeRate.CR_3_5, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_28_45, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_23_36, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_16APSK_L, ModCodeRate.CR_2_3, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_25_36, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_13_18, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_7_9, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_77_90, DvbS2ModPars.LongFrame, true),

                new DvbS2XModCod(ModType.Dvbs2X_32APSK_L, ModCodeRate.CR_2_3, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_32_45, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_11_15, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_7_9, DvbS2ModPars.LongFrame, true),

                new DvbS2XModCod(ModType.Dvbs2X_64APSK_L, ModCodeRate.CR_32_45, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_64APSK, ModCodeRate.CR_11_15, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_64APSK, ModCodeRate.CR_7_9, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_64APSK, ModCodeRate.CR_4_5, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_64APSK, ModCodeRate.CR_5_6, DvbS2ModPars.LongFrame, true),

                new DvbS2XModCod(ModType.Dvbs2X_128APSK, ModCodeRate.CR_3_4, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_128APSK, ModCodeRate.CR_7_9, DvbS2ModPars.LongFrame, true),

                new DvbS2XModCod(ModType.Dvbs2X_256APSK_L, ModCodeRate.CR_29_45, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_256APSK_L, ModCodeRate.CR_2_3, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_256APSK_L, ModCodeRate.CR_31_45, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_256APSK, ModCodeRate.CR_32_45, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_256APSK_L, ModCodeRate.CR_11_15, DvbS2ModPars.LongFrame, true),
                new DvbS2XModCod(ModType.Dvbs2X_256APSK, ModCodeRate.CR_3_4, DvbS2ModPars.LongFrame, true),

                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_11_45, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_4_15, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_14_45, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_7_15, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_8_15, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_QPSK, ModCodeRate.CR_32_45, DvbS2ModPars.ShortFrame, true),

                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_7_15, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_8_15, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_26_45, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_8PSK, ModCodeRate.CR_32_45, DvbS2ModPars.ShortFrame, true),

                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_7_15, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_8_15, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_26_45, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_3_5, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_16APSK, ModCodeRate.CR_32_45, DvbS2ModPars.ShortFrame, true),

                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_2_3, DvbS2ModPars.ShortFrame, true),
                new DvbS2XModCod(ModType.Dvbs2_32APSK, ModCodeRate.CR_32_45, DvbS2ModPars.ShortFrame, true),
            };
        }

        /// <summary>
        /// One table row holds a modulation, a code rate, a frame length stored as Fec, and whether
        /// the row needs S2X capability. Because it is a struct, each array slot holds its values
        /// inline, so the table needs no separate object per row and the searches read fields
        /// straight out of the array.
        /// </summary>
        private struct DvbS2XModCod
        {
            /// <summary>
            /// MakeConsistent changes the caller's modulation only when no permitted row shares
            /// this value.
            /// </summary>
            public ModType Modulation;
            /// <summary>
            /// MakeConsistent's first repair step keeps this and the modulation fixed; its second
            /// step replaces it.
            /// </summary>
            public ModCodeRate CodeRate;
            /// <summary>
            /// The table uses only LongFrame and ShortFrame here; this is the first value
            /// MakeConsistent changes when repairing a triple.
            /// </summary>
            public DvbS2ModPars Fec;
            /// <summary>
            /// True when the row is usable only with S2X capability; IsValid rejects such a row and
            /// MakeConsistent skips it unless HasCapS2X is true.
            /// </summary>
            public bool IsS2X;

            /// <summary>
            /// Stores the four values as given, with no checks; validity comes only from which rows
            /// the table lists.
            /// </summary>
            public DvbS2XModCod(ModType modulation, ModCodeRate codeRate, DvbS2ModPars fec, bool isS2X)
            {
                // Every field of the struct must be assigned here, which the four assignments do.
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
            // Builds the table on first use. After this the field is non-null, and the same array
            // serves all later calls, including the loops in MakeConsistent.
            if (m_DvbS2xModCods == null)
                CreatemDvbS2xModCods();

            // Scans in table order and returns at the first row whose three values all match, so
            // each call costs at most one pass over the table.
            for (int i = 0; i < m_DvbS2xModCods.Length; i++)
            {
                // Modulation, rate and frame length must all match. Example: Dvbs2_8PSK with
                // CR_9_10 and ShortFrame matches no row, because 8PSK 9/10 is listed only with
                // LongFrame, so the loop ends and false is returned whatever HasCapS2X is. A match
                // on an S2X-only row returns false when HasCapS2X is false; for example,
                // Dvbs2X_64APSK with CR_4_5 and LongFrame.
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
            // Leaves the arguments untouched when the triple is already acceptable. This call also
            // creates the table if no earlier call has, so it must stay ahead of the loops below,
            // which index the field directly.
            if (!IsValid(Modulation, CodeRate, Fec, HasCapS2X))
            {
                // First try if we find any rate for the modulation
                for (int i = 0; i < m_DvbS2xModCods.Length; i++)
                {
                    // Step one keeps the modulation and rate and looks only for another frame
                    // length permitted by HasCapS2X. Example: Dvbs2_8PSK, CR_9_10, ShortFrame
                    // finds the 8PSK 9/10 LongFrame row, so Fec becomes LongFrame and the other
                    // two values stay.
                    if (m_DvbS2xModCods[i].Modulation == Modulation &&
                        m_DvbS2xModCods[i].CodeRate == CodeRate &&
                        (!m_DvbS2xModCods[i].IsS2X || HasCapS2X))
                    {
                        // Found first acceptable combination with the modulation
                        Fec = m_DvbS2xModCods[i].Fec;
                        // Returns at once so the later steps cannot also change CodeRate or
                        // Modulation.
                        return;
                    }
                }

                // Take any other rate for the modulation then
                for (int i = 0; i < m_DvbS2xModCods.Length; i++)
                {
                    // Step two keeps only the modulation and takes the earliest permitted row for
                    // it in table order. Example: Dvbs2_16APSK with CR_1_2 and no S2X capability
                    // has no 16APSK 1/2 row, so the first 16APSK row wins and the result is CR_2_3
                    // with LongFrame.
                    if (m_DvbS2xModCods[i].Modulation == Modulation &&
                        (!m_DvbS2xModCods[i].IsS2X || HasCapS2X))
                    {
                        // Found first acceptable combination with the modulation
                        CodeRate = m_DvbS2xModCods[i].CodeRate;
                        // Rate and frame length come from the same row, so the new pair is always
                        // one the table lists for this modulation.
                        Fec = m_DvbS2xModCods[i].Fec;
                        // Exits before the fallback below can overwrite the modulation.
                        return;
                    }
                }

                // No modcod on this modulation found (probably not existing
                // in this configuration variant), fall back to QPSK C1_4
                Modulation = ModType.Dvbs2_QPSK;
                // Reached when no permitted row has this modulation. Example: Dvbs2X_64APSK with
                // HasCapS2X false ends up here, because every 64APSK row is S2X-only. The fallback
                // row, QPSK 1/4 with LongFrame, has IsS2X false, so the result passes IsValid with
                // or without S2X capability.
                CodeRate = ModCodeRate.CR_1_4;
                Fec = DvbS2ModPars.LongFrame;
            }
        }
    }
}
