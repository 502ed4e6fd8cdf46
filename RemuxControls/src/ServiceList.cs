/*
 * Shows the contents of a transport stream as a tree in a WinForms user control. The root node is
 * "Transport-Stream"; under it come the services, an EMM branch, an unreferenced-streams node and
 * the network and transport stream identifiers. InsertTsInfo fills the tree through InsertItem,
 * which reuses existing child nodes by index, and RemoveNodes trims the leftovers, so repeated
 * updates rewrite nodes in place. UpdateTsBitrateInfo stores a per-PID bitrate array. GetBitrate
 * and the unreferenced-PID list read that array together with the referenced-PID flags saved by
 * InsertTsInfo. Service add and remove requests leave the control only through the OnSvcSelAdd and
 * OnSvcSelRemove events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

using MultiplexConfig;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace RemuxControls
{
	public partial class ServiceList : UserControl, IServiceList
	{
		/// <summary>
		/// A label whose middle part is a bitrate. GetBitrateText sums the rates of ElemStreamPids
		/// and returns Text1 + formatted rate + Text2. It uses the exact formatter when Exact is
		/// set and the rounded one otherwise.
		/// </summary>
		public struct BitrateTextAndPidsType
		{
			public object Item;

			/// <summary>
			/// Used as indices into m_gPidBitrates. A null or empty array makes the rate unknown,
			/// so it is shown as "? bps".
			/// </summary>
			public int[] ElemStreamPids;

			public string Text1;

			public string Text2;

			public bool Exact;

			public BitrateTextAndPidsType(object item, int[] gElemStreamPids, string gText1, string gText2, [MarshalAs(UnmanagedType.U1)] bool bExact)
			{
				Item = item;
				ElemStreamPids = gElemStreamPids;
				Text1 = gText1;
				Text2 = gText2;
				Exact = bExact;
			}
		}

		/// <summary>
		/// Payload of OnSvcSelAdd and OnSvcSelRemove: the service concerned and whether it is being
		/// added. The remove menu handler sets Add to false.
		/// </summary>
		public class SvcSelEventArgs : EventArgs
		{
			private CSvc m_gSvc;

			private bool m_bAdd;

			public CSvc Svc
			{
				get { return m_gSvc; }
				set { m_gSvc = value; }
			}

			public bool Add
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get { return m_bAdd; }
				[param: MarshalAs(UnmanagedType.U1)]
				set { m_bAdd = value; }
			}
		}

		private TreeView SvcsTreeView;

		private ImageList SvcTreeImageList;

		private ContextMenuStrip SvcTreeContextMenuStrip;

		private ToolStripMenuItem removeToolStripMenuItem;

		private IContainer components;

		/// <summary>
		/// Indices into SvcTreeImageList. Each matches the numeric prefix of the key set in
		/// InitializeComponent; for example IM_ERROR 4 is "4_Error.bmp". InsertItem calls pass
		/// literal numbers, so 3 there is IM_DEFAULT and 0 is IM_TREE_ROOT.
		/// </summary>
		private const int IM_TREE_ROOT = 0;

		private const int IM_SERVICES_ROOT = 1;

		private const int IM_TABLES_ROOT = 2;

		private const int IM_DEFAULT = 3;

		private const int IM_ERROR = 4;

		private const int IM_MPEG1_VIDEO = 5;

		private const int IM_MPEG2_VIDEO = 6;

		private const int IM_MPEG1_AUDIO = 7;

		private const int IM_MPEG2_AUDIO = 8;

		private const int IM_PRIV_DATA = 9;

		private const int IM_MHEG = 10;

		private const int IM_H_222_1 = 11;

		private const int IM_DSM_CC = 12;

		private const int IM_13818_6_TA = 13;

		private const int IM_13818_6_TB = 14;

		private const int IM_13818_6_TC = 15;

		private const int IM_13818_6_TD = 16;

		private const int IM_AUX_DATA = 17;

		private const int IM_USER_PRIV = 18;

		private const int IM_GHOST = 19;

		private const int IM_UNREF = 20;

		private const int IM_NULL_PCK = 21;

		private const int IM_TABLE = 22;

		private const int IM_SVC_DIGITAL_TV = 23;

		private const int IM_SVC_DIGITAL_RADIO = 24;

		private const int IM_SVC_FM_RADIO = 25;

		private const int IM_SVC_TELETEXT = 26;

		private const int IM_SVC_NVOD = 27;

		private const int IM_SVC_MOSAIC = 28;

		private const int IM_SVC_DATA_BROADCAST = 29;

		private const int IM_TD_INFORMATION = 30;

		private const int IM_TD_EMPTY = 31;

		private const int IM_TD_DESCRIPTOR = 32;

		private const int IM_TD_GENERIC_SVC = 33;

		private const int IM_TD_LENGTH = 34;

		private const int IM_TD_TEXT = 35;

		/// <summary>
		/// Images 36 and 37 have no constant, so the CA values continue at 38.
		/// </summary>
		private const int IM_CA_EMM = 38;

		private const int IM_CA_ECM = 39;

		private SvcSelEventHandler m_OnSvcSelAdd;

		private SvcSelEventHandler m_OnSvcSelRemove;

		/// <summary>
		/// Bitrate per PID, indexed by PID and set by UpdateTsBitrateInfo. While it is null,
		/// GetBitrate returns -1.
		/// </summary>
		private int[] m_gPidBitrates;

		/// <summary>
		/// One flag per possible 13-bit PID (8192 entries). InsertTsInfo replaces the array with
		/// the stream's flags, or sets every flag true when there is no stream.
		/// </summary>
		private bool[] m_gReffedPids;

		/// <summary>
		/// Child of the root created by PrivInsertTsInfo. It is null before that and after
		/// ClearTsInfo, and UpdateUnreffedPidBitrateInfo does nothing while it is null.
		/// </summary>
		private TreeNode m_gUnrefPidsNode;

		private bool m_bAllowSvcCopy;

		private bool m_bAllowSvcAdd;

		private bool m_bAllowSvcRemove;

		private LogTsIdType m_LogTsId;

		private DvbCharTable m_CharCodeTable;

		/// <summary>
		/// Accessors are synchronized on the instance, so concurrent subscribe and unsubscribe
		/// calls do not overwrite each other's delegate chain.
		/// </summary>
		public event SvcSelEventHandler OnSvcSelAdd
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnSvcSelAdd = (SvcSelEventHandler)System.Delegate.Combine(m_OnSvcSelAdd, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnSvcSelAdd = (SvcSelEventHandler)System.Delegate.Remove(m_OnSvcSelAdd, value);
				GC.KeepAlive(this);
			}
		}

		[SpecialName]
		protected void raise_OnSvcSelAdd(object sender, SvcSelEventArgs args)
		{
			// Reading the field once means a handler removed on another thread after the null
			// check cannot leave a null delegate to invoke.
			SvcSelEventHandler e = m_OnSvcSelAdd;
			if (e != null)
				e.Invoke(sender, args);
		}
		public event SvcSelEventHandler OnSvcSelRemove
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnSvcSelRemove = (SvcSelEventHandler)System.Delegate.Combine(m_OnSvcSelRemove, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnSvcSelRemove = (SvcSelEventHandler)System.Delegate.Remove(m_OnSvcSelRemove, value);
				GC.KeepAlive(this);
			}
		}

		[SpecialName]
		protected void raise_OnSvcSelRemove(object sender, SvcSelEventArgs args)
		{
			SvcSelEventHandler e = m_OnSvcSelRemove;
			if (e != null)
				e.Invoke(sender, args);
		}

		/// <summary>
		/// Decides whether SvcsTreeView_ItemDrag offers a Copy effect or none.
		/// </summary>
		public bool AllowSvcCopy
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_bAllowSvcCopy; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_bAllowSvcCopy = value; }
		}

		public bool AllowSvcAdd
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_bAllowSvcAdd; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_bAllowSvcAdd = value; }
		}

		/// <summary>
		/// removeToolStripMenuItem_Click raises OnSvcSelRemove only while this is true.
		/// </summary>
		public bool AllowSvcRemove
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_bAllowSvcRemove; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_bAllowSvcRemove = value; }
		}

		public LogTsIdType LogTsId
		{
			get { return m_LogTsId; }
			set { m_LogTsId = value; }
		}

		/// <summary>
		/// Passed to Dvb2UnicodeNet.Convert when service and provider names are decoded; UserInit
		/// defaults it to auto-detect.
		/// </summary>
		public DvbCharTable CharCodeTable
		{
			get { return m_CharCodeTable; }
			set { m_CharCodeTable = value; }
		}

		public ServiceList()
		{
			// If InitializeComponent or UserInit throws, the partly built control is disposed
			// through the base class before the exception propagates.
			var fullyCreated = false;

			try {
			    InitializeComponent();
				UserInit();

				fullyCreated = true;
			}
			finally {
			    if (!fullyCreated)
				    base.Dispose(true);
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The components container is disposed first, and the finally block still runs base
			// disposal if that throws.
			if (disposing)
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}

		private void DisposeComponents()
		{
			IContainer iContainer = components;
			if (iContainer != null)
				iContainer.Dispose();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Creates the tree, its 40-image list loaded from resources, and a context menu with one
		/// "Remove service" item, then wires the tree events. Image keys 0 to 39 line up with the
		/// IM_ constants.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ServiceList));
			SvcsTreeView = new TreeView();
			SvcTreeImageList = new ImageList(components);
			SvcTreeContextMenuStrip = new ContextMenuStrip(components);
			removeToolStripMenuItem = new ToolStripMenuItem();
			SvcTreeContextMenuStrip.SuspendLayout();
			SuspendLayout();
			SvcsTreeView.Dock = DockStyle.Fill;
			SvcsTreeView.ImageIndex = 0;
			SvcsTreeView.ImageList = SvcTreeImageList;
			Point point = new Point(0, 0);
			SvcsTreeView.Location = point;
			SvcsTreeView.Name = "SvcsTreeView";
			SvcsTreeView.SelectedImageIndex = 0;
			Size size = new Size(210, 160);
			SvcsTreeView.Size = size;
			SvcsTreeView.TabIndex = 1;
			SvcsTreeView.VisibleChanged += new EventHandler(SvcsTreeView_VisibleChanged);
			SvcsTreeView.DragDrop += new DragEventHandler(SvcsTreeView_DragDrop);
			SvcsTreeView.MouseDown += new MouseEventHandler(SvcsTreeView_MouseDown);
			SvcsTreeView.DragEnter += new DragEventHandler(SvcsTreeView_DragEnter);
			SvcsTreeView.KeyDown += new KeyEventHandler(SvcsTreeView_KeyDown);
			SvcsTreeView.ItemDrag += new ItemDragEventHandler(SvcsTreeView_ItemDrag);
			SvcTreeImageList.ImageStream = (ImageListStreamer) componentResourceManager.GetObject("SvcTreeImageList.ImageStream");
			Color transparentColor = Color.FromArgb(255, 255, 225);
			SvcTreeImageList.TransparentColor = transparentColor;
			SvcTreeImageList.Images.SetKeyName(0, "0_Tree_Root.bmp");
			SvcTreeImageList.Images.SetKeyName(1, "1_Services_Root.bmp");
			SvcTreeImageList.Images.SetKeyName(2, "2_Tables_Root.bmp");
			SvcTreeImageList.Images.SetKeyName(3, "3_Default.bmp");
			SvcTreeImageList.Images.SetKeyName(4, "4_Error.bmp");
			SvcTreeImageList.Images.SetKeyName(5, "5_Mpeg1_Video.bmp");
			SvcTreeImageList.Images.SetKeyName(6, "6_Mpeg2_Video.bmp");
			SvcTreeImageList.Images.SetKeyName(7, "7_Mpeg1_Audio.bmp");
			SvcTreeImageList.Images.SetKeyName(8, "8_Mpeg2_Audio.bmp");
			SvcTreeImageList.Images.SetKeyName(9, "9_Priv_Data.bmp");
			SvcTreeImageList.Images.SetKeyName(10, "10_MHeg.bmp");
			SvcTreeImageList.Images.SetKeyName(11, "11_H_222_1.bmp");
			SvcTreeImageList.Images.SetKeyName(12, "12_DSM_CC.bmp");
			SvcTreeImageList.Images.SetKeyName(13, "13_13818_6_TA.bmp");
			SvcTreeImageList.Images.SetKeyName(14, "14_13818_6_TB.bmp");
			SvcTreeImageList.Images.SetKeyName(15, "15_13818_6_TC.bmp");
			SvcTreeImageList.Images.SetKeyName(16, "16_13818_6_TD.bmp");
			SvcTreeImageList.Images.SetKeyName(17, "17_Aux_Data.bmp");
			SvcTreeImageList.Images.SetKeyName(18, "18_User_Priv.bmp");
			SvcTreeImageList.Images.SetKeyName(19, "19_Ghost.bmp");
			SvcTreeImageList.Images.SetKeyName(20, "20_Unref.bmp");
			SvcTreeImageList.Images.SetKeyName(21, "21_Null_Pck.bmp");
			SvcTreeImageList.Images.SetKeyName(22, "22_Table.bmp");
			SvcTreeImageList.Images.SetKeyName(23, "23_Svc_Digital_Tv.bmp");
			SvcTreeImageList.Images.SetKeyName(24, "24_Svc_Digital_Radio.bmp");
			SvcTreeImageList.Images.SetKeyName(25, "25_Svc_FMl_Radio.bmp");
			SvcTreeImageList.Images.SetKeyName(26, "26_Svc_Teletext.bmp");
			SvcTreeImageList.Images.SetKeyName(27, "27_Svc_Nvod.bmp");
			SvcTreeImageList.Images.SetKeyName(28, "28_Svc_Mosaic.bmp");
			SvcTreeImageList.Images.SetKeyName(29, "29_Svc_Data_Broadcast.bmp");
			SvcTreeImageList.Images.SetKeyName(30, "30_Td_Information.bmp");
			SvcTreeImageList.Images.SetKeyName(31, "31_Td_Empty.bmp");
			SvcTreeImageList.Images.SetKeyName(32, "32_Td_Descriptor.bmp");
			SvcTreeImageList.Images.SetKeyName(33, "33_Td_Generic_Svc.bmp");
			SvcTreeImageList.Images.SetKeyName(34, "34_Td_Length.bmp");
			SvcTreeImageList.Images.SetKeyName(35, "35_Td_Text.bmp");
			SvcTreeImageList.Images.SetKeyName(36, "36.bmp");
			SvcTreeImageList.Images.SetKeyName(37, "37.bmp");
			SvcTreeImageList.Images.SetKeyName(38, "38_Ca_Emm.bmp");
			SvcTreeImageList.Images.SetKeyName(39, "39_Ca_Ecm.bmp");
			SvcTreeContextMenuStrip.AccessibleRole = AccessibleRole.None;
			ToolStripItem[] toolItems = new ToolStripItem[1];
			toolItems[0] = removeToolStripMenuItem;
			SvcTreeContextMenuStrip.Items.AddRange(toolItems);
			SvcTreeContextMenuStrip.Name = "SvcTreeContextMenuStrip";
			Size size2 = new Size(151, 26);
			SvcTreeContextMenuStrip.Size = size2;
			removeToolStripMenuItem.Image = (Image) componentResourceManager.GetObject("removeToolStripMenuItem.Image");
			removeToolStripMenuItem.Name = "removeToolStripMenuItem";
			Size size3 = new Size(150, 22);
			removeToolStripMenuItem.Size = size3;
			removeToolStripMenuItem.Text = "Remove service";
			removeToolStripMenuItem.Click += new EventHandler(removeToolStripMenuItem_Click);
			SizeF sizeF = new SizeF(6f, 13f);
			AutoScaleDimensions = sizeF;
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(SvcsTreeView);
			Name = "ServiceList";
			Size size4 = new Size(210, 160);
			Size = size4;
			SvcTreeContextMenuStrip.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Runs after InitializeComponent and overrides some of its settings. It turns off all
		/// three service permissions and allocates 8192 referenced-PID flags, all false. It ends by
		/// creating the root node through ClearTsInfo.
		/// </summary>
		private void UserInit()
		{
			SvcsTreeView.ShowPlusMinus = true;
			SvcsTreeView.ShowRootLines = false;
			SvcsTreeView.ShowLines = true;
			SvcsTreeView.ImageIndex = 0;
			SvcsTreeView.AllowDrop = true;
			AllowSvcCopy = false;
			AllowSvcAdd = false;
			AllowSvcRemove = false;
			CharCodeTable = DvbCharTable.char_table_auto_detect;
			LogTsId = LogTsIdType.Undefined;
			var white = Color.White;
			SvcsTreeView.BackColor = white;
			var blue = Color.Blue;
			SvcsTreeView.ForeColor = blue;
			m_gPidBitrates = null;
			m_gReffedPids = new bool[8192];
			m_gUnrefPidsNode = null;
			ClearTsInfo();
		}

		public virtual void SetCharCodeTable(DvbCharTable codeTable)
		{
			CharCodeTable = codeTable;
		}

		/// <summary>
		/// Leaves exactly one root node at index 0 with image 0 and children allowed. The new node
		/// has no parent, so InsertItem always creates it fresh. Later code relies on Nodes[0]
		/// being this root.
		/// </summary>
		public virtual void ClearTsInfo()
		{
			SvcsTreeView.Nodes.Clear();
			TreeNode treeNode = InsertItem(0, "Transport-Stream", null, 0, null, true);
			SvcsTreeView.Nodes.Insert(0, treeNode);
			m_gUnrefPidsNode = null;
		}

		/// <summary>
		/// The "###,###,##0" format groups digits, so 27000000 gives "Transport-Stream  (27,000,000
		/// bps)" and 0 gives "0".
		/// </summary>
		public virtual void SetTsBitrate(int iBitrate)
		{
			TreeView treeView = SvcsTreeView;
			if (treeView != null && treeView.Nodes != null && SvcsTreeView.Nodes[0] != null)
			{
				TreeNode rootNode = SvcsTreeView.Nodes[0];
				string text = string.Concat("Transport-Stream  (", iBitrate.ToString("###,###,##0"), " bps)");
				rootNode.Text = text;
			}
			GC.KeepAlive(this);
		}

		public virtual void InsertTsInfo(CTs gTs)
		{
			// If the in-place update throws, the tree is cleared and rebuilt once. EndUpdate first
			// balances the BeginUpdate the failed attempt left open. A second failure propagates
			// to the caller.
			try
			{
				PrivInsertTsInfo(gTs);
			}
			catch (Exception)
			{
				SvcsTreeView.EndUpdate();
				ClearTsInfo();
				PrivInsertTsInfo(gTs);
			}
			if (gTs != null)
			{
				// These flags decide which PIDs UpdateUnreffedPidBitrateInfo lists.
				m_gReffedPids = gTs.GetReffedPids();
				return;
			}
			// With no stream, every PID counts as referenced, so the unreferenced list stays
			// empty.
			int num = 0;
			do
			{
				m_gReffedPids[num] = true;
				num++;
			}
			while (num < 8192);
		}

		/// <summary>
		/// Builds the root's children in a fixed order: services, the EMM branch if present, the
		/// unreferenced node, then identifier lines. num holds the next child index.
		/// </summary>
		private void PrivInsertTsInfo(CTs gTs)
		{
			SvcsTreeView.BeginUpdate();
			int num = 0;
			// Any tree other than a single root is reset, so Nodes[0] below is the root.
			if (SvcsTreeView.Nodes.Count != 1)
				ClearTsInfo();
			if (gTs == null)
			{
				SvcsTreeView.EndUpdate();
				GC.KeepAlive(this);
				return;
			}
			TreeNode tsNode = SvcsTreeView.Nodes[0];
			// The tag holds a new CTs carrying only the assigned network, TS and logical TS ids.
			tsNode.Tag = new CTs(gTs.AssignedOnwId, gTs.AssignedTsId, gTs.AssignedLogTsId);
			// num is passed by ref, so after n services it equals n. InsertServiceList has then
			// removed every later child, so the following items are appended whatever num holds.
			InsertServiceList(gTs, ref num, tsNode);
			num++;
			if (gTs.TsEmms.NumCaComps > 0)
			{
				InsertEmmStreams(gTs, num, tsNode);
				num++;
			}
			// allowChilds is false, so old PID entries are cleared here; they are refilled on the
			// next bitrate update.
			m_gUnrefPidsNode = InsertItem(num, "Unreferrenced Streams", null, 3, tsNode, false);
			num++;
			if (!gTs.AssignedTsId.IsUndefined)
			{
				InsertItem(num, "Transport Stream ID: " + gTs.AssignedTsId, null, 3, tsNode, false);
				num++;
			}
			// When the original network id equals the network id, only one line is shown.
			// Otherwise each id gets its own line if it is defined.
			if (gTs.AssignedOnwId == gTs.NwId)
			{
				if (!gTs.AssignedOnwId.IsUndefined)
				{
					InsertItem(num, "Network ID: " + gTs.AssignedOnwId, null, 3, tsNode, false);
					num++;
				}
			}
			else
			{
				if (!gTs.AssignedOnwId.IsUndefined)
				{
					InsertItem(num, "Original Network ID: " + gTs.AssignedOnwId, null, 3, tsNode, false);
					num++;
				}
				if (!gTs.NwId.IsUndefined)
				{
					InsertItem(num, "Network ID: " + gTs.NwId, null, 3, tsNode, false);
					num++;
				}
			}

			tsNode.Expand();
			SvcsTreeView.EndUpdate();
			GC.KeepAlive(this);
		}

		public virtual void UpdateTsBitrateInfo(int[] gPidBitrates)
		{
			// The array must be stored before the tree walk, because GetBitrate reads it. It must
			// be indexable by PIDs 0 to 8190 for the unreferenced scan.
			m_gPidBitrates = gPidBitrates;
			SvcsTreeView.BeginUpdate();
			TreeNode gNode = SvcsTreeView.Nodes[0];
			UpdateTreeBitrateInfo(gNode);
			UpdateUnreffedPidBitrateInfo();
			SvcsTreeView.EndUpdate();
			GC.KeepAlive(this);
		}

		private void UpdateNodeBitrateInfo(TreeNode gNode, ValueType gBitrateTextAndPids)
		{
			string bitrateText = GetBitrateText(gBitrateTextAndPids);
			gNode.Text = bitrateText;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Null gives "". Example: Text1 "Video (", PIDs {256} at 3,500,000 bps, Exact false and
		/// Text2 ")" give "Video (3.50 Mbps)".
		/// </summary>
		private string GetBitrateText(ValueType gBitrateTextAndPids)
		{
			if (gBitrateTextAndPids == null)
			{
				return "";
			}
			// The unboxing cast throws InvalidCastException for any other value type.
			BitrateTextAndPidsType textAndPids = (BitrateTextAndPidsType) gBitrateTextAndPids;
			int num = GetBitrate(textAndPids.ElemStreamPids);
			if (textAndPids.Exact)
			{
				string text = textAndPids.Text1 + MakeExactBitrate(num);
				string value = text + textAndPids.Text2;
				GC.KeepAlive(this);
				return value;
			}
			string text2 = textAndPids.Text1 + MakeNiceBitrate(num);
			string value2 = text2 + textAndPids.Text2;
			GC.KeepAlive(this);
			return value2;
		}

		/// <summary>
		/// Sums the rates of the given PIDs. PIDs 100 and 101 at 2,000,000 and 128,000 give
		/// 2,128,000. The result is -1 when there is no bitrate array or no PID, which both
		/// formatters render as "? bps".
		/// </summary>
		private int GetBitrate(int[] gElemStreamPids)
		{
			int[] array = m_gPidBitrates;
			if (array != null && gElemStreamPids != null)
			{
				int num = gElemStreamPids.Length;
				if (num > 0)
				{
					int num2 = 0;
					int i = 0;
					int num3 = num;
					if (0 < num3)
					{
						do
						{
							num2 = array[gElemStreamPids[i]] + num2;
							i++;
						}
						while (i < num3);
					}
					return num2;
				}
			}
			return -1;
		}

		/// <summary>
		/// The thresholds sit at rounding midpoints, so a value that would round up to an extra
		/// digit drops a decimal. 9,996,000 gives "10.0 Mbps" while 9,994,000 gives "9.99 Mbps".
		/// Below 9,995 bps the unit is kbps with two decimals, so 500 gives "0.50 kbps".
		/// </summary>
		private string MakeNiceBitrate(int iBitrate)
		{
			if (iBitrate < 0)
			{
				return "? bps";
			}
			double num = iBitrate;
			if (num > 99950000.0)
			{
				double num2 = num / 1000000.0;
				string value = num2.ToString("F0") + " Mbps";
				GC.KeepAlive(this);
				return value;
			}
			if (num > 9995000.0)
			{
				double num3 = num / 1000000.0;
				string value = num3.ToString("F1") + " Mbps";
				GC.KeepAlive(this);
				return value;
			}
			if (num > 999500.0)
			{
				double num4 = num / 1000000.0;
				string value = num4.ToString("F2") + " Mbps";
				GC.KeepAlive(this);
				return value;
			}
			if (num > 99950.0)
			{
				double num5 = num / 1000.0;
				string value = num5.ToString("F0") + " kbps";
				GC.KeepAlive(this);
				return value;
			}
			if (num > 9995.0)
			{
				double num6 = num / 1000.0;
				string value = num6.ToString("F1") + " kbps";
				GC.KeepAlive(this);
				return value;
			}
			double num7 = num / 1000.0;
			string text = num7.ToString("F2") + " kbps";
			GC.KeepAlive(this);
			return text;
		}

		/// <summary>
		/// 1234567 gives "1,234,567 bps" and 0 gives "0 bps".
		/// </summary>
		private string MakeExactBitrate(int iBitrate)
		{
			if (iBitrate < 0)
			{
				return "? bps";
			}
			string text = iBitrate.ToString("##,###,##0") + " bps";
			GC.KeepAlive(this);
			return text;
		}

		/// <summary>
		/// Lists each PID from 0 to 8190 that has a positive rate and is not flagged as referenced.
		/// Fixed table PIDs get a name suffix; for example PID 17 at 12,000 bps gives "PID: 17 SDT
		/// (12.0 kbps)". num counts the entries, and leftover older entries are removed afterwards.
		/// </summary>
		private void UpdateUnreffedPidBitrateInfo()
		{
			if (m_gUnrefPidsNode != null)
			{
				int num = 0;
				int num2 = 0;
				do
				{
					// Requires m_gPidBitrates to be set, which UpdateTsBitrateInfo does just
					// before calling this.
					int num3 = m_gPidBitrates[num2];
					if (num3 > 0 && !m_gReffedPids[num2])
					{
						string text = "";
						switch (num2)
						{
						case 0:
							text = " PAT";
							break;
						case 1:
							text = " CAT";
							break;
						case 16:
							text = " NIT";
							break;
						case 17:
							text = " SDT";
							break;
						case 18:
							text = " EIT";
							break;
						case 20:
							text = " TOT/TDT";
							break;
						}
						string bitrate = MakeNiceBitrate(num3);
						int pid = num2;
						string text2 = "PID: " + pid;
						string pidText = text2 + text;
						string text3 = pidText + " (";
						string bitrateText = text3 + bitrate;
						string text4 = bitrateText + ")";
						InsertItem(num, text4, null, 3, m_gUnrefPidsNode, false);
						num++;
					}
					num2++;
				}
				while (num2 < 8191);
				RemoveNodes(num, m_gUnrefPidsNode);
			}
		}

		/// <summary>
		/// Writes one child per service in enumeration order, starting at iNodeIdx. It then removes
		/// every later child of the parent, including non-service nodes, which PrivInsertTsInfo
		/// re-adds.
		/// </summary>
		private void InsertServiceList(CTs gTs, ref int iNodeIdx, TreeNode gParentNode)
		{
			CSvcCollection tsSvcs = gTs.TsSvcs;
			IEnumerator enumerator = ((IEnumerable) tsSvcs).GetEnumerator();
			try
			{
				while(enumerator.MoveNext())
				{
					CSvc gSvc = (CSvc) enumerator.Current;
					InsertService(gTs, gSvc, iNodeIdx, gParentNode);
					iNodeIdx++;
				}
			}
			finally
			{
				// Disposes the enumerator as a foreach loop would, including when InsertService
				// throws.
				IDisposable iDisposable = enumerator as IDisposable;
				if (iDisposable != null)
				{
					iDisposable.Dispose();
				}
			}

			RemoveNodes(iNodeIdx, gParentNode);
		}

		/// <summary>
		/// Writes one "CA system ID" child per EMM component, each with exactly one "EMM PID"
		/// child. RemoveNodes(1, caNode) drops anything beyond that child. Components no longer
		/// present are trimmed at the end.
		/// </summary>
		private TreeNode InsertEmmStreams(CTs gTs, int iNodeIdx, TreeNode gParentNode)
		{
			TreeNode treeNode = InsertItem(iNodeIdx, "EMM Streams", null, 3, gParentNode, true);
			int num = 0;
			if (0 < gTs.TsEmms.NumCaComps)
			{
				do
				{
					CasIdType casId = gTs.TsEmms[num].CasId;
					string text = string.Concat("CA system ID: ", casId);
					PidType pid = gTs.TsEmms[num].ElemStream.AssignedPid;
					string text2 = "EMM PID: " + pid;
					TreeNode caNode = InsertItem(num, text, null, 3, treeNode, true);
					InsertItem(0, text2, null, 3, caNode, false);
					RemoveNodes(1, caNode);
					num++;
				}
				while (num < gTs.TsEmms.NumCaComps);
			}
			RemoveNodes(num, treeNode);
			return treeNode;
		}

		/// <summary>
		/// Works like the EMM branch, but writes at the caller's index through the pointer and
		/// advances it per component, so the caller continues after them. It does not trim the
		/// parent's later children.
		/// </summary>
		private unsafe void InsertEcmStreams(CCaCompCollection caComps, int* nodeIdx, TreeNode parentNode)
		{
			if (caComps == null || caComps.NumCaComps == 0)
			{
				GC.KeepAlive(this);
				return;
			}
			int num = 0;
			if (0 < caComps.NumCaComps)
			{
				do
				{
					CasIdType casId = caComps[num].CasId;
					PidType pid = caComps[num].ElemStream.AssignedPid;
					string text2 = "CA system ID: " + casId;
					TreeNode caNode = InsertItem(*nodeIdx, text2, null, 3, parentNode, true);
					string text3 = "ECM PID: " + pid;
					InsertItem(0, text3, null, 3, caNode, false);
					RemoveNodes(1, caNode);
					*nodeIdx = *nodeIdx + 1;
					num++;
				}
				while (num < caComps.NumCaComps);
			}
		}

		/// <summary>
		/// Adds a branch with one entry per PID whose referenced flag is false, numbered
		/// consecutively from 0, then trims older entries.
		/// </summary>
		private void InsertUnreffedStreams(CTs gTs, int iParentNodeIdx, TreeNode gParentNode)
		{
			TreeNode treeNode = InsertItem(iParentNodeIdx, "Unrefferenced PID Streams", null, 3, gParentNode, true);
			var reffedPids = gTs.GetReffedPids();
			int num = 0;
			int num2 = 0;
			if (0 < reffedPids.Length)
			{
				do
				{
					if (!reffedPids[num2])
					{
						PidType Pid = new PidType(num2);
						InsertPidStream(gTs, Pid, num, treeNode, false);
						num++;
					}
					num2++;
				}
				while (num2 < reffedPids.Length);
			}
			RemoveNodes(num, treeNode);
		}

		private void InsertPidStream(CTs gTs, PidType Pid, int iParentNodeIdx, TreeNode gParentNode, [MarshalAs(UnmanagedType.U1)] bool showLayer)
		{
			InsertPidStreamHeading(gTs, Pid, iParentNodeIdx, gParentNode);
		}

		/// <summary>
		/// Joins the set layers with "+": A|C gives "A+C", B alone gives "B", and no flag gives
		/// "None".
		/// </summary>
		private string LayerToString(IsdbtLayer layer)
		{
			string text = "None";
			bool flag = false;
			bool flag2 = (layer & IsdbtLayer.A) != (IsdbtLayer)0;
			if (flag2)
			{
				text = "A";
				flag = true;
			}
			bool flag3 = (layer & IsdbtLayer.B) != (IsdbtLayer)0;
			if (flag3)
			{
				if (flag)
				{
					text = text + "+B";
				}
				else
				{
					text = "B";
				}
				flag = true;
			}
			bool flag4 = (layer & IsdbtLayer.C) != (IsdbtLayer)0;
			if (flag4)
			{
				if (flag)
				{
					text = text + "+C";
				}
				else
				{
					text = "C";
				}
			}
			GC.KeepAlive(this);
			return text;
		}

		/// <summary>
		/// Values up to 255 are stream type codes. 256 to 261 are values above the byte range, some
		/// sharing labels with byte codes, such as 129 and 256. Unlisted values below 128 give
		/// "Reserved"; every other unlisted value gives "User private".
		/// </summary>
		private string StreamType2String(uint uiStreamType)
		{
			switch (uiStreamType)
			{
			case 1u:
				return "MPEG-1 Video";
			case 2u:
				return "MPEG-2 Video";
			case 3u:
				return "MPEG-1 Audio";
			case 4u:
				return "MPEG-2 Audio";
			case 5u:
				return "Private Sections";
			case 6u:
				return "Private data";
			case 7u:
				return "MHEG";
			case 8u:
				return "DSM CC";
			case 9u:
				return "H.222.1";
			case 10u:
				return "13818-6 type A";
			case 11u:
				return "13818-6 type B";
			case 12u:
				return "13818-6 type C";
			case 13u:
				return "13818-6 type D";
			case 14u:
				return "Auxiliary";
			case 15u:
				return "AAC Audio";
			case 16u:
				return "MPEG-4 Video";
			case 17u:
				return "MPEG-4 Audio";
			case 18u:
				return "MPEG-4 PES";
			case 19u:
				return "MPEG-4 Sections";
			case 20u:
				return "Synchronized Download Protoco";
			case 21u:
				return "Metadata/PES";
			case 22u:
				return "Metadata/Sections";
			case 23u:
				return "Metadata/Data Carousel";
			case 24u:
				return "Metadata/Object Carousel";
			case 25u:
				return "Metadata/SDP";
			case 26u:
				return "IPMP Stream";
			case 27u:
				return "AVC/H.264 Video";
			case 28u:
				return "IPMP Stream";
			case 36u:
				return "HEVC Video";
			case 128u:
				return "Digicypher-2 Video";
			case 129u:
			case 256u:
				return "Dolby-AC3 Audio";
			case 135u:
			case 257u:
				return "E-AC-3 Audio";
			case 258u:
				return "Teletext Data";
			case 259u:
				return "MPE";
			case 260u:
				return "Data Carousel";
			case 261u:
				return "INT";
			default:
				if (uiStreamType < 128u)
				{
					return "Reserved";
				}
				return "User private";
			}
		}

		/// <summary>
		/// Returns a SvcTreeImageList index. Audio kinds map to 8 and the video kinds listed map to
		/// 6; for example 27 gives 6. Any unlisted type falls back to 3.
		/// </summary>
		private int StreamType2Icon(uint uiStreamType)
		{
			switch (uiStreamType)
			{
			case 1u:
				return 5;
			case 2u:
				return 6;
			case 3u:
				return 7;
			case 4u:
				return 8;
			case 5u:
				return 22;
			case 6u:
				return 9;
			case 7u:
				return 10;
			case 8u:
				return 12;
			case 9u:
				return 11;
			case 10u:
				return 13;
			case 11u:
				return 14;
			case 12u:
				return 15;
			case 13u:
				return 16;
			case 14u:
				return 17;
			case 15u:
				return 8;
			case 16u:
				return 6;
			case 17u:
				return 8;
			case 27u:
				return 6;
			case 36u:
				return 6;
			case 128u:
				return 6;
			case 129u:
			case 135u:
			case 256u:
			case 257u:
				return 8;
			default:
				return 3;
			}
		}

		/// <summary>
		/// Reads the public descriptor with tag 0x48 from the service's SDT loop. Without one, the
		/// name is "Program__" plus the service id padded to five digits (42 gives
		/// "Program__00042") and the provider is empty. With one, each string is assigned only when
		/// its bytes fit; otherwise the ref argument keeps the caller's value.
		/// </summary>
		private void GetSvcNameSvcProvider(CSvc gSvc, ref string rgSvcName, ref string rgSvcProvider)
		{
			DescrTagType type = new DescrTagType(0x48);
			TagDescrSelType gDescrSel = new TagDescrSelType(type, DescrTagScope.Public, PrivDataSpecifierType.Undefined);
			CDescr descrSingle = gSvc.AssignedSdtLoopDescrs.GetDescrSingle(gDescrSel);
			if (descrSingle == null)
			{
				var svcId = gSvc.SvcId;
				rgSvcName = string.Format("Program__{0:00000}", svcId.m_SvcId);
				rgSvcProvider = "";
			}
			else
			{
				if (descrSingle.DescrData.Length < 2)
				{
					return;
				}
				// Byte 1 is the provider length, and the provider bytes start at index 2. With
				// data {x,3,p,p,p,4,n,n,n,n}, the provider is bytes 2 to 4, the name length sits
				// at index 5, and the name is bytes 6 to 9.
				int num = descrSingle.DescrData[1];
				if (num + 2 <= descrSingle.DescrData.Length)
				{
					byte[] array = new byte[num];
					Array.Copy(descrSingle.DescrData, 2, array, 0, num);
					rgSvcProvider = Dvb2UnicodeNet.Convert(array, CharCodeTable);
					StripControlCodes(ref rgSvcProvider);
				}
				int num2 = num + 2;
				if (num2 >= descrSingle.DescrData.Length)
				{
					return;
				}
				int num3 = descrSingle.DescrData[num2];
				if (num3 + num2 < descrSingle.DescrData.Length)
				{
					byte[] array2 = new byte[num3];
					Array.Copy(descrSingle.DescrData, num2 + 1, array2, 0, num3);
					rgSvcName = Dvb2UnicodeNet.Convert(array2, CharCodeTable);
					StripControlCodes(ref rgSvcName);
				}
			}
		}

		/// <summary>
		/// Reuses the parent's child at iNodeIdx if it exists; otherwise it creates a node and
		/// appends it, so an index beyond the count lands at the end. With a null parent, the node
		/// is returned detached. Text, tag and both images are overwritten on reuse, and children
		/// are cleared unless allowChilds is set.
		/// </summary>
		private TreeNode InsertItem(int iNodeIdx, string gText, object gTag, int ImageIdx, TreeNode gParentNode, [MarshalAs(UnmanagedType.U1)] bool allowChilds)
		{
			TreeNode treeNode;
			if (gParentNode != null && gParentNode.Nodes.Count > iNodeIdx)
			{
				treeNode = gParentNode.Nodes[iNodeIdx];
			}
			else
			{
				treeNode = new TreeNode();
				if (gParentNode != null)
				{
					gParentNode.Nodes.Add(treeNode);
				}
			}
			treeNode.Text = gText;
			treeNode.Tag = gTag;
			treeNode.ImageIndex = ImageIdx;
			treeNode.SelectedImageIndex = ImageIdx;
			if (!allowChilds)
			{
				RemoveNodes(0, treeNode);
			}
			return treeNode;
		}

		/// <summary>
		/// Removes every child from iNodeIdx on by repeatedly removing at the same index, since
		/// later nodes shift down. An index at or past the count removes nothing.
		/// </summary>
		private void RemoveNodes(int iNodeIdx, TreeNode gParentNode)
		{
			if (iNodeIdx < gParentNode.Nodes.Count)
				do
				{
					gParentNode.Nodes.RemoveAt(iNodeIdx);
				} while (iNodeIdx < gParentNode.Nodes.Count);
			GC.KeepAlive(this);
		}

		private void StripControlCodes(ref string gInString)
		{
			StringBuilder stringBuilder = new StringBuilder("", gInString.Length);
			string inString = gInString;
			int num = 0;
			if (0 < inString.Length)
			{
				do
				{
					char c = inString[num];
					if (c > '\u0005')
					{
						if (c <= '\u0080' || c > '\u009f')
						{
							stringBuilder.Append(c);
						}
					}
					num++;
				}
				while (num < inString.Length);
			}
			gInString = stringBuilder.ToString();
			GC.KeepAlive(this);
		}

		private void SvcsTreeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Passes the dragged node as the data. Without AllowSvcCopy the allowed effect is
			// None, so no target can accept the drop.
			if (AllowSvcCopy)
			{
				DoDragDrop(e.Item, DragDropEffects.Copy);
			}
			else
			{
				DoDragDrop(e.Item, DragDropEffects.None);
			}
			GC.KeepAlive(this);
		}

		private void removeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Raised only when removal is allowed and a service is selected, with Add set to
			// false.
			if (AllowSvcRemove)
			{
				CSvc selectedSvc = GetSelectedSvc();
				if (selectedSvc != null)
				{
					SvcSelEventArgs svcSelEventArgs = new SvcSelEventArgs();
					svcSelEventArgs.Add = false;
					svcSelEventArgs.Svc = selectedSvc;
					raise_OnSvcSelRemove(this, svcSelEventArgs);
				}
			}
		}

		private void SvcsTreeView_VisibleChanged(object sender, EventArgs e)
		{
			// Re-expands the root each time the tree's visibility changes.
			TreeView treeView = SvcsTreeView;
			if (treeView != null && treeView.Nodes != null && SvcsTreeView.Nodes[0] != null)
			{
				SvcsTreeView.Nodes[0].Expand();
			}
			GC.KeepAlive(this);
		}

		#region Other IServiceList members (empty for the settings this control does not show)
		/// <summary>
		/// These members satisfy IServiceList but have empty bodies, and the Get methods leave
		/// their ref arguments unchanged. Only the last three do work: they forward to SetTsBitrate
		/// and the two selection events.
		/// </summary>
		public void SetTsOutControlItfType(IoItfType ioItf, bool supS2Apsk) { }
		public void SetTsOutControlPortInfo(LogTsIdType LogTsId, String gDescrName) { }
		public void SetRate(int iRate) { }
		public void SetRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler) { }
		public void SetLayerRates(int rateA, int rateB, int rateC) { }
		public void EnableTsRecorder(bool enable) { }
		public void SetRecordStatus(RecordStatus status, long numWritten) { }
		public void EnableRfLevel(bool enable) { }
		public void SetRfLevel(int level) { }
		public void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler) { }
		public void SetTxModeChangedEventHandler(TxmitMode.NewTxModeEventHandler gEventHandler) { }
		public void SetRfRatekHz(int rfRatekHz) { }
		public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler) { }
		public void EnableRfFrequency(bool enable) { }
		public void SetAtscConstel(AtscModPar constel) { }
		public void SetAtscConstelChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDvbsModType(ModType modulation) { }
		public void SetDvbsModTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDvbsCodeRate(ModCodeRate codeRate) { }
		public void SetDvbsCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDvbsFec(DvbS2ModPars fec) { }
		public void SetDvbsFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDvbsPilots(DvbS2ModPars pilots) { }
		public void SetDvbsPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void EnableDvbsRolloff(bool enable) { }
		public void SetDvbsRolloff(DvbS2Rolloff rolloff) { }
		public void SetDvbsRolloff(DvbsRolloff rolloff) { }
		public void SetDvbsRolloffChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDtmbBandwidth(DtmbModPars value) { }
		public void SetDtmbBandwidthChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDtmbConstel(DtmbModPars value) { }
		public void SetDtmbConstelChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDtmbCodeRate(DtmbModPars value) { }
		public void SetDtmbCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDtmbFrameHdr(DtmbModPars value) { }
		public void SetDtmbFrameHdrChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDtmbIlMode(DtmbModPars value) { }
		public void SetDtmbIlModeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDtmbFrameNrs(DtmbModPars value) { }
		public void SetDtmbFrameNrsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDtmbPilots(DtmbModPars value) { }
		public void SetDtmbPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetQamModType(ModType modType) { }
		public void SetQambInterleaving(QambInterleaving interleaving) { }
		public void SetQambInterleavingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetDvbc2ModControl(System.ValueType c2Pars) { }
		public void GetDvbc2ModControl(ref Dvbc2Settings.Dvbc2ParsType c2Pars) { }
		public void SetDvbt2ModControl(System.ValueType c2Pars) { }
		public void GetDvbt2ModControl(ref Dvbt2Settings.Dvbt2ParsType t2Pars) { }
		public void SetSvcIndication(bool svcIndEnabled, int cellIdentifier, bool svcS48S49Enabled, bool timeSlicing, bool mpeFec) { }
		public void GetSvcIndication(ref bool svcIndEnabled, ref int cellIdentifier, ref bool svcS48S49Enabled, ref bool timeSlicing, ref bool mpeFec) { }
		public void SetEnaCellIdChangedEventHandler(EventHandler gEventHandler) { }
		public void SetS48S49ChangedEventHandler(EventHandler gEventHandler) { }
		public void SetCellIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
		public void SetTimeSlicingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetMpeFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetIpAddress(byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3) { }
		public void SetIpAddressChangedEventHandler(IpAddress.NewIpAddrEventHandler gEventHandler) { }
		public void SetIpPortNr(int ipport) { }
		public void SetIpPortNrChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
		public void SetNumTpPerIp(int num) { }
		public void SetNumTpPerIpChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
		public void SetProtocol(IpProtocol protocol) { }
		public void SetProtocolChangedEventHandler(Protocol.NewProtocolEventHandler gEventHandler) { }
		public void EnableFec(bool enableFec) { }
		public void SetFecMode(IpFecMode fecMode, int numRows, int numCols) { }
		public void AllowFullFecModeSelection(bool enable) { }
		public void SetFecModeChangedEventHandler(FecMode.NewFecModeEventHandler gEventHandler) { }
		public void EnableTimeToLive(bool enable) { }
		public void SetTimeToLive(int num) { }
		public void SetTimeToLiveChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
		public void SetIsdbsModCodType(IsdbsModCod modCod) { }
		public void SetIsdbsModCodTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
		public void SetIsdbsTsId(int tsId) { }
		public void SetIsdbsTsIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
		public void SetIsdbsEmergency(bool value) { }
		public void GetIsdbsEmergency(ref bool value) { }
		public void SetIsdbsEmergencyChangedEventHandler(EventHandler gEventHandler) { }
		public void SetPsiSiOutStreamInfo(int iCurRate, ITblIns00.CycleBoundType PsiCyclingStatus, ITblIns00.CycleBoundType PsiDroppingStatus) { }
		public void SetTsOutStreamInfo(int rate, bool overflow) { }
		public void SetTsOutLayerInfo(int rateA, int rateB, int rateC) { }
		public void SetIpLinkStatus(IpLinkStatus ipLinkStatus) { }
		public void SetAdapterInfo(HwCategory HwCat, long Serial, int PciBusNumber, int SlotNumber, int UsbAddres, int TypeNumber, int SubType, int DeviceId, int VendorId, int SubSystemId, int SubVendorId, int NumHwFuncs, int FirmwareVersion, IpAddressType IpAddr, int PortNr) { }
		public void UpdateBitrate(int iRate) { SetTsBitrate(iRate); }
		public void SetSvcSelAddEventHandler(ServiceList.SvcSelEventHandler gEventHandler) { OnSvcSelAdd += gEventHandler; }
		public void SetSvcSelRemoveEventHandler(ServiceList.SvcSelEventHandler gEventHandler) { OnSvcSelRemove += gEventHandler; }
		#endregion

		/// <summary>
		/// Signature shared by OnSvcSelAdd and OnSvcSelRemove.
		/// </summary>
		public delegate void SvcSelEventHandler(object sender, SvcSelEventArgs e);
	}
}
