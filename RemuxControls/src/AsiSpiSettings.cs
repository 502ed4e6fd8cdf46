/*
 * Provides a fixed-size dialog that edits an output rate and a transmit mode through the embedded
 * Rate and TxmitMode controls. The constructor titles the dialog for the given interface type and
 * sets up the rate control. Callers then push values with SetRate and SetTxMode and subscribe to
 * changes through the two handler setters. CreateSettingMsg reads both controls back into a
 * summary text. OK hides the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
    /// <summary>
    /// Summary description for AsiSpiSettings.
    /// </summary>
    public class AsiSpiSettings : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button OkButton;
        private Rate rate1;
        private TxmitMode txMode1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private IoItfType m_ioItf;

        public AsiSpiSettings( IoItfType ioItf )
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Must follow InitializeComponent, because UserInit uses rate1, which is created
            // there.
            UserInit( ioItf );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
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
            this.txMode1 = new RemuxControls.TxmitMode();
            this.rate1 = new RemuxControls.Rate();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point( 12, 82 );
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size( 75, 23 );
            this.OkButton.TabIndex = 3;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler( this.OkButton_Click );
            // 
            // txMode1
            // 
            this.txMode1.Location = new System.Drawing.Point( 12, 38 );
            this.txMode1.Name = "txMode1";
            this.txMode1.Size = new System.Drawing.Size( 179, 21 );
            this.txMode1.TabIndex = 2;
            // 
            // rate1
            // 
            this.rate1.Location = new System.Drawing.Point( 12, 12 );
            this.rate1.Name = "rate1";
            this.rate1.Size = new System.Drawing.Size( 191, 20 );
            this.rate1.TabIndex = 1;
            // 
            // AsiSpiSettings
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 215, 117 );
            this.Controls.Add( this.txMode1 );
            this.Controls.Add( this.rate1 );
            this.Controls.Add( this.OkButton );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AsiSpiSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ASI Settings";
            this.ResumeLayout( false );
        }
        #endregion

        private void UserInit( IoItfType ioItf )
        {
            // Any interface type other than AsiOut or SpiOut keeps the designer title "ASI
            // Settings".
            if( ioItf == IoItfType.AsiOut )
                this.Text = "ASI Settings";
            else if( ioItf == IoItfType.SpiOut )
                this.Text = "SPI Settings";
            m_ioItf = ioItf;
            rate1.InitRate( false, "Out rate", "bps", false, false, 0 );
        }

        public void SetRate( int iRate )
        {
            rate1.SetRate( iRate );
        }

        public void SetRateChangedEventHandler( Rate.NewRateEventHandler gEventHandler )
        {
            // Each call adds another subscriber, so registering the same handler twice makes it
            // run twice per change.
            rate1.NewRateSet += gEventHandler;
        }

        public virtual void SetTxMode( TxMode transmitMode )
        {
            txMode1.SetTxMode( transmitMode );
        }

        public virtual void SetTxModeChangedEventHandler( TxmitMode.NewTxModeEventHandler gEventHandler )
        {
            txMode1.NewTxModeSet += gEventHandler;
        }

        // Create settings text message that can be used in setting verification message box
        public void CreateSettingMsg( ref string msg )
        {
            string rateStr = null;
            string txModeStr = null;
            rate1.GetRate( ref rateStr );
            txMode1.GetTxMode( ref txModeStr );
            // Overwrites whatever msg held, so an SPI dialog yields "SPI Settings:" followed by
            // the rate line and then the mode line.
            msg = this.Text + ":\n";
            msg += "  Out rate\t\t: " + rateStr + " bps\n";
            msg += "  Transmit mode\t: " + txModeStr;
        }

        private void OkButton_Click( object sender, System.EventArgs e )
        {
            // Hiding keeps the form and its control values, so the same instance can be shown
            // again.
            this.Hide();
        }
    }
}
