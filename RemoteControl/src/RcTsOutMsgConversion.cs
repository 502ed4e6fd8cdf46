/*
 * Turns an incoming TS-output message into a request object. ToEnum maps the message name to an
 * RcTsOutMsg value. ToReqMsg creates the matching request, parses its XML and reports which TS
 * output it targets. Six request types are handled; response messages and any other value throw
 * ApplicationException.
 */
using System;
using System.Runtime.InteropServices;

namespace RemoteControl
{
    public class RcTsOutMsgConversion
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool ToEnum(string msgName, ref RcTsOutMsg msg)
		{
			try
			{
				// As with Enum.Parse generally, a numeric string such as "3" also parses, even if
				// no member has that value. Failures, including a null name, return false and
				// leave msg unchanged.
				msg = (RcTsOutMsg)Enum.Parse(typeof(RcTsOutMsg), msgName);
				return true;
			}
			catch (ArgumentException)
			{
			}
			return false;
		}

		/// <summary>
		/// tsOutIdx and retReqMsg both act as outputs. On Success or SuccessParsSkipped they
		/// receive the parsed request's TsOutIdx and the request itself. On any other code both
		/// keep the caller's values.
		/// </summary>
		public static ResultCode ToReqMsg(RcTsOutMsg msg, string xmlText, ref RcReqMsg retReqMsg, ref int tsOutIdx)
		{
			ResultCode result = ResultCode.Success;
			switch (msg)
			{
				case RcTsOutMsg.GetErrorInjectionReq:
					{
						RemoteControl.GetErrorInjectionReq std_retMsg = new RemoteControl.GetErrorInjectionReq();
						result = std_retMsg.ParseXml(xmlText);
						if ((result == ResultCode.Success) || (result == ResultCode.SuccessParsSkipped))
						{
							tsOutIdx = std_retMsg.TsOutIdx;
							retReqMsg = std_retMsg;
						}

						break;
					}

				case RcTsOutMsg.GetOutParamsReq:
					{
						RemoteControl.GetOutParamsReq std_retMsg = new RemoteControl.GetOutParamsReq();
						result = std_retMsg.ParseXml(xmlText);
						if ((result == ResultCode.Success) || (result == ResultCode.SuccessParsSkipped))
						{
							tsOutIdx = std_retMsg.TsOutIdx;
							retReqMsg = std_retMsg;
						}

						break;
					}

				case RcTsOutMsg.GetOutputPortReq:
					{
						RemoteControl.GetOutputPortReq std_retMsg = new RemoteControl.GetOutputPortReq();
						result = std_retMsg.ParseXml(xmlText);
						if ((result == ResultCode.Success) || (result == ResultCode.SuccessParsSkipped))
						{
							tsOutIdx = std_retMsg.TsOutIdx;
							retReqMsg = std_retMsg;
						}

						break;
					}

				case RcTsOutMsg.GetTsOutStatusReq:
					{
						RemoteControl.GetTsOutStatusReq std_retMsg = new RemoteControl.GetTsOutStatusReq();
						result = std_retMsg.ParseXml(xmlText);
						if ((result == ResultCode.Success) || (result == ResultCode.SuccessParsSkipped))
						{
							tsOutIdx = std_retMsg.TsOutIdx;
							retReqMsg = std_retMsg;
						}

						break;
					}

				case RcTsOutMsg.SetErrorInjectionReq:
					{
						RemoteControl.SetErrorInjectionReq std_retMsg = new RemoteControl.SetErrorInjectionReq();
						result = std_retMsg.ParseXml(xmlText);
						if ((result == ResultCode.Success) || (result == ResultCode.SuccessParsSkipped))
						{
							tsOutIdx = std_retMsg.TsOutIdx;
							retReqMsg = std_retMsg;
						}

						break;
					}

				case RcTsOutMsg.SetOutParamsReq:
					{
						RemoteControl.SetOutParamsReq std_retMsg = new RemoteControl.SetOutParamsReq();
						result = std_retMsg.ParseXml(xmlText);
						if ((result == ResultCode.Success) || (result == ResultCode.SuccessParsSkipped))
						{
							tsOutIdx = std_retMsg.TsOutIdx;
							retReqMsg = std_retMsg;
						}

						break;
					}

				// The response messages are grouped with default, so they also throw
				// ApplicationException instead of building a request.
				case RcTsOutMsg.GetErrorInjectionResp:
				case RcTsOutMsg.GetOutParamsResp:
				case RcTsOutMsg.GetOutputPortResp:
				case RcTsOutMsg.GetTsOutStatusResp:
				case RcTsOutMsg.SetErrorInjectionResp:
				default:
					throw new System.ApplicationException("No implementation for: " + ((RcTsOutMsg)msg).ToString());
					break;
			}

			return result;
		}
	}

}
