/*
 * Builds and maintains the tree nodes for services. InsertService places a service node and its
 * information, PMT, PCR, component and ECM children at given positions, and tags the nodes that
 * carry bitrates with the PIDs to add up. UpdateTreeBitrateInfo later walks the tree and refreshes
 * the tagged nodes, but it does not descend below the unreferenced PID node. GetNodeSvc resolves
 * any node to its enclosing service, and the context menu, the Delete key and drag and drop use it
 * to act on a whole service.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

using MultiplexConfig;

namespace RemuxControls
{
	public partial class ServiceList
	{
		private unsafe void InsertService(CTs gTs, CSvc gSvc, int iNodeIdx, TreeNode gParentNode)
		{
			string svcName = "";
			string svcProvider = "";
			GetSvcNameSvcProvider(gSvc, ref svcName, ref svcProvider);

			// All PIDs of the service make up its bitrate: PMT, PCR, components and ECMs
			List<int> svcPids = new List<int>();
			int pmtPid = gSvc.AssignedPmtPid.m_Pid;
			svcPids.Add(pmtPid);
			CElem pcr = gSvc.AssignedPcr;
			// The PCR PID is added only if it is not already listed, and component PIDs are
			// deduplicated the same way, so PMT 100 with both PCR and video on 101 yields [100,
			// 101].
			if (pcr != null && !svcPids.Contains(pcr.AssignedPid.m_Pid))
				svcPids.Add(pcr.AssignedPid.m_Pid);
			for (int i = 0; i < gSvc.SvcComps.NumComps; i++)
			{
				CComp comp = gSvc.SvcComps[i];
				if (!svcPids.Contains(comp.ElemStream.AssignedPid.m_Pid))
					svcPids.Add(comp.ElemStream.AssignedPid.m_Pid);
				// ECM PIDs are appended without a duplicate check, and a null ECM list skips this
				// loop.
				for (int j = 0; comp.CompEcms != null && j < comp.CompEcms.NumCaComps; j++)
					svcPids.Add(comp.CompEcms[j].ElemStream.AssignedPid.m_Pid);
			}
			for (int i = 0; gSvc.SvcEcms != null && i < gSvc.SvcEcms.NumCaComps; i++)
				svcPids.Add(gSvc.SvcEcms[i].ElemStream.AssignedPid.m_Pid);

			// The tag carries the service and all of its PIDs, which lets UpdateTreeBitrateInfo
			// refresh this node's text later.
			BitrateTextAndPidsType svcText = new BitrateTextAndPidsType(gSvc, svcPids.ToArray(), svcName + "  (", ")", false);
			TreeNode svcNode = InsertItem(iNodeIdx, GetBitrateText(svcText), svcText, SvcType2Icon(gSvc.AssignedSvcType.m_SvcType), gParentNode, true);

			// num is the next child position under the service node, so the optional provider and
			// PCR rows push every later row down by one.
			int num = 0;
			InsertItem(num, "Service ID: " + gSvc.AssignedSvcId, null, IM_TD_INFORMATION, svcNode, false);
			num++;
			if (svcProvider != "")
			{
				InsertItem(num, "Service provider: " + svcProvider, null, IM_TD_INFORMATION, svcNode, false);
				num++;
			}
			BitrateTextAndPidsType pmtText = new BitrateTextAndPidsType(null, new int[] { pmtPid }, "PMT PID: " + pmtPid + "  (", ")", false);
			InsertItem(num, GetBitrateText(pmtText), pmtText, IM_TABLE, svcNode, false);
			num++;
			if (pcr != null)
			{
				// This row has no tag, so it is never refreshed with a bitrate.
				InsertItem(num, "PCR PID: " + pcr.AssignedPid, null, IM_DEFAULT, svcNode, false);
				num++;
			}
			for (int i = 0; i < gSvc.SvcComps.NumComps; i++)
			{
				CComp comp = gSvc.SvcComps[i];
				uint streamType = (uint)comp.AssignedStreamType.m_StreamType;
				int pid = comp.ElemStream.AssignedPid.m_Pid;
				BitrateTextAndPidsType compText = new BitrateTextAndPidsType(comp, new int[] { pid },
					"PID: " + pid + "  " + StreamType2String(streamType) + "  (", ")", false);
				TreeNode compNode = InsertItem(num, GetBitrateText(compText), compText, StreamType2Icon(streamType), svcNode, true);
				int compIdx = 0;
				// The counter is passed by address, and each component starts its ECM children at
				// zero; RemoveNodes receives whatever count the counter has reached afterwards.
				InsertEcmStreams(comp.CompEcms, &compIdx, compNode);
				RemoveNodes(compIdx, compNode);
				num++;
			}
			// Service-level ECMs come after the components and continue from num; the count
			// reached then goes to RemoveNodes for the service node.
			InsertEcmStreams(gSvc.SvcEcms, &num, svcNode);
			RemoveNodes(num, svcNode);
		}

		/// <summary>
		/// Codes 0x04 and 0x05 share one icon, and any code not listed gets IM_DEFAULT.
		/// </summary>
		private int SvcType2Icon(int iSvcType)
		{
			switch (iSvcType)
			{
			case 0x01:
				return IM_SVC_DIGITAL_TV;
			case 0x02:
				return IM_SVC_DIGITAL_RADIO;
			case 0x03:
				return IM_SVC_TELETEXT;
			case 0x04:
			case 0x05:
				return IM_SVC_NVOD;
			case 0x06:
				return IM_SVC_MOSAIC;
			case 0x07:
				return IM_SVC_FM_RADIO;
			case 0x0C:
				return IM_SVC_DATA_BROADCAST;
			default:
				return IM_DEFAULT;
			}
		}

		private void InsertPidStreamHeading(CTs gTs, PidType Pid, int iParentNodeIdx, TreeNode gParentNode)
		{
			BitrateTextAndPidsType pidText = new BitrateTextAndPidsType(null, new int[] { Pid.m_Pid }, "PID: " + Pid + "  (", ")", false);
			InsertItem(iParentNodeIdx, GetBitrateText(pidText), pidText, IM_UNREF, gParentNode, false);
		}

		private void UpdateTreeBitrateInfo(TreeNode gNode)
		{
			foreach (TreeNode gChild in gNode.Nodes)
			{
				if (gChild.Tag is BitrateTextAndPidsType)
					UpdateNodeBitrateInfo(gChild, (ValueType)gChild.Tag);
				// Recursion stops at the unreferenced PID node: that node is refreshed itself if
				// it is tagged, but its children are not.
				if (gChild != m_gUnrefPidsNode)
					UpdateTreeBitrateInfo(gChild);
			}
		}

		private static CSvc GetNodeSvc(TreeNode gNode)
		{
			// Walks up through the parents, so a component or ECM node resolves to the service
			// above it; a null node, or one with no service ancestor, gives null.
			for (; gNode != null; gNode = gNode.Parent)
			{
				if (gNode.Tag is BitrateTextAndPidsType && ((BitrateTextAndPidsType)gNode.Tag).Item is CSvc)
					return (CSvc)((BitrateTextAndPidsType)gNode.Tag).Item;
			}
			return null;
		}

		public CSvc GetSelectedSvc()
		{
			return GetNodeSvc(SvcsTreeView.SelectedNode);
		}

		private void SvcsTreeView_MouseDown(object sender, MouseEventArgs e)
		{
			// Any mouse button selects the node under the cursor, and a click on empty space
			// clears the selection, so the menu opens only over a node inside a service.
			SvcsTreeView.SelectedNode = SvcsTreeView.GetNodeAt(e.X, e.Y);
			if (e.Button == MouseButtons.Right && AllowSvcRemove && GetSelectedSvc() != null)
				SvcTreeContextMenuStrip.Show(SvcsTreeView, e.Location);
		}

		private void SvcsTreeView_DragEnter(object sender, DragEventArgs e)
		{
			if (AllowSvcAdd && e.Data.GetDataPresent(typeof(TreeNode)))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		private void SvcsTreeView_DragDrop(object sender, DragEventArgs e)
		{
			// Repeats the DragEnter test; any node of a service can be dragged, and it is resolved
			// to that service before the add event is raised.
			if (!AllowSvcAdd || !e.Data.GetDataPresent(typeof(TreeNode)))
				return;
			CSvc gSvc = GetNodeSvc((TreeNode)e.Data.GetData(typeof(TreeNode)));
			if (gSvc != null)
			{
				SvcSelEventArgs svcSelEventArgs = new SvcSelEventArgs();
				svcSelEventArgs.Add = true;
				svcSelEventArgs.Svc = gSvc;
				raise_OnSvcSelAdd(this, svcSelEventArgs);
			}
		}

		private void SvcsTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete goes through the same handler as the context menu's remove item.
			if (e.KeyCode == Keys.Delete)
				removeToolStripMenuItem_Click(sender, e);
		}
	}
}
