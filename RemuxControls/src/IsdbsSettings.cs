/*
 * Shows and edits ISDB-S output settings: symbol rate, RF frequency, an optional RF level,
 * modulation/code rate, transport stream ID and an emergency flag. The owner sets values through
 * the Set methods and subscribes to the child controls' change events through the
 * Set...ChangedEventHandler methods. The emergency checkbox is forwarded through a private event
 * that is muted while SetEmergency changes it. As a result, subscribers hear only changes made
 * outside SetEmergency. CreateSettingMsg builds a text summary, and OK only hides the form so the
 * caller must dispose it.
 */
using System.ComponentModel;
using System.Drawing;
using System;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
  /// <summary>
  /// Settings dialog for ISDB-S output.
  /// </summary>
  public class IsdbsSettings : System.Windows.Forms.Form
  {
      private System.Windows.Forms.Button OkButton;
      /// <summary>
      /// Symbol rate in baud.
      /// </summary>
      private RemuxControls.Rate rate1;
      /// <summary>
      /// RF frequency in kHz, reusing the rate control with a different label and unit.
      /// </summary>
      private RemuxControls.Rate rfRate;
      /// <summary>
      /// Modulation/code-rate selector over the seven values set up in UserInit.
      /// </summary>
      private RemuxControls.GenSelector genSelModCodType;
      /// <summary>
      /// Transport stream ID, limited by UserInit to 0..65534.
      /// </summary>
      private RemuxControls.GenericNum genNumTsId;
      /// <summary>
      /// Emergency flag. Its changes reach subscribers only through OnEmergencyChanged.
      /// </summary>
      private System.Windows.Forms.CheckBox cbEmergency;
      /// <summary>
      /// RF level picker. It is reported only while enabled.
      /// </summary>
      private GenUpDown rfLevel;

      /// <summary>
      /// Never assigned in InitializeComponent, so Dispose finds it null.
      /// </summary>
      private System.ComponentModel.Container components;

      // Event for change notification
      private event EventHandler OnEmergencyChanged;
      // Prevent recursion between event and set/reset function
      private bool PreventRecursion;

    /// <summary>
    /// Same pattern as the other settings dialogs: if initialisation fails, the form is disposed
    /// and the exception rethrown.
    /// </summary>
    public IsdbsSettings()
    {
      try
      {
         InitializeComponent();
         UserInit();
      }
      catch
      {
         Dispose();
         throw;
      }
    }

    /// <summary>
    /// The finally block makes sure base.Dispose(true) runs even if releasing the container throws.
    /// </summary>
    protected override void Dispose(bool disposing)
      {
        if (disposing)
        {
          try
          {
            if(components != null)
              components.Dispose();
            GC.KeepAlive(this);
          }
          finally
          {
            base.Dispose(true);
          }
        }
        else
          base.Dispose(false);
      }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.OkButton = new System.Windows.Forms.Button();
        this.genSelModCodType = new RemuxControls.GenSelector();
        this.rfRate = new RemuxControls.Rate();
        this.rate1 = new RemuxControls.Rate();
        this.genNumTsId = new RemuxControls.GenericNum();
        this.cbEmergency = new System.Windows.Forms.CheckBox();
        this.rfLevel = new RemuxControls.GenUpDown();
        this.SuspendLayout();
        //
        // OkButton
        //
        this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.OkButton.Location = new System.Drawing.Point(12, 190);
        this.OkButton.Name = "OkButton";
        this.OkButton.Size = new System.Drawing.Size(75, 23);
        this.OkButton.TabIndex = 6;
        this.OkButton.Text = "OK";
        this.OkButton.UseVisualStyleBackColor = true;
        this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
        //
        // genSelModCodType
        //
        this.genSelModCodType.Location = new System.Drawing.Point(12, 91);
        this.genSelModCodType.Name = "genSelModCodType";
        this.genSelModCodType.Size = new System.Drawing.Size(205, 21);
        this.genSelModCodType.TabIndex = 3;
        //
        // rfRate
        //
        this.rfRate.Location = new System.Drawing.Point(12, 38);
        this.rfRate.Name = "rfRate";
        this.rfRate.Size = new System.Drawing.Size(191, 20);
        this.rfRate.TabIndex = 2;
        //
        // rate1
        //
        this.rate1.Location = new System.Drawing.Point(12, 12);
        this.rate1.Name = "rate1";
        this.rate1.Size = new System.Drawing.Size(191, 20);
        this.rate1.TabIndex = 1;
        //
        // genNumTsId
        //
        this.genNumTsId.Location = new System.Drawing.Point(12, 118);
        this.genNumTsId.Name = "genNumTsId";
        this.genNumTsId.Size = new System.Drawing.Size(170, 20);
        this.genNumTsId.TabIndex = 7;
        //
        // cbEmergency
        //
        this.cbEmergency.AutoSize = true;
        this.cbEmergency.Location = new System.Drawing.Point(12, 144);
        this.cbEmergency.Name = "cbEmergency";
        this.cbEmergency.Size = new System.Drawing.Size(79, 17);
        this.cbEmergency.TabIndex = 8;
        this.cbEmergency.Text = "Emergency";
        this.cbEmergency.UseVisualStyleBackColor = true;
        this.cbEmergency.CheckStateChanged += new System.EventHandler(this.OnEmergency_CheckStateChanged);
        //
        // rfLevel
        //
        this.rfLevel.Location = new System.Drawing.Point(12, 64);
        this.rfLevel.Name = "rfLevel";
        this.rfLevel.Size = new System.Drawing.Size(205, 22);
        this.rfLevel.TabIndex = 9;
        //
        // IsdbsSettings
        //
        this.AcceptButton = this.OkButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(215, 225);
        this.Controls.Add(this.rfLevel);
        this.Controls.Add(this.cbEmergency);
        this.Controls.Add(this.genNumTsId);
        this.Controls.Add(this.genSelModCodType);
        this.Controls.Add(this.rfRate);
        this.Controls.Add(this.rate1);
        this.Controls.Add(this.OkButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "IsdbsSettings";
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Text = "ISDB-S Settings";
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
    private void UserInit()
    {
      // Init private data
      rate1.InitRate(false, "Sym rate", "bd", true, false, 0); // readonly, label, units, isSps, isDynamic

      // The RF frequency shares the rate control with the symbol rate but passes false in the slot
      // that the symbol rate sets to true.
      rfRate.InitRate(false, "RF freq", "kHz", false, false, 0); // readonly, label, units, isSps, isDynamic

      // validMap and validStrings are parallel arrays of seven entries, so entry k is shown as
      // validStrings[k]. The initial index 0 selects BPSK 1/2.
      object[] validMap = { IsdbsModCod.MC_BPSK_1_2,
                            IsdbsModCod.MC_QPSK_1_2,
                            IsdbsModCod.MC_QPSK_2_3,
                            IsdbsModCod.MC_QPSK_3_4,
                            IsdbsModCod.MC_QPSK_5_6,
                            IsdbsModCod.MC_QPSK_7_8,
                            IsdbsModCod.MC_8PSK_2_3 };
      String[] validStrings = {"BPSK 1/2", "QPSK 1/2", "QPSK 2/3", "QPSK 3/4",
                                      "QPSK 5/6", "QPSK 7/8", "8PSK 2/3"};
      genSelModCodType.Init("Mod/Cod type", validMap, validStrings, 0); // iCurrent
      // Initialize RF levels
      int rfLevelInt, i;
      // 201 entries, stored as ints in tenths of a dBm.
      ValueType[] rfLevelList = new ValueType[20+0+1+180];
      String[] rfLevelStringList = new String[20+0+1+180];

      for (i=0, rfLevelInt = 0; i<rfLevelList.Length;
        ++i, rfLevelInt += 10)
      {
        // rfLevelInt grows by 10 per step, so level = -5·i. For example, i = 3 gives -15, which is
        // shown as "-1.5". The list runs from 0 ("0.0") to -1000 ("-100.0") in 0.5 dB steps.
        int level = rfLevelInt / -2;
        rfLevelList[i] = level;
        // ToString("0.0") uses the current culture, so the decimal separator can be a comma.
        rfLevelStringList[i] = ((double) level / 10.0).ToString("0.0");
      }
      // The initial index 0 selects 0.0 dBm.
      rfLevel.Init("RF level", "dBm", rfLevelList, rfLevelStringList, 0 );
      genNumTsId.InitGenericNum("TS-ID", false, 0, 0, 65534);
      // Starts false so that user clicks on the emergency box are forwarded.
      PreventRecursion = false;
    }

    /// <summary>
    /// SetRfLevelChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler)
    {
        rfLevel.OnNewGenUpDown += gEventHandler;
        GC.KeepAlive(this);
    }
    /// <summary>
    /// SetRfLevel
    /// </summary>
    /// <param name="level"></param>
    public void SetRfLevel(int level)
    {
        // The level is boxed as an int in the list's tenths-of-a-dBm units, for example -15 for
        // -1.5 dBm.
        rfLevel.SetSelection((object)level);
        GC.KeepAlive(this);
    }
    /// <summary>
    /// EnableRfLevel
    /// </summary>
    /// <param name="enable"></param>
    public void EnableRfLevel(bool enable)
    {
        // Enabled and visible are switched together. While disabled, CreateSettingMsg leaves out
        // the RF level line.
        rfLevel.Enable(enable);
        rfLevel.Visible(enable);
        GC.KeepAlive(this);
    }
    /// <summary>
    /// SetRate
    /// </summary>
    /// <param name="iRate"></param>
    public void SetRate(int iRate)
    {
      rate1.SetRate(iRate);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetRateChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
    {
      rate1.NewRateSet += gEventHandler;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// SetRfRatekHz
    /// </summary>
    /// <param name="rfRatekHz"></param>
    public void SetRfRatekHz(int rfRatekHz)
    {
      rfRate.SetRate(rfRatekHz);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetRfRateChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
    {
      rfRate.NewRateSet += gEventHandler;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// SetModCodType
    /// </summary>
    /// <param name="ModCod"></param>
    public void SetModCodType(IsdbsModCod ModCod)
    {
      // The enum value is passed as is and corresponds to the entries of validMap from UserInit.
      genSelModCodType.SetSelection(ModCod);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetModCodTypeChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetModCodTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
    {
        genSelModCodType.OnNewGenSelector += gEventHandler;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetTsId
    /// </summary>
    /// <param name="ipPort"></param>
    public void SetTsId(int ipPort)
    {
      // The argument is the transport stream ID, whatever its name.
      genNumTsId.SetGenericNum(ipPort);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetTsIdChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetTsIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
    {
      genNumTsId.NewGenericNumSet += gEventHandler;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// SetEmergencyChangedEventHandler
    /// </summary>
    public void SetEmergencyChangedEventHandler(EventHandler gEventHandler)
    {
        // Subscribers are called from OnEmergency_CheckStateChanged with this form as sender.
        OnEmergencyChanged += gEventHandler;
    }
    /// <summary>
    /// SetEmergency
    /// </summary>
    /// <param name="value"></param>
    public void SetEmergency(bool value)
    {
        // Setting Checked raises CheckStateChanged synchronously when the value changes. The flag
        // is therefore raised around the assignment, so the handler sees it and does not forward
        // the change. Setting an unchanged value raises nothing at all.
        PreventRecursion = true;
        cbEmergency.Checked = value;
        PreventRecursion = false;
    }
    /// <summary>
    /// GetEmergency
    /// </summary>
    /// <param name="value"></param>
    public void GetEmergency(ref bool value)
    {
        value = cbEmergency.Checked;
        GC.KeepAlive(this);
    }
    /// <summary>
    /// OnEmergency_CheckStateChanged
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnEmergency_CheckStateChanged(object sender, System.EventArgs e)
    {
        // Forwards only changes not made through SetEmergency, and only when someone has
        // subscribed.
        if (!PreventRecursion)
            if (OnEmergencyChanged!=null) OnEmergencyChanged(this, e);
    }
    /// <summary>
    /// CreateSettingMsg
    /// </summary>
    public void CreateSettingMsg(ref String msg)
    {
      String settingMsg="";
      String rfLevelString = null;
      String modCodString  = null;
      String tsIdString = null;
      String symRateString = null;
      String rfRateString = null;

      genSelModCodType.GetSelection(ref modCodString);
      genNumTsId.GetGenericNum(ref tsIdString);
      symRateString = rfRateString = null;
      rate1.GetRate(ref symRateString);
      rfRate.GetRate(ref rfRateString);
      settingMsg  = "\n";
      // The heading comes from the form's Text, so it reads "ISDB-S Settings:".
      msg = Text + ":" + settingMsg;
      // Units are added here as fixed suffixes after the strings from the rate controls.
      msg += "  Symbol rate\t\t: " + symRateString + " bd" + settingMsg;
      msg += "  RF freq\t\t\t: " + rfRateString + " kHz" + settingMsg;
      // The RF level line appears only while the picker is enabled, as set by EnableRfLevel.
      if (rfLevel.IsEnabled())
      {
          rfLevelString = null;
          rfLevel.GetSelection(ref rfLevelString);
          msg += "  RF level\t\t\t: " + rfLevelString + " dBm" + settingMsg;
      }
      // The TS ID line is last and has no trailing newline.
      msg += "  Modulation code rate\t\t: " + modCodString + settingMsg +
                    "  Transport stream ID\t\t: " + tsIdString;

      GC.KeepAlive(this);
    }

    /// <summary>
    /// When OK button is pressed the settings form must be hidden
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OkButton_Click(object sender, System.EventArgs e)
    {
      // Hide form instead of closing, because after OkButton_Click stopStream
      // values must be retrieved. When hiding the values are still available,
      // when closing they are not anymore.
      // => With hide DialForm have to be disposed by calling class
      this.Hide();
    }
  }
}
