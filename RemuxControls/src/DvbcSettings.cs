/*
 * A fixed-size dialog that edits the settings of a QAM output: symbol rate, RF frequency, RF
 * level, modulation type and, for QAM-B only, interleaving. The constructor builds the controls,
 * and UserInit then fills them with DVB-C defaults. SetModStandard later retitles the form, swaps
 * the option lists and records the interface type in m_ItfType, which CreateSettingMsg and
 * SetQambInterleaving check. Callers push values in through the setters and attach handlers to the
 * child controls' change events. CreateSettingMsg reads the current selections back as a text
 * summary.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;
using ModType = GarleRio.Mux.CommonTypes.ModType;

namespace RemuxControls
{
	/// <summary>
	/// Summary description for DvbcSettings.
	/// </summary>
	public class DvbcSettings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button OkButton;
		private RemuxControls.Rate rate1;
		private RemuxControls.GenUpDown rfLevel;
		private RemuxControls.Rate rfRate;
		private RemuxControls.GenSelector genSelModType;
		private RemuxControls.GenSelector genSelInterleaving;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Holds the interface type chosen last; UserInit starts it at DvbcOut, and only QambOut
        /// changes what CreateSettingMsg and SetQambInterleaving do.
        /// </summary>
        private IoItfType m_ItfType;

		public DvbcSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because UserInit calls Init on the controls created
			// there.
			UserInit();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.OkButton = new System.Windows.Forms.Button();
			this.genSelInterleaving = new RemuxControls.GenSelector();
			this.genSelModType = new RemuxControls.GenSelector();
			this.rfRate = new RemuxControls.Rate();
			this.rfLevel = new RemuxControls.GenUpDown();
			this.rate1 = new RemuxControls.Rate();
			this.SuspendLayout();
			//
			// OkButton
			//
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(12, 164);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(75, 23);
			this.OkButton.TabIndex = 6;
			this.OkButton.Text = "OK";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			//
			// genSelInterleaving
			//
			this.genSelInterleaving.Location = new System.Drawing.Point(12, 119);
			this.genSelInterleaving.Name = "genSelInterleaving";
			this.genSelInterleaving.Size = new System.Drawing.Size(165, 21);
			this.genSelInterleaving.TabIndex = 5;
			//
			// genSelModType
			//
			this.genSelModType.Location = new System.Drawing.Point(25, 92);
			this.genSelModType.Name = "genSelModType";
			this.genSelModType.Size = new System.Drawing.Size(165, 21);
			this.genSelModType.TabIndex = 4;
			//
			// rfRate
			//
			this.rfRate.Location = new System.Drawing.Point(25, 38);
			this.rfRate.Name = "rfRate";
			this.rfRate.Size = new System.Drawing.Size(191, 20);
			this.rfRate.TabIndex = 2;
			//
			// rfLevel
			//
			this.rfLevel.Location = new System.Drawing.Point(25, 64);
			this.rfLevel.Name = "rfLevel";
			this.rfLevel.Size = new System.Drawing.Size(191, 22);
			this.rfLevel.TabIndex = 3;
			//
			// rate1
			//
			this.rate1.Location = new System.Drawing.Point(25, 12);
			this.rate1.Name = "rate1";
			this.rate1.Size = new System.Drawing.Size(191, 20);
			this.rate1.TabIndex = 1;
			//
			// DvbcSettings
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(225, 199);
			this.Controls.Add(this.genSelInterleaving);
			this.Controls.Add(this.genSelModType);
			this.Controls.Add(this.rfRate);
			this.Controls.Add(this.rfLevel);
			this.Controls.Add(this.rate1);
			this.Controls.Add(this.OkButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DvbcSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "QAM Settings";
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Gives the controls the same modulation list as SetModStandard's DvbcOut case, so the
        /// form has contents even if SetModStandard is never called; the interleaving selector is
        /// not initialised here.
        /// </summary>
        private void UserInit()
        {
            rate1.InitRate(false, "Sym rate", "bd", false, false, 0);
            rfRate.InitRate(false, "RF freq", "kHz", false, false, 0);
            // Builds 201 RF level steps: values run from 0 down to -1000, each paired with a
            // label.
            ValueType[] rfLevels = new ValueType[201];
            string[] rfLevelStrs = new string[201];
            int i;
            for (i = 0; i != rfLevels.Length; i++)
            {
                // Each value is in tenths of a dB, and the label divides by 10: for i = 3 the
                // value is -15 and the label is "-1.5"; for i = 200 it is -1000 and "-100.0".
                int level = -i * 5;
                rfLevels[i] = level;
                double dLevel = level / 10.0;
                rfLevelStrs[i] = dLevel.ToString("0.0");
            }
            rfLevel.Init("RF level", "dBm", rfLevels, rfLevelStrs, 0);

            m_ItfType = IoItfType.DvbcOut;
            // The values and labels are passed side by side, so the nth label belongs to the nth
            // value; reorder both together.
            object[] modTypes = { ModType.QAM16, ModType.QAM32, ModType.QAM64, ModType.QAM128, ModType.QAM256 };
            string[] modTypeStrs = { "QAM16", "QAM32", "QAM64", "QAM128", "QAM256" };
            genSelModType.Init("Mod type", modTypes, modTypeStrs, 0);
        }

        /// <summary>
        /// Switches the form between DVB-C, QAM-B and QAM-C; any other type only updates m_ItfType
        /// and leaves the title and lists as they were.
        /// </summary>
        public void SetModStandard(IoItfType ioItf)
        {
            m_ItfType = ioItf;
            switch (ioItf)
            {
                case IoItfType.DvbcOut:
                    Text = "DVB-C Settings";
                    object[] modTypes = { ModType.QAM16, ModType.QAM32, ModType.QAM64, ModType.QAM128, ModType.QAM256 };
                    String[] modTypeStrs = { "QAM16", "QAM32", "QAM64", "QAM128", "QAM256" };
                    genSelModType.Init("Mod type", modTypes, modTypeStrs, 0);
                    genSelInterleaving.Enable(false);
                    genSelInterleaving.Visible(false);
                    break;

                case IoItfType.QambOut:
                    Text = "QAM-B Settings";
                    // Re-initialises the symbol rate control, differing from the call in UserInit
                    // only in the fourth flag.
                    rate1.InitRate(false, "Sym rate", "bd", true, false, 0);
                    // QAM-B offers only QAM64 and QAM256.
                    object[] modTypes2 = { ModType.QAM64, ModType.QAM256 };
                    String[] modTypeStrs2 = { "QAM64", "QAM256" };
                    genSelModType.Init("Mod type", modTypes2, modTypeStrs2, 0);
                    // The 13 interleaving values pair by index with the 13 labels below; keep both
                    // arrays the same length and order.
                    object[]  interleaving = { QambInterleaving.I128_J1D,
                                                         QambInterleaving.I64_J2,
                                                         QambInterleaving.I32_J4,
                                                         QambInterleaving.I16_J8,
                                                         QambInterleaving.I8_J16,
                                                         QambInterleaving.I128_J1,
                                                         QambInterleaving.I128_J2,
                                                         QambInterleaving.I128_J3,
                                                         QambInterleaving.I128_J4,
                                                         QambInterleaving.I128_J5,
                                                         QambInterleaving.I128_J6,
                                                         QambInterleaving.I128_J7,
                                                         QambInterleaving.I128_J8};

                    String[] interleavingStrs = { "CW=0001 I=128 J=1",
                                                  "CW=0011 I=64  J=2",
                                                  "CW=0101 I=32  J=4",
                                                  "CW=0111 I=16  J=8",
                                                  "CW=1001 I=8   J=16",
                                                  "CW=0000 I=128 J=1",
                                                  "CW=0010 I=128 J=2",
                                                  "CW=0100 I=128 J=3",
                                                  "CW=0110 I=128 J=4",
                                                  "CW=1000 I=128 J=5",
                                                  "CW=1010 I=128 J=6",
                                                  "CW=1100 I=128 J=7",
                                                  "CW=1110 I=128 J=8"};
                    genSelInterleaving.Init("IL mode", interleaving, interleavingStrs, 0, 35, 48);
                    break;

                // QAM-C uses the same modulation list as DVB-C and likewise hides the interleaving
                // selector.
                case IoItfType.QamcOut:
                    Text = "QAM-C Settings";
                    // modTypes and modTypeStrs are declared in the DvbcOut section; C# scopes them
                    // to the whole switch block, so this section assigns to them rather than
                    // declaring new ones.
                    modTypes = new object[] { ModType.QAM16,
                                                ModType.QAM32,
                                                ModType.QAM64,
                                                ModType.QAM128,
                                                ModType.QAM256};
                    modTypeStrs = new String[] {"QAM16",
                                                 "QAM32",
                                                 "QAM64",
                                                 "QAM128",
                                                 "QAM256"};
                    genSelModType.Init("Mod type", modTypes, modTypeStrs, 0);
                    genSelInterleaving.Enable(false);
                    genSelInterleaving.Visible(false);
                    break;
            }
        }

        /// <summary>
        /// Builds the summary line by line: title, symbol rate, then RF frequency and RF level only
        /// if enabled, then modulation type, and for QAM-B the interleaving, e.g. "DVB-C
        /// Settings:\n  Symbol rate\t\t: &lt;rate&gt; bd\n  Modulation type\t\t: QAM64".
        /// </summary>
        public void CreateSettingMsg(ref String msg)
        {
            String modStr=null;
            String rfLevelStr = null;
            String interleavingStr = null;
            genSelModType.GetSelection(ref modStr);
            String rateStr = null;
            rate1.GetRate(ref rateStr);
            msg = Text + ":\n" +
                  "  Symbol rate\t\t: " + rateStr + " bd\n";
            // EnableRfFrequency sets this Control property, so a hidden frequency field drops out
            // of the summary.
            if (rfRate.Enabled)
            {
                String rfrateStr = null;
                rfRate.GetRate(ref rfrateStr);
                msg += "  RF freq\t\t\t: " + rfrateStr + " kHz\n";
            }
            // The level control keeps its own enabled state, toggled through EnableRfLevel rather
            // than Control.Enabled.
            if (rfLevel.IsEnabled())
            {
                rfLevelStr = null;
                rfLevel.GetSelection(ref rfLevelStr);
                msg += "  RF level\t\t\t: " + rfLevelStr + " dBm\n";
            }
            // No trailing newline here, so the interleaving line supplies its own leading "\n".
            msg += "  Modulation type\t\t: " + modStr;

            // Only the QambOut case gives the interleaving selector a list, so it is reported only
            // then.
            if (m_ItfType == IoItfType.QambOut)
            {
                interleavingStr = null;
                genSelInterleaving.GetSelection(ref interleavingStr);
                msg += "\n  Interleaving\t\t: " + interleavingStr;
            }
        }

        public void SetRate(int rate)
        {
            rate1.SetRate(rate);
        }

        /// <summary>
        /// Each call adds another subscription with +=; earlier handlers stay attached.
        /// </summary>
        public void SetRateChangedEventHandler(RemuxControls.Rate.NewRateEventHandler gEventHandler)
        {
            rate1.NewRateSet += gEventHandler;
        }

        public void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler)
        {
            rfLevel.OnNewGenUpDown += gEventHandler;
        }

        public void SetRfLevel(int level)
        {
            // Expects the tenths-of-a-dB units built in UserInit, e.g. -15 to show "-1.5".
            rfLevel.SetSelection((object)level);
        }

        public void EnableRfLevel(bool enable)
        {
            // Enable and Visible are set together, so a hidden level also drops out of
            // CreateSettingMsg.
            rfLevel.Enable(enable);
            rfLevel.Visible(enable);
        }

        public void SetRfRatekHz(int rfRatekHz)
        {
            rfRate.SetRate(rfRatekHz);
        }

        public void SetRfRateChangedEventHandler(RemuxControls.Rate.NewRateEventHandler gEventHandler)
        {
            rfRate.NewRateSet += gEventHandler;
        }

        public void EnableRfFrequency(bool enable)
        {
            rfRate.Enabled = enable;
            rfRate.Visible = enable;
        }

        public void SetQamModType(ModType Modulation)
        {
            genSelModType.SetSelection(Modulation);
        }

        public void SetQamModTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            genSelModType.OnNewGenSelector += gEventHandler;
        }

        /// <summary>
        /// Ignored outside QAM-B, because only SetModStandard's QambOut case loads the interleaving
        /// list.
        /// </summary>
        public void SetQambInterleaving(QambInterleaving interleaving)
        {
            if (m_ItfType == IoItfType.QambOut)
                genSelInterleaving.SetSelection(interleaving);
        }

        public void SetQambInterleavingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            genSelInterleaving.OnNewGenSelector += gEventHandler;
        }

        /// <summary>
        /// Hides rather than closes, so the form and its control values stay available for the next
        /// showing and for CreateSettingMsg.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            Hide();
        }
	}
}
