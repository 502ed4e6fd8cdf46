/*
 * Shows and edits the settings of a transport-stream-over-IP input. The settings are a main IP
 * address and port, protocol, FEC mode, an optional source-filter address and port, and a
 * variable-rate SPTS flag. The owner pushes values in through the Set methods. It receives edits
 * by attaching its own handlers to the child controls' change events through the
 * Set...ChangedEventHandler methods, so this form keeps no copy of the values. CreateSettingMsg
 * builds a multi-line text summary from whatever the controls hold at that moment. OK only hides
 * the form, so the controls stay readable afterwards and the caller is responsible for disposing
 * it.
 */
using System.ComponentModel;
using System.Drawing;
using System;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
  /// <summary>
  /// Settings dialog for TS over IP input.
  /// </summary>
  public class InIpSettings : System.Windows.Forms.Form
  {
    /// <summary>
    /// Port of the source filter. It is editable only while source filtering is both shown and
    /// checked (see ShowSrcFlt and EnableSrcFlt).
    /// </summary>
    private RemuxControls.GenericNum ipPort2;
    /// <summary>
    /// Main input port, limited by UserInit to 0..65535.
    /// </summary>
    private RemuxControls.GenericNum ipPort1;
    /// <summary>
    /// Source filter switch. Its Checked state, not its Enabled state, decides whether
    /// CreateSettingMsg reports the filter address and port.
    /// </summary>
    private System.Windows.Forms.CheckBox srcFltCheckBox;
    private System.Windows.Forms.Button OkButton;
    /// <summary>
    /// Main input address, reported first by CreateSettingMsg.
    /// </summary>
    private RemuxControls.IpAddress ipAddress1;
    /// <summary>
    /// Address of the source filter, starts disabled together with ipPort2.
    /// </summary>
    private RemuxControls.IpAddress ipAddress2;
    private RemuxControls.Protocol protocol1;
    private RemuxControls.FecMode fecMode1;
    /// <summary>
    /// Variable-rate SPTS flag, always reported as Enabled or Disabled by CreateSettingMsg.
    /// </summary>
    private System.Windows.Forms.CheckBox cbVarRateSpts;

    /// <summary>
    /// InitializeComponent never assigns this container, so it stays null and the null check in
    /// Dispose skips it.
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    /// Constructor
    /// </summary>
    public InIpSettings()
    {
        // If either initialisation step throws, the half-built form is disposed before the
        // exception leaves. Its already created child controls are then released at once rather
        // than left to the finalizer.
        try
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            UserInit();
        }
        catch
        {
            Dispose();
            // A bare throw rethrows the original exception with its stack trace intact.
            throw;
        }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
      {
        // With disposing true, the owned container is released first, and the finally block makes
        // sure base.Dispose still runs if that throws.
        if (disposing)
        {
          try
          {
            if(components != null)
              components.Dispose();
            // GC.KeepAlive(this) keeps the form reachable up to this point, so it cannot be
            // finalized while the method is still using its fields. Every public method here ends
            // with the same call for this reason.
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

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.srcFltCheckBox = new System.Windows.Forms.CheckBox();
      this.OkButton = new System.Windows.Forms.Button();
      this.fecMode1 = new RemuxControls.FecMode();
      this.protocol1 = new RemuxControls.Protocol();
      this.ipAddress2 = new RemuxControls.IpAddress();
      this.ipAddress1 = new RemuxControls.IpAddress();
      this.ipPort1 = new RemuxControls.GenericNum();
      this.ipPort2 = new RemuxControls.GenericNum();
      this.cbVarRateSpts = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      //
      // srcFltCheckBox
      //
      this.srcFltCheckBox.AutoSize = true;
      this.srcFltCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.srcFltCheckBox.Location = new System.Drawing.Point(12, 136);
      this.srcFltCheckBox.Name = "srcFltCheckBox";
      this.srcFltCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.srcFltCheckBox.Size = new System.Drawing.Size(174, 17);
      this.srcFltCheckBox.TabIndex = 4;
      this.srcFltCheckBox.Text = "Enable multicast source filtering";
      this.srcFltCheckBox.UseVisualStyleBackColor = true;
      //
      // OkButton
      //
      this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.OkButton.Location = new System.Drawing.Point(12, 269);
      this.OkButton.Name = "OkButton";
      this.OkButton.Size = new System.Drawing.Size(75, 23);
      this.OkButton.TabIndex = 7;
      this.OkButton.Text = "OK";
      this.OkButton.UseVisualStyleBackColor = true;
      this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
      //
      // fecMode1
      //
      this.fecMode1.Location = new System.Drawing.Point(13, 91);
      this.fecMode1.Name = "fecMode1";
      this.fecMode1.Size = new System.Drawing.Size(180, 21);
      this.fecMode1.TabIndex = 3;
      //
      // protocol1
      //
      this.protocol1.Location = new System.Drawing.Point(12, 64);
      this.protocol1.Name = "protocol1";
      this.protocol1.Size = new System.Drawing.Size(213, 21);
      this.protocol1.TabIndex = 2;
      //
      // ipAddress2
      //
      this.ipAddress2.Location = new System.Drawing.Point(12, 159);
      this.ipAddress2.Name = "ipAddress2";
      this.ipAddress2.Size = new System.Drawing.Size(200, 20);
      this.ipAddress2.TabIndex = 5;
      //
      // ipAddress1
      //
      this.ipAddress1.Location = new System.Drawing.Point(13, 13);
      this.ipAddress1.Name = "ipAddress1";
      this.ipAddress1.Size = new System.Drawing.Size(200, 20);
      this.ipAddress1.TabIndex = 0;
      //
      // ipPort1
      //
      this.ipPort1.ImeMode = System.Windows.Forms.ImeMode.Katakana;
      this.ipPort1.Location = new System.Drawing.Point(12, 38);
      this.ipPort1.Name = "ipPort1";
      this.ipPort1.Size = new System.Drawing.Size(170, 20);
      this.ipPort1.TabIndex = 1;
      //
      // ipPort2
      //
      this.ipPort2.Location = new System.Drawing.Point(12, 185);
      this.ipPort2.Name = "ipPort2";
      this.ipPort2.Size = new System.Drawing.Size(170, 20);
      this.ipPort2.TabIndex = 6;
      //
      // cbVarRateSpts
      //
      this.cbVarRateSpts.AutoSize = true;
      this.cbVarRateSpts.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.cbVarRateSpts.Location = new System.Drawing.Point(13, 228);
      this.cbVarRateSpts.Name = "cbVarRateSpts";
      this.cbVarRateSpts.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.cbVarRateSpts.Size = new System.Drawing.Size(116, 17);
      this.cbVarRateSpts.TabIndex = 4;
      this.cbVarRateSpts.Text = "Enable variable rate SPTS support";
      this.cbVarRateSpts.UseVisualStyleBackColor = true;
      //
      // InIpSettings
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(224, 304);
      this.Controls.Add(this.fecMode1);
      this.Controls.Add(this.protocol1);
      this.Controls.Add(this.ipAddress2);
      this.Controls.Add(this.ipAddress1);
      this.Controls.Add(this.OkButton);
      this.Controls.Add(this.cbVarRateSpts);
      this.Controls.Add(this.srcFltCheckBox);
      this.Controls.Add(this.ipPort1);
      this.Controls.Add(this.ipPort2);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "InIpSettings";
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "TS over IP Settings";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary>
    /// User Initialization
    /// </summary>
    private void UserInit()
    {
      // Init private data
      this.ipPort1.InitGenericNum("IP port", false,     // Readonly
                                0,                    // currentOption
                                0, 65535);             // Min,Max
      // Protocol and FEC mode are initialised with the argument true, while both ports use false
      // for the same position.
      this.protocol1.InitProtocol(true);              // readonly
      this.fecMode1.InitFecMode(true);                // readonly
      // The source filter starts unchecked, and its address and port start disabled to match, so
      // the form opens in a consistent state.
      this.srcFltCheckBox.Checked = false;           // Source filter unchecked
      this.ipAddress2.Enabled = false;               // IP address source filter unchecked
      // The filter port uses the same full 16-bit range as the main port.
      this.ipPort2.InitGenericNum("IP port", false,   // Readonly
                                    0,       // currentOption
                                    0, 65535);  // Min,Max
      this.ipPort2.Enabled = false;                  // IP port source filter unchecked
      this.cbVarRateSpts.Checked = false;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetIpAddress
    /// </summary>
    /// <param name="ipAddr0"></param>
    /// <param name="ipAddr1"></param>
    /// <param name="ipAddr2"></param>
    /// <param name="ipAddr3"></param>
    public void SetIpAddress(byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3)
    {
      // The four octets are handed to the child control in the same order they are received.
      this.ipAddress1.SetIpAddress(ipAddr0, ipAddr1, ipAddr2, ipAddr3);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetIpAddressChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetIpAddressChangedEventHandler(IpAddress.NewIpAddrEventHandler gEventHandler)
    {
      // Handlers are added with += and never removed here, so registering the same delegate twice
      // makes it run twice per change.
      ipAddress1.NewIpAddrSet += gEventHandler;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetIpPortNr
    /// </summary>
    /// <param name="ipPort"></param>
    public void SetIpPortNr(int ipPort)
    {
      ipPort1.SetGenericNum(ipPort);
      GC.KeepAlive(this);
    }


    /// <summary>
    /// SetIpPortNrChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetIpPortNrChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
    {
      ipPort1.NewGenericNumSet += gEventHandler;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// SetSrcFltIpAddress
    /// </summary>
    /// <param name="ipAddr0"></param>
    /// <param name="ipAddr1"></param>
    /// <param name="ipAddr2"></param>
    /// <param name="ipAddr3"></param>
    public void SetSrcFltIpAddress(byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3)
    {
      // The filter address is stored even while filtering is off. It shows in the disabled field
      // and is reported once the box is checked.
      this.ipAddress2.SetIpAddress(ipAddr0, ipAddr1, ipAddr2, ipAddr3);
      GC.KeepAlive(this);
    }
    /// <summary>
    /// SetSrcFltIpAddressChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetSrcFltIpAddressChangedEventHandler(IpAddress.NewIpAddrEventHandler gEventHandler)
    {
      ipAddress2.NewIpAddrSet += gEventHandler;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// SetSrcFltIpPortNr
    /// </summary>
    /// <param name="ipPort"></param>
    public void SetSrcFltIpPortNr(int ipPort)
    {
      ipPort2.SetGenericNum(ipPort);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetSrcFltIpPortNrChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetSrcFltIpPortNrChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
    {
      ipPort2.NewGenericNumSet += gEventHandler;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetProtocol
    /// </summary>
    /// <param name="protocol"></param>
    public void SetProtocol(IpProtocol protocol)
    {
      protocol1.SetProtocol(protocol);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetProtocolChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetProtocolChangedEventHandler(Protocol.NewProtocolEventHandler gEventHandler)
    {
      protocol1.NewProtocolSet += gEventHandler;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// EnableFec
    /// </summary>
    /// <param name="EnableFec"></param>
    public void EnableFec(bool EnableFec)
    {
      // Only the Enabled state changes; CreateSettingMsg still reports the FEC mode while the
      // control is disabled.
      fecMode1.Enabled = EnableFec;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetFecMode
    /// </summary>
    /// <param name="fecMode"></param>
    public void SetFecMode(IpFecMode fecMode)
    {
      // The two extra arguments are always passed as 0.
      fecMode1.SetFecMode(fecMode, 0, 0);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// AllowFullFecModeSelection
    /// </summary>
    /// <param name="enable"></param>
    public void AllowFullFecModeSelection(bool enable)
    {
      fecMode1.AllowFullFecModeSelection(enable);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetFecModeChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetFecModeChangedEventHandler(FecMode.NewFecModeEventHandler gEventHandler)
    {
      fecMode1.NewFecModeSet += gEventHandler;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// ShowSrcFlt
    /// </summary>
    /// <param name="enable"></param>
    public void ShowSrcFlt(bool enable)
    {
      // ShowSrcFlt decides whether the user may toggle the filter and leaves Checked unchanged.
      // For example, ShowSrcFlt(true) with the box checked enables both fields. ShowSrcFlt(false)
      // disables them, yet CreateSettingMsg still reports the filter because it tests only
      // Checked.
      this.srcFltCheckBox.Enabled = enable;
      if(enable)
      {
        this.ipAddress2.Enabled = this.srcFltCheckBox.Checked;
        this.ipPort2.Enabled = this.srcFltCheckBox.Checked;
      }
      else
      {
        this.ipAddress2.Enabled = false;
        this.ipPort2.Enabled = false;
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// EnableSrcFlt
    /// </summary>
    /// <param name="enable"></param>
    public void EnableSrcFlt(bool enable)
    {
      // EnableSrcFlt sets Checked and the two fields directly, whatever the checkbox's Enabled
      // state. If Checked actually changes, CheckStateChanged fires, so handlers from
      // SetSrcFltChangedEventHandler also run for this programmatic change. This class does not
      // react to the checkbox itself.
      this.srcFltCheckBox.Checked = enable;
      this.ipAddress2.Enabled = enable;
      this.ipPort2.Enabled = enable;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// GetSrcFltChecked
    /// </summary>
    /// <param name="enable"></param>
    public void GetSrcFltChecked(ref bool enable)
    {
      // The result is returned through the ref argument; the incoming value is ignored.
      enable = this.srcFltCheckBox.Checked;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// SetSrcFltChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetSrcFltChangedEventHandler(System.EventHandler gEventHandler)
    {
      // CheckStateChanged fires both for user clicks and for changes made through EnableSrcFlt.
      srcFltCheckBox.CheckStateChanged += gEventHandler;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// SetVarRateSptsChangedEventHandler
    /// </summary>
    /// <param name="gEventHandler"></param>
    public void SetVarRateSptsChangedEventHandler(System.EventHandler gEventHandler)
    {
      // CheckStateChanged fires both for user clicks and for changes made through
      // EnableVarRateSpts.
      cbVarRateSpts.CheckStateChanged += gEventHandler;
      GC.KeepAlive(this);
    }
    /// <summary>
    /// EnableVarRateSpts
    /// </summary>
    /// <param name="enable"></param>
    public void EnableVarRateSpts(bool enable)
    {
        // Setting the same value again raises no event; a different value makes the handlers from
        // SetVarRateSptsChangedEventHandler run.
        this.cbVarRateSpts.Checked = enable;
        GC.KeepAlive(this);
    }

    /// <summary>
    /// GetVarRateSptsChecked
    /// </summary>
    /// <param name="enable"></param>
    public void GetVarRateSptsChecked(ref bool enable)
    {
        enable = this.cbVarRateSpts.Checked;
        GC.KeepAlive(this);
    }

    /// <summary>
    /// CreateSettingMsg
    /// </summary>
    public void CreateSettingMsg(ref String msg)
    {
      // The summary is assembled from strings that each child control writes into a ref argument.
      String settingMsg="";
      String ipAddrString  = null;
      String ipPortString  = null;
      String protocolString =null;
      String srcFltIpAddrString = null;
      String srcFltIpPortString = null;
      String fecModeString  = null;

      // These four parts are always read; the source filter parts are read only when the box is
      // checked.
      ipAddress1.GetIpAddress(ref ipAddrString);
      ipPort1.GetGenericNum(ref ipPortString);
      protocol1.GetProtocol(ref protocolString);
      fecMode1.GetFecMode(ref fecModeString);
      settingMsg  = "\n";
      // Each line starts with two spaces and is tab-aligned, and the last line has no trailing
      // newline. Every later section therefore begins with its own "\n".
      msg = "TS over IP Settings:" + "\n" +
                    "  IP address\t\t\t: " + ipAddrString + settingMsg +
                    "  IP port nr\t\t\t: " + ipPortString + settingMsg +
                    "  Protocol\t\t\t:" + protocolString + settingMsg +
                    "  FEC mode\t\t\t:" + fecModeString ;

      // Add source filter units when enabled
      if(srcFltCheckBox.Checked)
      {
        // The filter values are fetched only when the filter is checked, and they are reported
        // even if the checkbox is disabled.
        ipAddress2.GetIpAddress(ref srcFltIpAddrString);
        ipPort2.GetGenericNum(ref srcFltIpPortString);
        settingMsg  = "\n";
        msg += settingMsg +
                    "  Source filter IP address\t\t: " + srcFltIpAddrString +settingMsg +
                    "  Source filter IP port nr\t\t: " + srcFltIpPortString;
      }
      // Exactly one of the two lines is appended, so the message always ends with the
      // variable-rate SPTS line and never with a newline.
      if (cbVarRateSpts.Checked)
      {
          msg += "\n"+
              "  Variable rate SPTS support\t: Enabled";
      }
      else
      {
          msg += "\n"+
              "  Variable rate SPTS support\t: Disabled";
      }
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
