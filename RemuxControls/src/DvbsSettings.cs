/*
 * A fixed-size dialog shows and edits satellite modulation settings for DVB-S, DVB-S.2 and
 * DVB-S.2X outputs. Callers pick the standard with SetModStandard, which sets the title and fills
 * the modulation, code-rate and roll-off lists. They then push current values in through the Set
 * methods and receive user edits through handlers attached to the child controls' events.
 * SetDvbsModType narrows the code-rate list to the modulation and interface given.
 * CreateSettingMsg reads the controls back into a text summary that includes only the rows whose
 * optional controls are enabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
    /// <summary>
    /// Each child control is built in InitializeComponent and given its labels, units and choice
    /// lists in UserInit. A caller can then reconfigure the form any number of times through
    /// SetModStandard and SetDvbsModType.
    /// </summary>
    public class DvbsSettings : Form
    {
        /// <summary>
        /// Its DialogResult is OK and it is the form's AcceptButton, so pressing Enter also
        /// triggers it; its Click handler only hides the form.
        /// </summary>
        Button OkButton;
        /// <summary>
        /// Symbol-rate entry, labelled in baud by UserInit; set through SetRate and read back by
        /// CreateSettingMsg.
        /// </summary>
        Rate rate1;

        /// <summary>
        /// RF frequency entry in kHz; set through SetRfRatekHz and reported alongside the symbol
        /// rate in CreateSettingMsg.
        /// </summary>
        Rate rfRate;

        /// <summary>
        /// The modulation list is rebuilt by SetModStandard for each interface type; SetDvbsModType
        /// only selects within it and never rebuilds it.
        /// </summary>
        GenSelector genSelModType;
        /// <summary>
        /// The code-rate list is rebuilt both by SetModStandard and by SetDvbsModType, so its
        /// entries depend on the last of those calls.
        /// </summary>
        GenSelector genSelCodeRate;
        /// <summary>
        /// Hidden and disabled after UserInit and for DVB-S; shown and enabled only for the DVB-S.2
        /// and DVB-S.2X interfaces.
        /// </summary>
        GenSelector genSelFec;
        GenSelector genSelPilots;
        /// <summary>
        /// Each entry holds a whole number that is ten times the dBm figure shown next to it (see
        /// UserInit).
        /// </summary>
        GenUpDown rfLevel;
        /// <summary>
        /// Starts hidden and disabled; SetModStandard refills its list but only EnableDvbsRolloff
        /// changes whether it is visible or enabled.
        /// </summary>
        GenSelector genSelRolloff;
        private Container components = null;

        //-------------------------------------------------------------
        // Methods
        //
        /// <summary>
        /// Constructor
        /// </summary>
        public DvbsSettings()
        {
            // The try block runs the designer setup and the user setup as one unit.
            try
            {
                InitializeComponent();

                UserInit();
            }
            catch
            {
                // If either setup step throws, the controls already created are disposed before
                // the exception is rethrown to the caller, so a half-built form is not left
                // holding window resources.
                Dispose(true);
                throw;
            } // try-catch
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // When disposing is true, components is disposed first. The finally block makes sure
            // the base Form disposal still runs even if that step throws.
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            } // if
            else
            {
                // On the finalizer path (disposing false) only the base class is asked to clean
                // up, and managed members are not touched.
                base.Dispose(disposing);
            } // else
        }

        // -------------------------------------------------------------------
        // Windows designer generated code
        //
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.OkButton = new Button();
            this.genSelPilots = new GenSelector();
            this.genSelCodeRate = new GenSelector();
            this.genSelModType = new GenSelector();
            this.rfRate = new Rate();
            this.rate1 = new Rate();
            this.rfLevel = new GenUpDown();
            this.genSelRolloff = new GenSelector();
            this.genSelFec = new GenSelector();
            SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Location = new Point(12, 234);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new Size(75, 23);
            this.OkButton.TabIndex = 10;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += OkButton_Click;
            // 
            // genSelPilots
            // 
            this.genSelPilots.Location = new Point(12, 172);
            this.genSelPilots.Name = "genSelPilots";
            this.genSelPilots.Size = new Size(205, 21);
            this.genSelPilots.TabIndex = 6;
            // 
            // genSelCodeRate
            // 
            this.genSelCodeRate.Location = new Point(12, 118);
            this.genSelCodeRate.Name = "genSelCodeRate";
            this.genSelCodeRate.Size = new Size(205, 21);
            this.genSelCodeRate.TabIndex = 4;
            // 
            // genSelModType
            // 
            this.genSelModType.Location = new Point(12, 91);
            this.genSelModType.Name = "genSelModType";
            this.genSelModType.Size = new Size(205, 21);
            this.genSelModType.TabIndex = 3;
            // 
            // rfRate
            // 
            this.rfRate.Location = new Point(12, 38);
            this.rfRate.Name = "rfRate";
            this.rfRate.Size = new Size(191, 20);
            this.rfRate.TabIndex = 2;
            // 
            // rate1
            // 
            this.rate1.Location = new Point(12, 12);
            this.rate1.Name = "rate1";
            this.rate1.Size = new Size(191, 20);
            this.rate1.TabIndex = 1;
            // 
            // rfLevel
            // 
            this.rfLevel.Location = new Point(12, 64);
            this.rfLevel.Name = "rfLevel";
            this.rfLevel.Size = new Size(205, 22);
            this.rfLevel.TabIndex = 8;
            // 
            // genSelRolloff
            // 
            this.genSelRolloff.Location = new Point(12, 199);
            this.genSelRolloff.Name = "genSelRolloff";
            this.genSelRolloff.Size = new Size(205, 21);
            this.genSelRolloff.TabIndex = 9;
            // 
            // genSelFec
            // 
            this.genSelFec.Location = new Point(12, 145);
            this.genSelFec.Name = "genSelFec";
            this.genSelFec.Size = new Size(205, 21);
            this.genSelFec.TabIndex = 5;
            // 
            // DvbsSettings
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(215, 279);
            this.Controls.Add(this.genSelFec);
            this.Controls.Add(this.genSelRolloff);
            this.Controls.Add(this.rfLevel);
            this.Controls.Add(this.genSelPilots);
            this.Controls.Add(this.genSelCodeRate);
            this.Controls.Add(this.genSelModType);
            this.Controls.Add(this.rfRate);
            this.Controls.Add(this.rate1);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DvbsSettings";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "DVB-S Settings";
            ResumeLayout(false);
        }
        #endregion
        
        /// <summary>
        /// Initialize User Controls
        /// </summary>
        void UserInit()
        {
            // The two Rate controls get the same flag pattern and differ only in label and unit
            // text, which CreateSettingMsg repeats when it builds the summary.
            rate1.InitRate(false, "Sym rate", "bd", false, false, 0);

            rfRate.InitRate(false, "RF freq", "kHz", false, false, 0);
            // These defaults match the DVB-S branch of SetModStandard: a single QPSK modulation
            // and five code rates from 1/2 to 7/8.
            object[] ObjArr = new object[1] { ModType.Dvbs_QPSK };
            string[] StrArr = new string[1] { "QPSK" };
            genSelModType.Init("Mod type", ObjArr, StrArr, 0);

            object[] ObjArr2 = new object[5] { ModCodeRate.CR_1_2, ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_5_6, ModCodeRate.CR_7_8 };
            string[] StrArr2 = new string[5] { "1/2", "2/3", "3/4", "5/6", "7/8" };
            genSelCodeRate.Init("Code rate", ObjArr2, StrArr2, 0);

            // The RF level table has 201 entries covering 0.0 to -100.0 dBm in 0.5 dB steps.
            ValueType[] rfLevelArr = new ValueType[201];
            string[] rfLevelStrArr = new string[201];
            // t grows by 10 for each step, so t / -2 goes 0, -5, -10 and so on. Because t is
            // always a multiple of 10, the integer division is exact.
            for (int i = 0, t = 0; i < rfLevelArr.Length; ++i, t+=10)
            {
                // The stored value is the displayed dBm times ten. For example, i = 3 gives t =
                // 30, which stores -15 and displays "-1.5". The last entry, i = 200, gives t =
                // 2000, which stores -1000 and displays "-100.0". SetRfLevel passes its argument
                // straight to SetSelection, so a caller's level uses these same tenth-of-dBm
                // units.
                rfLevelArr[i] = t / -2;
                // The division by 10.0 is floating-point, so half-steps keep their fraction. The
                // "0.0" format always shows exactly one decimal place.
                rfLevelStrArr[i] = ((t / -2) / 10.0).ToString("0.0");
            } // for
            rfLevel.Init("RF level", "dBm", rfLevelArr, rfLevelStrArr, 0);

            // FEC size
            object[] fecObjArr = new object[2] { DvbS2ModPars.LongFrame, DvbS2ModPars.ShortFrame };
            // Long and Short are listed in the same order as the LongFrame and ShortFrame values,
            // so each label lines up with its value by index.
            string[] fecStrArr = new string[2] { "Long", "Short" };
            genSelFec.Init("FEC size", fecObjArr, fecStrArr, 0);
            // FEC size, pilots and roll-off start out hidden and disabled. Disabled selectors are
            // left out of CreateSettingMsg until SetModStandard or EnableDvbsRolloff turns them
            // on.
            genSelFec.Visible(false);
            genSelFec.Enable(false);

            // Pilots
            object[] pilotsObjArr = new object[2] { DvbS2ModPars.PilotsOff, DvbS2ModPars.PilotsOn };
            string[] pilotsStrArr = new string[2] { "Off", "On" };
            genSelPilots.Init("Pilots", pilotsObjArr, pilotsStrArr, 0);
            genSelPilots.Visible(false);
            genSelPilots.Enable(false);
            
            // Rolloff
            object[] rolloffObjArr = new object[4] {DvbS2Rolloff.Rolloff_Auto, DvbS2Rolloff.Rolloff_20pct, DvbS2Rolloff.Rolloff_25pct, DvbS2Rolloff.Rolloff_35pct };
            string[] rolloffStrArr = new string[4] { "Auto", "20%", "25%", "35%" };
            genSelRolloff.Init("Roll-off", rolloffObjArr, rolloffStrArr, 0);
            genSelRolloff.Enable(false);
            genSelRolloff.Visible(false);
        } // UserInit

        //-------------------------------------------------------------
        // Member functions
        //
        
        /// <summary>
        /// Sets the DVB standard.
        /// </summary>
        /// <param name="ioItf">Type of the I/O interface.</param>
        /// <param name="supS2Apsk">if set to <c>true</c> APSK modulations are supported.</param>
        public void SetModStandard(IoItfType ioItf, [MarshalAs(UnmanagedType.U1)] Boolean supS2Apsk)
        {
            // Each branch fully replaces the modulation, code-rate and roll-off lists and sets the
            // window title, which CreateSettingMsg then uses as its heading. An interface type
            // that matches none of the three branches leaves the form exactly as it was.
            if (ioItf == IoItfType.DvbsOut)
            {
                Text = "DVB-S Settings";
                // For DVB-S, QPSK is the only modulation, and FEC size and pilots are hidden and
                // disabled again, so they drop out of the summary message.
                object[] modTypeObjArr = new object[1] { ModType.Dvbs_QPSK };
                string[] modTypeStrArr = new string[1] { "QPSK" };
                genSelModType.Init("Mod type", modTypeObjArr, modTypeStrArr, 0);
                
                object[] Obj = new object[5] { ModCodeRate.CR_1_2, ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_5_6, ModCodeRate.CR_7_8 };
                string[] Str = new string[5] { "1/2", "2/3", "3/4", "5/6", "7/8" };
                genSelCodeRate.Init("Code rate", Obj, Str, 0);

                // The DVB-S roll-off entries are DvbsRolloff values. SetDvbsRolloff(DvbsRolloff)
                // is the overload that matches them, while the other interfaces use DvbS2Rolloff.
                object[] objArrRolloff = new object[4] { DvbsRolloff.Rolloff_Auto, DvbsRolloff.Rolloff_20pct, DvbsRolloff.Rolloff_25pct, DvbsRolloff.Rolloff_35pct };
                string[] strArrRolloff = new string[4] { "Auto", "20%", "25%", "35%" };
                genSelRolloff.Init("Roll-off", objArrRolloff, strArrRolloff, 0);
                genSelFec.Visible(false);
                genSelFec.Enable(false);
                genSelPilots.Visible(false);
                genSelPilots.Enable(false);
            }
            else if (ioItf == IoItfType.Dvbs2Out)
            {

                Text = "DVB-S.2 Settings";

                // When supS2Apsk is false, only QPSK and 8-PSK are offered. When it is true,
                // 16-APSK and 32-APSK are added after them.
                if (!supS2Apsk)
                {
                    object[] objArr = new object[2] { ModType.Dvbs2_QPSK, ModType.Dvbs2_8PSK };
                    string[] strArr = new string[2] { "QPSK", "8-PSK" };
                    genSelModType.Init("Mod type", objArr, strArr, 0);
                }
                else
                {
                    object[] objArr = new object[4] { ModType.Dvbs2_QPSK, ModType.Dvbs2_8PSK, ModType.Dvbs2_16APSK, ModType.Dvbs2_32APSK };
                    string[] strArr = new string[4] { "QPSK", "8-PSK", "16-APSK", "32-APSK" };
                    genSelModType.Init("Mod type", objArr, strArr, 0);
                } // if-else


                // This 11-entry list is the same one SetDvbsModType installs for QPSK on the
                // DVB-S.2 interface.
                object[] Obj = new object[11] {	ModCodeRate.CR_1_4, ModCodeRate.CR_1_3, ModCodeRate.CR_2_5, ModCodeRate.CR_1_2, ModCodeRate.CR_3_5, 
                                                    ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_4_5, ModCodeRate.CR_5_6, ModCodeRate.CR_8_9, ModCodeRate.CR_9_10};
                string[] Str = new string[11] { "1/4", "1/3", "2/5", "1/2", "3/5", "2/3", "3/4", "4/5", "5/6", "8/9", "9/10" };

                genSelCodeRate.Init("Code rate", Obj, Str, 0);
                object[] objArrRolloff = new object[4] { DvbS2Rolloff.Rolloff_Auto, DvbS2Rolloff.Rolloff_20pct, DvbS2Rolloff.Rolloff_25pct, DvbS2Rolloff.Rolloff_35pct };
                string[] strArrRolloff = new string[4] { "Auto", "20%", "25%", "35%" };
                genSelRolloff.Init("Roll-off", objArrRolloff, strArrRolloff, 0);
                // DVB-S.2 and DVB-S.2X both show and enable the FEC size and pilots selectors, so
                // their current choices appear in CreateSettingMsg.
                genSelFec.Visible(true);
                genSelFec.Enable(true);
                genSelPilots.Visible(true);
                genSelPilots.Enable(true);
            }
            else if (ioItf == IoItfType.Dvbs2XOut)
            {
                Text = "DVB-S.2X Settings";
                // The object and label arrays are matched by index: each label must stay at the
                // same position as its ModType value, and both arrays must keep the same length
                // (12 here).
                object[] objArr = new object[12] { ModType.Dvbs2_QPSK, ModType.Dvbs2_8PSK, ModType.Dvbs2X_8APSK_L,
                                                              ModType.Dvbs2_16APSK,ModType.Dvbs2X_16APSK_L, ModType.Dvbs2_32APSK, ModType.Dvbs2X_32APSK_L,
                                                              ModType.Dvbs2X_64APSK, ModType.Dvbs2X_64APSK_L, ModType.Dvbs2X_128APSK, ModType.Dvbs2X_256APSK,
                                                              ModType.Dvbs2X_256APSK_L };
                
                string[] strArr = new string[12] {  "QPSK", "8-PSK", "8-APSK-L", "16-APSK","16-APSK-L", "32-APSK",
                                                            "32-APSK-L","64-APSK","64-APSK-L","128-APSK","256-APSK","256-APSK-L" };
                genSelModType.Init("Mod type", objArr, strArr, 0);

                // The first 11 rates repeat the DVB-S.2 list, and the extra DVB-S.2X rates follow
                // after them.
                object[] Obj = new object[20] {	ModCodeRate.CR_1_4, ModCodeRate.CR_1_3, ModCodeRate.CR_2_5, ModCodeRate.CR_1_2, ModCodeRate.CR_3_5,
                                                        ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_4_5, ModCodeRate.CR_5_6, ModCodeRate.CR_8_9, 
                                                ModCodeRate.CR_9_10, ModCodeRate.CR_13_45, ModCodeRate.CR_9_20, ModCodeRate.CR_11_20, ModCodeRate.CR_11_45, 
                                                ModCodeRate.CR_4_15, ModCodeRate.CR_14_45, ModCodeRate.CR_7_15, ModCodeRate.CR_8_15, ModCodeRate.CR_32_45 
                };
                string[] Str = new string[20] { "1/4", "1/3", "2/5", "1/2", "3/5", "2/3", "3/4", "4/5", "5/6", "8/9", "9/10", "13_45",
                    "9_20", "11_20", "11_45","4_15", "14_45","7_15", "8_15", "32_45"};
                genSelCodeRate.Init("Code rate", Obj, Str, 0);

                // DVB-S.2X adds the 5%, 10% and 15% roll-off choices between Auto and 20%.
                object[] objArr2 = new object[7] { DvbS2Rolloff.Rolloff_Auto, DvbS2Rolloff.Rolloff_5pct, DvbS2Rolloff.Rolloff_10pct, DvbS2Rolloff.Rolloff_15pct,
                                                  DvbS2Rolloff.Rolloff_20pct, DvbS2Rolloff.Rolloff_25pct, DvbS2Rolloff.Rolloff_35pct};
                string[] strArr2 = new string[7] { "Auto", "5%", "10%", "15%", "20%", "25%", "35%" };
                genSelRolloff.Init("Roll-off", objArr2, strArr2, 0);
                genSelFec.Visible(true);
                genSelFec.Enable(true);
                genSelPilots.Visible(true);
                genSelPilots.Enable(true);
            } // if-else

        }

        /// <summary>
        /// Set event handler for newly entered RF levels.
        /// </summary>
        /// <param name="gEventHandler">Event handler</param>
        public void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler)
        {
            // The handler is added with +=, so registering the same handler twice makes it run
            // twice for each change.
            rfLevel.OnNewGenUpDown += gEventHandler;
        }

        /// <summary>
        /// Set level in the user interface.
        /// </summary>
        /// <param name="level">Level</param>
        public void SetRfLevel(Int32 level)
        {
            // The level is boxed as an Int32 to match the Int32 values that UserInit stores in the
            // RF level table, for example -125 for -12.5 dBm.
            rfLevel.SetSelection((object)level);
        }

        /// <summary>
        /// Enable or disable level entry in the user interface.
        /// </summary>
        /// <param name="enable">Enable/disable</param>
        public void EnableRfLevel([MarshalAs(UnmanagedType.U1)] Boolean enable)
        {
            // Enable and visibility change together. CreateSettingMsg checks IsEnabled, so a
            // disabled RF level is also left out of the summary.
            rfLevel.Enable(enable);
            rfLevel.Visible(enable);
        }

        /// <summary>
        /// Set symbol rate in the user interface.
        /// </summary>
        /// <param name="iRate">Rate</param>
        public void SetRate(Int32 iRate)
        {
            // Only the symbol-rate control (rate1) is updated here; the RF frequency has its own
            // setter, SetRfRatekHz.
            rate1.SetRate(iRate);
        }

        /// <summary>
        /// Set event handler for newly entered Symbol rates.
        /// </summary>
        /// <param name="gEventHandler">Event handler</param>
        public void SetRateChangedEventHandler(Rate.NewRateEventHandler	gEventHandler)
        {
            // As with the other handler setters, this adds to the event rather than replacing any
            // handler already attached.
            rate1.NewRateSet	+= gEventHandler;
        }

        /// <summary>
        /// Set rf rate in the user interface
        /// </summary>
        /// <param name="rfRatekHz"></param>
        public void SetRfRatekHz(Int32 rfRatekHz)
        {
            // The value goes to the rfRate control, which UserInit labels in kHz, so the caller
            // passes kilohertz.
            rfRate.SetRate(rfRatekHz);
        }

        /// <summary>
        /// Set event handler for newly entered Rf rates.
        /// </summary>
        /// <param name="gEventHandler">Event handler</param>
        public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler	gEventHandler)
        {
            rfRate.NewRateSet	+= gEventHandler;
        }

        /// <summary>
        /// Set modulation type in the user interface.
        /// </summary>
        /// <param name="ioItf"></param>
        /// <param name="Modulation"></param>
        public void SetDvbsModType(IoItfType ioItf, ModType Modulation)
        {
            // The code-rate list is rebuilt for the given modulation and interface, and the
            // modulation is then selected at the end. Any modulation and interface pair not
            // handled here, such as DVB-S QPSK or a DVB-S.2X-only modulation on the DVB-S.2
            // interface, keeps the current code-rate list. Because the list can be replaced,
            // callers set the code rate with SetDvbsCodeRate after this call, not before.
            if (Modulation == ModType.Dvbs2_QPSK)
            {
                if (ioItf == IoItfType.Dvbs2Out)
                {
                    object[] crObjArr = new object[11]	{   ModCodeRate.CR_1_4, ModCodeRate.CR_1_3, ModCodeRate.CR_2_5, ModCodeRate.CR_1_2,
                                                            ModCodeRate.CR_3_5, ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_4_5, 
                                                            ModCodeRate.CR_5_6, ModCodeRate.CR_8_9, ModCodeRate.CR_9_10};
                    string[] crStrArr = new string[11] { "1/4", "1/3", "2/5", "1/2", "3/5", "2/3", "3/4", "4/5", "5/6", "8/9", "9/10" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
                else if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[20]	{   ModCodeRate.CR_1_4, ModCodeRate.CR_1_3, ModCodeRate.CR_2_5, ModCodeRate.CR_1_2,
                                                            ModCodeRate.CR_3_5, ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_4_5, 
                                                            ModCodeRate.CR_5_6, ModCodeRate.CR_8_9, ModCodeRate.CR_9_10, ModCodeRate.CR_13_45,
                                                            ModCodeRate.CR_9_20, ModCodeRate.CR_11_20, ModCodeRate.CR_11_45, ModCodeRate.CR_4_15,
                                                            ModCodeRate.CR_14_45, ModCodeRate.CR_7_15, ModCodeRate.CR_8_15, ModCodeRate.CR_32_45 
                    };
                    string[] crStrArr = new string[20] { "1/4", "1/3", "2/5", "1/2", "3/5", "2/3", "3/4", "4/5", "5/6", "8/9", "9/10", 
                        "13/45", "9/20", "11/20", "11/45", "4/15", "14/45", "7/15", "8/15", "32/45"
                    };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);

                }
            }
            else if (Modulation == ModType.Dvbs2_8PSK)
            {
               
                // 8-PSK on DVB-S.2 offers six rates, from 3/5 to 9/10, while DVB-S.2X adds seven
                // more after them.
                if (ioItf == IoItfType.Dvbs2Out)
                {
                    object[] crObjArr = new object[6]	{   ModCodeRate.CR_3_5, ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_5_6,
                                                            ModCodeRate.CR_8_9, ModCodeRate.CR_9_10};
                    string[] crStrArr = new string[6] { "3/5", "2/3", "3/4", "5/6", "8/9", "9/10" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
                else if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[13]	{   ModCodeRate.CR_3_5, ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_5_6,
                                                            ModCodeRate.CR_8_9, ModCodeRate.CR_9_10, ModCodeRate.CR_23_36, ModCodeRate.CR_25_36,
                                                            ModCodeRate.CR_13_18, ModCodeRate.CR_7_15, ModCodeRate.CR_8_15, ModCodeRate.CR_26_45,
                                                            ModCodeRate.CR_32_45};
                    string[] crStrArr = new string[13] { "3/5", "2/3", "3/4", "5/6", "8/9", "9/10", "23/36", "25/36", "13/18", "7/15",
                        "8/15", "26/45", "32/45" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }
            //S2X
            else if (Modulation == ModType.Dvbs2X_8APSK_L)
            {
                // The DVB-S.2X-only modulations, like this one, have a branch only for the
                // Dvbs2XOut interface.
                if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[2]	{ ModCodeRate.CR_5_9, ModCodeRate.CR_26_45};
                    string[] crStrArr = new string[2] { "5/9", "26/45" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }
            else if (Modulation == ModType.Dvbs2_16APSK)
            {
                if (ioItf == IoItfType.Dvbs2Out)
                {
                    object[] crObjArr = new object[6]	{ ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_4_5, ModCodeRate.CR_5_6,
                                                            ModCodeRate.CR_8_9, ModCodeRate.CR_9_10};
                    string[] crStrArr = new string[6] { "2/3", "3/4", "4/5", "5/6", "8/9", "9/10" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
                else if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[19]	{   ModCodeRate.CR_2_3, ModCodeRate.CR_3_4, ModCodeRate.CR_4_5, ModCodeRate.CR_5_6,
                                                            ModCodeRate.CR_8_9, ModCodeRate.CR_9_10,ModCodeRate.CR_26_45, ModCodeRate.CR_3_5,
                        ModCodeRate.CR_28_45, ModCodeRate.CR_23_36, ModCodeRate.CR_25_36, ModCodeRate.CR_13_18, 
                        ModCodeRate.CR_7_9, ModCodeRate.CR_77_90, ModCodeRate.CR_7_15, ModCodeRate.CR_8_15, 
                        ModCodeRate.CR_26_45, ModCodeRate.CR_3_5, ModCodeRate.CR_32_45
                    };
                    string[] crStrArr = new string[19] { "2/3", "3/4", "4/5", "5/6", "8/9", "9/10", "26/45", "3/5", "28/45",
                        "23/36", "25/36", "13/18", "7/9", "77/90", "7/15", "8/15", "26/45", "3/5", "32/45" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }
            else if (Modulation == ModType.Dvbs2X_16APSK_L)
            {
                if (ioItf == IoItfType.Dvbs2XOut)
                {
                    // The object and label arrays are matched by index, so "8/15" in the second
                    // position describes CR_8_15.
                    object[] crObjArr = new object[5]	{ ModCodeRate.CR_1_2, ModCodeRate.CR_8_15, ModCodeRate.CR_5_9, ModCodeRate.CR_3_5,
                        ModCodeRate.CR_2_3};
                    string[] crStrArr = new string[5] { "1/2", "8/15", "5/9", "3/5", "2/3" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }
            else if (Modulation == ModType.Dvbs2_32APSK)
            {
                if (ioItf == IoItfType.Dvbs2Out)
                {
                    object[] crObjArr = new object[5]	{ ModCodeRate.CR_3_4, ModCodeRate.CR_4_5, ModCodeRate.CR_5_6,
                        ModCodeRate.CR_8_9, ModCodeRate.CR_9_10 };
                    string[] crStrArr = new string[5] { "3/4", "4/5", "5/6", "8/9", "9/10" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
                else if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[10]	{   ModCodeRate.CR_3_4, ModCodeRate.CR_4_5, ModCodeRate.CR_5_6,
                                                            ModCodeRate.CR_8_9, ModCodeRate.CR_9_10, ModCodeRate.CR_32_45,
                        ModCodeRate.CR_11_15, ModCodeRate.CR_7_9, ModCodeRate.CR_2_3, ModCodeRate.CR_32_45};
                    string[] crStrArr = new string[10] { "3/4", "4/5", "5/6", "8/9", "9/10", "32/45", "11/15",
                        "7/9", "2/3", "32/45"};
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);

                }
            }
            else if (Modulation == ModType.Dvbs2X_32APSK_L)
            {
                if (ioItf == IoItfType.Dvbs2XOut)
                {
                    // Only one code rate is offered here, so the selector has a single choice.
                    object[] crObjArr = new object[1]	{ ModCodeRate.CR_2_3 };
                    string[] crStrArr = new string[1] { "2/3" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }
            else if (Modulation == ModType.Dvbs2X_64APSK_L)
            {
                if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[1]	{ ModCodeRate.CR_32_45 };
                    string[] crStrArr = new string[1] { "32/45" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }
            else if (Modulation == ModType.Dvbs2X_64APSK)
            {
                if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[4]	{ ModCodeRate.CR_11_15, ModCodeRate.CR_7_9, ModCodeRate.CR_4_5, ModCodeRate.CR_5_6 };
                    string[] crStrArr = new string[4] { "11/15", "7/9", "4/5", "5/6" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }
            else if (Modulation == ModType.Dvbs2X_128APSK)
            {
                if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[2]	{ ModCodeRate.CR_3_4, ModCodeRate.CR_7_9 };
                    string[] crStrArr = new string[2] { "3/4", "7/9" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }
            else if (Modulation == ModType.Dvbs2X_256APSK)
            {
                if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[2]	{ ModCodeRate.CR_32_45, ModCodeRate.CR_3_4 };
                    string[] crStrArr = new string[2] { "32/45", "3/4" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }
            else if (Modulation == ModType.Dvbs2X_256APSK_L)
            {
                if (ioItf == IoItfType.Dvbs2XOut)
                {
                    object[] crObjArr = new object[4]	{ ModCodeRate.CR_29_45, ModCodeRate.CR_2_3, ModCodeRate.CR_31_45, ModCodeRate.CR_11_15 };
                    string[] crStrArr = new string[4] { "29/45", "2/3", "31/45", "11/15" };
                    genSelCodeRate.Init("Code rate", crObjArr, crStrArr, 0);
                }
            }

            // Selecting the modulation comes after the code-rate list is rebuilt. This only works
            // if SetModStandard has already put this modulation into the modulation list for the
            // same interface.
            genSelModType.SetSelection(Modulation);
        }

        /// <summary>
        /// Set event handler for modulation type entries.
        /// </summary>
        /// <param name="gEventHandler">Event handler</param>
        public void SetDvbsModTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            // This handler fires for modulation changes made in the control. It is the caller's
            // job to respond by calling SetDvbsModType so the code-rate list follows the new
            // modulation.
            genSelModType.OnNewGenSelector += gEventHandler;
        }

        /// <summary>
        /// Set the code rate in the user interface
        /// </summary>
        /// <param name="CodeRate"></param>
        public void SetDvbsCodeRate(ModCodeRate CodeRate)
        {
            // The rate has to be one of the entries in the current code-rate list, which depends
            // on the last SetModStandard or SetDvbsModType call.
            genSelCodeRate.SetSelection(CodeRate);
        }

        /// <summary>
        /// Set event handler for Dvbs Code Rate entries.
        /// </summary>
        /// <param name="gEventHandler">Event handler</param>
        public void SetDvbsCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            genSelCodeRate.OnNewGenSelector += gEventHandler;
        }


        /// <summary>
        /// Set FEC frame size in the user interface
        /// </summary>
        /// <param name="Fec"></param>
        public void SetDvbsFec(DvbS2ModPars Fec)
        {
            // FEC size uses the DvbS2ModPars LongFrame and ShortFrame values, as listed in
            // UserInit.
            genSelFec.SetSelection(Fec);
        }

        /// <summary>
        /// Set event handler for Dvbs2 FEC entries.
        /// </summary>
        /// <param name="gEventHandler">Event handler</param>
        public void SetDvbsFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            genSelFec.OnNewGenSelector += gEventHandler;
        }

        /// <summary>
        /// Set pilots types in the user interface.
        /// </summary>
        /// <param name="Pilots"></param>
        public void SetDvbsPilots(DvbS2ModPars Pilots)
        {
            // Pilots use the same DvbS2ModPars enum as FEC size, but with the PilotsOff and
            // PilotsOn values.
            genSelPilots.SetSelection(Pilots);
        }

        /// <summary>
        /// Set event handler for pilots entries.
        /// </summary>
        /// <param name="gEventHandler">Event handler</param>
        public void SetDvbsPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            genSelPilots.OnNewGenSelector += gEventHandler;
        }

        /// <summary>
        /// Enable or disable roll-off entry in the user interface.
        /// </summary>
        /// <param name="enable">Enable/disable</param>
        public void EnableDvbsRolloff([MarshalAs(UnmanagedType.U1)] Boolean enable)
        {
            // This is the only method that shows or enables the roll-off selector. SetModStandard
            // refills its list but leaves its visibility as it was.
            genSelRolloff.Enable(enable);
            genSelRolloff.Visible(enable);
        }



        /// <summary>
        /// Set rolloff type in the user interface.
        /// </summary>
        /// <param name="Rolloff"></param>
        public void SetDvbsRolloff(DvbS2Rolloff Rolloff)
        {
            // This overload matches the DvbS2Rolloff entries that UserInit and the DVB-S.2 and
            // DVB-S.2X branches put in the list.
            genSelRolloff.SetSelection(Rolloff);
        }
        /// <summary>
        /// Set rolloff type in the user interface.
        /// </summary>
        /// <param name="Rolloff"></param>
        public void SetDvbsRolloff(DvbsRolloff Rolloff)
        {
            // This overload matches the DvbsRolloff entries that the DVB-S branch of
            // SetModStandard puts in the same selector.
            genSelRolloff.SetSelection(Rolloff);
        }

        /// <summary>
        /// Set event handler for DVBS Rolloff entries.
        /// </summary>
        /// <param name="gEventHandler">Event handler</param>
        public void SetDvbsRolloffChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            genSelRolloff.OnNewGenSelector += gEventHandler;
        }

        /// <summary>
        /// Create user setting message
        /// </summary>
        /// <param name="msg"></param>
        public void CreateSettingMsg(ref String msg)
        {
            // Get modulation type
            string Modulation = null;
            // Each control's current choice is read as its display string, so the summary shows
            // labels such as "8-PSK" or "3/4".
            genSelModType.GetSelection(ref Modulation);
            string CodeRate = null;
            genSelCodeRate.GetSelection(ref CodeRate);
            string rate = null;
            rate1.GetRate(ref rate);
            string rfrate = null;
            rfRate.GetRate(ref rfrate);
            // The heading is the form title set by SetModStandard. Tabs line up the values, and
            // each mandatory row ends with a newline. For example, a DVB-S form gives "DVB-S
            // Settings:", then the Symbol rate and RF freq rows.
            string txt = Text + ":\n"
            + "  Symbol rate\t\t: " + rate + " bd\n"
            + "  RF freq\t\t\t: " + rfrate + " kHz\n";
            // Optional rows are added only when their control is enabled, which mirrors the enable
            // calls in UserInit, SetModStandard, EnableRfLevel and EnableDvbsRolloff.
            if (rfLevel.IsEnabled())
            {
                string strLevel = null;
                rfLevel.GetSelection(ref strLevel);
                txt += "  RF level\t\t\t: " + strLevel + " dBm\n";
            }
            // The code-rate row has no trailing newline, so each optional row after it starts with
            // its own "\n" and the message never ends with a blank line.
            txt += "  Modulation type\t\t: " + Modulation + "\n"
                + "  Code rate\t\t: " + CodeRate;
            if (genSelFec.IsEnabled())
            {
                string strFec = null;
                genSelFec.GetSelection(ref strFec);
                txt += "\n  FEC size\t\t: " + strFec;
            } // if
            if (genSelPilots.IsEnabled())
            {
                string strPilots = null;
                genSelPilots.GetSelection(ref strPilots);
                txt += "\n  Pilots\t\t\t: " + strPilots;
            } // if
            if (genSelRolloff.IsEnabled())
            {
                string strRolloff = null;
                genSelRolloff.GetSelection(ref strRolloff);
                txt += "\n  Roll-off\t\t\t: " + strRolloff;
            } // if

            // The finished text replaces whatever string the caller passed in through the ref
            // parameter.
            msg = txt;
            
        }
        private void OkButton_Click(Object sender, EventArgs e)
        {
            // Hiding rather than closing keeps the form and its control state alive, so the same
            // instance can be shown again with its settings intact.
            this.Hide();
        }
    }
}
