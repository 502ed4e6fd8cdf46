/*
 * Shows a small picture of an adapter, with a tooltip of its details, inside a WinForms user
 * control. The static constructor fixes the image indices, and these must match the order of the
 * keys loaded into the image list in InitializeComponent. The instance constructor builds the
 * designer controls and then sets the stored tooltip text to empty. SetAdapterInfo picks the
 * picture from the type number and sub-type, and builds the tooltip text from the hardware
 * category. It keeps that text in m_gAdapterInfo and applies it, and the hover handler applies the
 * same stored text again each time.
 */
namespace RemuxControls
{
    using System;
    using System.Windows.Forms;
    using GarleRio.Mux.CommonTypes;

    public partial class AdapterInfo : UserControl
    {
        /// <summary>
        /// Each value is a position in AdapterImageList, not a key, so it must equal the index used
        /// in the matching SetKeyName call. For example, DTA2139B is 47 because its image was added
        /// after the network image at 46, not next to DTA2139 at 25. If the image list is
        /// reordered, these values must be updated or the wrong picture will show.
        /// </summary>
        static AdapterInfo()
        {
            cImgIdxDTA100 = 0;
            cImgIdxDTA102 = 1;
            cImgIdxDTA105 = 2;
            cImgIdxDTA107 = 3;
            cImgIdxDTA110 = 4;
            cImgIdxDTA111 = 5;
            cImgIdxDTA112 = 6;
            cImgIdxDTA115 = 7;
            cImgIdxDTA116 = 8;
            cImgIdxDTA117 = 9;
            cImgIdxDTA120 = 10;
            cImgIdxDTA122 = 11;
            cImgIdxDTA124 = 12;
            cImgIdxDTA140 = 13;
            cImgIdxDTA145 = 14;
            cImgIdxDTA160 = 15;
            cImgIdxDTA2107 = 16;
            cImgIdxDTA2111 = 17;
            cImgIdxDTA2115 = 18;
            cImgIdxDTA2131 = 19;
            cImgIdxDTA2135 = 20;
            cImgIdxDTA2136 = 21;
            cImgIdxDTA2137 = 22;
            cImgIdxDTA2137C = 23;
            cImgIdxDTA2138 = 24;
            cImgIdxDTA2139 = 25;
            cImgIdxDTA2144 = 26;
            cImgIdxDTA2145 = 27;
            cImgIdxDTA2152 = 28;
            cImgIdxDTA2154 = 29;
            cImgIdxDTA2160 = 30;
            cImgIdxDTA2162 = 31;
            cImgIdxDTA2174 = 32;
            cImgIdxDTA2179 = 33;
            cImgIdxDTA2180 = 34;
            cImgIdxDTE3100 = 35;
            cImgIdxDTE3105 = 36;
            cImgIdxDTE3120 = 37;
            cImgIdxDTE3125 = 38;
            cImgIdxDTE3137 = 39;
            cImgIdxDTA545 = 40;
            cImgIdxDTU205 = 41;
            cImgIdxDTU215 = 42;
            cImgIdxDTU225 = 43;
            cImgIdxDTU245 = 44;
            cImgIdxDTU315 = 45;
            cImgIdxNic = 46;
            cImgIdxDTA2139B = 47;
            cImgIdxDTA2175 = 48;
            cImgIdxDTA2182 = 49;
            cImgIdxDTA2132 = 50;
            cImgIdxDTA2172 = 51;
            cImgIdxDTA2174B = 52;
            cImgIdxDTA2178 = 53;
            cImgIdxDTU331 = 54;
            cImgIdxDTA2116 = 55;
            cImgIdxDTA2127 = 56;
        }

        public AdapterInfo()
        {
            // The flag starts true, so an exception from InitializeComponent or UserInit leaves it
            // set. The finally block then disposes the partly built control while the exception
            // carries on to the caller.
            var liErrorOccurred = true;
            try
            {
                this.InitializeComponent();

                // UserInit runs after InitializeComponent and sets the stored tooltip text to an
                // empty string. The hover handler therefore has a non-null value to apply even
                // before SetAdapterInfo is ever called.
                this.UserInit();
                liErrorOccurred = false;
            }
            finally
            {
                if (liErrorOccurred)
                {
                    // Dispose(true) disposes the component container, which owns the tooltip and
                    // image list, and then calls base.Dispose(true).
                    this.Dispose(true);
                }
            }
        }


        /// <summary>
        /// The method can be called again at any time. Each call replaces the tooltip text, but it
        /// only replaces the picture when TypeNumber matches a case. The picture is chosen from
        /// TypeNumber and SubType alone. The text is chosen from HwCat, so the two are picked on
        /// their own and may disagree.
        /// </summary>
        public void SetAdapterInfo(HwCategory HwCat, long Serial, int PciBusNumber, int SlotNumber, int UsbAddress, int TypeNumber, int SubType, int DeviceId, int VendorId,
                                   int SubSystemId, int SubVendorId, int NumHwFuncs, int FirmwareVerion, IpAddressType IpAddr, int PortNr)
        {
            // Set the Image
            switch (TypeNumber)
            {
                // Images are looked up by the static index fields, not by key name, so each case
                // depends on the index table in the static constructor.
                case 100: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA100];
                    break;
                case 102: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA102];
                    break;
                case 105: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA105];
                    break;
                case 107: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA107];
                    break;
                case 110: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA110];
                    break;
                case 111: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA111];
                    break;
                case 112: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA112];
                    break;
                case 115: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA115];
                    break;
                case 116: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA116];
                    break;
                case 117: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA117];
                    break;
                case 120: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA120];
                    break;
                case 122: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA122];
                    break;
                case 124: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA124];
                    break;
                case 140: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA140];
                    break;
                case 145: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA145];
                    break;
                case 160: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA160];
                    break;
                case 2107: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2107];
                    break;
                case 2111: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2111];
                    break;
                case 2115: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2115];
                    break;
                case 2135: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2135];
                    break;
                case 2131: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2131];
                    break;
                case 2136: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2136];
                    break;
                case 2137:
                    // SubType values of 3 and above select the C image. Lower values, including 0,
                    // select the plain image; for example, SubType 2 shows the DTA-2137 picture
                    // while the tooltip reads DTA-2137B.
                    if (SubType >= 3) // DTA-2137C
                    {
                        this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2137C];
                    }
                    else // DTA-2137 OR DTA-2137B
                    {
                        this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2137];
                    }

                    break;
                case 2138: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2138];
                    break;
                case 2139:
                    // For this type the threshold is 2, so SubType 2 and above select the B image
                    // and 0 or 1 select the plain one.
                    if (SubType >= 2) // DTA-2139B
                    {
                        this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2139B];
                    }
                    else // DTA-2139
                    {
                        this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2139];
                    }
                    break;
                case 2144: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2144];
                    break;
                case 2145: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2145];
                    break;
                case 2152: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2152];
                    break;
                case 2154: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2154];
                    break;
                case 2160: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2160];
                    break;
                case 2162: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2162];
                    break;
                case 2174:
                    // This uses the same threshold of 2 as type 2139: SubType 2 and above pick the
                    // B image.
                    if (SubType >= 2) // DTA-2174B
                    {
                        this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2174B];
                    }
                    else // DTA-2174
                    {
                        this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2174];
                    }
                    break;
                case 2175: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2175];
                    break;
                case 2179: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2179];
                    break;
                case 2180: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2180];
                    break;
                case 2182: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2182];
                    break;
                case 2132: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2132];
                    break;
                case 2172: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2172];
                    break;
                case 2178: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2178];
                    break;
                case 2116: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2116];
                    break;
                case 2127: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA2127];
                    break;
                case 3100: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTE3100];
                    break;
                case 3105: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTE3105];
                    break;
                case 3120: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTE3120];
                    break;
                case 3125: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTE3125];
                    break;
                case 3137: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTE3137];
                    break;
                case 545: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTA545];
                    break;
                case 205: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTU205];
                    break;
                case 215: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTU215];
                    break;
                case 225: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTU225];
                    break;
                case 245: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTU245];
                    break;
                case 315: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTU315];
                    break;
                case 331: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxDTU331];
                    break;
                // Type number 840 selects the network connection image at index 46.
                case 840: this.AdapterPictureBox.Image = this.AdapterImageList.Images[cImgIdxNic];
                    break;
                // An unknown type number leaves the PictureBox image unchanged, either empty or
                // whatever an earlier call set.
                default: break;
            }

            // Text to appear in tooltip
            var lsInfoText = "Adapter Info\n";
            // The suffix stays empty when SubType is zero or negative, so the type shows with no
            // letter.
            var lsSubType = "";
            if (SubType > 0)
            {
                // Adding 64 maps 1 to 'A' (65), 2 to 'B' and 3 to 'C'. For example, TypeNumber
                // 2137 with SubType 3 on PCI gives "DTA-2137C".
                lsSubType = new string((char)(SubType + 64), 1); // A, B, C, ...
            }

            // The DTA, DTU or DTE prefix comes from HwCat, not from the type number. Each line
            // ends in a newline except the last Port line, and the tabs align the values in the
            // tooltip. For any other category, the text stays at the heading alone.
            if (HwCat == HwCategory.Pci)
            {
                // The type suffix letter is added straight after the number, with no separator.
                lsInfoText += "  Type\t\t: DTA-" + TypeNumber + lsSubType + "\n";
                lsInfoText += "  Serial#\t\t: " + Serial + "\n";
                lsInfoText += "  PCI bus\t\t: " + PciBusNumber + "\n";
                lsInfoText += "  Slot\t\t: " + SlotNumber + "\n";
                lsInfoText += "  Port\t\t: " + PortNr;
            }
            else if (HwCat == HwCategory.Usb)
            {
                lsInfoText += "  Type\t\t: DTU-" + TypeNumber + lsSubType + "\n";
                lsInfoText += "  Serial#\t\t: " + Serial + "\n";
                // A USB adapter shows its USB address in place of the PCI bus and slot.
                lsInfoText += "  USB Address\t: " + UsbAddress + "\n";
                lsInfoText += "  Port\t\t: " + PortNr;
            }
            else if (HwCat == HwCategory.Ip)
            {
                lsInfoText += "  Type\t\t: DTE-" + TypeNumber + lsSubType + "\n";
                lsInfoText += "  Serial#\t\t: " + Serial + "\n";
                // An IP adapter shows the IpAddr value as converted to a string by string
                // concatenation.
                lsInfoText += "  IP Address\t: " + IpAddr + "\n";
                lsInfoText += "  Port\t\t: " + PortNr;
            }
            else if (HwCat == HwCategory.Nic)
            {
                // external information
                var mac = string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}",
                                        (byte)(Serial >> 40),
                                        (byte)(Serial >> 32),
                                        (byte)(Serial >> 24),
                                        (byte)(Serial >> 16),
                                        (byte)(Serial >> 8),
                                        (byte)(Serial));

                // The MAC address comes from the low 48 bits of Serial. It takes six bytes, from
                // the highest to the lowest, each one cut down by the byte cast and printed as two
                // hex digits. For example, a Serial of 0x001122334455 gives "00-11-22-33-44-55".
                // Unlike the other branches, this one has no Port line and its text ends with a
                // newline.
                lsInfoText += "  Type\t\t: Local Network Adapter\n";
                lsInfoText += "  IP Address\t: " + IpAddr + "\n";
                lsInfoText += "  MAC Address\t: " + mac + "\n";
            }

            // Store
            this.m_gAdapterInfo = lsInfoText;

            // Show
            this.AdapterInfoToolTip.SetToolTip(this.AdapterPictureBox, lsInfoText);
        }


        /// <summary>
        /// Each hover applies m_gAdapterInfo again, so the tooltip shows the text from the most
        /// recent SetAdapterInfo call. Before any call, it shows the empty string set in UserInit.
        /// </summary>
        private void AdapterPictureBox_MouseHover(object sender, EventArgs e)
        {
            this.AdapterInfoToolTip.SetToolTip(this.AdapterPictureBox, this.m_gAdapterInfo);
        }
    }

}
