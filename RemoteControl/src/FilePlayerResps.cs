/*
 * Defines the replies a file player sends back, each built on RcRespMsg, which carries the request
 * it answers and a result code. A few replies add a payload value. To send, ToXml lets
 * PartialToXml write the common part into m_RcSerializer, appends the payload and closes with
 * Finish. A plain payload value becomes an attribute of the root, and a struct becomes a child
 * element. To receive, ParseXml first runs base.ParseXml and only then reads the payload from
 * m_RcDeserializer.RootNode. The replies without a payload only pass their arguments on.
 */
using System.Collections.Generic;
using System.Xml;

namespace RemoteControl
{
	// The replies to the file-player requests (SetTsFile*Resp are in RcApiStubDll.cs).

	public class PlayerCommandResp : RcRespMsg
	{
		/// <summary>
		/// The request and the result go straight to RcRespMsg, because this reply has no payload
		/// of its own.
		/// </summary>
		public PlayerCommandResp(RcReqMsg reqMsg, ResultCode result) : base(reqMsg, result)
		{
		}

		public PlayerCommandResp()
		{
		}
	}

	public class SetPlayerModeResp : RcRespMsg
	{
		public SetPlayerModeResp(RcReqMsg reqMsg, ResultCode result) : base(reqMsg, result)
		{
		}

		public SetPlayerModeResp()
		{
		}
	}

	public class SetPlayListResp : RcRespMsg
	{
		public SetPlayListResp(RcReqMsg reqMsg, ResultCode result) : base(reqMsg, result)
		{
		}

		public SetPlayListResp()
		{
		}
	}

	public class GetFileStatusResp : RcRespMsg
	{
		public GetFileStatusResp(RcReqMsg reqMsg, ResultCode result, FileStatus fileStatus)
			: base(reqMsg, result)
		{
			m_FileStatus = fileStatus;
		}

		/// <summary>
		/// m_FileStatus stays at its default, FileClosed (the first member, 0), until ParseXml
		/// fills it.
		/// </summary>
		public GetFileStatusResp()
		{
		}

		public FileStatus FileStatus
		{
			get { return m_FileStatus; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_RcSerializer.AddAttribute("FileStatus", m_FileStatus);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			// If the common part fails to parse, its code is returned at once and m_FileStatus
			// keeps its old value.
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			object value = null;
			// GetAttributeValue reads enums with Enum.Parse, so both the name "Ts204" and the
			// numeric string "2" yield FileStatus.Ts204. A missing or unknown name makes the whole
			// reply a FormatError.
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "FileStatus", typeof(FileStatus), ref value))
				return ResultCode.FormatError;
			m_FileStatus = (FileStatus)value;
			// The base's code is returned rather than plain Success, so whatever the base reported
			// is kept.
			return result;
		}

		private FileStatus m_FileStatus;
	}

	public class GetTsFileResp : RcRespMsg
	{
		public GetTsFileResp(RcReqMsg reqMsg, ResultCode result, string filename)
			: base(reqMsg, result)
		{
			m_Filename = filename;
		}

		public GetTsFileResp()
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
			// Convert.ChangeType to string returns the attribute text unchanged, so this read
			// fails only when the Filename attribute is absent.
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "Filename", typeof(string), ref value))
				return ResultCode.FormatError;
			m_Filename = (string)value;
			return result;
		}

		private string m_Filename;
	}

	public class GetTsFileRateResp : RcRespMsg
	{
		public GetTsFileRateResp(RcReqMsg reqMsg, ResultCode result, int fileRate)
			: base(reqMsg, result)
		{
			m_FileRate = fileRate;
		}

		/// <summary>
		/// m_FileRate is 0 until ParseXml sets it.
		/// </summary>
		public GetTsFileRateResp()
		{
		}

		public int FileRate
		{
			get { return m_FileRate; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_RcSerializer.AddAttribute("FileRate", m_FileRate);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			object value = null;
			// The value is parsed as a whole Int32 in the invariant culture. "1500000" works, but
			// "1.5e6" or "1,500,000" throws inside GetAttributeValue, which then returns false,
			// and the reply becomes a FormatError.
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "FileRate", typeof(int), ref value))
				return ResultCode.FormatError;
			m_FileRate = (int)value;
			return result;
		}

		private int m_FileRate;
	}

	public class GetPlayerInfoResp : RcRespMsg
	{
		public GetPlayerInfoResp(RcReqMsg reqMsg, ResultCode result, PlayerInfo playerInfo)
			: base(reqMsg, result)
		{
			m_PlayerInfo = playerInfo;
		}

		public GetPlayerInfoResp()
		{
		}

		public PlayerInfo PlayerInfo
		{
			get { return m_PlayerInfo; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_PlayerInfo.ToXml("PlayerInfo", m_RcSerializer);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			// The PlayerInfo element must be the root's first child node. ParseXml runs on the
			// field itself, not on the copy the PlayerInfo property would return, so the struct is
			// updated in place. The two codes are then combined with
			// ResultCodeCheck.MostImportant.
			return ResultCodeCheck.MostImportant(result, m_PlayerInfo.ParseXml(m_RcDeserializer.RootNode.FirstChild, m_RcDeserializer));
		}

		private PlayerInfo m_PlayerInfo;
	}

	public class GetPlayerModeResp : RcRespMsg
	{
		public GetPlayerModeResp(RcReqMsg reqMsg, ResultCode result, PlayerMode playerMode)
			: base(reqMsg, result)
		{
			m_PlayerMode = playerMode;
		}

		public GetPlayerModeResp()
		{
		}

		public PlayerMode PlayerMode
		{
			get { return m_PlayerMode; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_PlayerMode.ToXml("PlayerMode", m_RcSerializer);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			// As with PlayerInfo, the mode element is taken from RootNode.FirstChild and parsed
			// into the field in place.
			return ResultCodeCheck.MostImportant(result, m_PlayerMode.ParseXml(m_RcDeserializer.RootNode.FirstChild, m_RcDeserializer));
		}

		private PlayerMode m_PlayerMode;
	}

	public class GetPlayerStateResp : RcRespMsg
	{
		public GetPlayerStateResp(RcReqMsg reqMsg, ResultCode result, PlayerState playerState)
			: base(reqMsg, result)
		{
			m_PlayerState = playerState;
		}

		public GetPlayerStateResp()
		{
		}

		public PlayerState PlayerState
		{
			get { return m_PlayerState; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_PlayerState.ToXml("PlayerState", m_RcSerializer);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			return ResultCodeCheck.MostImportant(result, m_PlayerState.ParseXml(m_RcDeserializer.RootNode.FirstChild, m_RcDeserializer));
		}

		private PlayerState m_PlayerState;
	}

	public class GetPlayListResp : RcRespMsg
	{
		public GetPlayListResp(RcReqMsg reqMsg, ResultCode result, PlayListItem[] playList)
			: base(reqMsg, result)
		{
			m_PlayList = playList;
		}

		public GetPlayListResp()
		{
		}

		public PlayListItem[] PlayList
		{
			get { return m_PlayList; }
		}

		public override string ToXml()
		{
			PartialToXml();
			// Each item becomes its own PlayListItem element in list order, so an empty array
			// writes no PlayListItem elements at all.
			foreach (PlayListItem item in m_PlayList)
				item.ToXml("PlayListItem", m_RcSerializer);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			// Every child node of the root is treated as a play-list item, and element names are
			// not checked. A root with no children gives an empty array, not null.
			List<PlayListItem> playList = new List<PlayListItem>();
			foreach (XmlNode node in m_RcDeserializer.RootNode.ChildNodes)
			{
				PlayListItem item = new PlayListItem();
				// A failing item does not stop the loop. Its code is folded into result through
				// MostImportant, and the item is still added even if it is only partly filled.
				result = ResultCodeCheck.MostImportant(result, item.ParseXml(node, m_RcDeserializer));
				playList.Add(item);
			}
			m_PlayList = playList.ToArray();
			return result;
		}

		private PlayListItem[] m_PlayList;
	}

	public class WaitForPlayerStateChangeResp : RcRespMsg
	{
		/// <param name="timeOut">What is left of the request's time-out [ms].</param>
		/// <param name="playerState">The player's state now.</param>
		public WaitForPlayerStateChangeResp(RcReqMsg reqMsg, ResultCode result, int timeOut, PlayerState playerState)
			: base(reqMsg, result)
		{
			m_TimeOut = timeOut;
			m_PlayerState = playerState;
		}

		public WaitForPlayerStateChangeResp()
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
			m_PlayerState.ToXml("PlayerState", m_RcSerializer);
			return m_RcSerializer.Finish();
		}

		public override ResultCode ParseXml(string xml)
		{
			ResultCode result = base.ParseXml(xml);
			if (!ResultCodeCheck.Succeeded(result))
				return result;
			object value = null;
			// TimeOut is read from the root before the state. If it is missing, FormatError is
			// returned without touching m_PlayerState.
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "TimeOut", typeof(int), ref value))
				return ResultCode.FormatError;
			m_TimeOut = (int)value;
			return ResultCodeCheck.MostImportant(result, m_PlayerState.ParseXml(m_RcDeserializer.RootNode.FirstChild, m_RcDeserializer));
		}

		private int m_TimeOut;
		private PlayerState m_PlayerState;
	}
}
