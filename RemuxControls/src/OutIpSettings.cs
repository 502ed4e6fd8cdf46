/*
 * A fixed dialog that gathers the settings for sending a transport stream over IP: output rate, IP
 * address, port, protocol, FEC mode, transport packets per IP packet and time to live. The
 * constructor builds the layout, then gives each control its label and limits. The owner pushes
 * values in through the Set methods and listens for user edits by attaching handlers to each
 * control's change event. CreateSettingMsg reads the current values back as text into one summary,
 * and OK only hides the dialog.
 */
namespace RemuxControls
{
	public class OutIpSettings : System.Windows.Forms.Form
	{
		private GenericNum ipPortNum;
		private GenericNum numTpPerIp;
		private System.Windows.Forms.Button OkButton;
		private GenericNum timeToLive;
		private IpAddress ipAddress1;
		private Rate rate1;
		private Protocol protocol1;
		private FecMode fecMode1;

		// Required designer variable.
		private System.ComponentModel.Container components;

		public OutIpSettings()
		{
			InitializeComponent();
			// UserInit calls Init methods on controls that InitializeComponent creates, so it must
			// run second or those fields would still be null.
			UserInit();
		}

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.OkButton = new System.Windows.Forms.Button();
			this.fecMode1 = new FecMode();
			this.protocol1 = new Protocol();
			this.rate1 = new Rate();
			this.ipAddress1 = new IpAddress();
			this.timeToLive = new GenericNum();
			this.numTpPerIp = new GenericNum();
			this.ipPortNum = new GenericNum();
			this.SuspendLayout();
			// 
			// OkButton
			// 
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(12, 216);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(75, 23);
			this.OkButton.TabIndex = 7;
			this.OkButton.Text = "OK";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// fecMode1
			// 
			this.fecMode1.Location = new System.Drawing.Point(12, 117);
			this.fecMode1.Name = "fecMode1";
			this.fecMode1.Size = new System.Drawing.Size(180, 21);
			this.fecMode1.TabIndex = 4;
			// 
			// protocol1
			// 
			this.protocol1.Location = new System.Drawing.Point(12, 90);
			this.protocol1.Name = "protocol1";
			this.protocol1.Size = new System.Drawing.Size(213, 21);
			this.protocol1.TabIndex = 3;
			// 
			// rate1
			// 
			this.rate1.Location = new System.Drawing.Point(12, 12);
			this.rate1.Name = "rate1";
			this.rate1.Size = new System.Drawing.Size(191, 20);
			this.rate1.TabIndex = 0;
			// 
			// ipAddress1
			// 
			this.ipAddress1.Location = new System.Drawing.Point(12, 38);
			this.ipAddress1.Name = "ipAddress1";
			this.ipAddress1.Size = new System.Drawing.Size(200, 20);
			this.ipAddress1.TabIndex = 1;
			// 
			// timeToLive
			// 
			this.timeToLive.Location = new System.Drawing.Point(12, 170);
			this.timeToLive.Name = "timeToLive";
			this.timeToLive.Size = new System.Drawing.Size(170, 20);
			this.timeToLive.TabIndex = 6;
			// 
			// numTpPerIp
			// 
			this.numTpPerIp.Location = new System.Drawing.Point(12, 144);
			this.numTpPerIp.Name = "numTpPerIp";
			this.numTpPerIp.Size = new System.Drawing.Size(170, 20);
			this.numTpPerIp.TabIndex = 5;
			// 
			// ipPortNum
			// 
			this.ipPortNum.Location = new System.Drawing.Point(12, 64);
			this.ipPortNum.Name = "ipPortNum";
			this.ipPortNum.Size = new System.Drawing.Size(170, 20);
			this.ipPortNum.TabIndex = 2;
			// 
			// OutIpSettings
			// 
			this.AcceptButton = this.OkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(224, 251);
			this.Controls.Add(this.fecMode1);
			this.Controls.Add(this.protocol1);
			this.Controls.Add(this.rate1);
			this.Controls.Add(this.ipAddress1);
			this.Controls.Add(this.timeToLive);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.numTpPerIp);
			this.Controls.Add(this.ipPortNum);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OutIpSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "TS over IP Setting";
			this.ResumeLayout(false);
		}
		#endregion


		/////////////////////////////////////////////////////////////////////
		// Methods

		void UserInit()
		{
			rate1.InitRate(false, "Out rate", "bps", false, false, 0);
			// The label shows the 1..7 range, and the last two arguments repeat it.
			numTpPerIp.InitGenericNum("TPs/IP (1..7)", false, 1, 1, 7);
			// 0xFFFF is 65535, the largest 16-bit port number.
			ipPortNum.InitGenericNum("IP port", false, 0, 0, 0xFFFF);

			// 0xFF is 255, the largest value the one-byte IP time-to-live field can hold.
			timeToLive.InitGenericNum("Time to live", false, 0, 0, 0xFF);
			// Time to live starts enabled, and the owner can switch it off later through
			// EnableTimeToLive.
			EnableTimeToLive(true);

			protocol1.InitProtocol(false);
			fecMode1.InitFecMode(false);
		}

		public void SetRate(int iRate)
		{
			rate1.SetRate(iRate);
		}

		public void SetRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
		{
			// Handlers are added with +=, so passing the same handler twice subscribes it twice,
			// and none is ever removed here.
			rate1.NewRateSet += gEventHandler;
		}

		public void SetIpAddress(byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3)
		{
			ipAddress1.SetIpAddress(ipAddr0, ipAddr1, ipAddr2, ipAddr3);
		}

		public void SetIpAddressChangedEventHandler(IpAddress.NewIpAddrEventHandler gEventHandler)
		{
			ipAddress1.NewIpAddrSet += gEventHandler;
		}

		public void SetIpPortNr(int ipPort)
		{
			ipPortNum.SetGenericNum(ipPort);
		}

		public void SetIpPortNrChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
		{
			ipPortNum.NewGenericNumSet += gEventHandler;
		}

		public void SetNumTpPerIp(int num)
		{
			numTpPerIp.SetGenericNum(num);
		}

		public void SetNumTpPerIpChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
		{
			numTpPerIp.NewGenericNumSet += gEventHandler;
		}

		public void EnableTimeToLive(bool enable)
		{
			timeToLive.Enabled = enable;
		}

		public void SetTimeToLive(int num)
		{
			timeToLive.SetGenericNum(num);
		}

		public void SetTimeToLiveChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
		{
			timeToLive.NewGenericNumSet += gEventHandler;
		}

		public void SetProtocol(GarleRio.Mux.CommonTypes.IpProtocol protocol)
		{
			protocol1.SetProtocol(protocol);
		}

		public void SetProtocolChangedEventHandler(Protocol.NewProtocolEventHandler gEventHandler)
		{
			protocol1.NewProtocolSet += gEventHandler;
		}

		public void EnableFec(bool EnableFec)
		{
			fecMode1.Enabled = EnableFec;
		}

		public void SetFecMode(GarleRio.Mux.CommonTypes.IpFecMode fecMode, int numRows, int numCols)
		{
			fecMode1.SetFecMode(fecMode, numRows, numCols);
		}

		public void AllowFullFecModeSelection(bool enable)
		{
			fecMode1.AllowFullFecModeSelection(enable);
		}

		public void SetFecModeChangedEventHandler(FecMode.NewFecModeEventHandler gEventHandler)
		{
			fecMode1.NewFecModeSet += gEventHandler;
		}

		/// <summary>
		/// Any earlier content of msg is replaced, not appended to.
		/// </summary>
		public void CreateSettingMsg(ref string msg)
		{
			string sSepCont;
			string sRate = null;
			string sIpAddr = null;
			string strIpPort = null;
			string sNumTpsPerIp = null;
			string sProtocol = null;
			string sFecMode = null;
			string sTtl = null;

			// Add setting
			ipAddress1.GetIpAddress(ref sIpAddr);
			ipPortNum.GetGenericNum(ref strIpPort);
			numTpPerIp.GetGenericNum(ref sNumTpsPerIp);
			protocol1.GetProtocol(ref sProtocol);
			fecMode1.GetFecMode(ref sFecMode);
			timeToLive.GetGenericNum(ref sTtl);

			// Add bitrate
			sRate = null;
			rate1.GetRate(ref sRate);

			sSepCont = "\n";
			// Only the bitrate line adds a unit; every other value is shown exactly as its control
			// returns it.
			msg = "TS over IP Settings:" + "\n"
				+ "  Bitrate\t\t\t: " + sRate + " bps" + "\n"
				+ "  IP address\t\t: " + sIpAddr + sSepCont
				+ "  IP port nr\t\t: " + strIpPort + sSepCont
				+ "  Protocol\t\t:" + sProtocol + sSepCont
				+ "  FEC mode\t\t:" + sFecMode + sSepCont
				+ "  Num TPs per IP\t\t: " + sNumTpsPerIp + sSepCont
				+ "  Time to live\t\t: " + sTtl;
		}

		// EVENT HANDLER
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// Hiding rather than closing keeps the form, its values and its handlers alive, so the
			// same instance can be shown again.
			this.Hide();
		}
	}
}
