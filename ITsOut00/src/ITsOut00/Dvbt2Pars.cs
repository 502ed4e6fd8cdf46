/*
 * Holds DVB-T2 parameters as value types: general signal settings, frame sizing, FEF settings and
 * one PLP, combined by Dvbt2Pars. Each struct keeps private fields behind plain get/set properties
 * and offers a constructor that sets every field at once, with no range checks. Being structs,
 * they copy on every assignment and property read, so a nested edit must go through a local copy
 * that is then written back. Bool properties pass as one byte when their accessors are called
 * through interop.
 */
using System.Runtime.InteropServices;


namespace ITsOut00
{
#region structures

	/// <summary>
	/// General signal settings. PilotPattern, NetworkId, T2SystemId, CellId and Frequency are plain
	/// ints stored as given; a default instance holds zeros, false for ExtBandwidth and the zero
	/// value of each enum.
	/// </summary>
	public struct Dvbt2T2GeneralType
	{
		private Dvbt2Bandwidth m_Bandwidth;
		private bool m_ExtBandwidth;
		private Dvbt2FftMode m_FftMode;
		private Dvbt2GuardInterval m_GuardInterval;
		private Dvbt2L1Modulation m_L1Modulation;
		private int m_PilotPattern;
		private Dvbt2Papr m_Papr;
		private Dvbt2Miso m_Miso;
		private int m_NetworkId;
		private int m_T2SystemId;
		private int m_CellId;
		private int m_Frequency;

	#region Properties

		public Dvbt2Bandwidth Bandwidth { get { return m_Bandwidth; } set { m_Bandwidth = value; } }
		/// <summary>
		/// The one-byte MarshalAs attributes apply to the accessor's return value and parameter
		/// only, not to the layout of the m_ExtBandwidth field.
		/// </summary>
		public bool ExtBandwidth { [return: MarshalAs(UnmanagedType.U1)] get { return m_ExtBandwidth; } [param: MarshalAs(UnmanagedType.U1)] set { m_ExtBandwidth = value; } }
		public Dvbt2FftMode FftMode { get { return m_FftMode; } set { m_FftMode = value; } }
		public Dvbt2GuardInterval GuardInterval { get { return m_GuardInterval; } set { m_GuardInterval = value; } }
		public Dvbt2L1Modulation L1Modulation { get { return m_L1Modulation; } set { m_L1Modulation = value; } }
		public int PilotPattern { get { return m_PilotPattern; } set { m_PilotPattern = value; } }
		public Dvbt2Papr Papr { get { return m_Papr; } set { m_Papr = value; } }
		public Dvbt2Miso Miso { get { return m_Miso; } set { m_Miso = value; } }
		public int NetworkId { get { return m_NetworkId; } set { m_NetworkId = value; } }
		public int T2SystemId { get { return m_T2SystemId; } set { m_T2SystemId = value; } }
		public int CellId { get { return m_CellId; } set { m_CellId = value; } }
		public int Frequency { get { return m_Frequency; } set { m_Frequency = value; } }

	#endregion Properties


	#region Constructors

		/// <summary>
		/// Assigns all twelve fields in parameter order; networkId, t2SystemId, cellId and
		/// frequency are adjacent int parameters, so swapping them in a positional call still
		/// compiles.
		/// </summary>
		public Dvbt2T2GeneralType(Dvbt2Bandwidth bandwidth, [MarshalAs(UnmanagedType.U1)] bool extBandwidth, Dvbt2FftMode fftMode, Dvbt2GuardInterval guardInterval, Dvbt2L1Modulation l1Modulation, int pilotPattern, Dvbt2Papr papr, Dvbt2Miso miso, int networkId, int t2SystemId, int cellId, int frequency)
		{
			m_Bandwidth = bandwidth;
			m_ExtBandwidth = extBandwidth;
			m_FftMode = fftMode;
			m_GuardInterval = guardInterval;
			m_L1Modulation = l1Modulation;
			m_PilotPattern = pilotPattern;
			m_Papr = papr;
			m_Miso = miso;
			m_NetworkId = networkId;
			m_T2SystemId = t2SystemId;
			m_CellId = cellId;
			m_Frequency = frequency;
		}

	#endregion Constructors

	}

	/// <summary>
	/// Frame sizing as two ints kept without checks, so a zero or negative count is stored
	/// unchanged.
	/// </summary>
	public struct Dvbt2T2FrameType
	{
		private int m_NumT2Frames;
		private int m_NumDataSymbols;


	#region Properties

		public int NumT2Frames { get { return m_NumT2Frames; } set { m_NumT2Frames = value; } }
		public int NumDataSymbols { get { return m_NumDataSymbols; } set { m_NumDataSymbols = value; } }

	#endregion Properties


	#region Constructors

		public Dvbt2T2FrameType(int numT2Frames, int numDataSymbols)
		{
			m_NumT2Frames = numT2Frames;
			m_NumDataSymbols = numDataSymbols;
		}

	#endregion Constructors

	}

	/// <summary>
	/// FEF settings. Enable is a separate flag, so the other six values are kept whatever Enable
	/// holds; nothing here clears them when it is false.
	/// </summary>
	public struct Dvbt2FefType
	{
		private bool m_Enable;
		private int m_FefType;
		private int m_S1;
		private int m_S2;
		private Dvbt2FefSignal m_Signal;
		private int m_Length;
		private int m_Interval;


	#region Properties

		public bool Enable { [return: MarshalAs(UnmanagedType.U1)] get { return m_Enable; } [param: MarshalAs(UnmanagedType.U1)] set { m_Enable = value; } }
		public int FefType { get { return m_FefType; } set { m_FefType = value; } }
		public int S1 { get { return m_S1; } set { m_S1 = value; } }
		public int S2 { get { return m_S2; } set { m_S2 = value; } }
		public Dvbt2FefSignal Signal { get { return m_Signal; } set { m_Signal = value; } }
		public int Length { get { return m_Length; } set { m_Length = value; } }
		public int Interval { get { return m_Interval; } set { m_Interval = value; } }

	#endregion Properties


	#region Constructors

		/// <summary>
		/// fefType, s1 and s2 are consecutive int parameters, as are length and interval, so a
		/// positional call that swaps them still compiles.
		/// </summary>
		public Dvbt2FefType([MarshalAs(UnmanagedType.U1)] bool enable, int fefType, int s1, int s2, Dvbt2FefSignal signal, int length, int interval)
		{
			m_Enable = enable;
			m_FefType = fefType;
			m_S1 = s1;
			m_S2 = s2;
			m_Signal = signal;
			m_Length = length;
			m_Interval = interval;
		}

	#endregion Constructors

	}

	/// <summary>
	/// Settings for one PLP. IlType, IlLength and NumBlocks are plain ints; Issy, Hem and Rotation
	/// use one-byte accessor marshaling.
	/// </summary>
	public struct Dvbt2PlpType
	{
		private Dvbt2PlpModulation m_Modulation;
		private Dvbt2PlpCodeRate m_CodeRate;
		private Dvbt2PlpFec m_Fec;
		private int m_IlType;
		private int m_IlLength;
		private bool m_Issy;
		private bool m_Hem;
		private bool m_Rotation;
		private int m_NumBlocks;


	#region Properties

		public Dvbt2PlpModulation Modulation { get { return m_Modulation; } set { m_Modulation = value; } }
		public Dvbt2PlpCodeRate CodeRate { get { return m_CodeRate; } set { m_CodeRate = value; } }
		public Dvbt2PlpFec Fec { get { return m_Fec; } set { m_Fec = value; } }
		public int IlType { get { return m_IlType; } set { m_IlType = value; } }
		public int IlLength { get { return m_IlLength; } set { m_IlLength = value; } }
		public bool Issy { [return: MarshalAs(UnmanagedType.U1)] get { return m_Issy; } [param: MarshalAs(UnmanagedType.U1)] set { m_Issy = value; } }
		public bool Hem { [return: MarshalAs(UnmanagedType.U1)] get { return m_Hem; } [param: MarshalAs(UnmanagedType.U1)] set { m_Hem = value; } }
		public bool Rotation { [return: MarshalAs(UnmanagedType.U1)] get { return m_Rotation; } [param: MarshalAs(UnmanagedType.U1)] set { m_Rotation = value; } }
		public int NumBlocks { get { return m_NumBlocks; } set { m_NumBlocks = value; } }

	#endregion Properties


	#region Constructors

		/// <summary>
		/// Copies the nine arguments into their fields unchanged; ilType and ilLength are adjacent
		/// ints, and issy, hem and rotation are adjacent bools, so a positional swap among them is
		/// not flagged.
		/// </summary>
		public Dvbt2PlpType(Dvbt2PlpModulation modulation, Dvbt2PlpCodeRate codeRate, Dvbt2PlpFec fec, int ilType, int ilLength, [MarshalAs(UnmanagedType.U1)] bool issy, [MarshalAs(UnmanagedType.U1)] bool hem, [MarshalAs(UnmanagedType.U1)] bool rotation, int numBlocks)
		{
			m_Modulation = modulation;
			m_CodeRate = codeRate;
			m_Fec = fec;
			m_IlType = ilType;
			m_IlLength = ilLength;
			m_Issy = issy;
			m_Hem = hem;
			m_Rotation = rotation;
			m_NumBlocks = numBlocks;
		}

	#endregion Constructors

	}

	/// <summary>
	/// Top-level DVB-T2 set. Each property returns a copy, so to change the PLP code rate, read
	/// Plp0 into a local, set CodeRate, and assign the local back to Plp0.
	/// </summary>
	public struct Dvbt2Pars
	{
		private Dvbt2T2GeneralType m_General;
		private Dvbt2T2FrameType m_T2Frame;
		private Dvbt2FefType m_Fef;
		private Dvbt2PlpType m_Plp0;


	#region Properties

		public Dvbt2T2GeneralType General { get { return m_General; } set { m_General = value; } }
		public Dvbt2T2FrameType T2Frame { get { return m_T2Frame; } set { m_T2Frame = value; } }
		public Dvbt2FefType Fef { get { return m_Fef; } set { m_Fef = value; } }
		public Dvbt2PlpType Plp0 { get { return m_Plp0; } set { m_Plp0 = value; } }

	#endregion Properties


	#region Constructors

		/// <summary>
		/// Each argument is copied through a temporary into its field, General first and Plp0 last;
		/// as these are value copies, the order does not affect the result, and later edits to the
		/// caller's values do not reach this instance.
		/// </summary>
		public Dvbt2Pars(Dvbt2T2GeneralType general, Dvbt2T2FrameType t2Frame, Dvbt2FefType fef, Dvbt2PlpType plp0)
		{
			Dvbt2PlpType
				tmpPlp0;

			Dvbt2FefType
				tmpFef;

			Dvbt2T2FrameType
				tmpT2Frame;

			Dvbt2T2GeneralType
				tmpGeneral;

			tmpGeneral = general;
			m_General = tmpGeneral;
			tmpT2Frame = t2Frame;
			m_T2Frame = tmpT2Frame;
			tmpFef = fef;
			m_Fef = tmpFef;
			tmpPlp0 = plp0;
			m_Plp0 = tmpPlp0;
		}

	#endregion Constructors

	}

#endregion structures

}
