/*
 * Defines the integer codes shared with the device: status values delivered to the event handlers,
 * and the codes the control wrapper casts to int and writes into parameter strings.
 */
using System;
namespace ITsIn00
{
	public enum PacketSize
	{
		NotSupported = -1,
		/// <summary>
		/// Invalid is 0 and Size188 is 2, so the value 1 has no name and prints as a bare number.
		/// </summary>
		Invalid,
		Size188 = 2,
		Size204
	}
	public enum InvalidBytes
	{
		NotSupported = -1,
		None,
		Invalid16,
		InvalidOther
	}
	public enum ClockDetect
	{
		NotSupported = -1,
		NoClock,
		ClockOk
	}
	public enum ClockLock
	{
		NotSupported = -1,
		NoLock,
		InLock
	}
	public enum RateStatus
	{
		NotSupported = -1,
		RateTooLow,
		RateOk
	}
	public enum SignalInvert
	{
		NotSupported = -1,
		Normal,
		Invert
	}
	public enum HwCategory
	{
		PCI,
		USB,
		IP = 3
	}
	[Flags]
	public enum VrSptsStatus
	{
		/// <summary>
		/// Flags combine by OR, so PcrsIgnored with NoPcrsInTs is 5; NotSupported is -1, which has
		/// every bit set.
		/// </summary>
		NotSupported = -1,
		Ok = 0x0,
		PcrsIgnored = 0x1,
		PcrFreqInvalid = 0x2,
		NoPcrsInTs = 0x4
	}
	public enum OfdmBandwidth
	{
		BW_5MHZ = 1,
		BW_6MHZ,
		BW_7MHZ,
		BW_8MHZ,
		/// <summary>
		/// Mask covers the low four bits, enough for the bandwidth codes 1 to 4.
		/// </summary>
		Mask = 15
	}
	public enum ModType
	{
		DVBS_QPSK,
		DVBS_BPSK,
		QAM4 = 3,
		QAM16,
		QAM32,
		QAM64,
		QAM128,
		QAM256,
		ATSC = 10,
		/// <summary>
		/// Declared out of value order: DVBT is 9 and ATSC is 10.
		/// </summary>
		DVBT = 9,
		ISDBT = 12,
		IQDIRECT = 15,
		DVBS2_QPSK = 32,
		DVBS2_8PSK,
		DMBTH = 48,
		ADTBT
	}
	public enum TsInpMode
	{
		Normal,
		VarRateSPTS
	}
	public enum IpProtocol
	{
		Udp,
		Rtp,
		Auto,
		Unknown = 2
	}
	public enum IpFecMode
	{
		Disable,
		Fec2D
	}
	public enum LnbVoltage
	{
		/// <summary>
		/// Cast to int as the third LnbSetting field, 0 to 3 in declared order.
		/// </summary>
		LNB_13V,
		LNB_18V,
		LNB_14V,
		LNB_19V
	}
}
namespace ITsIn00
{
	public struct BitrateInfoType
	{
		public int iPid;

		public int iBitrate;
	}
}
