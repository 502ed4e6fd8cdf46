using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RemuxControls
{
	public class AtscInSettings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button OkButton;
		private RemuxControls.Rate rfRate;
		private System.ComponentModel.Container components;

		public AtscInSettings()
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
			this.rfRate = new RemuxControls.Rate();
			this.SuspendLayout();
			// 
			// OkButton
			// 
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(12, 105);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(75, 23);
			this.OkButton.TabIndex = 5;
			this.OkButton.Text = "OK";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// rfRate
			// 
			this.rfRate.Location = new System.Drawing.Point(10, 12);
			this.rfRate.Name = "rfRate";
			this.rfRate.Size = new System.Drawing.Size(191, 20);
			this.rfRate.TabIndex = 2;
			// 
			// AtscInSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(221, 140);
			this.Controls.Add(this.rfRate);
			this.Controls.Add(this.OkButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AtscInSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "ATSC Settings";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		//*****************************************************************************
		// Init form
		//
		void UserInit()
		{
			this.Text = "ATSC Settings";
			//
			// init RF rate box
			//
			rfRate.InitRate(false, "Tuner freq.", "kHz", false, false, 0);	// content not editable
		}

		//*****************************************************************************
		// Create settings text message that can be used in setting verification message box
		//
		public void CreateSettingMsg(ref string msg)
		{
			string rfRatekHzStr = null;

			//
			// get RF rate
			//
			rfRate.GetRate(ref rfRatekHzStr);

			msg = "ATSC Settings:\n";
			msg += "  RF freq\t\t\t: " + rfRatekHzStr + " kHz" + "\n"; 
		}


		//*****************************************************************************
		// Set RF rate in kHz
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
		// ok button handler
		//
		void OkButton_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}
	}
}
