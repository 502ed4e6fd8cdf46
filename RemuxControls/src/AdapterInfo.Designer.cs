namespace RemuxControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.ExceptionServices;
    using System.Windows.Forms;

    public partial class AdapterInfo : UserControl
    {
        private void UserInit()
        {
            // Initial State
            m_gAdapterInfo = "";
        }

        private void DisposeComponents()
        {
            // Do cleanup of control objects
            var container = components;
            if (container != null)
            {
                container.Dispose();
            }
            GC.KeepAlive(this);
        }

        // UserControl overrides dispose to clean up the component list
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Do cleanup of objects
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        //NOTE: The following procedure is required by the Windows Forms Designer
        //It can be modified using the Windows Forms Designer.
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AdapterInfo));
            AdapterPictureBox = new PictureBox();
            AdapterInfoToolTip = new ToolTip(components);
            AdapterImageList = new ImageList(components);
            ((ISupportInitialize)AdapterPictureBox).BeginInit();
            SuspendLayout();
            // 
            // AdapterPictureBox
            // 
            AdapterPictureBox.BackColor = SystemColors.Control;
            AdapterPictureBox.BackgroundImageLayout = ImageLayout.None;
            AdapterPictureBox.Location = new Point(0, 0);
            AdapterPictureBox.Name = "AdapterPictureBox";
            AdapterPictureBox.Size = new Size(60, 40);
            AdapterPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            AdapterPictureBox.TabIndex = 5;
            AdapterPictureBox.TabStop = false;
            AdapterPictureBox.MouseHover += new EventHandler(AdapterPictureBox_MouseHover);
            // 
            // AdapterImageList
            // 
            AdapterImageList.ImageStream = ((ImageListStreamer)(resources.GetObject("AdapterImageList.ImageStream")));
            AdapterImageList.TransparentColor = Color.White;
            AdapterImageList.Images.SetKeyName(0, "DTA-100.bmp");
            AdapterImageList.Images.SetKeyName(1, "DTA-102.bmp");
            AdapterImageList.Images.SetKeyName(2, "DTA-105.bmp");
            AdapterImageList.Images.SetKeyName(3, "DTA-107.bmp");
            AdapterImageList.Images.SetKeyName(4, "DTA-110.bmp");
            AdapterImageList.Images.SetKeyName(5, "DTA-111.bmp");
            AdapterImageList.Images.SetKeyName(6, "DTA-112.bmp");
            AdapterImageList.Images.SetKeyName(7, "DTA-115.bmp");
            AdapterImageList.Images.SetKeyName(8, "DTA-116.bmp");
            AdapterImageList.Images.SetKeyName(9, "DTA-117.bmp");
            AdapterImageList.Images.SetKeyName(10, "DTA-120.bmp");
            AdapterImageList.Images.SetKeyName(11, "DTA-122.bmp");
            AdapterImageList.Images.SetKeyName(12, "DTA-124.bmp");
            AdapterImageList.Images.SetKeyName(13, "DTA-140.bmp");
            AdapterImageList.Images.SetKeyName(14, "DTA-145.bmp");
            AdapterImageList.Images.SetKeyName(15, "DTA-160.bmp");
            AdapterImageList.Images.SetKeyName(16, "DTA-2107.bmp");
            AdapterImageList.Images.SetKeyName(17, "DTA-2111.bmp");
            AdapterImageList.Images.SetKeyName(18, "DTA-2115.bmp");
            AdapterImageList.Images.SetKeyName(19, "DTA-2131.bmp");
            AdapterImageList.Images.SetKeyName(20, "DTA-2135.bmp");
            AdapterImageList.Images.SetKeyName(21, "DTA-2136.bmp");
            AdapterImageList.Images.SetKeyName(22, "DTA-2137.bmp");
            AdapterImageList.Images.SetKeyName(23, "DTA-2137C.bmp");
            AdapterImageList.Images.SetKeyName(24, "DTA-2138.bmp");
            AdapterImageList.Images.SetKeyName(25, "DTA-2139.bmp");
            AdapterImageList.Images.SetKeyName(26, "DTA-2144.bmp");
            AdapterImageList.Images.SetKeyName(27, "DTA-2145.bmp");
            AdapterImageList.Images.SetKeyName(28, "DTA-2152.bmp");
            AdapterImageList.Images.SetKeyName(29, "DTA-2154.bmp");
            AdapterImageList.Images.SetKeyName(30, "DTA-2160.bmp");
            AdapterImageList.Images.SetKeyName(31, "DTA-2162.bmp");
            AdapterImageList.Images.SetKeyName(32, "DTA-2174.bmp");
            AdapterImageList.Images.SetKeyName(33, "DTA-2179.bmp");
            AdapterImageList.Images.SetKeyName(34, "DTA-2180.bmp");
            AdapterImageList.Images.SetKeyName(35, "DTE-3100.bmp");
            AdapterImageList.Images.SetKeyName(36, "DTE-3105.bmp");
            AdapterImageList.Images.SetKeyName(37, "DTE-3120.bmp");
            AdapterImageList.Images.SetKeyName(38, "DTE-3125.bmp");
            AdapterImageList.Images.SetKeyName(39, "DTE-3137.bmp");
            AdapterImageList.Images.SetKeyName(40, "DTA-545.bmp");
            AdapterImageList.Images.SetKeyName(41, "DTU-205.bmp");
            AdapterImageList.Images.SetKeyName(42, "DTU-215.bmp");
            AdapterImageList.Images.SetKeyName(43, "DTU-225.bmp");
            AdapterImageList.Images.SetKeyName(44, "DTU-245.bmp");
            AdapterImageList.Images.SetKeyName(45, "DTU-315.bmp");
            AdapterImageList.Images.SetKeyName(46, "NwConnection4.bmp");
            AdapterImageList.Images.SetKeyName(47, "DTA-2139B.bmp");
            AdapterImageList.Images.SetKeyName(48, "DTA-2175.bmp");
            AdapterImageList.Images.SetKeyName(49, "DTA-2182.bmp");
            AdapterImageList.Images.SetKeyName(50, "DTA-2132.bmp");
            AdapterImageList.Images.SetKeyName(51, "DTA-2172.bmp");
            AdapterImageList.Images.SetKeyName(52, "DTA-2174B.bmp");
            AdapterImageList.Images.SetKeyName(53, "DTA-2178.bmp");
            AdapterImageList.Images.SetKeyName(54, "DTU-331.bmp");
            AdapterImageList.Images.SetKeyName(55, "DTA-2116.bmp");
            AdapterImageList.Images.SetKeyName(56, "DTA-2127.bmp");
            // 
            // AdapterInfo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(AdapterPictureBox);
            this.Name = "AdapterInfo";
            this.Size = new Size(60, 40);
            ((ISupportInitialize)AdapterPictureBox).EndInit();
            this.ResumeLayout(false);
        }

        // Storage for member variables
        private string m_gAdapterInfo;

        private PictureBox AdapterPictureBox;
        private ToolTip AdapterInfoToolTip;
        private ImageList AdapterImageList;
        private IContainer components;
        private static int cImgIdxDTA100;
        private static int cImgIdxDTA102;
        private static int cImgIdxDTA105;
        private static int cImgIdxDTA107;
        private static int cImgIdxDTA110;
        private static int cImgIdxDTA111;
        private static int cImgIdxDTA112;
        private static int cImgIdxDTA115;
        private static int cImgIdxDTA116;
        private static int cImgIdxDTA117;
        private static int cImgIdxDTA120;
        private static int cImgIdxDTA122;
        private static int cImgIdxDTA124;
        private static int cImgIdxDTA140;
        private static int cImgIdxDTA145;
        private static int cImgIdxDTA160;
        private static int cImgIdxDTA2107;
        private static int cImgIdxDTA2111;
        private static int cImgIdxDTA2115;
        private static int cImgIdxDTA2131;
        private static int cImgIdxDTA2135;
        private static int cImgIdxDTA2136;
        private static int cImgIdxDTA2137;
        private static int cImgIdxDTA2137C;
        private static int cImgIdxDTA2138;
        private static int cImgIdxDTA2139;
        private static int cImgIdxDTA2144;
        private static int cImgIdxDTA2145;
        private static int cImgIdxDTA2152;
        private static int cImgIdxDTA2154;
        private static int cImgIdxDTA2160;
        private static int cImgIdxDTA2162;
        private static int cImgIdxDTA2174;
        private static int cImgIdxDTA2179;
        private static int cImgIdxDTA2180;
        private static int cImgIdxDTE3100;
        private static int cImgIdxDTE3105;
        private static int cImgIdxDTE3120;
        private static int cImgIdxDTE3125;
        private static int cImgIdxDTE3137;
        private static int cImgIdxDTA545;
        private static int cImgIdxDTU205;
        private static int cImgIdxDTU215;
        private static int cImgIdxDTU225;
        private static int cImgIdxDTU245;
        private static int cImgIdxDTU315;
        private static int cImgIdxNic;
        private static int cImgIdxDTA2139B;
        private static int cImgIdxDTA2175;
        private static int cImgIdxDTA2182;
        private static int cImgIdxDTA2132;
        private static int cImgIdxDTA2172;
        private static int cImgIdxDTA2174B;
        private static int cImgIdxDTA2178;
        private static int cImgIdxDTU331;
        private static int cImgIdxDTA2116;
        private static int cImgIdxDTA2127;
    }
}
