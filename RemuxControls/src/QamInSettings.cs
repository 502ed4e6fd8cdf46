using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls {
    public class QamInSettings : System.Windows.Forms.Form {
        private Button OkButton;
        private Rate rfRate;
        private GenSelector genSelDemodPar1;
        private GenSelector genSelDemodPar2;
        private Container components;
        private IoItfType m_IoItf;

        public QamInSettings() {
            try {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
                //
                // User specific initialization
                //
                UserInit();
            }
            catch {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.OkButton = new System.Windows.Forms.Button();
            this.genSelDemodPar1 = new RemuxControls.GenSelector();
            this.rfRate = new RemuxControls.Rate();
            this.genSelDemodPar2 = new RemuxControls.GenSelector();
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
            // genSelDemodPar1
            //
            this.genSelDemodPar1.Location = new System.Drawing.Point(10, 38);
            this.genSelDemodPar1.Name = "genSelDemodPar1";
            this.genSelDemodPar1.Size = new System.Drawing.Size(205, 21);
            this.genSelDemodPar1.TabIndex = 6;
            //
            // rfRate
            //
            this.rfRate.Location = new System.Drawing.Point(10, 12);
            this.rfRate.Name = "rfRate";
            this.rfRate.Size = new System.Drawing.Size(191, 20);
            this.rfRate.TabIndex = 2;
            //
            // genSelDemodPar2
            //
            this.genSelDemodPar2.Location = new System.Drawing.Point(10, 65);
            this.genSelDemodPar2.Name = "genSelDemodPar2";
            this.genSelDemodPar2.Size = new System.Drawing.Size(205, 21);
            this.genSelDemodPar2.TabIndex = 7;
            //
            // QamInSettings
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(221, 140);
            this.Controls.Add(this.genSelDemodPar2);
            this.Controls.Add(this.genSelDemodPar1);
            this.Controls.Add(this.rfRate);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QamInSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DVB-T Settings";
            this.ResumeLayout(false);

        }
        #endregion

        private void UserInit() {
            rfRate.InitRate(false, "Tuner freq.", "kHz", false, false, 0);
            SetModStandard(IoItfType.DvbcIn);
        }

        public void SetModStandard(IoItfType ioItf) {
            switch (ioItf) {
                case IoItfType.DvbcIn: this.Text = "DVB-C Settings"; break;
                case IoItfType.QambIn: this.Text = "QAM-B Settings"; break;
                case IoItfType.QamcIn: this.Text = "QAM-C Settings"; break;
                case IoItfType.Dvbc2In: this.Text = "DVB-C2 Settings"; break;
                case IoItfType.Dvbt2In: this.Text = "DVB-T2 Settings"; break;
                default: break;
            }
            m_IoItf = ioItf;
            EnableModType(true);
        } // SetModStandard

        public void CreateSettingMsg(ref string msg) {
            string rfRateString;
            string demodPar1String;
            string demodPar2String;
            demodPar1String = null;
            genSelDemodPar1.GetSelection(ref demodPar1String);
            demodPar2String = null;
            genSelDemodPar2.GetSelection(ref demodPar2String);
            rfRateString = null;
            rfRate.GetRate(ref rfRateString);
            switch (m_IoItf) {
                case IoItfType.DvbcIn:
                case IoItfType.QambIn:
                case IoItfType.QamcIn:
                    msg = 
                        this.Text + ":\n" +
                        "  RF freq\t\t\t: " + rfRateString + " kHz\n" +
                        "  Modulation type\t\t: " + demodPar1String;
                    break;
                case IoItfType.Dvbc2In:
                case IoItfType.Dvbt2In:
                    msg = 
                        this.Text + ":\n" +
                        "  RF freq\t\t\t: " + rfRateString + " kHz\n" +
                        "  Bandwidth\t\t: " + demodPar1String + "\n" +
                        "  PLP\t\t\t: " + demodPar2String;
                    break;
            }
        } // CreateSettingMsg

        public void SetRfRatekHz(int rfRatekHz) {
            rfRate.SetRate(rfRatekHz);
        }

        public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler) {
            rfRate.NewRateSet += gEventHandler;
        }

        public void EnableModType([MarshalAs(UnmanagedType.U1)] bool enable) {
            bool disable = !enable;

            switch (m_IoItf) {
                case IoItfType.DvbcIn:
                    // Prepare selection lists
                    string[] modListForInputType2;
                    Object[] modValueListForInputType2;
                    if (disable) {
                        // Disable all combo boxes by offering one to choose from called 'Auto'
                        modValueListForInputType2 = new Object[1];
                        modValueListForInputType2[0] = ModType.QAM_AUTO;

                        modListForInputType2 = new string[1];
                        modListForInputType2[0] = "Auto";

                        genSelDemodPar1.Init("Mod type", modValueListForInputType2, modListForInputType2, 0);
                    }
                    else {
                        modValueListForInputType2 = new Object[5];
                        modValueListForInputType2[0] = ModType.QAM16;
                        modValueListForInputType2[1] = ModType.QAM32;
                        modValueListForInputType2[2] = ModType.QAM64;
                        modValueListForInputType2[3] = ModType.QAM128;
                        modValueListForInputType2[4] = ModType.QAM256;

                        modListForInputType2 = new string[5];
                        modListForInputType2[0] = "QAM16";
                        modListForInputType2[1] = "QAM32";
                        modListForInputType2[2] = "QAM64";
                        modListForInputType2[3] = "QAM128";
                        modListForInputType2[4] = "QAM256";

                        genSelDemodPar1.Init("Mod type", modValueListForInputType2, modListForInputType2, 0);
                    }
                    genSelDemodPar2.Visible(false);
                    break;

                case IoItfType.QambIn:
                    // Prepare selection lists
                    if (disable) {
                        // Disable all combo boxes by offering one to choose from called 'Auto'
                        modValueListForInputType2 = new Object[1];
                        modValueListForInputType2[0] = ModType.QAM_AUTO;

                        modListForInputType2 = new string[1];
                        modListForInputType2[0] = "Auto";

                        genSelDemodPar1.Init("Mod type", modValueListForInputType2, modListForInputType2, 0);
                    }
                    else {
                        modValueListForInputType2 = new Object[2];
                        modValueListForInputType2[0] = ModType.QAM64;
                        modValueListForInputType2[1] = ModType.QAM256;

                        modListForInputType2 = new string[2];
                        modListForInputType2[0] = "QAM64";
                        modListForInputType2[1] = "QAM256";

                        genSelDemodPar1.Init("Mod type", modValueListForInputType2, modListForInputType2, 0);
                    }
                    genSelDemodPar2.Visible(false);
                    break;

                case IoItfType.QamcIn:
                    // Prepare selection lists
                    if (disable) {
                        // Disable all combo boxes by offering one to choose from called 'Auto'
                        modValueListForInputType2 = new Object[1];
                        modValueListForInputType2[0] = ModType.QAM_AUTO;

                        modListForInputType2 = new string[1];
                        modListForInputType2[0] = "Auto";

                        genSelDemodPar1.Init("Mod type", modValueListForInputType2, modListForInputType2, 0);
                    }
                    else {
                        modValueListForInputType2 = new Object[5];
                        modValueListForInputType2[0] = ModType.QAM16;
                        modValueListForInputType2[1] = ModType.QAM32;
                        modValueListForInputType2[2] = ModType.QAM64;
                        modValueListForInputType2[3] = ModType.QAM128;
                        modValueListForInputType2[4] = ModType.QAM256;

                        modListForInputType2 = new string[5];
                        modListForInputType2[0] = "QAM16";
                        modListForInputType2[1] = "QAM32";
                        modListForInputType2[2] = "QAM64";
                        modListForInputType2[3] = "QAM128";
                        modListForInputType2[4] = "QAM256";

                        genSelDemodPar1.Init("Mod type", modValueListForInputType2, modListForInputType2, 0);
                    }
                    genSelDemodPar2.Visible(false);
                    break;

                case IoItfType.Dvbc2In:
                    // Prepare selection lists
                    Object[] Dvbc2BwValueList = new Object[2];
                    Dvbc2BwValueList[0] = Dvbc2Bandwidth.BW_6MHZ;
                    Dvbc2BwValueList[1] = Dvbc2Bandwidth.BW_8MHZ;

                    string[] Dvbc2BwList = new string[2];
                    Dvbc2BwList[0] = "6MHz";
                    Dvbc2BwList[1] = "8MHz";

                    genSelDemodPar1.Init("Bandwidth", Dvbc2BwValueList, Dvbc2BwList, 1); // 8MHz is default

                    // Prepare selection lists
                    System.ValueType[] DvbPlpIdValueList = new System.ValueType[256];
                    string[] DvbPlpIdList = new string[256];             
                    
                    int i = 0;
                    do {
                        DvbPlpIdValueList[i] = i;
                        DvbPlpIdList[i] = i.ToString();
                        i++;
                    } while (i < 256);

                    genSelDemodPar2.Visible(true);
                    genSelDemodPar2.Init("PLP-ID", DvbPlpIdValueList, DvbPlpIdList, 0); // 0 is default
                    break;

                case IoItfType.Dvbt2In:
                    // Prepare selection lists
                    Object[] Dvbt2BwValueList = new Object[4];
                    Dvbt2BwValueList[0] = Dvbt2Bandwidth.BW_5MHZ;
                    Dvbt2BwValueList[1] = Dvbt2Bandwidth.BW_6MHZ;
                    Dvbt2BwValueList[2] = Dvbt2Bandwidth.BW_7MHZ;
                    Dvbt2BwValueList[3] = Dvbt2Bandwidth.BW_8MHZ;

                    string[] Dvbt2BwList = new string[4];
                    Dvbt2BwList[0] = "5MHz";
                    Dvbt2BwList[1] = "6MHz";
                    Dvbt2BwList[2] = "7MHz";
                    Dvbt2BwList[3] = "8MHz";

                    genSelDemodPar1.Init("Bandwidth", Dvbt2BwValueList, Dvbt2BwList, 3); // 8MHz is default

                    // Prepare selection lists
                    System.ValueType[] Dvbt2PlpIdValueList = new System.ValueType[256];
                    string[] Dvbt2PlpIdList = new string[256];

                    int j = 0;
                    do {
                        Dvbt2PlpIdValueList[j] = j;
                        Dvbt2PlpIdList[j] = j.ToString();
                        j++;
                    } while (j < 256);

                    genSelDemodPar2.Visible(true);
                    genSelDemodPar2.Init("PLP-ID", Dvbt2PlpIdValueList, Dvbt2PlpIdList, 0); // 0 is default

                    break;

                default:
                    break;
            }
        } // EnableModType

        public void SetDemodPar1(object par1) {
            genSelDemodPar1.SetSelection(par1);
        }

        public void SetDemodPar2(object par2) {
            genSelDemodPar2.SetSelection(par2);
        }

        public void SetDemodPar1ChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) {
            genSelDemodPar1.OnNewGenSelector += gEventHandler;
        }

        public void SetDemodPar2ChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) {
            genSelDemodPar2.OnNewGenSelector += gEventHandler;
        }

        private void OkButton_Click(object sender, EventArgs e) {
            Hide();
        }
    }
}
