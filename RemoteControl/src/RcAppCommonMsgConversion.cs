/*
 * Maps a message name to the RcAppCommonMsg enum and builds the matching request object by parsing
 * its XML; GetRemoteAppInfoReq is the only message it builds.
 */
using System;
using System.Runtime.InteropServices;

namespace RemoteControl
{
	public class RcAppCommonMsgConversion
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool ToEnum(string msgName, ref RcAppCommonMsg msg)
		{
			try
			{
				// Enum.Parse is case-sensitive here. A null name throws ArgumentNullException,
				// which derives from ArgumentException and so also ends in false, leaving msg
				// unchanged.
				msg = (RcAppCommonMsg)Enum.Parse(typeof(RcAppCommonMsg), msgName);
				return true;
			}
			catch (ArgumentException)
			{
			}
			return false;
		}

		public static ResultCode ToReqMsg(RcAppCommonMsg msg, string xmlText, ref RcReqMsg retReqMsg)
		{
			ResultCode result = ResultCode.Success;
			switch (msg)
			{
				case RcAppCommonMsg.GetRemoteAppInfoReq:
					{
						RemoteControl.GetRemoteAppInfoReq std_retMsg = new RemoteControl.GetRemoteAppInfoReq();
						result = std_retMsg.ParseXml(xmlText);
						if ((result == ResultCode.Success) || (result == ResultCode.SuccessParsSkipped))
						{
							// retReqMsg is set only on a successful parse; otherwise it keeps the
							// caller's value while the failing code is returned.
							retReqMsg = std_retMsg;
						}

						break;
					}

				// Any other enum value throws ApplicationException instead of returning a code.
				default:
					throw new System.ApplicationException("No implementation for: " + ((RcAppCommonMsg)msg).ToString());
					break;
			}

			return result;
		}
	}

}
