#define BICON

using System;
using System.Drawing;
using System.Windows.Forms;
using TableDefinitions;
using RemuxControls;

namespace MuxXpert
{
    public partial class RemuxWindowMgr
    {
        int m_iMaxXNoLogging;
        int m_iMaxYNoLogging;
        int m_iMaxXWithLogging;
        int m_iMaxYWithLogging;
        LogDisplay m_gLogDisplay;
        DummyInOutControl[] m_gTsDummyControls;

        // Size of controls
        int cSizeSmallTsInX;
        int cSizeSmallTsInY;
        int cSizeLargeTsInX;
        int cSizeLargeTsInY;
        int cSizeTsFileInX;
        int cSizeTsFileInY;
        int cSizeLargeTsOutX;
        int cSizeLargeTsOutY;
        int cSizeSmallTsOutX;
        int cSizeSmallTsOutY;
        int cSizeLargeDummyX;
        int cSizeLargeDummyY;
        int cSizeSmallDummyX;
        int cSizeSmallDummyY;
        int cSizeLogDisplayX;
        int cSizeLogDisplayY;
        int cMarginX;
        int cMarginY;
        int cSpacingX;
        int cSpacingY;
        int cMinimumSizeX;
        int cMinimumSizeY;

        public RemuxWindowMgr()
        {
            float dpiX, dpiY;
            using (System.Windows.Forms.Control c = new System.Windows.Forms.Control())
            using (System.Drawing.Graphics g = c.CreateGraphics())
            {
                dpiX = g.DpiX;
                dpiY = g.DpiY;
            }
            double dbl_magX = 1.0;
            double dbl_magY = 1.0;

            if (dpiX > 96)
                dbl_magX = (dpiX / 96.00) * (508.00 / 380.00) - (128 / 380.00);
            if (dpiY > 96)
                dbl_magY = (dpiY / 96.00) * (376.00 / 380.00) + (4 / 380.00);

            cSizeSmallTsInX = (int)(dbl_magX * 380);
            cSizeSmallTsInY = (int)(dbl_magY * 188);
            cSizeLargeTsInX = cSizeSmallTsInX;
            cSizeLargeTsInY = (int)(dbl_magY * 380);
            cSizeTsFileInX = cSizeSmallTsInX;
            cSizeTsFileInY = cSizeLargeTsInY;
            cSizeLargeTsOutX = cSizeSmallTsInX;
            cSizeLargeTsOutY = cSizeLargeTsInY;
            cSizeSmallTsOutX = cSizeSmallTsInX;
            cSizeSmallTsOutY = cSizeSmallTsInY;
            cSizeLargeDummyX = cSizeSmallTsInX;
            cSizeLargeDummyY = cSizeLargeTsInY;
            cSizeSmallDummyX = cSizeSmallTsInX;
            cSizeSmallDummyY = cSizeSmallTsInY;
            cSizeLogDisplayX = (int)(dbl_magX * 770);
            cSizeLogDisplayY = (int)(dbl_magY * 126);
            cMarginX = (int)(dbl_magX * 12);
            cMarginY = (int)(dbl_magY * 32);
            cSpacingX = (int)(dbl_magX * 10);
            cSpacingY = (int)(dbl_magY * 4);
            cMinimumSizeX = (int)(dbl_magX * 240);
            cMinimumSizeY = (int)(dbl_magY * 94);
        }

        unsafe public void ComputeMaxNumIoControls(int* numHorz, int* numVert)
        {
            Rectangle r = Screen.PrimaryScreen.Bounds;
            int height = r.Height;
            int spacing = cSpacingY;

            // Compute maximum number of controls horizontally & vertically.
            *numVert = ((height - (cMarginY << 1) - spacing - cSizeLogDisplayY) /
                (cSizeSmallTsInY + spacing));

            int width = r.Width;
            spacing = cSpacingX;

            // Compute maximum number of controls horizontally & vertically.
            *numHorz = ((width - (cMarginX << 1) - spacing) /
                (cSizeSmallTsInX + spacing));
        }

        public void CreateHandlerControls(Form form, int iNumTsIn, int iNumTsFileIn,
            int iNumTsOut, ref int rX, ref int rY,
            ref TsInControl[] tsInControls, ref ITsFileInControl[] tsFileInControls,
            ref TsOutControl[] tsOutControls)
        {
            int m_iTabIndex = 3;            // This is a number I pulled out of a hat. Or maybe I should say
                                            // out of the form designer.
            tsInControls = null;
            tsFileInControls = null;
            tsOutControls = null;

            int xPos, yPos;
            int iTsInIndex, iTsFileInIndex, iTsOutIndex, iDummyInIndex;
            bool bLargeControls = true;			// True by default

            if (iNumTsOut > 4)
                bLargeControls = false;
            if (iNumTsFileIn > 4)
                bLargeControls = false;
            if (iNumTsIn > 8)
                bLargeControls = false;

            if (iNumTsIn > 0 && iNumTsFileIn > 0)		// Mix
            {
                if (iNumTsIn > 4)
                    bLargeControls = false;

                // Hack - making exceptions for nicer presentation.
                if (iNumTsIn > 2 && iNumTsFileIn > 2)
                    bLargeControls = false;
                else if (iNumTsIn < 3)
                {
                    if (iNumTsFileIn > 3)
                        bLargeControls = false;
                }
            }

#if BICON
            // Create the input controls.
            tsInControls = new TsInControl[iNumTsIn];
            iTsInIndex = 0;

            // Create the input controls.
            tsFileInControls = new ITsFileInControl[iNumTsFileIn];
            iTsFileInIndex = 0;
#endif
            // Create the output controls.
            TsFileInControl tempFileIn;
            tsOutControls = new TsOutControl[iNumTsOut];
            iTsOutIndex = 0;
            m_gTsDummyControls = new DummyInOutControl[32];
            iDummyInIndex = 0;

            xPos = cMarginX;
            yPos = cMarginY;
            int ctrlColumn = 0;
            int in_width = xPos, in_height = yPos;
            string ctrlGroup;
            while (true)
            {
                yPos = cMarginY;
                xPos = in_width;
                ctrlGroup = null;

                if (bLargeControls)
                    GetCtrlGroupColumn(iNumTsIn, iNumTsFileIn,
                        iNumTsOut, ctrlColumn++, ref ctrlGroup);
                else
                    GetCtrlGroupColumnNew(iNumTsIn, iNumTsFileIn,
                        iNumTsOut, ctrlColumn++, ref ctrlGroup);

                if (ctrlGroup == "")
                {
                    break;
                }
                else
                {
                    string ctrlColumn2 = ctrlGroup;
                    for (int i = 0; i < ctrlGroup.Length; i++)
                    {
                        switch (ctrlColumn2[i])
                        {
                            case ' ':
                            case '-':
                                break;
                            case 'd':
                                // Create & set parent/child relationships between Tx/Input controls.
                                m_gTsDummyControls[iDummyInIndex] = new DummyInOutControl();
                                m_gTsDummyControls[iDummyInIndex].Location = new System.Drawing.Point(xPos, yPos);
                                m_gTsDummyControls[iDummyInIndex].Name = "tsDummyIn" + iDummyInIndex.ToString();
                                m_gTsDummyControls[iDummyInIndex].Size = new System.Drawing.Size(cSizeSmallDummyX, cSizeSmallDummyY);

                                m_gTsDummyControls[iDummyInIndex].Init(cSizeSmallDummyX, cSizeSmallDummyY);
                                m_gTsDummyControls[iDummyInIndex].TabIndex = m_iTabIndex++;

                                form.Controls.Add(m_gTsDummyControls[iDummyInIndex]);

                                yPos = cSizeSmallDummyY + cSpacingY + yPos;
                                in_width = Math.Max(in_width, cSizeSmallDummyX + cSpacingX +
                                    xPos);
                                in_height = Math.Max(in_height, yPos);
                                iDummyInIndex++;
                                break;
                            case 'F':
#if BICON
                                // Create & set parent/child relationships between Tx/Input controls.
                                tempFileIn = new TsFileInControl();
                                tsFileInControls[iTsFileInIndex] = tempFileIn;
                                tempFileIn.Location = new System.Drawing.Point(xPos, yPos);
                                tempFileIn.Name = "tsFileInControl" + iTsFileInIndex.ToString();
                                tempFileIn.Size = new System.Drawing.Size(cSizeTsFileInX, cSizeTsFileInY);

                                tempFileIn.TabIndex = m_iTabIndex++;

                                form.Controls.Add(tempFileIn);

#endif

                                yPos = cSizeTsFileInY + cSpacingY + yPos;
                                in_width = Math.Max(in_width, cSizeTsFileInX + cSpacingX +
                                    xPos);
                                in_height = Math.Max(in_height, yPos);
                                iTsFileInIndex++;
                                break;
                            case 'I':
                                // Create & set parent/child relationships between Tx/Input controls.
                                tsInControls[iTsInIndex] = new TsInControlLarge();
                                tsInControls[iTsInIndex].Location = new System.Drawing.Point(xPos, yPos);
                                tsInControls[iTsInIndex].Name = "tsInControl" + iTsInIndex.ToString();
                                tsInControls[iTsInIndex].Size = new System.Drawing.Size(cSizeLargeTsInX, cSizeLargeTsInY);

                                tsInControls[iTsInIndex].TabIndex = m_iTabIndex++;

                                form.Controls.Add(tsInControls[iTsInIndex]);

                                yPos = cSpacingY + cSizeLargeTsInY + yPos;
                                in_width = Math.Max(in_width, cSpacingX + cSizeLargeTsInX +
                                    xPos);
                                in_height = Math.Max(in_height, yPos);
                                iTsInIndex++;
                                break;
                            case 'O':
                                // Create & set parent/child relationships between Tx/Input controls.
                                tsOutControls[iTsOutIndex] = new TsOutControl();
                                tsOutControls[iTsOutIndex].Location = new System.Drawing.Point(xPos, yPos);
                                tsOutControls[iTsOutIndex].Name = "tsOutControl" + iTsOutIndex.ToString();
                                tsOutControls[iTsOutIndex].TabIndex = m_iTabIndex++;

                                yPos = cSizeLargeTsOutY + cSpacingY + yPos;
                                in_width = Math.Max(in_width, cSizeLargeTsOutX + cSpacingX +
                                    xPos);
                                in_height = Math.Max(in_height, yPos);

                                form.Controls.Add(tsOutControls[iTsOutIndex]);
                                iTsOutIndex++;
                                break;
                            case 'D':
                                // Create & set parent/child relationships between Tx/Input controls.
                                m_gTsDummyControls[iDummyInIndex] = new DummyInOutControl();
                                m_gTsDummyControls[iDummyInIndex].Location = new System.Drawing.Point(xPos, yPos);
                                m_gTsDummyControls[iDummyInIndex].Name = "tsDummyIn" + iDummyInIndex.ToString();
                                m_gTsDummyControls[iDummyInIndex].Size = new System.Drawing.Size(cSizeLargeDummyX, cSizeLargeDummyY);

                                m_gTsDummyControls[iDummyInIndex].Init(cSizeLargeDummyX, cSizeLargeDummyY);
                                m_gTsDummyControls[iDummyInIndex].TabIndex = m_iTabIndex++;

                                form.Controls.Add(m_gTsDummyControls[iDummyInIndex]);

                                yPos = cSizeLargeDummyY + cSpacingY + yPos;
                                in_width = Math.Max(in_width, cSizeLargeDummyX + cSpacingX +
                                    xPos);
                                in_height = Math.Max(in_height, yPos);
                                iDummyInIndex++;
                                break;
                            case 'i':
                                // Create & set parent/child relationships between Tx/Input controls.
                                tsInControls[iTsInIndex] = new TsInControl();
                                tsInControls[iTsInIndex].Location = new System.Drawing.Point(xPos, yPos);
                                tsInControls[iTsInIndex].Name = "tsInControl" + iTsInIndex.ToString();
                                tsInControls[iTsInIndex].Size = new System.Drawing.Size(cSizeSmallTsInX, cSizeSmallTsInY);

                                tsInControls[iTsInIndex].TabIndex = m_iTabIndex++;

                                form.Controls.Add(tsInControls[iTsInIndex]);

                                yPos = cSizeSmallTsInY + cSpacingY + yPos;
                                in_width = Math.Max(in_width, cSizeSmallTsInX + cSpacingX +
                                    xPos);
                                in_height = Math.Max(in_height, yPos);
                                iTsInIndex++;
                                break;
                            case 'o':
                                // Create & set parent/child relationships between Tx/Input controls.
                                tsOutControls[iTsOutIndex] = new TsOutControlSmall();
                                tsOutControls[iTsOutIndex].Location = new System.Drawing.Point(xPos, yPos);
                                tsOutControls[iTsOutIndex].Name = "tsOutControl" + iTsOutIndex.ToString();
                                tsOutControls[iTsOutIndex].TabIndex = m_iTabIndex++;

                                yPos = cSizeSmallTsOutY + cSpacingY + yPos;
                                in_width = Math.Max(in_width, cSizeSmallTsOutX + cSpacingX +
                                    xPos);
                                in_height = Math.Max(in_height, yPos);

                                form.Controls.Add(tsOutControls[iTsOutIndex]);
                                iTsOutIndex++;
                                break;
                            case 'e':
                            default:
                                throw new RemuxException("Invalid controls layout " +
                                    "File: " + iNumTsFileIn + "In: " + iNumTsIn + "Out: " + iNumTsOut +
                                    "\n");
                        }
                    }
                }
            }

            rX = Math.Max(in_width, cMinimumSizeX);
            rY = Math.Max(in_height, cMinimumSizeY);

            GC.KeepAlive(this);
        }

        private void GetCtrlGroupColumn(int iNumTsIn, int iNumTsFileIn, int iNumTsOut, int column, ref string ctrlGroups)
        {
            string[,] choices = new string[,] {
                { "    ", "    ", "    " },
                { "D-  ", "    ", "O-  " },
                { "D-D-", "    ", "O-O-" },
                { "D-d ", "    ", "ooo " },
                { "D-D-", "    ", "oooo" },
                { "I-  ", "    ", "D-  " },
                { "I-  ", "    ", "O-  " },
                { "I-D-", "    ", "O-O-" },
                { "I-d ", "    ", "ooo " },
                { "I-D-", "    ", "oooo" },
                { "ii  ", "    ", "D-  " },
                { "ii  ", "    ", "O-  " },
                { "I-I-", "    ", "O-O-" },
                { "I-I-", "    ", "oood" },
                { "I-I-", "    ", "oooo" },
                { "iii ", "    ", "D-d " },
                { "iii ", "    ", "O-d " },
                { "iiid", "    ", "O-O-" },
                { "iii ", "    ", "ooo " },
                { "iiid", "    ", "oooo" },
                { "iiii", "    ", "D-D-" },
                { "iiii", "    ", "O-D-" },
                { "iiii", "    ", "O-O-" },
                { "iiii", "    ", "oood" },
                { "iiii", "    ", "oooo" },
                { "iiii", "iddd", "D-D-" },
                { "iiii", "iddd", "O-D-" },
                { "iiii", "iddd", "O-O-" },
                { "iiii", "iddd", "oood" },
                { "iiii", "iddd", "oooo" },
                { "iiii", "iidd", "D-D-" },
                { "iiii", "iidd", "O-D-" },
                { "iiii", "iidd", "O-O-" },
                { "iiii", "iidd", "oood" },
                { "iiii", "iidd", "oooo" },
                { "iiii", "iiid", "D-D-" },
                { "iiii", "iiid", "O-D-" },
                { "iiii", "iiid", "O-O-" },
                { "iiii", "iiid", "oood" },
                { "iiii", "iiid", "oooo" },
                { "iiii", "iiii", "D-D-" },
                { "iiii", "iiii", "O-D-" },
                { "iiii", "iiii", "O-O-" },
                { "iiii", "iiii", "oood" },
                { "iiii", "iiii", "oooo" },
                { "F-  ", "    ", "D-  " },
                { "F-  ", "    ", "O-  " },
                { "F-D-", "    ", "O-O-" },
                { "F-d ", "    ", "ooo " },
                { "F-D-", "    ", "oooo" },
                { "I-F-", "    ", "D-D-" },
                { "I-F-", "    ", "O-D-" },
                { "I-F-", "    ", "O-O-" },
                { "I-F-", "    ", "oood" },
                { "I-F-", "    ", "oooo" },
                { "iiF-", "    ", "D-D-" },
                { "iiF-", "    ", "O-D-" },
                { "iiF-", "    ", "O-O-" },
                { "iiF-", "    ", "oood" },
                { "iiF-", "    ", "oooo" },
                { "iiF-", "idD-", "D-D-" },
                { "iiF-", "idD-", "O-D-" },
                { "iiF-", "idD-", "O-O-" },
                { "iiF-", "idD-", "oood" },
                { "iiF-", "idD-", "oooo" },
                { "iiF-", "iiD-", "D-D-" },
                { "iiF-", "iiD-", "O-D-" },
                { "iiF-", "iiD-", "O-O-" },
                { "iiF-", "iiD-", "oood" },
                { "iiF-", "iiD-", "oooo" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "F-  ", "F-  ", "D-  " },
                { "F-  ", "F-  ", "O-  " },
                { "F-F-", "    ", "O-O-" },
                { "F-F-", "    ", "oood" },
                { "F-F-", "    ", "oooo" },
                { "I-F-", "D-F-", "D-D-" },
                { "I-F-", "D-F-", "O-D-" },
                { "I-F-", "D-F-", "O-O-" },
                { "I-F-", "D-F-", "oood" },
                { "I-F-", "D-F-", "oooo" },
                { "I-F-", "I-F-", "D-D-" },
                { "I-F-", "I-F-", "O-D-" },
                { "I-F-", "I-F-", "O-O-" },
                { "I-F-", "I-F-", "oood" },
                { "I-F-", "I-F-", "oooo" },
                { "iiF-", "idF-", "D-D-" },
                { "iiF-", "idF-", "O-D-" },
                { "iiF-", "idF-", "O-O-" },
                { "iiF-", "idF-", "oood" },
                { "iiF-", "idF-", "oooo" },
                { "iiF-", "iiF-", "D-D-" },
                { "iiF-", "iiF-", "O-D-" },
                { "iiF-", "iiF-", "O-O-" },
                { "iiF-", "iiF-", "oood" },
                { "iiF-", "iiF-", "oooo" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "F-F-", "F-D-", "D-D-" },
                { "F-F-", "F-D-", "O-D-" },
                { "F-F-", "F-D-", "O-O-" },
                { "F-F-", "F-D-", "oood" },
                { "F-F-", "F-D-", "oooo" },
                { "I-F-", "F-F-", "D-D-" },
                { "I-F-", "F-F-", "O-D-" },
                { "I-F-", "F-F-", "O-O-" },
                { "I-F-", "F-F-", "oood" },
                { "I-F-", "F-F-", "oooo" },
                { "iiF-", "F-F-", "D-D-" },
                { "iiF-", "F-F-", "O-D-" },
                { "iiF-", "F-F-", "O-O-" },
                { "iiF-", "F-F-", "oood" },
                { "iiF-", "F-F-", "oooo" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "F-F-", "F-F-", "D-D-" },
                { "F-F-", "F-F-", "O-D-" },
                { "F-F-", "F-F-", "O-O-" },
                { "F-F-", "F-F-", "oood" },
                { "F-F-", "F-F-", "oooo" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" },
                { "eeee", "eeee", "eeee" }
            };
            int ctrlIndex = ((iNumTsFileIn * 9 + iNumTsIn) * 5) + iNumTsOut;

            if (column >= 3)
                ctrlGroups = "";
            else if (ctrlIndex > (choices.Length / 3))
                ctrlGroups = "eeee";
            else
                ctrlGroups = choices[ctrlIndex, column];

            GC.KeepAlive(this);
        }

        private void GetCtrlGroupColumnNew(int iNumTsIn, int iNumTsFileIn, int iNumTsOut, int column, ref string ctrlGroups)
        {
            // Small controls, column by column: four TS inputs, then two file inputs (which are
            // always large), then four TS outputs to a column.
            int numInColumns = (iNumTsIn + 3) / 4;
            int numFileInColumns = (iNumTsFileIn + 1) / 2;
            int numOutColumns = (iNumTsOut + 3) / 4;

            if (column < numInColumns)
                ctrlGroups = new string('i', Math.Min(4, iNumTsIn - column * 4)).PadRight(4);
            else if (column < numInColumns + numFileInColumns)
            {
                column -= numInColumns;
                ctrlGroups = (Math.Min(2, iNumTsFileIn - column * 2) == 2) ? "F-F-" : "F-  ";
            }
            else if (column < numInColumns + numFileInColumns + numOutColumns)
            {
                column -= numInColumns + numFileInColumns;
                ctrlGroups = new string('o', Math.Min(4, iNumTsOut - column * 4)).PadRight(4);
            }
            else
                ctrlGroups = "";

            GC.KeepAlive(this);
        }

        public void CreateLogControls(Form form, int iMaxX, int iMaxY,
            ref LogDisplay logDisplay)
        {
            int xPosLogDisplay, yPosLogDisplay;
            int spacing;

            if (iMaxX < cMinimumSizeX)
                iMaxX = cMinimumSizeX;

            if (iMaxY < cMinimumSizeY)
                iMaxY = cMinimumSizeY;

            xPosLogDisplay = cMarginX;
            m_iMaxXNoLogging = cMarginX + iMaxX;
            m_iMaxYNoLogging = cMarginY + iMaxY;

            spacing = cSpacingY;
            yPosLogDisplay = spacing + iMaxY;
            spacing = cSpacingY;

            m_gLogDisplay = new LogDisplay();
            m_gLogDisplay.Hide();
            // logDisplay1
            iMaxX = Math.Max(iMaxX, cSizeLogDisplayX + xPosLogDisplay);
            iMaxY = Math.Max(iMaxY, cSizeLogDisplayY + yPosLogDisplay);

            m_gLogDisplay.Location = new System.Drawing.Point(xPosLogDisplay, yPosLogDisplay);
            m_gLogDisplay.Name = "logDisplay1";
            m_gLogDisplay.Size = new System.Drawing.Size(cSizeLogDisplayX, cSizeLogDisplayY);
            form.Controls.Add(m_gLogDisplay);

            m_iMaxXWithLogging = cMarginX + iMaxX;
            m_iMaxYWithLogging = cMarginY + iMaxY;

            logDisplay = m_gLogDisplay;
        }

        public void EnableMessages(Form form, bool enable)
        {
            if (enable)
            {
                SetMainFormSize(form, m_iMaxXWithLogging, m_iMaxYWithLogging);
                m_gLogDisplay.Show();
            }
            else
            {
                m_gLogDisplay.Hide();
                SetMainFormSize(form, m_iMaxXNoLogging, m_iMaxYNoLogging);
            }
        }

        private void SetMainFormSize(Form form, int width, int height)
        {
            int maxHeight, maxWidth;
            // Maximum we can get on the screen.
            maxWidth = Screen.PrimaryScreen.WorkingArea.Width;
            maxHeight = Screen.PrimaryScreen.WorkingArea.Height;
            int horzExtra = Module1.GetSystemMetrics(32) << 1;
            int vertExtra = Module1.GetSystemMetrics(33) << 1;

            vertExtra += Module1.GetSystemMetrics(4);

            int newWidth = maxWidth < (width + horzExtra) ? maxWidth : (width + horzExtra);
            int newHeight = maxHeight < (height + vertExtra) ? maxHeight : (height + vertExtra);

            form.ClientSize = new System.Drawing.Size(width, height);
            // Set new maximum and then actual sizes. We need to shrink the newSize new width and height if
            // necessary to be sure the window can still be maximized.
            form.MaximumSize = new System.Drawing.Size(newWidth, newHeight);
            form.Size = new System.Drawing.Size(newWidth, newHeight);

            if (form.WindowState == FormWindowState.Maximized)
            {
                form.SuspendLayout();
                form.WindowState = FormWindowState.Normal;
                form.WindowState = FormWindowState.Maximized;
                form.ResumeLayout();
            }

            GC.KeepAlive(this);
        }
    }
}
