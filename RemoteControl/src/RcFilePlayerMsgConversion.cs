/*
 * Turns a received file-player message into a request object. ToEnum maps the wire name to an
 * RcFilePlayerMsg. ToReqMsg then creates the matching empty request, parses the XML into it, and
 * hands back the request and its player index.
 */
using System;
using System.Runtime.InteropServices;

namespace RemoteControl
{
	/// <summary>
	/// The file-player requests; on the wire each is named with "Req" appended.
	/// </summary>
	public enum RcFilePlayerMsg
	{
		GetFileStatus,
		GetPlayerInfo,
		GetPlayerMode,
		GetPlayerState,
		GetPlayList,
		GetTsFile,
		GetTsFileRate,
		PlayerCommand,
		SetPlayerMode,
		SetPlayList,
		SetTsFile,
		SetTsFilePosition,
		SetTsFileRate,
		WaitForPlayerStateChange
	}

	public class RcFilePlayerMsgConversion
	{
		/// <summary>
		/// The bool is marshalled as a single byte for native callers.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool ToEnum(string msgName, ref RcFilePlayerMsg msg)
		{
			// Names without the suffix are refused before parsing, and msg is left unchanged.
			// "GetPlayListReq" becomes GetPlayList, while "GetPlayList" and "FooReq" return false.
			if (!msgName.EndsWith("Req"))
			{
				return false;
			}
			try
			{
				msg = (RcFilePlayerMsg)Enum.Parse(typeof(RcFilePlayerMsg), msgName.Substring(0, msgName.Length - 3));
				return true;
			}
			catch (ArgumentException)
			{
			}
			return false;
		}

		public static ResultCode ToReqMsg(RcFilePlayerMsg msg, string xmlText, ref RcReqMsg retReqMsg, ref int playerIdx)
		{
			GenericFilePlayerReq reqMsg = null;
			switch (msg)
			{
				case RcFilePlayerMsg.GetFileStatus: reqMsg = new GetFileStatusReq(); break;
				case RcFilePlayerMsg.GetPlayerInfo: reqMsg = new GetPlayerInfoReq(); break;
				case RcFilePlayerMsg.GetPlayerMode: reqMsg = new GetPlayerModeReq(); break;
				case RcFilePlayerMsg.GetPlayerState: reqMsg = new GetPlayerStateReq(); break;
				case RcFilePlayerMsg.GetPlayList: reqMsg = new GetPlayListReq(); break;
				case RcFilePlayerMsg.GetTsFile: reqMsg = new GetTsFileReq(); break;
				case RcFilePlayerMsg.GetTsFileRate: reqMsg = new GetTsFileRateReq(); break;
				case RcFilePlayerMsg.PlayerCommand: reqMsg = new PlayerCommandReq(); break;
				case RcFilePlayerMsg.SetPlayerMode: reqMsg = new SetPlayerModeReq(); break;
				case RcFilePlayerMsg.SetPlayList: reqMsg = new SetPlayListReq(); break;
				case RcFilePlayerMsg.SetTsFile: reqMsg = new SetTsFileReq(); break;
				case RcFilePlayerMsg.SetTsFilePosition: reqMsg = new SetTsFilePositionReq(); break;
				case RcFilePlayerMsg.SetTsFileRate: reqMsg = new SetTsFileRateReq(); break;
				case RcFilePlayerMsg.WaitForPlayerStateChange: reqMsg = new WaitForPlayerStateChangeReq(); break;
			}
			// retReqMsg and playerIdx are set only when parsing succeeds. On failure they keep the
			// caller's values, and only the returned code says what went wrong.
			ResultCode result = reqMsg.ParseXml(xmlText);
			if (ResultCodeCheck.Succeeded(result))
			{
				playerIdx = reqMsg.PlayerIdx;
				retReqMsg = reqMsg;
			}
			return result;
		}
	}

}
