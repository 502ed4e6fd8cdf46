/*
 * Declares the enums and value structs that describe a file player: its file status, commands,
 * loop modes, state, mode, current file and play-list items. Each struct writes itself with ToXml
 * as one element, named by the caller, with every property as an attribute. ParseXml reads the
 * same attributes back from a given node. Parsing stops at the first attribute that is missing or
 * will not convert and returns FormatError, but the properties read before it are already changed.
 * A node with more attributes than the struct knows still parses and yields SuccessParsSkipped.
 */
using System;
using System.Xml;

namespace RemoteControl
{
	/// <summary>
	/// State of the file a player plays.
	/// </summary>
	public enum FileStatus
	{
		/// <summary>
		/// GetAttributeValue reads enum attributes with Enum.Parse. Renaming a member therefore
		/// breaks parsing of its old name, and reordering members changes what a numeric string
		/// maps to.
		/// </summary>
		FileClosed,
		Ts188,
		Ts204,
		Ts192,
		TsInvalid,
		NotFound,
		NoFile,
		Unknown
	}

	public enum PlayerCommand
	{
		Play,
		Pause,
		Stop
	}

	/// <summary>
	/// Loop mode of a player; the ...Program modes loop the play list.
	/// </summary>
	public enum LoopMode
	{
		LoopModeNone,
		LoopModeFileLoop,
		LoopModeNoLoop,
		LoopModeFileLoopProgramLoop,
		LoopModeLoopProgram
	}

	public enum PlayerMainState
	{
		Idle,
		Waiting,
		Paused,
		Playing
	}

	public struct PlayerState
	{
		public PlayerMainState MainState { get; set; }
		/// <summary>The file (FileIid) the player is at.</summary>
		public int SubState { get; set; }

		public ResultCode ParseXml(XmlNode node, RcDeserializer deser)
		{
			// A null node, as when a reply root has no child, gives FormatError instead of an
			// exception.
			if ((node == null) || (deser == null))
				return ResultCode.FormatError;
			// value is reused for each attribute. GetAttributeValue resets it to the default
			// (null) first, so a stale value never carries over.
			object value = null;
			if (!deser.GetAttributeValue(node, "MainState", typeof(PlayerMainState), ref value))
				return ResultCode.FormatError;
			MainState = (PlayerMainState)value;
			if (!deser.GetAttributeValue(node, "SubState", typeof(int), ref value))
				return ResultCode.FormatError;
			SubState = (int)value;
			// Both attributes were found, so only extra attributes can change the count. For
			// example, MainState, SubState and one more attribute give 3, which returns
			// SuccessParsSkipped.
			return node.Attributes.Count != 2 ? ResultCode.SuccessParsSkipped : ResultCode.Success;
		}

		public void ToXml(string name, RcSerializer ser)
		{
			// ParseXml looks attributes up by name, so their order here does not matter, but each
			// name must match the one read there exactly.
			ser.StartElement(name);
			ser.AddAttribute("MainState", MainState);
			ser.AddAttribute("SubState", SubState);
			ser.EndElement();
		}
	}

	public struct PlayerMode
	{
		public bool AdaptCtyCtr { get; set; }
		public bool AdaptPcrTs { get; set; }
		public bool AdaptTdtTot { get; set; }
		public LoopMode LoopMode { get; set; }

		public ResultCode ParseXml(XmlNode node, RcDeserializer deser)
		{
			if ((node == null) || (deser == null))
				return ResultCode.FormatError;
			object value = null;
			// Booleans go through Convert.ChangeType, which means Boolean.Parse: "true" or "False"
			// work, but "1" does not.
			if (!deser.GetAttributeValue(node, "AdaptCtyCtr", typeof(bool), ref value))
				return ResultCode.FormatError;
			AdaptCtyCtr = (bool)value;
			if (!deser.GetAttributeValue(node, "AdaptPcrTs", typeof(bool), ref value))
				return ResultCode.FormatError;
			AdaptPcrTs = (bool)value;
			if (!deser.GetAttributeValue(node, "AdaptTdtTot", typeof(bool), ref value))
				return ResultCode.FormatError;
			AdaptTdtTot = (bool)value;
			if (!deser.GetAttributeValue(node, "LoopMode", typeof(LoopMode), ref value))
				return ResultCode.FormatError;
			LoopMode = (LoopMode)value;
			// Four attributes are expected, so a node with a fifth still fills all four properties
			// and returns SuccessParsSkipped.
			return node.Attributes.Count != 4 ? ResultCode.SuccessParsSkipped : ResultCode.Success;
		}

		public void ToXml(string name, RcSerializer ser)
		{
			ser.StartElement(name);
			ser.AddAttribute("AdaptCtyCtr", AdaptCtyCtr);
			ser.AddAttribute("AdaptPcrTs", AdaptPcrTs);
			ser.AddAttribute("AdaptTdtTot", AdaptTdtTot);
			ser.AddAttribute("LoopMode", LoopMode);
			ser.EndElement();
		}
	}

	/// <summary>
	/// The file a player plays and where it is in it.
	/// </summary>
	public struct PlayerInfo
	{
		public string Filename { get; set; }
		public int FileIid { get; set; }
		public int FileRate { get; set; }
		public long ByteOffset { get; set; }
		public long FileSize { get; set; }

		public ResultCode ParseXml(XmlNode node, RcDeserializer deser)
		{
			if ((node == null) || (deser == null))
				return ResultCode.FormatError;
			object value = null;
			if (!deser.GetAttributeValue(node, "Filename", typeof(string), ref value))
				return ResultCode.FormatError;
			Filename = (string)value;
			if (!deser.GetAttributeValue(node, "FileIid", typeof(int), ref value))
				return ResultCode.FormatError;
			FileIid = (int)value;
			if (!deser.GetAttributeValue(node, "FileRate", typeof(int), ref value))
				return ResultCode.FormatError;
			FileRate = (int)value;
			// Offsets and sizes are Int64, so positions beyond 2 GiB parse. A value above
			// Int64.MaxValue fails as FormatError.
			if (!deser.GetAttributeValue(node, "ByteOffset", typeof(long), ref value))
				return ResultCode.FormatError;
			ByteOffset = (long)value;
			if (!deser.GetAttributeValue(node, "FileSize", typeof(long), ref value))
				return ResultCode.FormatError;
			FileSize = (long)value;
			return node.Attributes.Count != 5 ? ResultCode.SuccessParsSkipped : ResultCode.Success;
		}

		public void ToXml(string name, RcSerializer ser)
		{
			ser.StartElement(name);
			ser.AddAttribute("Filename", Filename);
			ser.AddAttribute("FileIid", FileIid);
			ser.AddAttribute("FileRate", FileRate);
			ser.AddAttribute("ByteOffset", ByteOffset);
			ser.AddAttribute("FileSize", FileSize);
			ser.EndElement();
		}
	}

	/// <summary>
	/// One file of a play list: which part of it to play, at what rate, how often.
	/// </summary>
	public struct PlayListItem
	{
		public string Filename { get; set; }
		public int FileIid { get; set; }
		public int Bitrate { get; set; }
		public bool VarTsRate { get; set; }
		public long StartPosition { get; set; }
		public long EndPosition { get; set; }
		public int NrLoops { get; set; }

		public ResultCode ParseXml(XmlNode node, RcDeserializer deser)
		{
			if ((node == null) || (deser == null))
				return ResultCode.FormatError;
			object value = null;
			if (!deser.GetAttributeValue(node, "Filename", typeof(string), ref value))
				return ResultCode.FormatError;
			Filename = (string)value;
			if (!deser.GetAttributeValue(node, "FileIid", typeof(int), ref value))
				return ResultCode.FormatError;
			FileIid = (int)value;
			if (!deser.GetAttributeValue(node, "Bitrate", typeof(int), ref value))
				return ResultCode.FormatError;
			Bitrate = (int)value;
			if (!deser.GetAttributeValue(node, "VarTsRate", typeof(bool), ref value))
				return ResultCode.FormatError;
			VarTsRate = (bool)value;
			if (!deser.GetAttributeValue(node, "StartPosition", typeof(long), ref value))
				return ResultCode.FormatError;
			StartPosition = (long)value;
			if (!deser.GetAttributeValue(node, "EndPosition", typeof(long), ref value))
				return ResultCode.FormatError;
			EndPosition = (long)value;
			if (!deser.GetAttributeValue(node, "NrLoops", typeof(int), ref value))
				return ResultCode.FormatError;
			NrLoops = (int)value;
			// The count seven is one per property. Adding a property means updating ToXml,
			// ParseXml and this number together.
			return node.Attributes.Count != 7 ? ResultCode.SuccessParsSkipped : ResultCode.Success;
		}

		public void ToXml(string name, RcSerializer ser)
		{
			ser.StartElement(name);
			ser.AddAttribute("Filename", Filename);
			ser.AddAttribute("FileIid", FileIid);
			ser.AddAttribute("Bitrate", Bitrate);
			ser.AddAttribute("VarTsRate", VarTsRate);
			ser.AddAttribute("StartPosition", StartPosition);
			ser.AddAttribute("EndPosition", EndPosition);
			ser.AddAttribute("NrLoops", NrLoops);
			ser.EndElement();
		}
	}
}
