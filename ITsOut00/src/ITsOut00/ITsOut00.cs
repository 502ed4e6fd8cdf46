/*
 * Enumerations of settings for modulated transport-stream output: ATSC, DTMB, DVB-S2, DVB-C2 and
 * DVB-T2 parameters, clock source, hardware category and IP streaming options. No methods are
 * declared, so each value is only an integer that callers pass along.
 */
using System;

namespace ITsOut00
{
  public enum AtscModPar
  {
    VSB8,
    VSB16
  }
  public enum ClockGenMode
  {
    External = 107,
    Internal = 109
  }
  /// <summary>
  /// Each parameter has its own bit field: bandwidth in the low bits, code rate from 256,
  /// constellation from 4096, PN mode from 65536, interleaver from 1048576, pilots from 16777216
  /// and frame number from 268435456. Pick one value per field and OR them together, e.g. BW_8MHZ |
  /// CR_0_6 | QAM64 = 4 + 512 + 20480 = 20996. Values within one field overlap, so BW_5MHZ |
  /// BW_6MHZ equals BW_7MHZ.
  /// </summary>
  [Flags]
  public enum DtmbModPars
  {
    None = 0,
    BW_5MHZ = 1,
    BW_6MHZ = 2,
    BW_7MHZ = 3,
    BW_8MHZ = 4,
    CR_0_4 = 256,
    CR_0_6 = 512,
    CR_0_8 = 768,
    QAM4NR = 4096,
    QAM4 = 8192,
    QAM16 = 12288,
    QAM32 = 16384,
    QAM64 = 20480,
    PN420 = 65536,
    PN595 = 131072,
    PN945 = 196608,
    IL_1 = 1048576,
    IL_2 = 2097152,
    NO_PILOTS = 16777216,
    PILOTS = 33554432,
    NO_FRM_NO = 268435456,
    USE_FRM_NO = 536870912
  }
  /// <summary>
  /// Pilots and ShortFrame are separate bits and may be combined.
  /// </summary>
  [Flags]
  public enum DvbS2ModPars
  {
    None = 0,
    Pilots = 1,
    ShortFrame = 8
  }
  [Serializable]
  public enum Dvbc2Bandwidth
  {
    BW_6MHZ = 6,
    BW_8MHZ = 8
  }
  [Serializable]
  public enum Dvbc2DSliceFecHdr
  {
    Robust,
    Hem
  }
  [Serializable]
  public enum Dvbc2DSliceTiDepth
  {
    None,
    Sym4,
    Sym8,
    Sym16
  }
  [Serializable]
  public enum Dvbc2DSliceType
  {
    Type1,
    Type2
  }
  [Serializable]
  public enum Dvbc2GuardInterval
  {
    G_1_128,
    G_1_64
  }
  [Serializable]
  public enum Dvbc2L1TiMode
  {
    None,
    Best,
    Sym4,
    Sym8
  }
  /// <summary>
  /// Numbering starts at 1, so default(Dvbc2PlpCodeRate) is 0 and names no member.
  /// </summary>
  [Serializable]
  public enum Dvbc2PlpCodeRate
  {
    CR_2_3 = 1,
    CR_3_4,
    CR_4_5,
    CR_5_6,
    CR_8_9_OR_9_10
  }
  [Serializable]
  public enum Dvbc2PlpFec
  {
    LDPC_16K,
    LDPC_64K
  }
  [Serializable]
  public enum Dvbc2PlpModulation
  {
    QAM16 = 1,
    QAM64,
    QAM256,
    QAM1024,
    QAM4096
  }
  [Serializable]
  public enum Dvbt2Bandwidth
  {
    BW_1_7MHZ,
    BW_5MHZ,
    BW_6MHZ,
    BW_7MHZ,
    BW_8MHZ,
    BW_10MHZ
  }
  public enum Dvbt2FefSignal
  {
    FEF_Zero = 0,
    FEF_1kOfdm = 2
  }
  [Serializable]
  public enum Dvbt2FftMode
  {
    FFT_1K,
    FFT_2K,
    FFT_4K,
    FFT_8K,
    FFT_16K,
    FFT_32K
  }
  public enum Dvbt2GuardInterval
  {
    G_1_128,
    G_1_32,
    G_1_16,
    G_19_256,
    G_1_8,
    G_19_128,
    G_1_4
  }
  public enum Dvbt2L1Modulation
  {
    BPSK,
    QPSK,
    QAM16,
    QAM64
  }
  public enum Dvbt2Miso
  {
    Off,
    Tx1,
    Tx2,
    Tx1Tx2
  }
  public enum Dvbt2Papr
  {
    None,
    Ace,
    Tr,
    AceTr
  }
  public enum Dvbt2PlpCodeRate
  {
    CR_1_2,
    CR_3_5,
    CR_2_3,
    CR_3_4,
    CR_4_5,
    CR_5_6
  }
  public enum Dvbt2PlpFec
  {
    LDPC_16K,
    LDPC_64K
  }
  public enum Dvbt2PlpModulation
  {
    QPSK = 1,
    QAM16,
    QAM64,
    QAM256
  }
  public enum HwCategory
  {
    PCI,
    USB,
    IP = 3
  }
  public enum IpFecMode
  {
    Disable,
    Fec2D
  }
  public enum IpLinkStatus
  {
    NotSupported = -1,
    LinkOk,
    LinkDown
  }
  public enum IpProtocol
  {
    Udp,
    Rtp,
    Auto,
    Unknown = 2
  }
}
