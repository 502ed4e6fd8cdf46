/*
 * Presents a fixed dialog for single-PLP DVB-T2 modulator settings, with selectors for bandwidth,
 * FFT size, guard interval and the PLP's modulation, code rate and FEC, plus RF frequency and
 * level controls the owner can hide. The full parameter set, including frame, FEF and identifier
 * fields that have no control, lives in m_Pars. SetModControl replaces it and pushes the six
 * selectable fields into the selectors; GetModControl copies it, overwrites those six fields from
 * the current selections and stores the result back. UserInit follows InitializeComponent, fills
 * the selectors and the RF level list, and seeds m_Pars. CheckValidity returns one bit per broken
 * rule, OR-ed together.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
	/// <summary>
	/// DVB-T2 modulator settings. The parameters are collected when OK is clicked
	/// (GetModControl) and checked with Dvbt2ParsType.CheckValidity.
	/// </summary>
	public class Dvbt2Settings : System.Windows.Forms.Form
	{
		/// <summary>
		/// DVB-T2 modulation parameters (ETSI EN 302 755), single PLP
		/// </summary>
		public struct Dvbt2ParsType
		{
			/// <summary>
			/// Only Bandwidth, FftMode and GuardInterval are set from the form; ExtBandwidth,
			/// L1Modulation, PilotPattern and the identifiers come through SetModControl or
			/// UserInit.
			/// </summary>
			public struct GeneralPars
			{
				public Dvbt2Bandwidth Bandwidth;
				public bool ExtBandwidth;
				public Dvbt2FftMode FftMode;
				public Dvbt2GuardInterval GuardInterval;
				public Dvbt2L1Modulation L1Modulation;
				public int PilotPattern;            // PP1..PP8
				public Dvbt2Papr Papr;
				public Dvbt2Miso Miso;
				public int NetworkId;
				public int T2SystemId;
				public int CellId;
				public int Frequency;
			}

			/// <summary>
			/// NumT2Frames is bounded to 1..255 by CheckValidity; NumDataSymbols is carried along
			/// but not checked there.
			/// </summary>
			public struct T2FramePars
			{
				public int NumT2Frames;
				public int NumDataSymbols;
			}

			/// <summary>
			/// Interval and Length are checked only while Enable is true, so a disabled FEF may
			/// hold any values.
			/// </summary>
			public struct FefPars
			{
				public bool Enable;
				public int FefType;
				public int S1;
				public int S2;
				public Dvbt2FefSignal Signal;
				public int Length;
				public int Interval;
			}

			/// <summary>
			/// Modulation, CodeRate and Fec follow the selectors; the remaining PLP fields come
			/// from SetModControl or the defaults.
			/// </summary>
			public struct PlpPars
			{
				public Dvbt2PlpModulation Modulation;
				public Dvbt2PlpCodeRate CodeRate;
				public Dvbt2PlpFec Fec;
				public int IlType;
				public int IlLength;
				public bool Issy;
				public bool Hem;
				public bool Rotation;
				public int NumBlocks;
			}

			public GeneralPars General;
			public T2FramePars T2Frame;
			public FefPars Fef;
			public PlpPars Plp0;

			// Bits of the CheckValidity result
			public const uint InvalidGuardInterval = 0x01;  // guard interval not allowed with the FFT size
			public const uint InvalidExtBandwidth = 0x02;   // extended carrier mode needs FFT 8K or more
			public const uint InvalidPilotPattern = 0x04;   // not PP1..PP8
			public const uint InvalidNumT2Frames = 0x08;    // not 1..255
			public const uint InvalidFef = 0x10;            // FEF interval not 1..255 or no FEF length
			public const uint InvalidId = 0x20;             // network, T2 system or cell id not 16 bits

			/// <summary>
			/// Returns 0 when the parameters are valid, else the Invalid... bits of the faults
			/// </summary>
			public uint CheckValidity()
			{
				uint mask = 0;
				bool giOk;
				// Allowed guard intervals depend on the FFT size: FFT_1K rejects G_1_128 and
				// G_1_32, FFT_2K accepts G_1_32 but rejects G_19_256, and FFT_32K accepts
				// everything except G_1_4.
				switch (General.FftMode)
				{
					case Dvbt2FftMode.FFT_1K:
						giOk = General.GuardInterval == Dvbt2GuardInterval.G_1_16 || General.GuardInterval == Dvbt2GuardInterval.G_1_8
							|| General.GuardInterval == Dvbt2GuardInterval.G_1_4;
						break;
					case Dvbt2FftMode.FFT_2K:
					case Dvbt2FftMode.FFT_4K:
						giOk = General.GuardInterval == Dvbt2GuardInterval.G_1_32 || General.GuardInterval == Dvbt2GuardInterval.G_1_16
							|| General.GuardInterval == Dvbt2GuardInterval.G_1_8 || General.GuardInterval == Dvbt2GuardInterval.G_1_4;
						break;
					case Dvbt2FftMode.FFT_32K:
						giOk = General.GuardInterval != Dvbt2GuardInterval.G_1_4;
						break;
					// Every FFT size not named above, FFT_8K and FFT_16K among them, accepts any
					// guard interval here.
					default:
						giOk = true;
						break;
				}
				if (!giOk)
					mask |= InvalidGuardInterval;
				// The comparison relies on the enum's numeric order placing FFT_1K, FFT_2K and
				// FFT_4K below FFT_8K.
				if (General.ExtBandwidth && General.FftMode < Dvbt2FftMode.FFT_8K)
					mask |= InvalidExtBandwidth;
				if (General.PilotPattern < 1 || General.PilotPattern > 8)
					mask |= InvalidPilotPattern;
				// The UserInit default of 2 passes; 0 or 256 sets InvalidNumT2Frames.
				if (T2Frame.NumT2Frames < 1 || T2Frame.NumT2Frames > 255)
					mask |= InvalidNumT2Frames;
				// An enabled FEF with Interval 0, Interval 256 or Length 0 sets InvalidFef; with
				// Enable false neither value is looked at.
				if (Fef.Enable && (Fef.Interval < 1 || Fef.Interval > 255 || Fef.Length <= 0))
					mask |= InvalidFef;
				// Masking with ~0xFFFF flags any value outside 0..65535, negatives included; a
				// cell id of 65536 sets InvalidId.
				if ((General.NetworkId & ~0xFFFF) != 0 || (General.T2SystemId & ~0xFFFF) != 0 || (General.CellId & ~0xFFFF) != 0)
					mask |= InvalidId;
				// Faults combine: FFT_1K with G_1_128 and PilotPattern 0 returns 0x01 | 0x04 =
				// 0x05.
				return mask;
			}
		}

		private RemuxControls.Rate rfRate;
		private RemuxControls.GenUpDown rfLevel;
		private RemuxControls.GenSelector genSelBandwidth;
		private RemuxControls.GenSelector genSelFftMode;
		private RemuxControls.GenSelector genSelGuard;
		private RemuxControls.GenSelector genSelPlpMod;
		private RemuxControls.GenSelector genSelPlpCodeRate;
		private RemuxControls.GenSelector genSelPlpFec;
		private System.Windows.Forms.Button OkButton;
		private System.ComponentModel.Container components = null;

		// Parameters not shown in the form are kept as set
		private Dvbt2ParsType m_Pars;

		public Dvbt2Settings()
		{
			// UserInit fills controls that InitializeComponent creates, so this order is required.
			InitializeComponent();
			UserInit();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.rfRate = new RemuxControls.Rate();
			this.rfLevel = new RemuxControls.GenUpDown();
			this.genSelBandwidth = new RemuxControls.GenSelector();
			this.genSelFftMode = new RemuxControls.GenSelector();
			this.genSelGuard = new RemuxControls.GenSelector();
			this.genSelPlpMod = new RemuxControls.GenSelector();
			this.genSelPlpCodeRate = new RemuxControls.GenSelector();
			this.genSelPlpFec = new RemuxControls.GenSelector();
			this.OkButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rfRate
			// 
			this.rfRate.Location = new System.Drawing.Point(12, 12);
			this.rfRate.Name = "rfRate";
			this.rfRate.Size = new System.Drawing.Size(191, 20);
			this.rfRate.TabIndex = 0;
			// 
			// rfLevel
			// 
			this.rfLevel.Location = new System.Drawing.Point(12, 38);
			this.rfLevel.Name = "rfLevel";
			this.rfLevel.Size = new System.Drawing.Size(205, 22);
			this.rfLevel.TabIndex = 1;
			// 
			// genSelBandwidth
			// 
			this.genSelBandwidth.Location = new System.Drawing.Point(12, 66);
			this.genSelBandwidth.Name = "genSelBandwidth";
			this.genSelBandwidth.Size = new System.Drawing.Size(205, 21);
			this.genSelBandwidth.TabIndex = 2;
			// 
			// genSelFftMode
			// 
			this.genSelFftMode.Location = new System.Drawing.Point(12, 93);
			this.genSelFftMode.Name = "genSelFftMode";
			this.genSelFftMode.Size = new System.Drawing.Size(205, 21);
			this.genSelFftMode.TabIndex = 3;
			// 
			// genSelGuard
			// 
			this.genSelGuard.Location = new System.Drawing.Point(12, 120);
			this.genSelGuard.Name = "genSelGuard";
			this.genSelGuard.Size = new System.Drawing.Size(205, 21);
			this.genSelGuard.TabIndex = 4;
			// 
			// genSelPlpMod
			// 
			this.genSelPlpMod.Location = new System.Drawing.Point(12, 147);
			this.genSelPlpMod.Name = "genSelPlpMod";
			this.genSelPlpMod.Size = new System.Drawing.Size(205, 21);
			this.genSelPlpMod.TabIndex = 5;
			// 
			// genSelPlpCodeRate
			// 
			this.genSelPlpCodeRate.Location = new System.Drawing.Point(12, 174);
			this.genSelPlpCodeRate.Name = "genSelPlpCodeRate";
			this.genSelPlpCodeRate.Size = new System.Drawing.Size(205, 21);
			this.genSelPlpCodeRate.TabIndex = 6;
			// 
			// genSelPlpFec
			// 
			this.genSelPlpFec.Location = new System.Drawing.Point(12, 201);
			this.genSelPlpFec.Name = "genSelPlpFec";
			this.genSelPlpFec.Size = new System.Drawing.Size(205, 21);
			this.genSelPlpFec.TabIndex = 7;
			// 
			// OkButton
			// 
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(12, 232);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(75, 23);
			this.OkButton.TabIndex = 8;
			this.OkButton.Text = "OK";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// Dvbt2Settings
			// 
			this.AcceptButton = this.OkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(229, 267);
			this.Controls.Add(this.rfRate);
			this.Controls.Add(this.rfLevel);
			this.Controls.Add(this.genSelBandwidth);
			this.Controls.Add(this.genSelFftMode);
			this.Controls.Add(this.genSelGuard);
			this.Controls.Add(this.genSelPlpMod);
			this.Controls.Add(this.genSelPlpCodeRate);
			this.Controls.Add(this.genSelPlpFec);
			this.Controls.Add(this.OkButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Dvbt2Settings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "DVB-T2 Settings";
			this.ResumeLayout(false);
		}
		#endregion

		//*****************************************************************************
		// Init
		//
		void UserInit()
		{
			rfRate.InitRate(false, "RF freq", "kHz", false, false, 0);

			int i;
			object[] RfLevels = new object[201];
			string[] RfLevelsStr = new string[201];
			for (i = 0; i < RfLevels.Length; i++)
			{
				// Gives -5·i tenths of a dBm, 201 steps of 0.5 dB from 0 down to -100.0 dBm; i = 7
				// gives -70 / 2 = -35, shown as "-3.5".
				RfLevels[i] = -i * 10 / 2;			// integer in 0.1 dBm
				// Unboxed to int and divided as double so the half-dB step keeps its decimal
				// digit.
				RfLevelsStr[i] = ((double)(int)RfLevels[i] / 10).ToString("0.0");	//string in dBm
			}
			rfLevel.Init("RF level", "dBm", RfLevels, RfLevelsStr, 0);

			genSelBandwidth.Init("Bandwidth", new object[] { Dvbt2Bandwidth.BW_1_7MHZ, Dvbt2Bandwidth.BW_5MHZ, Dvbt2Bandwidth.BW_6MHZ,
				Dvbt2Bandwidth.BW_7MHZ, Dvbt2Bandwidth.BW_8MHZ, Dvbt2Bandwidth.BW_10MHZ },
				new string[] { "1.7 MHz", "5 MHz", "6 MHz", "7 MHz", "8 MHz", "10 MHz" }, 4);
			genSelFftMode.Init("FFT mode", new object[] { Dvbt2FftMode.FFT_1K, Dvbt2FftMode.FFT_2K, Dvbt2FftMode.FFT_4K,
				Dvbt2FftMode.FFT_8K, Dvbt2FftMode.FFT_16K, Dvbt2FftMode.FFT_32K },
				new string[] { "1K", "2K", "4K", "8K", "16K", "32K" }, 5);
			genSelGuard.Init("Guard interval", new object[] { Dvbt2GuardInterval.G_1_128, Dvbt2GuardInterval.G_1_32, Dvbt2GuardInterval.G_1_16,
				Dvbt2GuardInterval.G_19_256, Dvbt2GuardInterval.G_1_8, Dvbt2GuardInterval.G_19_128, Dvbt2GuardInterval.G_1_4 },
				new string[] { "1/128", "1/32", "1/16", "19/256", "1/8", "19/128", "1/4" }, 0);
			genSelPlpMod.Init("PLP modulation", new object[] { Dvbt2PlpModulation.QPSK, Dvbt2PlpModulation.QAM16,
				Dvbt2PlpModulation.QAM64, Dvbt2PlpModulation.QAM256 },
				new string[] { "QPSK", "16-QAM", "64-QAM", "256-QAM" }, 3);
			genSelPlpCodeRate.Init("PLP code rate", new object[] { Dvbt2PlpCodeRate.CR_1_2, Dvbt2PlpCodeRate.CR_3_5, Dvbt2PlpCodeRate.CR_2_3,
				Dvbt2PlpCodeRate.CR_3_4, Dvbt2PlpCodeRate.CR_4_5, Dvbt2PlpCodeRate.CR_5_6 },
				new string[] { "1/2", "3/5", "2/3", "3/4", "4/5", "5/6" }, 2);
			genSelPlpFec.Init("PLP FEC", new object[] { Dvbt2PlpFec.LDPC_16K, Dvbt2PlpFec.LDPC_64K },
				new string[] { "16K LDPC", "64K LDPC" }, 1);

			// The selections are taken over when OK is clicked
			GenSelector.NewGenSelectorEventHandler accept = new GenSelector.NewGenSelectorEventHandler(Selection_Changed);
			// One shared delegate makes every selector accept every new choice, even an FFT and
			// guard pair that CheckValidity would flag; m_Pars changes only in GetModControl.
			genSelBandwidth.OnNewGenSelector += accept;
			genSelFftMode.OnNewGenSelector += accept;
			genSelGuard.OnNewGenSelector += accept;
			genSelPlpMod.OnNewGenSelector += accept;
			genSelPlpCodeRate.OnNewGenSelector += accept;
			genSelPlpFec.OnNewGenSelector += accept;

			m_Pars = new Dvbt2ParsType();
			m_Pars.General.L1Modulation = Dvbt2L1Modulation.QAM16;
			// PP7, two frames, a disabled FEF and ids of 0 pass their checks, so these defaults
			// can fail CheckValidity only through a clash between the selected FFT size and guard
			// interval.
			m_Pars.General.PilotPattern = 7;
			m_Pars.T2Frame.NumT2Frames = 2;
			m_Pars.T2Frame.NumDataSymbols = 59;
			m_Pars.Plp0.NumBlocks = 202;
			// Passing m_Pars by reference fills its bandwidth, FFT, guard and PLP fields in place
			// from the selectors' current choices.
			GetModControl(ref m_Pars);
		}

		void Selection_Changed(object sender, GenSelector.NewGenSelectorEventArgs e)
		{
			e.Accepted = true;
		}

		//*****************************************************************************
		// Create settings text message that can be used in setting verification message box
		//
		public void CreateSettingMsg(ref string msg)
		{
			string str = null;
			// Assigning rather than appending discards whatever the caller passed in; the header
			// is the form title.
			msg = this.Text + ":\n";
			if (rfRate.Enabled)
			{
				rfRate.GetRate(ref str);
				msg += "  RF freq\t\t\t: " + str + " kHz\n";
			}
			// The RF lines appear only while their controls are enabled, as set by
			// EnableRfFrequency and EnableRfLevel.
			if (rfLevel.IsEnabled())
			{
				rfLevel.GetSelection(ref str);
				msg += "  RF level\t\t\t: " + str + " dBm\n";
			}
			genSelBandwidth.GetSelection(ref str);
			msg += "  Bandwidth\t\t: " + str + "\n";
			genSelFftMode.GetSelection(ref str);
			msg += "  FFT mode\t\t: " + str + "\n";
			genSelGuard.GetSelection(ref str);
			msg += "  Guard interval\t\t: " + str + "\n";
			genSelPlpMod.GetSelection(ref str);
			msg += "  PLP modulation\t\t: " + str + "\n";
			genSelPlpCodeRate.GetSelection(ref str);
			msg += "  PLP code rate\t\t: " + str + "\n";
			genSelPlpFec.GetSelection(ref str);
			// The last line gets no trailing newline.
			msg += "  PLP FEC\t\t\t: " + str;
		}

		//*****************************************************************************
		// Set the modulation parameters (a Dvbt2ParsType)
		//
		public void SetModControl(System.ValueType t2Pars)
		{
			// The unboxing cast throws unless t2Pars holds a Dvbt2ParsType; keeping the whole
			// struct preserves frame, FEF and id fields for the next GetModControl.
			m_Pars = (Dvbt2ParsType)t2Pars;
			genSelBandwidth.SetSelection(m_Pars.General.Bandwidth);
			genSelFftMode.SetSelection(m_Pars.General.FftMode);
			genSelGuard.SetSelection(m_Pars.General.GuardInterval);
			genSelPlpMod.SetSelection(m_Pars.Plp0.Modulation);
			genSelPlpCodeRate.SetSelection(m_Pars.Plp0.CodeRate);
			genSelPlpFec.SetSelection(m_Pars.Plp0.Fec);
		}

		//*****************************************************************************
		// Get the modulation parameters as selected in the form
		//
		public void GetModControl(ref Dvbt2ParsType t2Pars)
		{
			object sel = null;
			// Starting from m_Pars carries over every field the form does not show.
			t2Pars = m_Pars;
			genSelBandwidth.GetSelection(ref sel);
			t2Pars.General.Bandwidth = (Dvbt2Bandwidth)sel;
			genSelFftMode.GetSelection(ref sel);
			// The casts work because Init was given these enum values as the selector items.
			t2Pars.General.FftMode = (Dvbt2FftMode)sel;
			genSelGuard.GetSelection(ref sel);
			t2Pars.General.GuardInterval = (Dvbt2GuardInterval)sel;
			genSelPlpMod.GetSelection(ref sel);
			t2Pars.Plp0.Modulation = (Dvbt2PlpModulation)sel;
			genSelPlpCodeRate.GetSelection(ref sel);
			t2Pars.Plp0.CodeRate = (Dvbt2PlpCodeRate)sel;
			genSelPlpFec.GetSelection(ref sel);
			t2Pars.Plp0.Fec = (Dvbt2PlpFec)sel;
			// Writing back keeps m_Pars equal to what was returned, so the next call starts from
			// the current choices.
			m_Pars = t2Pars;
		}

		public void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler)
		{
			rfLevel.OnNewGenUpDown += gEventHandler;
		}

		public void SetRfLevel(int level)
		{
			rfLevel.SetSelection((object)level);
		}

		public void EnableRfLevel(bool enable)
		{
			rfLevel.Enable(enable);
			// Disabling drops the level line from CreateSettingMsg; hiding removes the control
			// from the dialog.
			rfLevel.Visible(enable);
		}

		public void SetRfRatekHz(int rfRatekHz)
		{
			rfRate.SetRate(rfRatekHz);
		}

		public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
		{
			rfRate.NewRateSet += gEventHandler;
		}

		public void EnableRfFrequency(bool enable)
		{
			rfRate.Enabled = enable;
			rfRate.Visible = enable;
		}

		void OkButton_Click(object sender, System.EventArgs e)
		{
			// Only hides the form; the instance and its selections stay alive, so the owner can
			// still read them through GetModControl and show the same dialog again.
			this.Hide();
		}
	}
}
