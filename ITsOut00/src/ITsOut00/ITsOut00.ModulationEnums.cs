/*
 * Declares the enumerations and public-field structs that describe record status, modulation
 * types, code rates, interleaver modes, OFDM settings and ISDB-S/ISDB-T layer parameters. The OFDM
 * enums each occupy their own bit range with a matching Mask, so one integer can carry several of
 * them at once. The structs are mutable value types with no validation.
 */
using System;
using System.Collections.Generic;

namespace ITsOut00
{
    /// <summary>
    /// Each nonzero value is a distinct bit, so statuses can be combined with bitwise OR even
    /// without the Flags attribute.
    /// </summary>
    public enum RecordStatus
    {
        None = 0,
        FileOpenError = 1,
        FileWriteError = 2,
        Overflow = 4
    }

    public enum TxMode
    {
        Tm188 = 17,
        TmAdd16 = 20
    }

    public enum ModType
    {
        DVBS_QPSK = 0,
        QAM4 = 3,
        QAM16 = 4,
        QAM32 = 5,
        QAM64 = 6,
        QAM128 = 7,
        QAM256 = 8,
        ATSC = 10,
        DVBT = 9,
        ISDBS = 13,
        ISDBT = 12,
        IQDIRECT = 15,
        DVBS2_QPSK = 32,
        DVBS2_8PSK = 33,
        DMBTH = 48,
        ADTBT = 49
    }

    /// <summary>
    /// Values are implicit, running 0 to 12 in declaration order, so inserting or reordering
    /// members changes every stored number after that point.
    /// </summary>
    public enum ModCodeRate
    {
        CR_1_2,
        CR_2_3,
        CR_3_4,
        CR_4_5,
        CR_5_6,
        CR_6_7,
        CR_7_8,
        CR_1_4,
        CR_1_3,
        CR_2_5,
        CR_3_5,
        CR_8_9,
        CR_9_10
    }

    public enum QambInterleaverMode
    {
        /// <summary>
        /// Null and I128_J1 both equal 0, so they compare equal and converting 0 back to a name may
        /// yield either.
        /// </summary>
        Null = 0,
        I128_J1D = 1,
        I64_J2 = 3,
        I32_J4 = 5,
        I16_J8 = 7,
        I8_J16 = 9,
        I128_J1 = 0,
        I128_J2 = 2,
        I128_J3 = 4,
        I128_J4 = 6,
        I128_J5 = 8,
        I128_J6 = 10,
        I128_J7 = 12,
        I128_J8 = 14
    }

    /// <summary>
    /// Bandwidth, constellation, guard interval, interleaving and transmission mode use
    /// non-overlapping nibbles: for example, BW_8MHZ | QAM64 | G_1_4 | Native | TM_8K = 0x32434,
    /// and 0x32434 &amp; OfdmConstellation.Mask = 0x30 recovers QAM64.
    /// </summary>
    public enum OfdmBandwidth
    {
        BW_5MHZ = 1,
        BW_6MHZ = 2,
        BW_7MHZ = 3,
        BW_8MHZ = 4,
        Mask = 0xf
    }

    public enum OfdmConstellation
    {
        QPSK = 0x10,
        QAM16 = 0x20,
        QAM64 = 0x30,
        Mask = 0xf0
    }

    public enum OfdmTransmissionMode
    {
        TM_2K = 0x10000,
        TM_4K = 0x20000,
        TM_8K = 0x30000,
        Mask = 0xf0000
    }

    public enum OfdmGuardInterval
    {
        G_1_32 = 0x100,
        G_1_16 = 0x200,
        G_1_8 = 0x300,
        G_1_4 = 0x400,
        Mask = 0xf00
    }

    public enum OfdmInterleaving
    {
        Indepth = 0x1000,
        Native = 0x2000,
        Mask = 0xf000
    }

    [Flags]
    public enum OfdmSvcIndication
    {
        None,
        S48 = 0x100000,
        S49 = 0x200000,
        Dis4849 = 0x400000
    }

    public enum IsdbsModCod
    {
        MC_BPSK_1_2 = 1,
        MC_QPSK_1_2 = 2,
        MC_QPSK_2_3 = 3,
        MC_QPSK_3_4 = 4,
        MC_QPSK_5_6 = 5,
        MC_QPSK_7_8 = 6,
        MC_8PSK_2_3 = 7,
        MC_NOT_ALLOC = 0xf
    }

    public struct IsdbsLayerPars
    {
        public Int32 m_NumSlots;
        public IsdbsModCod m_ModCod;
    }

    public enum IsdbtGuard
    {
        G_1_32 = 0,
        G_1_16 = 1,
        G_1_8 = 2,
        G_1_4 = 3
    }

    [Flags]
    public enum IsdbtLayer
    {
        None = 0,
        A = 1,
        B = 2,
        C = 4
    }

    public enum IsdbtModType
    {
        DQPSK = 0,
        QPSK,
        QAM16,
        QAM64
    }

    /// <summary>
    /// Implicit values 0 to 4 follow declaration order.
    /// </summary>
    public enum IsdbtCodeRate
    {
        CR_1_2,
        CR_2_3,
        CR_3_4,
        CR_5_6,
        CR_7_8
    }

    public enum IsdbtBType
    {
        Tv = 0,
        Rad1 = 1,
        Rad3 = 2
    }

    public struct IsdbtLayerPars
    {
        public Int32 m_NumSegments;
        public IsdbtModType m_Modulation;
        public IsdbtCodeRate m_CodeRate;
        public Int32 m_TimeInterleave;
    }

    public struct IsdbtPars
    {
        public bool m_DoMux;
        public IsdbtBType m_BType;
        public Int32 m_Mode;
        public IsdbtGuard m_Guard;
        public bool m_PartialRx;
        public bool m_Emergency;
        public Int32 m_IipPid;
        public IsdbtLayerPars m_LayerAPars;
        public IsdbtLayerPars m_LayerBPars;
        public IsdbtLayerPars m_LayerCPars;
        /// <summary>
        /// A default IsdbtPars leaves this dictionary null, and copying the struct copies only the
        /// reference, so both copies share one dictionary.
        /// </summary>
        public Dictionary<Int32, IsdbtLayer> m_Pid2Layer;
        public IsdbtLayer m_LayerOther;
    }

    public enum J83Annex
    {
        J83_A = 0x2,
        J83_B = 0x3,
        J83_C = 0x1
    }
}
