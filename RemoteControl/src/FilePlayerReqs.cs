/*
 * Defines the file-player request messages. Each is a GenericFilePlayerReq built from a session ID
 * and a player index, and the requests that set or wait for something carry extra data. A sender
 * builds a request with the full constructor and calls ToXml. ToXml lets the base write its part
 * with PartialToXml, adds the request's own attributes or child elements to the shared serializer,
 * and ends with Finish to get the string. A receiver builds an empty request with the
 * parameterless constructor and calls ParseXml. ParseXml lets the base parse the string first,
 * returns early if that failed, and then reads the extra values from the deserializer's root node.
 */
using System.Collections.Generic;
using System.Xml;

namespace RemoteControl
{
	// The file-player requests. Those that only ask a player for something hold
	// nothing beyond the player index.

	public class GetFileStatusReq : GenericFilePlayerReq
	{
		public GetFileStatusReq(int sessionID, int playerIdx) : base(sessionID, playerIdx)
		{
		}

		/// <summary>
		/// The parameterless constructor leaves every field at its default until ParseXml fills it.
		/// </summary>
		public GetFileStatusReq()
		{
		}
	}

	public class GetPlayerInfoReq : GenericFilePlayerReq
	{
		public GetPlayerInfoReq(int sessionID, int playerIdx) : base(sessionID, playerIdx)
		{
		}

		public GetPlayerInfoReq()
		{
		}
	}

	public class GetPlayerModeReq : GenericFilePlayerReq
	{
		public GetPlayerModeReq(int sessionID, int playerIdx) : base(sessionID, playerIdx)
		{
		}

		public GetPlayerModeReq()
		{
		}
	}

	public class GetPlayerStateReq : GenericFilePlayerReq
	{
		public GetPlayerStateReq(int sessionID, int playerIdx) : base(sessionID, playerIdx)
		{
		}

		public GetPlayerStateReq()
		{
		}
	}

	public class GetPlayListReq : GenericFilePlayerReq
	{
		public GetPlayListReq(int sessionID, int playerIdx) : base(sessionID, playerIdx)
		{
		}

		public GetPlayListReq()
		{
		}
	}

	public class GetTsFileReq : GenericFilePlayerReq
	{
		public GetTsFileReq(int sessionID, int playerIdx) : base(sessionID, playerIdx)
		{
		}

		public GetTsFileReq()
		{
		}
	}

	public class GetTsFileRateReq : GenericFilePlayerReq
	{
		public GetTsFileRateReq(int sessionID, int playerIdx) : base(sessionID, playerIdx)
		{
		}

		public GetTsFileRateReq()
		{
		}
	}

	public class PlayerCommandReq : GenericFilePlayerReq
	{
		public PlayerCommandReq(int sessionID, int playerIdx, PlayerCommand playerCommand)
			: base(sessionID, playerIdx)
		{
			m_PlayerCommand = playerCommand;
		}

		public PlayerCommandReq()
		{
		}

		public PlayerCommand PlayerCommand
		{
			get { return m_PlayerCommand; }
		}

		public override string ToXml()
		{
			PartialToXml();
			// PlayerCommand is written as an attribute of the root element, which is where
			// ParseXml looks for it.
			m_RcSerializer.AddAttribute("PlayerCommand", m_PlayerCommand);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			// The base result is kept and returned at the end, so a success variant reported by
			// the base parse is passed on unchanged.
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			object value = null;
			// A missing or unreadable PlayerCommand turns an otherwise successful parse into
			// FormatError.
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "PlayerCommand", typeof(PlayerCommand), ref value))
				return ResultCode.FormatError;
			m_PlayerCommand = (PlayerCommand)value;
			return result;
		}

		private PlayerCommand m_PlayerCommand;
	}

	public class SetPlayerModeReq : GenericFilePlayerReq
	{
		public SetPlayerModeReq(int sessionID, int playerIdx, PlayerMode playerMode)
			: base(sessionID, playerIdx)
		{
			m_PlayerMode = playerMode;
		}

		public SetPlayerModeReq()
		{
		}

		public PlayerMode PlayerMode
		{
			get { return m_PlayerMode; }
		}

		public override string ToXml()
		{
			PartialToXml();
			// PlayerMode goes in as a child element. ParseXml reads it back from the root's first
			// child, whatever its name, so it has to stay the first child of the root.
			m_PlayerMode.ToXml("PlayerMode", m_RcSerializer);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			// The base result and the PlayerMode result are merged by MostImportant, so the second
			// does not simply replace the first.
			return ResultCodeCheck.MostImportant(result, m_PlayerMode.ParseXml(m_RcDeserializer.RootNode.FirstChild, m_RcDeserializer));
		}

		private PlayerMode m_PlayerMode;
	}

	public class SetPlayListReq : GenericFilePlayerReq
	{
		public SetPlayListReq(int sessionID, int playerIdx, PlayListItem[] playList)
			: base(sessionID, playerIdx)
		{
			m_PlayList = playList;
		}

		public SetPlayListReq()
		{
		}

		public PlayListItem[] PlayList
		{
			get { return m_PlayList; }
		}

		public override string ToXml()
		{
			PartialToXml();
			// Each item becomes one PlayListItem child element, in array order, and an empty array
			// writes none.
			foreach (PlayListItem item in m_PlayList)
				item.ToXml("PlayListItem", m_RcSerializer);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			// The list is rebuilt from scratch, so an empty root gives an empty array rather than
			// keeping an earlier list.
			List<PlayListItem> playList = new List<PlayListItem>();
			// Every child node is taken as a play-list item regardless of its name. An item is
			// added even when its own parse reports an error; that code is merged into result by
			// MostImportant and parsing carries on. For example, three children where the second
			// fails give a three-item array plus the failing code in the result.
			foreach (XmlNode node in m_RcDeserializer.RootNode.ChildNodes)
			{
				PlayListItem item = new PlayListItem();
				result = ResultCodeCheck.MostImportant(result, item.ParseXml(node, m_RcDeserializer));
				playList.Add(item);
			}
			m_PlayList = playList.ToArray();
			return result;
		}

		private PlayListItem[] m_PlayList;
	}

	public class SetTsFileReq : GenericFilePlayerReq
	{
		public SetTsFileReq(int sessionID, int playerIdx, string filename)
			: base(sessionID, playerIdx)
		{
			m_Filename = filename;
		}

		public SetTsFileReq()
		{
		}

		public string Filename
		{
			get { return m_Filename; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_RcSerializer.AddAttribute("Filename", m_Filename);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			object value = null;
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "Filename", typeof(string), ref value))
				return ResultCode.FormatError;
			// The filename is stored exactly as read, with no path check here.
			m_Filename = (string)value;
			return result;
		}

		private string m_Filename;
	}

	public class SetTsFilePositionReq : GenericFilePlayerReq
	{
		public SetTsFilePositionReq(int sessionID, int playerIdx, int fileIid, long byteOffset)
			: base(sessionID, playerIdx)
		{
			m_FileIid = fileIid;
			m_ByteOffset = byteOffset;
		}

		public SetTsFilePositionReq()
		{
		}

		public int FileIid
		{
			get { return m_FileIid; }
		}

		public long ByteOffset
		{
			get { return m_ByteOffset; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_RcSerializer.AddAttribute("FileIid", m_FileIid);
			m_RcSerializer.AddAttribute("ByteOffset", m_ByteOffset);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			object value = null;
			// FileIid is stored before ByteOffset is checked, so a missing ByteOffset returns
			// FormatError with FileIid already changed.
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "FileIid", typeof(int), ref value))
				return ResultCode.FormatError;
			m_FileIid = (int)value;
			// ByteOffset is read as a long, so offsets past the Int32 range, such as
			// 3,000,000,000, still fit.
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "ByteOffset", typeof(long), ref value))
				return ResultCode.FormatError;
			m_ByteOffset = (long)value;
			return result;
		}

		private int m_FileIid;
		private long m_ByteOffset;
	}

	public class SetTsFileRateReq : GenericFilePlayerReq
	{
		public SetTsFileRateReq(int sessionID, int playerIdx, int fileRate)
			: base(sessionID, playerIdx)
		{
			m_FileRate = fileRate;
		}

		public SetTsFileRateReq()
		{
		}

		public int FileRate
		{
			get { return m_FileRate; }
		}

		public override string ToXml()
		{
			PartialToXml();
			// FileRate is a plain integer attribute, and no range is enforced when it is written
			// or read.
			m_RcSerializer.AddAttribute("FileRate", m_FileRate);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			object value = null;
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "FileRate", typeof(int), ref value))
				return ResultCode.FormatError;
			m_FileRate = (int)value;
			return result;
		}

		private int m_FileRate;
	}

	public class WaitForPlayerStateChangeReq : GenericFilePlayerReq
	{
		/// <param name="timeOut">Longest wait [ms]; -1 waits until the state changes.</param>
		/// <param name="playerState">The state to wait for a change of.</param>
		public WaitForPlayerStateChangeReq(int sessionID, int playerIdx, int timeOut, PlayerState playerState)
			: base(sessionID, playerIdx)
		{
			m_TimeOut = timeOut;
			m_PlayerState = playerState;
		}

		public WaitForPlayerStateChangeReq()
		{
		}

		public int TimeOut
		{
			get { return m_TimeOut; }
		}

		public PlayerState PlayerState
		{
			get { return m_PlayerState; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_RcSerializer.AddAttribute("TimeOut", m_TimeOut);
			// TimeOut goes on the root element and PlayerState goes in as a child element, which
			// ParseXml picks up as the root's first child.
			m_PlayerState.ToXml("PlayerState", m_RcSerializer);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			object value = null;
			// A missing TimeOut fails the whole parse before PlayerState is looked at.
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "TimeOut", typeof(int), ref value))
				return ResultCode.FormatError;
			m_TimeOut = (int)value;
			// The result of PlayerState's own parse is merged with the base result through
			// MostImportant.
			return ResultCodeCheck.MostImportant(result, m_PlayerState.ParseXml(m_RcDeserializer.RootNode.FirstChild, m_RcDeserializer));
		}

		private int m_TimeOut;
		private PlayerState m_PlayerState;
	}
}
