/*
 * Presents a fixed dialog for DVB-C2 modulator settings, with selectors for bandwidth, guard
 * interval and the PLP's modulation, code rate and FEC, plus RF frequency and level controls that
 * the owner can hide. The full parameter set lives in m_Pars. SetModControl replaces it and pushes
 * the five selectable fields into the selectors. GetModControl starts from it, overwrites those
 * five fields with the current selections and stores the result back, so fields without a control
 * pass through unchanged. UserInit must run after InitializeComponent, and it ends by seeding
 * m_Pars from defaults plus the selectors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
	/// <summary>
	/// DVB-C2 modulator settings. The parameters are collected when OK is clicked
	/// (GetModControl) and checked with Dvbc2ParsType.CheckValidity.
	/// </summary>
	public class Dvbc2Settings : System.Windows.Forms.Form
	{
		/// <summary>
		/// DVB-C2 modulation parameters (ETSI EN 302 769), one data slice with one PLP
		/// </summary>
		public struct Dvbc2ParsType
		{
			/// <summary>
			/// Channel-wide values; only Bandwidth and GuardInterval are set from this form, the
			/// rest come from SetModControl or the UserInit defaults.
			/// </summary>
			public struct GeneralPars
			{
				public Dvbc2Bandwidth Bandwidth;
				public int C2Bandwidth;
				public int StartFrequency;
				public Dvbc2GuardInterval GuardInterval;
				public bool ReservedTone;
				public Dvbc2L1TiMode L1TiMode;
				public int NetworkId;
				public int C2SystemId;
			}

			public struct PlpPars
			{
				public Dvbc2PlpModulation Modulation;
				public Dvbc2PlpCodeRate CodeRate;
				public Dvbc2PlpFec Fec;
				public bool Issy;
				public int IssyBufs;
				public bool Hem;
				public bool Npd;
				public int HeaderCounter;
				public BitrateType TsRate;
			}

			/// <summary>
			/// Single data slice; TunePosition and the two offsets are the fields CheckValidity
			/// bounds, while Plp0 carries the selectable modulation, code rate and FEC.
			/// </summary>
			public struct DSlicePars
			{
				public Dvbc2DSliceType Type;
				public int TunePosition;
				public int OffsetLeft;
				public int OffsetRight;
				public Dvbc2DSliceFecHdr FecHdr;
				public Dvbc2DSliceTiDepth TiDepth;
				public PlpPars Plp0;
			}

			public GeneralPars General;
			public DSlicePars DSlice0;

			// Bits of the CheckValidity result
			public const uint InvalidId = 0x01;             // network or C2 system id not 16 bits
			public const uint InvalidTunePosition = 0x02;   // not 13 bits
			public const uint InvalidOffset = 0x04;         // data slice offsets not 8 bits signed, or left above right

			/// <summary>
			/// Returns 0 when the parameters are valid, else the Invalid... bits of the faults
			/// </summary>
			public uint CheckValidity()
			{
				uint mask = 0;
				// Masking with ~0xFFFF leaves bits set for anything outside 0..65535, so negatives
				// fail too; 70000 (0x11170) keeps 0x10000 and sets InvalidId, while 65535 passes.
				if ((General.NetworkId & ~0xFFFF) != 0 || (General.C2SystemId & ~0xFFFF) != 0)
					mask |= InvalidId;
				// Same test for 13 bits: 0..8191 passes, so the default 1704 is valid and 8192 is
				// not.
				if ((DSlice0.TunePosition & ~0x1FFF) != 0)
					mask |= InvalidTunePosition;
				// Each offset must fit a signed byte and the left edge may not lie right of the
				// right edge; left 10 with right 5 sets InvalidOffset although both are in range.
				if (DSlice0.OffsetLeft < -128 || DSlice0.OffsetLeft > 127 || DSlice0.OffsetRight < -128 || DSlice0.OffsetRight > 127
					|| DSlice0.OffsetLeft > DSlice0.OffsetRight)
					mask |= InvalidOffset;
				// Faults accumulate, so a tune position of 9000 together with offsets 10 and 5
				// returns 0x06.
				return mask;
			}
		}

		private RemuxControls.Rate rfRate;
		private RemuxControls.GenUpDown rfLevel;
		private RemuxControls.GenSelector genSelBandwidth;
		private RemuxControls.GenSelector genSelGuard;
		private RemuxControls.GenSelector genSelPlpMod;
		private RemuxControls.GenSelector genSelPlpCodeRate;
		private RemuxControls.GenSelector genSelPlpFec;
		private System.Windows.Forms.Button OkButton;
		private System.ComponentModel.Container components = null;

		// Parameters not shown in the form are kept as set
		private Dvbc2ParsType m_Pars;

		public Dvbc2Settings()
		{
			// UserInit calls Init on controls that InitializeComponent creates, so this order is
			// required.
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
			// genSelGuard
			// 
			this.genSelGuard.Location = new System.Drawing.Point(12, 93);
			this.genSelGuard.Name = "genSelGuard";
			this.genSelGuard.Size = new System.Drawing.Size(205, 21);
			this.genSelGuard.TabIndex = 4;
			// 
			// genSelPlpMod
			// 
			this.genSelPlpMod.Location = new System.Drawing.Point(12, 120);
			this.genSelPlpMod.Name = "genSelPlpMod";
			this.genSelPlpMod.Size = new System.Drawing.Size(205, 21);
			this.genSelPlpMod.TabIndex = 5;
			// 
			// genSelPlpCodeRate
			// 
			this.genSelPlpCodeRate.Location = new System.Drawing.Point(12, 147);
			this.genSelPlpCodeRate.Name = "genSelPlpCodeRate";
			this.genSelPlpCodeRate.Size = new System.Drawing.Size(205, 21);
			this.genSelPlpCodeRate.TabIndex = 6;
			// 
			// genSelPlpFec
			// 
			this.genSelPlpFec.Location = new System.Drawing.Point(12, 174);
			this.genSelPlpFec.Name = "genSelPlpFec";
			this.genSelPlpFec.Size = new System.Drawing.Size(205, 21);
			this.genSelPlpFec.TabIndex = 7;
			// 
			// OkButton
			// 
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(12, 205);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(75, 23);
			this.OkButton.TabIndex = 8;
			this.OkButton.Text = "OK";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// Dvbc2Settings
			// 
			this.AcceptButton = this.OkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(229, 240);
			this.Controls.Add(this.rfRate);
			this.Controls.Add(this.rfLevel);
			this.Controls.Add(this.genSelBandwidth);
			this.Controls.Add(this.genSelGuard);
			this.Controls.Add(this.genSelPlpMod);
			this.Controls.Add(this.genSelPlpCodeRate);
			this.Controls.Add(this.genSelPlpFec);
			this.Controls.Add(this.OkButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Dvbc2Settings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "DVB-C2 Settings";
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
				// Gives -5·i tenths of a dBm, 201 steps of 0.5 dB from 0 down to -100.0 dBm; for i
				// = 3 it is -30 / 2 = -15, shown as "-1.5".
				RfLevels[i] = -i * 10 / 2;			// integer in 0.1 dBm
				// Unboxed to int and divided as double so the half-dB step keeps its decimal
				// digit.
				RfLevelsStr[i] = ((double)(int)RfLevels[i] / 10).ToString("0.0");	//string in dBm
			}
			rfLevel.Init("RF level", "dBm", RfLevels, RfLevelsStr, 0);

			genSelBandwidth.Init("Bandwidth", new object[] { Dvbc2Bandwidth.BW_6MHZ, Dvbc2Bandwidth.BW_8MHZ },
				new string[] { "6 MHz", "8 MHz" }, 1);
			genSelGuard.Init("Guard interval", new object[] { Dvbc2GuardInterval.G_1_128, Dvbc2GuardInterval.G_1_64 },
				new string[] { "1/128", "1/64" }, 0);
			genSelPlpMod.Init("PLP modulation", new object[] { Dvbc2PlpModulation.QAM16, Dvbc2PlpModulation.QAM64,
				Dvbc2PlpModulation.QAM256, Dvbc2PlpModulation.QAM1024, Dvbc2PlpModulation.QAM4096 },
				new string[] { "16-QAM", "64-QAM", "256-QAM", "1024-QAM", "4096-QAM" }, 3);
			genSelPlpCodeRate.Init("PLP code rate", new object[] { Dvbc2PlpCodeRate.CR_2_3, Dvbc2PlpCodeRate.CR_3_4,
				Dvbc2PlpCodeRate.CR_4_5, Dvbc2PlpCodeRate.CR_5_6, Dvbc2PlpCodeRate.CR_8_9_OR_9_10 },
				new string[] { "2/3", "3/4", "4/5", "5/6", "8/9 (16K), 9/10 (64K)" }, 3);
			genSelPlpFec.Init("PLP FEC", new object[] { Dvbc2PlpFec.LDPC_16K, Dvbc2PlpFec.LDPC_64K },
				new string[] { "16K LDPC", "64K LDPC" }, 1);

			// The selections are taken over when OK is clicked
			GenSelector.NewGenSelectorEventHandler accept = new GenSelector.NewGenSelectorEventHandler(Selection_Changed);
			// One shared delegate makes every selector accept every new choice; nothing in m_Pars
			// changes until GetModControl runs.
			genSelBandwidth.OnNewGenSelector += accept;
			genSelGuard.OnNewGenSelector += accept;
			genSelPlpMod.OnNewGenSelector += accept;
			genSelPlpCodeRate.OnNewGenSelector += accept;
			genSelPlpFec.OnNewGenSelector += accept;

			m_Pars = new Dvbc2ParsType();
			m_Pars.General.C2Bandwidth = 3408;		// 8 MHz in units of the carrier spacing
			// 1704 is half of 3408, and with offsets of ±106 and both ids left at 0 these defaults
			// pass every CheckValidity test.
			m_Pars.DSlice0.TunePosition = 1704;
			m_Pars.DSlice0.OffsetLeft = -106;
			m_Pars.DSlice0.OffsetRight = 106;
			// Passing m_Pars by reference lets GetModControl overwrite the five selector fields in
			// place, so the initial set matches what the selectors show.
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
			// The RF lines appear only while their controls are enabled, as set by
			// EnableRfFrequency and EnableRfLevel.
			if (rfRate.Enabled)
			{
				rfRate.GetRate(ref str);
				msg += "  RF freq\t\t\t: " + str + " kHz\n";
			}
			if (rfLevel.IsEnabled())
			{
				rfLevel.GetSelection(ref str);
				msg += "  RF level\t\t\t: " + str + " dBm\n";
			}
			genSelBandwidth.GetSelection(ref str);
			msg += "  Bandwidth\t\t: " + str + "\n";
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
		// Set the modulation parameters (a Dvbc2ParsType)
		//
		public void SetModControl(System.ValueType c2Pars)
		{
			// The unboxing cast throws unless c2Pars holds a Dvbc2ParsType; the whole struct is
			// kept so fields without a control survive into the next GetModControl.
			m_Pars = (Dvbc2ParsType)c2Pars;
			genSelBandwidth.SetSelection(m_Pars.General.Bandwidth);
			genSelGuard.SetSelection(m_Pars.General.GuardInterval);
			genSelPlpMod.SetSelection(m_Pars.DSlice0.Plp0.Modulation);
			genSelPlpCodeRate.SetSelection(m_Pars.DSlice0.Plp0.CodeRate);
			genSelPlpFec.SetSelection(m_Pars.DSlice0.Plp0.Fec);
		}

		//*****************************************************************************
		// Get the modulation parameters as selected in the form
		//
		public void GetModControl(ref Dvbc2ParsType c2Pars)
		{
			object sel = null;
			// Starting from m_Pars carries over every field the form does not show.
			c2Pars = m_Pars;
			genSelBandwidth.GetSelection(ref sel);
			// The cast works because Init was given these enum values as the selector items.
			c2Pars.General.Bandwidth = (Dvbc2Bandwidth)sel;
			genSelGuard.GetSelection(ref sel);
			c2Pars.General.GuardInterval = (Dvbc2GuardInterval)sel;
			genSelPlpMod.GetSelection(ref sel);
			c2Pars.DSlice0.Plp0.Modulation = (Dvbc2PlpModulation)sel;
			genSelPlpCodeRate.GetSelection(ref sel);
			c2Pars.DSlice0.Plp0.CodeRate = (Dvbc2PlpCodeRate)sel;
			genSelPlpFec.GetSelection(ref sel);
			c2Pars.DSlice0.Plp0.Fec = (Dvbc2PlpFec)sel;
			// Writing back keeps m_Pars equal to what was returned, so the next call starts from
			// the current choices.
			m_Pars = c2Pars;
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
