/*
 * A small status icon whose details appear in a tooltip. Each of the three Set...Status methods
 * builds a complete multi-line report from the values it is given, stores it in m_StreamInfo, and
 * shows either image 0 (keyed "StreamWarning.ICO") or image 1 (keyed "StreamOK.ICO") from the
 * image list. The report text is not pushed to the tooltip when it is built. The hover handler
 * reads the stored text each time the mouse rests on the picture. Every call replaces the previous
 * report and image in full, so the most recent call wins, whichever method it was.
 */
namespace RemuxControls
{
    using GarleRio.Mux.CommonTypes;

    using ITblIns00;

    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>Control to display stream status.</summary>
    public partial class StreamStatus : UserControl
    {
        /// <summary>
        /// Tooltip text for the picture box. Each Set...Status call overwrites it completely, and
        /// it is read only at hover time. It is empty until the first call, so a hover before then
        /// sets an empty tip.
        /// </summary>
        private String m_StreamInfo = "";
        private String m_LabelText = "";

        /// <summary>
        /// Starts at the enum's zero value, but UserInit overwrites it during construction. After
        /// that, only SetIpLinkStatus changes it.
        /// </summary>
        private IpLinkStatus m_IpLinkStatus = 0;

        //========================================================================
        // CONSTRUCTORS
        //========================================================================
        public StreamStatus()
        {
            try
            {
                // InitializeComponent must run first because it creates the picture box, tooltip
                // and image list that the Set methods and the hover handler use.
                this.InitializeComponent();
                this.UserInit();
            }
            catch
            {
                // If setup throws, the partly built control is disposed through the base class
                // before the same exception is rethrown. The bare throw keeps the original stack
                // trace.
                base.Dispose(true);
                throw;
            }
        }

        //========================================================================
        // OTHER PUBLIC FUNCTIONS
        //========================================================================
        public void SetIpLinkStatus(IpLinkStatus ipLinkStatus)
        {
            // Only stores the value. It does not change the report text or the image.
            this.m_IpLinkStatus = ipLinkStatus;
        }

        /// <summary>
        /// Builds the input-side report. Any parameter equal to its NotSupported value adds no line
        /// at all. For example, PckSize Size188, NumInv None and all others NotSupported give
        /// "Stream Status\n  Packet Size\t\t:  188 Bytes\n  Invalid Bytes/packet\t:  0 Bytes\n".
        /// The value text begins with a space after the label's ": ", so two spaces appear. AsiLock
        /// is accepted but plays no part in the text or the image.
        /// </summary>
        public void SetInStreamStatus(
                                PacketSize PckSize,
                                InvalidBytes NumInv,
                                ClockDetect ClockDetect,
                                ClockLock AsiLock,
                                RateStatus RateOk,
                                SignalInvert AsiInvert,
                                VrSptsStatus SptsStatus)
        {
            // Create new status string and set status image

            // Create new status info string
            String NewInfoString = "Stream Status\n";

            #region Set Status String
            if (PckSize != PacketSize.NotSupported)
            {
                NewInfoString += "  Packet Size\t\t: ";
                // Only 188 and 204 are named. Any other supported value is reported as Invalid.
                if (PckSize == PacketSize.Size188)
                    NewInfoString += " 188 Bytes\n";
                else if (PckSize == PacketSize.Size204)
                    NewInfoString += " 204 Bytes\n";
                else
                    NewInfoString += " Invalid\n";
            }

            if (NumInv != InvalidBytes.NotSupported)
            {
                NewInfoString += "  Invalid Bytes/packet\t: ";
                // Three known values map to 16, 0 or "other" byte counts. Anything else reads
                // Invalid.
                if (NumInv == InvalidBytes.Invalid16)
                    NewInfoString += " 16 Bytes\n";
                else if (NumInv == InvalidBytes.None)
                    NewInfoString += " 0 Bytes\n";
                else if (NumInv == InvalidBytes.InvalidOther)
                    NewInfoString += " Other than 0 and 16 Bytes\n";
                else
                    NewInfoString += " Invalid\n";
            }

            // Clock, bitrate and signal-invert lines follow the same shape: a label, then OK or
            // the named fault, with Invalid for any value not listed.
            if (ClockDetect != ClockDetect.NotSupported)
            {
                NewInfoString += "  Clock Detection Status\t: ";
                if (ClockDetect == ClockDetect.ClockOk)
                    NewInfoString += " OK\n";
                else if (ClockDetect == ClockDetect.NoClock)
                    NewInfoString += " No Clock\n";
                else
                    NewInfoString += " Invalid\n";
            }

            if (RateOk != RateStatus.NotSupported)
            {
                NewInfoString += "  Bitrate Status\t\t: ";
                if (RateOk == RateStatus.RateOk)
                    NewInfoString += " OK\n";
                else if (RateOk == RateStatus.RateTooLow)
                    NewInfoString += " Rate too Low\n";
                else
                    NewInfoString += " Invalid\n";
            }

            if (AsiInvert != SignalInvert.NotSupported)
            {
                NewInfoString += "  Signal Invert Status\t: ";
                if (AsiInvert == SignalInvert.Invert)
                    NewInfoString += " Inverted\n";
                else if (AsiInvert == SignalInvert.Normal)
                    NewInfoString += " Normal\n";
                else
                    NewInfoString += " Invalid\n";
            }

            // SptsStatus is tested as bit flags in a fixed priority. Only exactly Ok reads OK. If
            // both NoPcrsInTs and PcrFreqInvalid are set, only "No PCRs found" is reported. A
            // non-Ok value with none of the three tested bits reads Unknown.
            if (SptsStatus != VrSptsStatus.NotSupported)
            {
                NewInfoString += "  SPTS Status\t\t: ";
                if (SptsStatus == VrSptsStatus.Ok)
                    NewInfoString += " OK\n";
                else if ((SptsStatus & VrSptsStatus.NoPcrsInTs) != 0)
                    NewInfoString += " Invalid (No PCRs found)\n";
                else if ((SptsStatus & VrSptsStatus.PcrFreqInvalid) != 0)
                    NewInfoString += " Unreliable (PCR frequency error)\n";
                else if ((SptsStatus & VrSptsStatus.PcrsIgnored) != 0)
                    NewInfoString += " Unreliable (Some PCRs out of range)\n";
                else
                    NewInfoString += " Unknown\n";
            }



            // The text is stored before the image is picked, so a hover always sees the report
            // that matches the current image.
            m_StreamInfo = NewInfoString;
            // The warning image is chosen when PckSize equals the enum's zero value, when there is
            // no clock, when the rate is too low, or when the SPTS status is supported but not
            // exactly Ok. Invalid-byte and signal-invert values never affect the image, even when
            // their line says Invalid.
            if (    PckSize == 0 ||
                    ClockDetect == ClockDetect.NoClock ||
                    RateOk == RateStatus.RateTooLow ||
                    (SptsStatus != VrSptsStatus.NotSupported && SptsStatus != VrSptsStatus.Ok))
            {
                StreamStatusPictureBox.Image = StatusImageList.Images[0];
            }
            else
            {
                StreamStatusPictureBox.Image = StatusImageList.Images[1];
            }
            #endregion
        }

        /// <summary>
        /// Output-side report. Every rate uses the "###,###,##0" format, so 1234567 prints as
        /// "1,234,567" under a culture with comma grouping, and 0 prints as "0". The separator
        /// follows the current culture.
        /// </summary>
        public void SetOutStreamStatus(
                int iNetTsBitrate,
                int iLayerARate,
                int iLayerBRate,
                int iLayerCRate,
                [MarshalAs(UnmanagedType.U1)]bool bOverflow,
                int iPsiSiRate,
                CycleBoundType PsiCyclingStatus,
                CycleBoundType PsiDroppingStatus)
        {
            // Create new status info string
            String NewInfoString = "Stream Status\n";

            #region Set Status String
            NewInfoString += "  Net Out rate\t\t: " + iNetTsBitrate.ToString("###,###,##0") + " bps\n";
            NewInfoString += "  Net Layer A rate\t: " + iLayerARate.ToString("###,###,##0") + " bps\n";
            NewInfoString += "  Net Layer B rate\t: " + iLayerBRate.ToString("###,###,##0") + " bps\n";
            NewInfoString += "  Net Layer C rate\t: " + iLayerCRate.ToString("###,###,##0") + " bps\n";
            if (bOverflow)
                NewInfoString += "  Mux Status\t\t: MUX overflow\n";
            else
                NewInfoString += "  Mux Status\t\t: OK\n";
            NewInfoString += "  PSI/SI rate\t\t: " + iPsiSiRate.ToString("###,###,##0") + " bps\n";
            // PSI/SI status checks are ordered: both flags zero gives OK, then dropping is checked
            // before cycling, and bitrate bound before distance bound. For example, cycling
            // DistanceBound with dropping 0 gives "Cycle rate lower than target." This last line
            // has no trailing newline.
            if (PsiCyclingStatus == 0 && PsiDroppingStatus == 0)
                NewInfoString += "  PSI/SI Status\t\t: OK";
            else if ((PsiDroppingStatus & CycleBoundType.BitrateBound) != 0)
                NewInfoString += "  PSI/SI Status\t\t: Tables are dropped. Max PSI/SI rate is too low.";
            else if ((PsiDroppingStatus & CycleBoundType.DistanceBound) != 0)
                NewInfoString += "  PSI/SI Status\t\t: Tables are dropped.";
            else if ((PsiCyclingStatus & CycleBoundType.BitrateBound) != 0)
                NewInfoString += "  PSI/SI Status\t\t: Cycle rate lower than target. Max PSI/SI rate is too low.";
            else if ((PsiCyclingStatus & CycleBoundType.DistanceBound) != 0)
                NewInfoString += "  PSI/SI Status\t\t: Cycle rate lower than target.";
            else
                NewInfoString += "  PSI/SI Status\t\t: Unknown";

            m_StreamInfo = NewInfoString;
            // Any overflow or any non-zero PSI flag shows the warning image. This includes flag
            // values that the text reports as Unknown.
            if (    bOverflow ||
                    PsiCyclingStatus != 0 ||
                    PsiDroppingStatus != 0)
            {
                StreamStatusPictureBox.Image = StatusImageList.Images[0];
            }
            else
            {
                StreamStatusPictureBox.Image = StatusImageList.Images[1];
            }
            #endregion
        }

        /// <summary>
        /// Reuses the layered overload with zero layer rates, then removes those three lines from
        /// the stored text. The image choice is unaffected because layer rates never influence it.
        /// </summary>
        public void SetOutStreamStatus(
                int iNetTsBitrate,
                [MarshalAs(UnmanagedType.U1)]bool bOverflow,
                int iPsiSiRate,
                CycleBoundType PsiCyclingStatus,
                CycleBoundType PsiDroppingStatus)
        {
            // Same status as for a layered output, without the layer rates
            SetOutStreamStatus(iNetTsBitrate, 0, 0, 0, bOverflow, iPsiSiRate, PsiCyclingStatus, PsiDroppingStatus);
            // The search string must match exactly what the other overload writes for zero rates.
            // If a label, tab or the rate format changes there, this Replace stops matching and
            // the three "0 bps" lines stay in the tooltip.
            m_StreamInfo = m_StreamInfo.Replace("  Net Layer A rate\t: 0 bps\n  Net Layer B rate\t: 0 bps\n  Net Layer C rate\t: 0 bps\n", "");
        }

        /// <summary>
        /// File-player report. It has a single line and no "Stream Status" header. The image is set
        /// inside each branch, so underflow always pairs the "File read underflow" text with the
        /// warning image.
        /// </summary>
        public void SetFileStreamStatus([MarshalAs(UnmanagedType.U1)]bool underflow)
        {
            // Create new status string and set status image
            String NewInfoString = "File Player Status\t: ";

            // File player control
            if (underflow)
            {
                NewInfoString += "File read underflow\n";
                StreamStatusPictureBox.Image = StatusImageList.Images[0];
            }
            else
            {
                NewInfoString += "OK\n";
                StreamStatusPictureBox.Image = StatusImageList.Images[1];
            }

            m_StreamInfo = NewInfoString;
        }
        //========================================================================
        // LOCAL FUNCTIONS
        //========================================================================
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)]
            bool          disposing)
        {
            // On explicit disposal, the designer container, which holds the tooltip and image
            // list, is disposed first. The finally block ensures the base class still disposes
            // even if that throws. On the finalizer path only the base class runs.
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// Called once from the constructor after InitializeComponent. It clears the report and
        /// sets the link status to -1 cast to the enum, where it stays until SetIpLinkStatus is
        /// called.
        /// </summary>
        void UserInit()
        {
            m_StreamInfo = "";

            m_IpLinkStatus = (IpLinkStatus) (-1);
        }

        private void StreamStatusPictureBox_MouseHover(object sender, EventArgs e)
        {
            // The text is taken at hover time. A status update made while the tip is already
            // showing appears only on the next hover.
            StreamStatusToolTip.SetToolTip(StreamStatusPictureBox, m_StreamInfo);
        }
    }
}
