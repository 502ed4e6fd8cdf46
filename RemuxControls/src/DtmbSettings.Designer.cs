using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
  /// <summary>
  /// Summary description for DtmbSettings.
  /// </summary>
  public class DtmbSettings : System.Windows.Forms.Form
  {
    private Rate rfRate;
    private GenUpDown rfLevel;
    private Rate rate1;
    private System.Windows.Forms.Button OkButton;
    private GenSelector genSelConstel;
    private GenSelector genSelCodeRate;
    private GenSelector genSelFrameHdrMode;
    private GenSelector genSelBandwidth;
    private GenSelector genSelIlMode;
    private GenSelector genSelFrameNrs;
    private GenSelector genSelPilots;
    private System.ComponentModel.Container components = null;
    private IoItfType m_ItfType;

    public DtmbSettings()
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
      this.genSelFrameHdrMode = new RemuxControls.GenSelector();
      this.genSelCodeRate = new RemuxControls.GenSelector();
      this.genSelConstel = new RemuxControls.GenSelector();
      this.rfRate = new RemuxControls.Rate();
      this.rfLevel = new RemuxControls.GenUpDown();
      this.rate1 = new RemuxControls.Rate();
      this.genSelBandwidth = new RemuxControls.GenSelector();
      this.genSelIlMode = new RemuxControls.GenSelector();
      this.genSelFrameNrs = new RemuxControls.GenSelector();
      this.genSelPilots = new RemuxControls.GenSelector();
      this.SuspendLayout();
      //
      // OkButton
      //
      this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.OkButton.Location = new System.Drawing.Point(12, 299);
      this.OkButton.Name = "OkButton";
      this.OkButton.Size = new System.Drawing.Size(75, 23);
      this.OkButton.TabIndex = 11;
      this.OkButton.Text = "OK";
      this.OkButton.UseVisualStyleBackColor = true;
      this.OkButton.Click += this.OkButton_Click;
      //
      // genSelFrameHdrMode
      //
      this.genSelFrameHdrMode.Location = new System.Drawing.Point(12, 173);
      this.genSelFrameHdrMode.Name = "genSelFrameHdrMode";
      this.genSelFrameHdrMode.Size = new System.Drawing.Size(205, 21);
      this.genSelFrameHdrMode.TabIndex = 7;
      //
      // genSelCodeRate
      //
      this.genSelCodeRate.Location = new System.Drawing.Point(12, 146);
      this.genSelCodeRate.Name = "genSelCodeRate";
      this.genSelCodeRate.Size = new System.Drawing.Size(205, 21);
      this.genSelCodeRate.TabIndex = 6;
      //
      // genSelConstel
      //
      this.genSelConstel.Location = new System.Drawing.Point(12, 119);
      this.genSelConstel.Name = "genSelConstel";
      this.genSelConstel.Size = new System.Drawing.Size(205, 21);
      this.genSelConstel.TabIndex = 5;
      //
      // rfRate
      //
      this.rfRate.Location = new System.Drawing.Point(12, 38);
      this.rfRate.Name = "rfRate";
      this.rfRate.Size = new System.Drawing.Size(191, 20);
      this.rfRate.TabIndex = 2;
      //
      // RfLevel
      // 
      this.rfLevel.Location = new System.Drawing.Point(12, 64);
      this.rfLevel.Name = "rfLevel";
      this.rfLevel.Size = new System.Drawing.Size(205, 22);
      this.rfLevel.TabIndex = 3;
      //
      // rate1
      //
      this.rate1.Location = new System.Drawing.Point(12, 12);
      this.rate1.Name = "rate1";
      this.rate1.Size = new System.Drawing.Size(191, 20);
      this.rate1.TabIndex = 1;
      //
      // genSelBandwidth
      //
      this.genSelBandwidth.Location = new System.Drawing.Point(12, 92);
      this.genSelBandwidth.Name = "genSelBandwidth";
      this.genSelBandwidth.Size = new System.Drawing.Size(205, 21);
      this.genSelBandwidth.TabIndex = 4;
      //
      // genSelIlMode
      //
      this.genSelIlMode.Location = new System.Drawing.Point(12, 200);
      this.genSelIlMode.Name = "genSelIlMode";
      this.genSelIlMode.Size = new System.Drawing.Size(205, 21);
      this.genSelIlMode.TabIndex = 8;
      //
      // genSelFrameNrs
      //
      this.genSelFrameNrs.Location = new System.Drawing.Point(12, 227);
      this.genSelFrameNrs.Name = "genSelFrameNrs";
      this.genSelFrameNrs.Size = new System.Drawing.Size(205, 21);
      this.genSelFrameNrs.TabIndex = 9;
      //
      // genSelPilots
      //
      this.genSelPilots.Location = new System.Drawing.Point(12, 254);
      this.genSelPilots.Name = "genSelPilots";
      this.genSelPilots.Size = new System.Drawing.Size(205, 21);
      this.genSelPilots.TabIndex = 10;
      //
      // DtmbSettings
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(215, 334);
      this.Controls.Add(this.genSelBandwidth);
      this.Controls.Add(this.genSelPilots);
      this.Controls.Add(this.genSelFrameNrs);
      this.Controls.Add(this.genSelIlMode);
      this.Controls.Add(this.genSelFrameHdrMode);
      this.Controls.Add(this.genSelCodeRate);
      this.Controls.Add(this.genSelConstel);
      this.Controls.Add(this.rfRate);
      this.Controls.Add(this.rfLevel);
      this.Controls.Add(this.rate1);
      this.Controls.Add(this.OkButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DtmbSettings";
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "DTMB Settings";
      this.ResumeLayout(false);
    }
    #endregion

    #region User code
    private void UserInit()
    {
      // User specified code ...

      // Init rates
      rate1.InitRate(false, "Out rate", "bps", true, false, 0);
      rfRate.InitRate(false, "RF freq", "kHz", false, false, 0);

      // Init level
      const int NUM_LEVELS = 201;
      const int LEVEL_LOW = 0;
      const int LEVEL_STEP = 10;
      System.ValueType[] levelAsInt = new System.ValueType[NUM_LEVELS];
      string[] levelAsString = new string[NUM_LEVELS];
      int index = 0;
      int level = 0;
      for (level = LEVEL_LOW; index < (int)NUM_LEVELS; index++, level += LEVEL_STEP)
      {
        // Store level as int
        int iLevel = (int)-level / 2;
        levelAsInt[index] = iLevel;

        // Store level as a string
        double dLevel = (double)iLevel / 10.0;
        levelAsString[index] = dLevel.ToString("0.0");
      }
      rfLevel.Init("RF level", "dBm", levelAsInt, levelAsString, 0);

      // Init combo box for bandwidth DTMB
      object[] ItemValues = new object[] { DtmbModPars.BW_5MHZ,
                                           DtmbModPars.BW_6MHZ,
                                           DtmbModPars.BW_7MHZ,
                                           DtmbModPars.BW_8MHZ, };
      string[] ItemNames = new string[] { "5MHz", "6MHz", "7MHz", "8MHz", };
      genSelBandwidth.Init("Bandwidth"
        , ItemValues
        , ItemNames
        , 0);

      // Init combo box for constel DTMB
      ItemValues = new object[] { DtmbModPars.QAM4NR,
                                  DtmbModPars.QAM4,
                                  DtmbModPars.QAM16,
                                  DtmbModPars.QAM32,
                                  DtmbModPars.QAM64, };
      ItemNames = new string[] { "QAM4NR", "QAM4", "QAM16", "QAM32", "QAM64", };
      genSelConstel.Init("Constellation"
        , ItemValues
        , ItemNames
        , 0);

      // Init combo box for code rate DTMB
      ItemValues = new object[] { DtmbModPars.CR_0_4,
                                  DtmbModPars.CR_0_6,
                                  DtmbModPars.CR_0_8, };
      ItemNames = new string[] { 0.4.ToString(), 0.6.ToString(), 0.8.ToString(), };
      genSelCodeRate.Init("FEC code rate"
        , ItemValues
        , ItemNames
        , 2);

      // Init combo box for frame hdr mode DTMB
      ItemValues = new object[] { DtmbModPars.PN420,
                                  DtmbModPars.PN945, };
      ItemNames = new string[] { "PN420", "PN945", };
      genSelFrameHdrMode.Init("Frame header"
        , ItemValues
        , ItemNames
        , 0);

      // Init combo box for il mode DTMB
      ItemValues = new object[] { DtmbModPars.IL_1,
                                  DtmbModPars.IL_2, };
      ItemNames = new string[] { "IL 1", "IL 2", };
      genSelIlMode.Init("Interlvr mode"
        , ItemValues
        , ItemNames
        , 0);

      // Init combo box for frame nrs DTMB
      ItemValues = new object[] { DtmbModPars.FrameNoOff,
                                  DtmbModPars.FrameNoOn, };
      ItemNames = new string[] { "Off", "On", };
      genSelFrameNrs.Init("Frame numbers"
        , ItemValues
        , ItemNames
        , 0);

      // Set modulation standard
      m_ItfType = IoItfType.DmbthOut;

      // Init combo box for pilots DTMB
      ItemValues = new object[] { DtmbModPars.PilotsOff,
                                  DtmbModPars.PilotsOn, };
      ItemNames = new string[] { "Off", "On", };
      genSelPilots.Init("Pilots"
        , ItemValues
        , ItemNames
        , 0);

      // Disable pilot selections
      genSelPilots.Enable(false);
      genSelPilots.Visible(false);
    }

    public void CreateSettingMsg(ref string msg)
    {
      // Get settings
      string sSetting0, sSetting1, sSetting2, sSetting3, sSetting4, sSetting5, sSetting6;
      sSetting0 = sSetting1 = sSetting2 = sSetting3 = sSetting4 = sSetting5 = sSetting6 = null;
      string newLine = "\n";
      // DTMB settings
      genSelBandwidth.GetSelection(ref sSetting0);
      genSelConstel.GetSelection(ref sSetting1);
      genSelCodeRate.GetSelection(ref sSetting2);
      genSelFrameHdrMode.GetSelection(ref sSetting3);
      genSelIlMode.GetSelection(ref sSetting4);
      genSelFrameNrs.GetSelection(ref sSetting5);
      genSelPilots.GetSelection(ref sSetting6);

      // Out rate
      string rate = null;
      rate1.GetRate(ref rate);
      msg = this.Text + ":" + newLine
                          + "  Bitrate" + "\t" + "\t" + "\t" + ": " + rate + " bps" + newLine;

      // RF frequency
      if (rfRate.Enabled)
      {
        string sRfRatekHz = null;
        rfRate.GetRate(ref sRfRatekHz);
        msg += "  RF freq" + "\t" + "\t" + "\t" + ": " + sRfRatekHz + " kHz" + newLine;
      }

      // RF level
      if (rfLevel.IsEnabled())
      {
        string sLevel = null;
        rfLevel.GetSelection(ref sLevel);
        msg += "  RF level" + "\t" + "\t" + "\t" + ": " + sLevel + " dBm" + newLine;
      }

      // Dtmb specific settings
      msg = msg
          + "  Bandwitdh"       + "\t" + "\t" + ": " + sSetting0 + newLine
          + "  Constellation"   + "\t" + "\t" + ": " + sSetting1 + newLine
          + "  Code rate"       + "\t" + "\t" + ": " + sSetting2 + newLine
          + "  Frame header"    + "\t" + "\t" + ": " + sSetting3 + newLine
          + "  Interleaver mode" + "\t" + ": " + sSetting4 + newLine
          + "  Frame numbering" + "\t" + ": " + sSetting5;

      // ADTB-T settings
      if (m_ItfType == IoItfType.AdtbtOut)
      {
        msg = msg
            + newLine + "  Pilots"           + "\t" + "\t" + ": " + sSetting6;
      }
    }

    public void SetModStandard(IoItfType ioItf)
    {
      // Init depending on mod standard
      m_ItfType = ioItf;
      if (ioItf == IoItfType.DmbthOut)
        this.Text = "DMB-T/H Settings";
      else if (ioItf == IoItfType.AdtbtOut)
      {
        this.Text = "ADTB-T Settings";

        // Update frame header mode setting
        object[] ItemValues = new object[] { DtmbModPars.PN420,
                                             DtmbModPars.PN595,
                                             DtmbModPars.PN945, };
        string[] ItemNames = new string[] { "PN420", "PN595", "PN945", };
        genSelFrameHdrMode.Init("Frame header", ItemValues, ItemNames, 0);

        // Enable pilot selections
        genSelPilots.Enable(true);
        genSelPilots.Visible(true);
      }
    }

    public void SetRate(int iRate)
    {
      rate1.SetRate(iRate);
    }
    public void SetRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
    {
      rate1.NewRateSet += gEventHandler;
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
      rfLevel.Visible(enable);
    }
    public void SetRfRatekHz(int rfRatekHz)
    {
      rfRate.SetRate(rfRatekHz);
    }
    public void EnableRfFrequency(bool enable)
    {
      // Set state of control
      rfRate.Enabled = enable;

      // Visible or not
      rfRate.Visible = enable;
    }
    public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler eventHandler)
    {
      rfRate.NewRateSet += eventHandler;
    }
    public void SetDtmbBandwidth(DtmbModPars bandwidth)
    {
      genSelBandwidth.SetSelection(bandwidth);
    }
    public void SetDtmbBandwidthChangedEventHandler(GenSelector.NewGenSelectorEventHandler eventHandler)
    {
      genSelBandwidth.OnNewGenSelector += eventHandler;
    }
    public void SetDtmbConstel(DtmbModPars constel)
    {
      object CodeRate;
      genSelConstel.SetSelection(constel);

      // Get current selection code rate
      CodeRate = null;
      genSelCodeRate.GetSelection(ref CodeRate);

      // Update code rates based on constellation
      if (constel != DtmbModPars.QAM4NR && constel != DtmbModPars.QAM32)
      {
        // All codes rates are valid
        object[] ItemValues = new object[] { DtmbModPars.CR_0_4,
                                             DtmbModPars.CR_0_6,
                                             DtmbModPars.CR_0_8, };
        string[] ItemNames = new string[] { 0.4.ToString(), 0.6.ToString(), 0.8.ToString(), };
        genSelCodeRate.Init("FEC code rate"
                  , ItemValues
                  , ItemNames
                  , 2);
      }
      else
      {
        // Only code rate 0.8 is available
        object[] ItemValues = new object[] { DtmbModPars.CR_0_8, };
        string[] ItemNames = new string[] { 0.8.ToString(), };
        genSelCodeRate.Init("FEC code rate"
                  , ItemValues
                  , ItemNames
                  , 0);
      }

      // Restore orignal code rate
      genSelCodeRate.SetSelection(CodeRate);
    }
    public void SetDtmbConstelChangedEventHandler(GenSelector.NewGenSelectorEventHandler eventHandler)
    {
      genSelConstel.OnNewGenSelector += eventHandler;
    }
    public void SetDtmbCodeRate(DtmbModPars codeRate)
    {
      object constel;
      genSelCodeRate.SetSelection(codeRate);

      // Get current selection constellation 
      constel = null;
      genSelConstel.GetSelection(ref constel);

      // Update constels based on code rate
      if (codeRate == DtmbModPars.CR_0_8)
      {
        // Add additional constellations QAM4_NR and QAM32
        object[] ItemValues = new object[] { DtmbModPars.QAM4NR,
                                             DtmbModPars.QAM4,
                                             DtmbModPars.QAM16,
                                             DtmbModPars.QAM32,
                                             DtmbModPars.QAM64, };
        string[] ItemNames = new string[] { "QAM4NR", "QAM4", "QAM16", "QAM32", "QAM64", };
        genSelConstel.Init("Constellation"
                  , ItemValues
                  , ItemNames
                  , 0);
      }
      else
      {
        // Only QAM4, QAM16 and QAM64 are supported
        object[] ItemValues = new object[] { DtmbModPars.QAM4,
                                             DtmbModPars.QAM16,
                                             DtmbModPars.QAM64, };
        string[] ItemNames = new string[] { "QAM4", "QAM16", "QAM64", };
        genSelConstel.Init("Constellation"
                    , ItemValues
                    , ItemNames
                    , 0);
      }

      // Restore original constellation
      genSelConstel.SetSelection(constel);
    }
    public void SetDtmbCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler eventHandler)
    {
      genSelCodeRate.OnNewGenSelector += eventHandler;
    }
    public void SetDtmbFrameHdr(DtmbModPars frameHdr)
    {
      genSelFrameHdrMode.SetSelection(frameHdr);
    }
    public void SetDtmbFrameHdrChangedEventHandler(GenSelector.NewGenSelectorEventHandler eventHandler)
    {
      genSelFrameHdrMode.OnNewGenSelector += eventHandler;
    }
    public void SetDtmbIlMode(DtmbModPars ilMode)
    {
      genSelIlMode.SetSelection(ilMode);
    }
    public void SetDtmbIlModeChangedEventHandler(GenSelector.NewGenSelectorEventHandler eventHandler)
    {
      genSelIlMode.OnNewGenSelector += eventHandler;
    }
    public void SetDtmbFrameNrs(DtmbModPars frameNrs)
    {
      genSelFrameNrs.SetSelection(frameNrs);
    }
    public void SetDtmbFrameNrsChangedEventHandler(GenSelector.NewGenSelectorEventHandler eventHandler)
    {
      genSelFrameNrs.OnNewGenSelector += eventHandler;
    }
    public void SetDtmbPilots(DtmbModPars pilots)
    {
      if(m_ItfType == IoItfType.AdtbtOut)
        genSelPilots.SetSelection(pilots);
    }
    public void SetDtmbPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler eventHandler)
    {
      genSelPilots.OnNewGenSelector += eventHandler;
    }
    #endregion //User code
    private void OkButton_Click(object sender, System.EventArgs e)
    {
      this.Hide();
    }
  }
}
