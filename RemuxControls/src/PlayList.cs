/*
 * Shows a list of files with their status, start and end times, and lets the user edit a working
 * copy of that list from a right-click menu. The host pushes the displayed data in through
 * SetPlayListInfo. A right mouse click copies the shown rows into m_PlayList, freezes the display
 * and enables the menu entries that fit the clicked row. Each menu handler edits m_PlayList or
 * picks a file, reports the result through NewFilePlayListSet, then unfreezes and replays any info
 * that arrived meanwhile. The view itself only changes through SetPlayListInfo, never directly
 * from an edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;


using ITsFileIn00;


using System.Runtime.ExceptionServices;


namespace RemuxControls
{
    public partial class PlayList : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Carries one request to the NewFilePlayListSet handler. The raisers here fill exactly one
        /// of PlayList, LoadPlayListFile or StorePlayListFile; a goto leaves all three null and
        /// passes the target in FileIid, which may itself be 0. Accepted is set false by every
        /// raiser and is not read in this file.
        /// </summary>
        public class NewPlayListEventArgs : System.EventArgs
        {      
            private string _LoadPlayListFile;
            private string _StorePlayListFile;
            private PlayListItemType[] _PlayList;
            private int _FileIid;
            private bool _Accepted;
            public string LoadPlayListFile
            {
                get
                {
                    return _LoadPlayListFile;
                }
                set
                {
                    _LoadPlayListFile = value;
                }
            }
            public string StorePlayListFile
            {
                get
                {
                    return _StorePlayListFile;
                }
                set
                {
                    _StorePlayListFile = value;
                }
            }
            public PlayListItemType[] PlayList
            {
                get
                {
                    return _PlayList;
                }
                set
                {
                    _PlayList = value;
                }
            }
            public int FileIid
            {
                get
                {
                    return _FileIid;
                }
                set
                {
                    _FileIid = value;
                }
            }
            public bool Accepted
            {
                get
                {
                    return _Accepted;
                }
                set
                {
                    _Accepted = value;
                }
            }
        }

        /// <summary>
        /// Every raise in this file happens on the UI thread from a menu click, and the handler's
        /// work finishes before the display is unfrozen.
        /// </summary>
        public delegate void NewPlayListEventHandler(object sender, NewPlayListEventArgs e);
        public event NewPlayListEventHandler NewFilePlayListSet;

        private System.Windows.Forms.ImageList PlayListImageList;
        private System.Windows.Forms.ToolStripMenuItem modifyToolStripMenuItem;
        private System.Windows.Forms.ListView PlayListView;
        private System.Windows.Forms.ColumnHeader File;
        private System.Windows.Forms.ColumnHeader StatusColumn;
        private System.Windows.Forms.ColumnHeader StartColumn;
        private System.Windows.Forms.ColumnHeader End;
        private System.Windows.Forms.ToolTip PlayListToolTip;
        private System.Windows.Forms.ContextMenuStrip PlayListContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem upToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gotoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// These positions must match the order in which InitializeComponent adds the items to
        /// PlayListContextMenuStrip, because PlayListView_MouseDown enables and disables entries by
        /// index.
        /// </summary>
        private const int cToolIdxOpenFile = 0;
        private const int cToolIdxSaveFile = 1;
        private const int cToolIdxFileUp = 2;
        private const int cToolIdxFileDown = 3;
        private const int cToolIdxGotoFile = 4;
        private const int cToolIdxFileAdd = 5;
        private const int cToolIdxFileRemove = 6;
        private const int cToolIdxFileModify = 7;
        private const int cImIdxCursor = 0;
        /// <summary>
        /// True from a right click until a menu action or a menu close ends the edit; while set,
        /// SetPlayListInfo only records incoming data.
        /// </summary>
        private bool m_bFreezePlayList;
        /// <summary>
        /// Row the menu acts on; equals the row count when the click hit empty space, so Add
        /// appends at the end.
        /// </summary>
        private int m_iSelectedIdx;
        /// <summary>
        /// Next id handed to an added or modified item; a right click resets it to one past the
        /// largest id in the shown rows.
        /// </summary>
        private int m_iGenerateFileIid;
        /// <summary>
        /// Stays -1 until SetMaxPlayListSize is called; with -1, Length &lt; -1 never holds, so Add
        /// stays disabled.
        /// </summary>
        private int m_iMaxPlayListSize;
        private CGenFileDialog m_gPlayListSave;
        private CGenFileDialog m_gPlayListLoad;
        /// <summary>
        /// Working copy that the menu handlers edit, rebuilt from m_FilePlayInfo on each right
        /// click; arrays passed in the event args are this same array.
        /// </summary>
        private PlayListItemType[] m_PlayList;
        /// <summary>
        /// Latest array given to SetPlayListInfo, even while frozen; compared by reference with
        /// m_FilePlayInfo to see whether a replay is needed.
        /// </summary>
        private FilePlayInfoType[] m_NewFilePlayInfo = new FilePlayInfoType[0];
        /// <summary>
        /// Array currently drawn in PlayListView, and the source of the snapshot taken on a right
        /// click.
        /// </summary>
        private FilePlayInfoType[] m_FilePlayInfo = new FilePlayInfoType[0];

        /// <summary>
        /// If InitializeComponent or UserInit throws, the finally block disposes the partly built
        /// control before the exception propagates.
        /// </summary>
        public PlayList()
        {
            bool UserInitCalled = false;

            try
            {
                InitializeComponent();
                UserInit();
                UserInitCalled = true;
            }
            finally
            {
                if (!UserInitCalled)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The context menu items are added in the order open, save, up, down, goto, add, remove,
        /// modify, which is exactly the index order of the cToolIdx constants; reordering them here
        /// breaks the enabling logic in PlayListView_MouseDown.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlayList));
            this.PlayListView = new System.Windows.Forms.ListView();
            this.File = new System.Windows.Forms.ColumnHeader();
            this.StatusColumn = new System.Windows.Forms.ColumnHeader();
            this.StartColumn = new System.Windows.Forms.ColumnHeader();
            this.End = new System.Windows.Forms.ColumnHeader();
            this.PlayListContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.upToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gotoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modifyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PlayListImageList = new System.Windows.Forms.ImageList(this.components);
            this.PlayListToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.PlayListContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // PlayListView
            // 
            this.PlayListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.File,
            this.StatusColumn,
            this.StartColumn,
            this.End});
            this.PlayListView.ContextMenuStrip = this.PlayListContextMenuStrip;
            this.PlayListView.ForeColor = System.Drawing.Color.Gray;
            this.PlayListView.FullRowSelect = true;
            this.PlayListView.GridLines = true;
            this.PlayListView.Location = new System.Drawing.Point(0, 0);
            this.PlayListView.Name = "PlayListView";
            this.PlayListView.ShowItemToolTips = true;
            this.PlayListView.Size = new System.Drawing.Size(365, 107);
            this.PlayListView.SmallImageList = this.PlayListImageList;
            this.PlayListView.TabIndex = 12;
            this.PlayListView.UseCompatibleStateImageBehavior = false;
            this.PlayListView.View = System.Windows.Forms.View.Details;
            this.PlayListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PlayListView_MouseDown);
            // 
            // File
            // 
            this.File.Name = "File";
            this.File.Text = "File";
            this.File.Width = 136;
            // 
            // StatusColumn
            // 
            this.StatusColumn.Name = "StatusColumn";
            this.StatusColumn.Text = "Status";
            this.StatusColumn.Width = 75;
            // 
            // StartColumn
            // 
            this.StartColumn.Name = "StartColumn";
            this.StartColumn.Text = "Start";
            this.StartColumn.Width = 75;
            // 
            // End
            // 
            this.End.Name = "End";
            this.End.Text = "End";
            this.End.Width = 75;
            // 
            // PlayListContextMenuStrip
            // 
            this.PlayListContextMenuStrip.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.PlayListContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.upToolStripMenuItem,
            this.downToolStripMenuItem,
            this.gotoToolStripMenuItem,
            this.addToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.modifyToolStripMenuItem});
            this.PlayListContextMenuStrip.Name = "PlayListContextMenuStrip";
            this.PlayListContextMenuStrip.Size = new System.Drawing.Size(153, 202);
            this.PlayListContextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.PlayListContextMenuStrip_Closed);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripMenuItem.Image")));
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.openToolStripMenuItem.Text = "Open Playlist";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripMenuItem.Image")));
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.saveToolStripMenuItem.Text = "Save Playlist";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // upToolStripMenuItem
            // 
            this.upToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("upToolStripMenuItem.Image")));
            this.upToolStripMenuItem.Name = "upToolStripMenuItem";
            this.upToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.upToolStripMenuItem.Text = "Up";
            this.upToolStripMenuItem.Click += new System.EventHandler(this.upToolStripMenuItem_Click);
            // 
            // downToolStripMenuItem
            // 
            this.downToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("downToolStripMenuItem.Image")));
            this.downToolStripMenuItem.Name = "downToolStripMenuItem";
            this.downToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.downToolStripMenuItem.Text = "Down";
            this.downToolStripMenuItem.Click += new System.EventHandler(this.downToolStripMenuItem_Click);
            // 
            // gotoToolStripMenuItem
            // 
            this.gotoToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("gotoToolStripMenuItem.Image")));
            this.gotoToolStripMenuItem.Name = "gotoToolStripMenuItem";
            this.gotoToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.gotoToolStripMenuItem.Text = "Goto";
            this.gotoToolStripMenuItem.Click += new System.EventHandler(this.gotoToolStripMenuItem_Click);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("addToolStripMenuItem.Image")));
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.addToolStripMenuItem.Text = "Add";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("removeToolStripMenuItem.Image")));
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // modifyToolStripMenuItem
            // 
            this.modifyToolStripMenuItem.Name = "modifyToolStripMenuItem";
            this.modifyToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.modifyToolStripMenuItem.Text = "Modify";
            this.modifyToolStripMenuItem.Click += new System.EventHandler(this.modifyToolStripMenuItem_Click);
            // 
            // PlayListImageList
            // 
            this.PlayListImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("PlayListImageList.ImageStream")));
            this.PlayListImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.PlayListImageList.Images.SetKeyName(0, "Current.ico");
            // 
            // PlayList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PlayListView);
            this.Name = "PlayList";
            this.Size = new System.Drawing.Size(365, 107);
            this.PlayListContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void UserInit()
        {
            m_bFreezePlayList = false;

            m_iSelectedIdx = 0;
            // Only lasts until the first right click, which overwrites it from the shown rows.
            m_iGenerateFileIid = -1737075662;
            m_iMaxPlayListSize = -1;

            m_PlayList = new PlayListItemType[0];
            m_NewFilePlayInfo = new FilePlayInfoType[0];
            m_FilePlayInfo = new FilePlayInfoType[0];

            m_gPlayListSave = new CGenFileDialog();
            m_gPlayListLoad = new CGenFileDialog();
        }

        public void SetMaxPlayListSize(int iMaxPlayListSize)
        {
            // A second call throws even if it passes the same size.
            if (m_iMaxPlayListSize != -1)
            {
                throw new RemuxControlsException("PlayList Size only can be set once");
            }

            m_iMaxPlayListSize = iMaxPlayListSize;
        }

        /// <summary>
        /// Show the play info of the files in the play list. While the user edits the
        /// list (context menu open) the new info is kept and shown afterwards.
        /// </summary>
        public void SetPlayListInfo(FilePlayInfoType[] gFilePlayInfo)
        {
            // Recorded before the freeze check so that a later menu close can compare it by
            // reference with m_FilePlayInfo and redraw it.
            m_NewFilePlayInfo = gFilePlayInfo;
            if (m_bFreezePlayList)
            {
                return;
            }
            m_FilePlayInfo = gFilePlayInfo;

            // BeginUpdate and EndUpdate bracket the full rebuild so the view redraws once, not per
            // row.
            PlayListView.BeginUpdate();
            PlayListView.Items.Clear();
            for (int iIdx = 0; iIdx < m_FilePlayInfo.Length; iIdx++)
            {
                FilePlayInfoType info = m_FilePlayInfo[iIdx];
                ListViewItem item = new ListViewItem(System.IO.Path.GetFileName(info.gFilename));
                // A missing or invalid file shows its file status; any other file shows its
                // playing status instead.
                if ((info.FileStatus == FileStatusType.NotFound) || (info.FileStatus == FileStatusType.TsInvalid))
                {
                    item.SubItems.Add(info.FileStatus.ToString());
                }
                else
                {
                    item.SubItems.Add(info.FilePlayingStatus.ToString());
                }
                // The Start column prefers the actual start time and falls back to the requested
                // one; with neither it stays empty so every row keeps four columns.
                if (info.gActualUtcStartTime != null)
                {
                    item.SubItems.Add(((DateTime)info.gActualUtcStartTime).ToString());
                }
                else if (info.gRequestedUtcStartTime != null)
                {
                    item.SubItems.Add(((DateTime)info.gRequestedUtcStartTime).ToString());
                }
                else
                {
                    item.SubItems.Add("");
                }
                if (info.gActualUtcEndTime != null)
                {
                    item.SubItems.Add(((DateTime)info.gActualUtcEndTime).ToString());
                }
                else
                {
                    item.SubItems.Add("");
                }
                item.ToolTipText = info.gFilename;
                // Only a playing row gets the cursor icon and black text; the other rows keep the
                // view's gray fore color.
                if (info.FilePlayingStatus == FilePlayingStatusType.Playing)
                {
                    item.ImageIndex = cImIdxCursor;
                    item.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    item.ImageIndex = -1;
                }
                PlayListView.Items.Add(item);
            }
            PlayListView.EndUpdate();
        }

        private void upToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewPlayListEventArgs threadsaveArgs;

            int tmpIdx;
            PlayListItemType tmpItem;

            // Swaps the selected row with the one above: with [A, B, C] and row 2 selected the
            // list becomes [A, C, B]. At row 0 nothing moves, but the list is still reported.
            tmpIdx = m_iSelectedIdx;
            if (tmpIdx > 0)
            {
                tmpItem = m_PlayList[tmpIdx - 1];
                m_PlayList[tmpIdx - 1] = m_PlayList[tmpIdx];
                m_PlayList[m_iSelectedIdx] = tmpItem;
            }

            threadsaveArgs = new NewPlayListEventArgs();
            threadsaveArgs.Accepted = false;
            threadsaveArgs.PlayList = m_PlayList;
            threadsaveArgs.LoadPlayListFile = null;
            threadsaveArgs.StorePlayListFile = null;
            threadsaveArgs.FileIid = 0;
            NewFilePlayListSet?.Invoke(this, threadsaveArgs);

            // Ends the freeze and redraws only if SetPlayListInfo received a different array while
            // the menu was open.
            m_bFreezePlayList = false;
            if (m_NewFilePlayInfo != m_FilePlayInfo)
            {
                SetPlayListInfo(m_NewFilePlayInfo);
            }
        }

        private void downToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewPlayListEventArgs threadsaveArgs;

            int tmpIdx;
            PlayListItemType tmpItem;

            // Swaps with the row below; when the click was on empty space the index equals the row
            // count, the guard fails and nothing moves.
            tmpIdx = m_iSelectedIdx;
            if (tmpIdx < (m_PlayList.Length - 1))
            {
                tmpItem = m_PlayList[tmpIdx + 1];
                m_PlayList[tmpIdx + 1] = m_PlayList[tmpIdx];
                m_PlayList[m_iSelectedIdx] = tmpItem;
            }

            threadsaveArgs = new NewPlayListEventArgs();
            threadsaveArgs.Accepted = false;
            threadsaveArgs.PlayList = m_PlayList;
            threadsaveArgs.LoadPlayListFile = null;
            threadsaveArgs.StorePlayListFile = null;
            threadsaveArgs.FileIid = 0;
            NewFilePlayListSet?.Invoke(this, threadsaveArgs);

            m_bFreezePlayList = false;
            if (m_NewFilePlayInfo != m_FilePlayInfo)
            {
                SetPlayListInfo(m_NewFilePlayInfo);
            }
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewPlayListEventArgs threadsaveArgs;

            // Shifts every later row one slot left over the selected one, then drops the duplicate
            // last slot: [A, B, C] with row 1 selected becomes [A, C, C] and then [A, C]. Remove
            // is only enabled when a row was clicked, so the index is a real row.
            for (int tmpIdx = m_iSelectedIdx; tmpIdx < (m_PlayList.Length - 1); tmpIdx++)
            {
                m_PlayList[tmpIdx] = m_PlayList[tmpIdx + 1];
            }

            Array.Resize(ref m_PlayList, m_PlayList.Length - 1);

            threadsaveArgs = new NewPlayListEventArgs();
            threadsaveArgs.Accepted = false;
            threadsaveArgs.PlayList = m_PlayList;
            threadsaveArgs.LoadPlayListFile = null;
            threadsaveArgs.StorePlayListFile = null;
            threadsaveArgs.FileIid = 0;
            NewFilePlayListSet?.Invoke(this, threadsaveArgs);

            m_bFreezePlayList = false;
            if (m_NewFilePlayInfo != m_FilePlayInfo)
            {
                SetPlayListInfo(m_NewFilePlayInfo);
            }
        }

        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PlayListItemForm _PlayListItemForm;
            NewPlayListEventArgs threadsaveArgs;

            int tmpIdx;
            System.ValueType tmpUtcStartBefore = null;
            System.ValueType tmpUtcStartAfter = null;

            // Walks upward from the row above the selection to the nearest row that has a start
            // time; with start times [t0, none, t2] and row 1 selected this finds t0.
            for (tmpIdx = m_iSelectedIdx - 1; (tmpIdx >= 0) && (tmpUtcStartBefore == null); tmpIdx--)
            {
                tmpUtcStartBefore = m_PlayList[tmpIdx].gUtcStartTime;
            }
            // Walks downward starting at the selected row itself, since that row moves below the
            // new item; in the same example it skips row 1 and finds t2. Both times go to the item
            // form.
            for (tmpIdx = m_iSelectedIdx; (tmpIdx < m_PlayList.Length) && (tmpUtcStartAfter == null); tmpIdx++)
            {
                tmpUtcStartAfter = m_PlayList[tmpIdx].gUtcStartTime;
            }

            _PlayListItemForm = new PlayListItemForm("New PlayList Item", tmpUtcStartBefore, tmpUtcStartAfter);

            _PlayListItemForm.ShowDialog();

            if (_PlayListItemForm.Succeeded == true)
            {
                // Grows the array by one and shifts rows from the selected index onward one slot
                // right; when the selection is the row count the loop does not run and the item is
                // appended.
                Array.Resize(ref m_PlayList, (m_PlayList.Length + 1));
                for (tmpIdx = m_PlayList.Length - 2; tmpIdx >= m_iSelectedIdx; tmpIdx--)
                {
                    m_PlayList[tmpIdx + 1] = m_PlayList[tmpIdx];
                }

                // The slot at the selected index still holds a copy of the row now below it, so
                // every field is overwritten here.
                m_PlayList[m_iSelectedIdx].gFilename = _PlayListItemForm.FileName;
                // The id comes from the counter set on the right click, so it is larger than every
                // id in the snapshot; incrementing keeps later adds in the same snapshot distinct.
                m_PlayList[m_iSelectedIdx].iFileIid = m_iGenerateFileIid;
                m_iGenerateFileIid = m_iGenerateFileIid + 1;
                m_PlayList[m_iSelectedIdx].iFileBitrate = _PlayListItemForm.Bitrate;
                m_PlayList[m_iSelectedIdx].bVarTsRate = _PlayListItemForm.VarTsRate;
                m_PlayList[m_iSelectedIdx].iFileNrLoops = _PlayListItemForm.NumLoops;
                m_PlayList[m_iSelectedIdx].liFileStartPosition = _PlayListItemForm.StartPosition;
                m_PlayList[m_iSelectedIdx].liFileEndPosition = _PlayListItemForm.EndPosition;
                m_PlayList[m_iSelectedIdx].gUtcStartTime = _PlayListItemForm.UtcStartDateTime;

                threadsaveArgs = new NewPlayListEventArgs();
                threadsaveArgs.Accepted = false;
                threadsaveArgs.PlayList = m_PlayList;
                threadsaveArgs.LoadPlayListFile = null;
                threadsaveArgs.StorePlayListFile = null;
                threadsaveArgs.FileIid = 0;
                NewFilePlayListSet?.Invoke(this, threadsaveArgs);
            }

            m_bFreezePlayList = false;
            if (m_NewFilePlayInfo != m_FilePlayInfo)
            {
                SetPlayListInfo(m_NewFilePlayInfo);
            }
        }

        private void gotoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewPlayListEventArgs threadsaveArgs;

            threadsaveArgs = new NewPlayListEventArgs();
            threadsaveArgs.Accepted = false;
            threadsaveArgs.PlayList = null;
            threadsaveArgs.LoadPlayListFile = null;
            threadsaveArgs.StorePlayListFile = null;
            // Only the selected row's id is sent; PlayList stays null so the handler can tell this
            // apart from an edit.
            threadsaveArgs.FileIid = m_PlayList[m_iSelectedIdx].iFileIid;
            NewFilePlayListSet?.Invoke(this, threadsaveArgs);

            m_bFreezePlayList = false;
            if (m_NewFilePlayInfo != m_FilePlayInfo)
            {
                SetPlayListInfo(m_NewFilePlayInfo);
            }
        }

        private void PlayListView_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button starts an edit; other buttons leave the freeze and the
            // snapshot untouched.
            if (e.Button == MouseButtons.Right)
            {
                ListViewItem item = PlayListView.GetItemAt(e.X, e.Y);

                int iIdx;

                // Freezing keeps incoming info from redrawing rows while the menu is open, so the
                // clicked row index stays valid for m_PlayList, which is built from the same
                // m_FilePlayInfo in the same order.
                m_bFreezePlayList = true;
                m_iGenerateFileIid = 0;
                m_PlayList = new PlayListItemType[m_FilePlayInfo.Length];
                for (iIdx = 0; iIdx < m_FilePlayInfo.Length; iIdx++)
                {
                    m_PlayList[iIdx].gFilename = m_FilePlayInfo[iIdx].gFilename;
                    m_PlayList[iIdx].iFileIid = m_FilePlayInfo[iIdx].iFileIid;
                    // Tracks one past the largest id: ids {3, 7, 5} leave the counter at 8; with
                    // no rows it stays 0.
                    if (m_FilePlayInfo[iIdx].iFileIid >= m_iGenerateFileIid)
                    {
                        m_iGenerateFileIid = m_FilePlayInfo[iIdx].iFileIid + 1;
                    }
                    m_PlayList[iIdx].iFileBitrate = m_FilePlayInfo[iIdx].iFileBitrate;
                    m_PlayList[iIdx].bVarTsRate = m_FilePlayInfo[iIdx].bVarTsRate;
                    m_PlayList[iIdx].iFileNrLoops = m_FilePlayInfo[iIdx].iFileNrLoops;
                    m_PlayList[iIdx].liFileStartPosition = m_FilePlayInfo[iIdx].liFileStartPosition;
                    m_PlayList[iIdx].liFileEndPosition = m_FilePlayInfo[iIdx].liFileEndPosition;
                    // The working copy takes the requested start time, not the actual one shown
                    // when present, so edits keep what was asked for.
                    m_PlayList[iIdx].gUtcStartTime = m_FilePlayInfo[iIdx].gRequestedUtcStartTime;
                }

                PlayListContextMenuStrip.Items[cToolIdxSaveFile].Enabled = true;
                PlayListContextMenuStrip.Items[cToolIdxOpenFile].Enabled = true;
                // Add is offered only while the shown row count is below the maximum size; with
                // the size never set the limit is -1 and Add stays off.
                if (m_FilePlayInfo.Length < m_iMaxPlayListSize)
                {
                    PlayListContextMenuStrip.Items[cToolIdxFileAdd].Enabled = true;
                }
                else
                {
                    PlayListContextMenuStrip.Items[cToolIdxFileAdd].Enabled = false;
                }

                // A click on empty space selects the position after the last row and allows only
                // open, save and add.
                if (item == null)
                {
                    PlayListContextMenuStrip.Items[cToolIdxFileUp].Enabled = false;
                    PlayListContextMenuStrip.Items[cToolIdxFileDown].Enabled = false;
                    PlayListContextMenuStrip.Items[cToolIdxFileRemove].Enabled = false;
                    PlayListContextMenuStrip.Items[cToolIdxFileModify].Enabled = false;
                    PlayListContextMenuStrip.Items[cToolIdxGotoFile].Enabled = false;
                    m_iSelectedIdx = PlayListView.Items.Count;
                }
                else
                {
                    m_iSelectedIdx = item.Index;
                    PlayListContextMenuStrip.Items[cToolIdxFileRemove].Enabled = true;
                    PlayListContextMenuStrip.Items[cToolIdxFileModify].Enabled = true;
                    PlayListContextMenuStrip.Items[cToolIdxGotoFile].Enabled = true;

                    if (item.Index == 0)
                    {
                        PlayListContextMenuStrip.Items[cToolIdxFileUp].Enabled = false;
                    }
                    else
                    {
                        // Up is refused when both this row and the row above have fixed start
                        // times, since swapping them would put the two times out of order; with
                        // only one of them timed the move is allowed.
                        if ((m_PlayList[m_iSelectedIdx].gUtcStartTime != null) && (m_PlayList[m_iSelectedIdx - 1].gUtcStartTime != null))
                        {
                            PlayListContextMenuStrip.Items[cToolIdxFileUp].Enabled = false;
                        }
                        else
                        {
                            PlayListContextMenuStrip.Items[cToolIdxFileUp].Enabled = true;
                        }
                    }

                    if (item.Index == (PlayListView.Items.Count - 1))
                    {
                        PlayListContextMenuStrip.Items[cToolIdxFileDown].Enabled = false;
                    }
                    else
                    {
                        // Same rule for Down with the row below.
                        if ((m_PlayList[m_iSelectedIdx].gUtcStartTime != null) && (m_PlayList[m_iSelectedIdx + 1].gUtcStartTime != null))
                        {
                            PlayListContextMenuStrip.Items[cToolIdxFileDown].Enabled = false;
                        }
                        else
                        {
                            PlayListContextMenuStrip.Items[cToolIdxFileDown].Enabled = true;
                        }
                    }
                }
            }
        }

        private void modifyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PlayListItemForm _PlayListItemForm;
            NewPlayListEventArgs threadsaveArgs;

            int tmpIdxBefore;
            int tmpIdx;
            int tmpIdxAfter;
            PlayListItemType tmpItem;

            tmpIdx = m_iSelectedIdx;
            // Finds the nearest timed row above and below; when none exists the index ends at -1
            // or at Length, which the later checks use as "no neighbour".
            for (tmpIdxBefore = tmpIdx - 1; tmpIdxBefore >= 0; tmpIdxBefore--)
            {
                if (m_PlayList[tmpIdxBefore].gUtcStartTime != null)
                {
                    break;
                }
            }
            for (tmpIdxAfter = tmpIdx + 1; tmpIdxAfter < m_PlayList.Length; tmpIdxAfter++)
            {
                if (m_PlayList[tmpIdxAfter].gUtcStartTime != null)
                {
                    break;
                }
            }

            // The form gets no time bounds here, unlike Add, so the edited start time may land out
            // of order and is re-sorted below.
            _PlayListItemForm = new PlayListItemForm("Modify PlayList Item", null, null);
            _PlayListItemForm.FileName = m_PlayList[m_iSelectedIdx].gFilename;
            _PlayListItemForm.Bitrate = m_PlayList[m_iSelectedIdx].iFileBitrate;
            _PlayListItemForm.VarTsRate = m_PlayList[m_iSelectedIdx].bVarTsRate;
            _PlayListItemForm.NumLoops = m_PlayList[m_iSelectedIdx].iFileNrLoops;
            _PlayListItemForm.StartPosition = m_PlayList[m_iSelectedIdx].liFileStartPosition;
            _PlayListItemForm.EndPosition = m_PlayList[m_iSelectedIdx].liFileEndPosition;
            _PlayListItemForm.UtcStartDateTime = m_PlayList[m_iSelectedIdx].gUtcStartTime;

            _PlayListItemForm.ShowDialog();

            if (_PlayListItemForm.Succeeded == true)
            {
                m_PlayList[m_iSelectedIdx].gFilename = _PlayListItemForm.FileName;
                m_PlayList[m_iSelectedIdx].iFileBitrate = _PlayListItemForm.Bitrate;
                m_PlayList[m_iSelectedIdx].bVarTsRate = _PlayListItemForm.VarTsRate;
                m_PlayList[m_iSelectedIdx].iFileNrLoops = _PlayListItemForm.NumLoops;
                m_PlayList[m_iSelectedIdx].liFileStartPosition = _PlayListItemForm.StartPosition;
                m_PlayList[m_iSelectedIdx].liFileEndPosition = _PlayListItemForm.EndPosition;
                m_PlayList[m_iSelectedIdx].gUtcStartTime = _PlayListItemForm.UtcStartDateTime;
                // A modified item always gets a fresh id from the counter, so it is reported under
                // a new id.
                m_PlayList[m_iSelectedIdx].iFileIid = m_iGenerateFileIid;
                m_iGenerateFileIid = m_iGenerateFileIid + 1;

                if (m_PlayList[m_iSelectedIdx].gUtcStartTime != null)
                {
                    // A new start time earlier than the nearest timed row above moves the item up.
                    // The loop keeps overwriting tmpIdx, so it ends at the lowest row whose time
                    // is later. Example: A@10, B@20, C@30, D selected and set to 15: rows 2 and 1
                    // qualify, row 0 does not, so tmpIdx is 1.
                    if ((tmpIdxBefore >= 0) && ((DateTime)m_PlayList[m_iSelectedIdx].gUtcStartTime < (DateTime)m_PlayList[tmpIdxBefore].gUtcStartTime))
                    {
                        tmpIdx = m_iSelectedIdx;
                        for (tmpIdxBefore = (tmpIdx - 1); tmpIdxBefore >= 0; tmpIdxBefore--)
                        {
                            if (m_PlayList[tmpIdxBefore].gUtcStartTime != null)
                            {
                                if ((DateTime)m_PlayList[m_iSelectedIdx].gUtcStartTime < (DateTime)m_PlayList[tmpIdxBefore].gUtcStartTime)
                                {
                                    tmpIdx = tmpIdxBefore;
                                }
                            }
                        }

                        if (tmpIdx != m_iSelectedIdx)
                        {
                            tmpItem = new PlayListItemType();
                            tmpItem = m_PlayList[m_iSelectedIdx];
                            // Rotates the item into its new slot and shifts the rows between one
                            // step down; the example becomes [A, D, B, C], with untimed rows in
                            // between moving along.
                            for (int iIdx = m_iSelectedIdx; iIdx > tmpIdx; iIdx--)
                            {
                                m_PlayList[iIdx] = m_PlayList[iIdx - 1];
                            }
                            m_PlayList[tmpIdx] = tmpItem;
                        }
                    }
                    else if ((tmpIdxAfter < m_PlayList.Length) && ((DateTime)m_PlayList[m_iSelectedIdx].gUtcStartTime > (DateTime)m_PlayList[tmpIdxAfter].gUtcStartTime))
                    {
                        tmpIdx = m_iSelectedIdx;
                        for (tmpIdxAfter = (tmpIdx + 1); tmpIdxAfter < m_PlayList.Length; tmpIdxAfter++)
                        {
                            if (m_PlayList[tmpIdxAfter].gUtcStartTime != null)
                            {
                                if ((DateTime)m_PlayList[m_iSelectedIdx].gUtcStartTime > (DateTime)m_PlayList[tmpIdxAfter].gUtcStartTime)
                                {
                                    tmpIdx = tmpIdxAfter;
                                }
                            }
                        }

                        if (tmpIdx != m_iSelectedIdx)
                        {
                            tmpItem = new PlayListItemType();
                            tmpItem = m_PlayList[m_iSelectedIdx];
                            for (int iIdx = m_iSelectedIdx; iIdx < tmpIdx; iIdx++)
                            {
                                m_PlayList[iIdx] = m_PlayList[iIdx + 1];
                            }
                            m_PlayList[tmpIdx] = tmpItem;
                        }
                    }
                }

                threadsaveArgs = new NewPlayListEventArgs();
                threadsaveArgs.Accepted = false;
                threadsaveArgs.PlayList = m_PlayList;
                threadsaveArgs.LoadPlayListFile = null;
                threadsaveArgs.StorePlayListFile = null;
                threadsaveArgs.FileIid = 0;
                NewFilePlayListSet?.Invoke(this, threadsaveArgs);
            }

            m_bFreezePlayList = false;
            if (m_NewFilePlayInfo != m_FilePlayInfo)
            {
                SetPlayListInfo(m_NewFilePlayInfo);
            }
        }

        /// <summary>
        /// An item click is skipped here and left to that item's handler, which unfreezes after its
        /// dialog and event; any other close, such as clicking elsewhere, ends the freeze at once.
        /// </summary>
        private void PlayListContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
            {
                m_bFreezePlayList = false;
                if (m_NewFilePlayInfo != m_FilePlayInfo)
                {
                    SetPlayListInfo(m_NewFilePlayInfo);
                }
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewPlayListEventArgs threadsaveArgs;
            string fileName;

            // The event is raised only for a non-empty name; either way the freeze ends
            // afterwards.
            fileName = m_gPlayListLoad.Browse("Playlist Files (*.xml)|*.xml" + "|All Types (*.*)|*.*", true);

            if (fileName.Equals("") == false)
            {
                threadsaveArgs = new NewPlayListEventArgs();
                threadsaveArgs.Accepted = false;
                threadsaveArgs.PlayList = null;
                threadsaveArgs.LoadPlayListFile = fileName;
                threadsaveArgs.StorePlayListFile = null;
                threadsaveArgs.FileIid = 0;
                NewFilePlayListSet?.Invoke(this, threadsaveArgs);
            }

            m_bFreezePlayList = false;
            if (m_NewFilePlayInfo != m_FilePlayInfo)
            {
                SetPlayListInfo(m_NewFilePlayInfo);
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewPlayListEventArgs threadsaveArgs;
            string fileName;

            // Same flow as opening, with the chosen name passed as the file to store into.
            fileName = m_gPlayListSave.Browse("Playlist Files (*.xml)|*.xml" + "|All Types (*.*)|*.*", false);

            if (fileName.Equals("") == false)
            {
                threadsaveArgs = new NewPlayListEventArgs();
                threadsaveArgs.Accepted = false;
                threadsaveArgs.PlayList = null;
                threadsaveArgs.LoadPlayListFile = null;
                threadsaveArgs.StorePlayListFile = fileName;
                threadsaveArgs.FileIid = 0;
                NewFilePlayListSet?.Invoke(this, threadsaveArgs);
            }

            m_bFreezePlayList = false;
            if (m_NewFilePlayInfo != m_FilePlayInfo)
            {
                SetPlayListInfo(m_NewFilePlayInfo);
            }
        }

        /// <summary>
        /// The finally block makes base.Dispose run even if disposing the components throws;
        /// GC.KeepAlive keeps this instance reachable until the components are disposed.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                    GC.KeepAlive(this);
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
    }
}
