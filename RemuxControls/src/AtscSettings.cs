using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RemuxControls
{
	public class AtscSettings : System.Windows.Forms.Form
	{
		private RemuxControls.GenSelector genSelConstType;
		private RemuxControls.Rate rfRate;
		private RemuxControls.GenUpDown rfLevel;
		private RemuxControls.Rate symRate;
		private System.Windows.Forms.Button OkButton;
		private System.ComponentModel.Container components;

		// ATSC modulation parameters
		GarleRio.Mux.CommonTypes.AtscModPar m_AtscConstellation;

		public AtscSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			UserInit();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.OkButton = new System.Windows.Forms.Button();
			this.genSelConstType = new RemuxControls.GenSelector();
			this.rfRate = new RemuxControls.Rate();
			this.rfLevel = new RemuxControls.GenUpDown();
			this.symRate = new RemuxControls.Rate();
			this.SuspendLayout();
			// 
			// OkButton
			// 
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(12, 137);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(75, 23);
			this.OkButton.TabIndex = 10;
			this.OkButton.Text = "OK";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// genSelConstType
			// 
			this.genSelConstType.Location = new System.Drawing.Point(12, 92);
			this.genSelConstType.Name = "genSelConstType";
			this.genSelConstType.Size = new System.Drawing.Size(205, 21);
			this.genSelConstType.TabIndex = 9;
			// 
			// rfRate
			// 
			this.rfRate.Location = new System.Drawing.Point(12, 38);
			this.rfRate.Name = "rfRate";
			this.rfRate.Size = new System.Drawing.Size(191, 20);
			this.rfRate.TabIndex = 7;
			// 
			// rfLevel
			// 
			this.rfLevel.Location = new System.Drawing.Point(12, 64);
			this.rfLevel.Name = "rfLevel";
			this.rfLevel.Size = new System.Drawing.Size(205, 22);
			this.rfLevel.TabIndex = 8;
			// 
			// symRate
			// 
			this.symRate.Location = new System.Drawing.Point(12, 12);
			this.symRate.Name = "symRate";
			this.symRate.Size = new System.Drawing.Size(191, 20);
			this.symRate.TabIndex = 6;
			// 
			// AtscSettings
			// 
			this.AcceptButton = this.OkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(215, 172);
			this.Controls.Add(this.genSelConstType);
			this.Controls.Add(this.rfRate);
			this.Controls.Add(this.rfLevel);
			this.Controls.Add(this.symRate);
			this.Controls.Add(this.OkButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AtscSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "ATSC Settings";
			this.ResumeLayout(false);

		}
		#endregion

		//*****************************************************************************
		// Init
		//
		void UserInit()
		{
			//
			// init symbol rate box
			//
			symRate.InitRate(false, "Sym rate", "bd", true, false, 0);	// tag not editable

			//
			// init RF rate box
			//
			rfRate.InitRate(false, "RF freq", "kHz", false, false, 0);	// content not editable
			
			//
			// init RF level box
			//
			int i;
			System.ValueType[] RfLevels = new System.ValueType[201];
			string[] RfLevelsStr = new string[201];
			for (i=0; i<RfLevels.Length; i++)
			{
				RfLevels[i] = -i*10/2;				// integer in 0.1 dBm
				RfLevelsStr[i] = ((double)(int)RfLevels[i]/10).ToString("0.0");//string in dBm
			}
			rfLevel.Init("RF level", "dBm", RfLevels, RfLevelsStr, 0);

			//
			// init Atsc constellation type
			//
			m_AtscConstellation = GarleRio.Mux.CommonTypes.AtscModPar.VSB8;
			genSelConstType.Init("Constellation", new System.ValueType[] {GarleRio.Mux.CommonTypes.AtscModPar.VSB8, GarleRio.Mux.CommonTypes.AtscModPar.VSB16},
													new string[] {"8-VSB", "16-VSB"}, 0);
		}

		//*****************************************************************************
		// Create settings text message that can be used in setting verification message box
		//
		public void CreateSettingMsg(ref string msg)
		{
			string rfLevelDbmStr, symRateBdStr, rfRatekHzStr;
			symRateBdStr = rfLevelDbmStr = rfRatekHzStr = null;
			string constType = null;
			
			//
			// get constellation selection
			//
			genSelConstType.GetSelection(ref constType);

			//
			// get symbol rate
			//
			symRateBdStr = null;
			symRate.GetRate(ref symRateBdStr);

			msg = this.Text + ":\n";
			msg += "  Symbol rate\t\t: " + symRateBdStr + " bd" + "\n";

			//
			// test RF rate group box
			//
			if (rfRate.Enabled)
			{
				// print
				rfRatekHzStr = null;
				rfRate.GetRate(ref rfRatekHzStr);
				msg += "  RF freq\t\t\t: " + rfRatekHzStr + " kHz" + "\n"; 
			}

			//
			// test RF level box
			//
			if (rfLevel.IsEnabled())
			{
				// print
				rfLevelDbmStr = null;
				rfLevel.GetSelection(ref rfLevelDbmStr);
				msg += "  RF level\t\t\t: " + rfLevelDbmStr + " dBm" + "\n";
			}

			//
			// add Atsc constellation type
			//
			msg += "  Constellation\t\t: " + constType;
		}

		//*****************************************************************************
		// Set symbol rate in bd
		//
		public void SetRate( int rate )
		{
			symRate.SetRate(rate);
		}

		//*****************************************************************************
		// set rate changed event handler
		//
		public void SetRateChangedEventHandler( Rate.NewRateEventHandler gEventHandler )
		{
			symRate.NewRateSet += gEventHandler;
		}

		//*****************************************************************************
		// set rf level changed event handler
		//
		public void SetRfLevelChangedEventHandler( GenUpDown.NewGenUpDownEventHandler gEventHandler )
		{
			rfLevel.OnNewGenUpDown += gEventHandler;
		}

		//*****************************************************************************
		// set RF level in 0.1 dBm
		//
		public void SetRfLevel(int level)
		{
			rfLevel.SetSelection((object)level);
		}

		//*****************************************************************************
		// enable box
		//
		public void EnableRfLevel(bool enable)
		{
			rfLevel.Enable(enable);
			rfLevel.Visible(enable);
		}

		//*****************************************************************************
		// set RF rate in kHz
		//
		public void SetRfRatekHz(int rfRatekHz)
		{
			rfRate.SetRate(rfRatekHz);
		}

		//*****************************************************************************
		// set event handler
		//
		public void SetRfRateChangedEventHandler( Rate.NewRateEventHandler gEventHandler)
		{
			rfRate.NewRateSet += gEventHandler;
		}

		//*****************************************************************************
		// enable RF frequency box
		//
		public void EnableRfFrequency(bool enable)
		{
			rfRate.Enabled = enable;
			rfRate.Visible = enable;
		}

		//*****************************************************************************
		// Set atsc constellation type
		//
		public void SetAtscConstel(GarleRio.Mux.CommonTypes.AtscModPar constel)
		{
			genSelConstType.SetSelection(constel);
		}

		//*****************************************************************************
		// set constellation changed event handler
		//
		public void SetAtscConstelChangedEventHandler( GenSelector.NewGenSelectorEventHandler gEventHandler)
		{
			genSelConstType.OnNewGenSelector += gEventHandler;
		}

		//*****************************************************************************
		// ok button handler
		//
		void OkButton_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}
	}
}
