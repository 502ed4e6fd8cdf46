namespace RemuxControls
{
  /// <summary>
  /// Summary description for DummyInOutControl.
  /// </summary>
  public class DummyInOutControl : System.Windows.Forms.UserControl
  {
    private System.Windows.Forms.GroupBox groupBox1;
    private System.ComponentModel.Container components = null;

    public DummyInOutControl()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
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
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.SuspendLayout();
      //
      // groupBox1
      //
      this.groupBox1.Location = new System.Drawing.Point(0, 0);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(380, 188);
      this.groupBox1.TabIndex = 1;
      this.groupBox1.TabStop = false;
      //
      // DummyInOutControl
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBox1);
      this.Name = "DummyInOutControl";
      this.Size = new System.Drawing.Size(380, 188);
      this.ResumeLayout(false);
    }
    #endregion

    #region User code

    // Hardcoded init function to avoid big generated files for strange size
    public void Init(int xSize, int ySize)
    {
      groupBox1.Size = new System.Drawing.Size(xSize, ySize);
      this.Size = new System.Drawing.Size(xSize, ySize);
    }
    #endregion User code
  }
}
