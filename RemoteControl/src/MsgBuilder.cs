using System;

namespace RemoteControl
{
	/// <summary>
	/// Gathers the messages of a TCP stream. A message is FF FF, its length as 4 bytes
	/// (big-endian), then the message bytes; a message may come in several reads, and a read
	/// may hold several messages.
	/// </summary>
	public class MsgBuilder
	{
		private byte[] m_Header = new byte[6];
		private int m_HeaderLen;
		private byte[] m_Msg;
		private int m_MsgLen;

		/// <summary>
		/// Takes bytes from data[offset .. read-1] and moves offset on. Sets inDataMsg to a
		/// message once it is whole (and stops there), else to null.
		/// </summary>
		public void Build(byte[] data, int read, ref int offset, ref byte[] inDataMsg)
		{
			inDataMsg = null;
			while (offset < read)
			{
				if (m_Msg == null)
				{
					byte b = data[offset++];
					if (m_HeaderLen < 2 && b != 255)
					{
						m_HeaderLen = 0;    // search the start of a message
						continue;
					}
					m_Header[m_HeaderLen++] = b;
					if (m_HeaderLen == 6)
					{
						m_HeaderLen = 0;
						m_Msg = new byte[(m_Header[2] << 24) | (m_Header[3] << 16) | (m_Header[4] << 8) | m_Header[5]];
						m_MsgLen = 0;
					}
				}
				else
				{
					int len = Math.Min(m_Msg.Length - m_MsgLen, read - offset);
					Array.Copy(data, offset, m_Msg, m_MsgLen, len);
					offset += len;
					m_MsgLen += len;
				}
				if (m_Msg != null && m_MsgLen == m_Msg.Length)
				{
					inDataMsg = m_Msg;
					m_Msg = null;
					return;
				}
			}
		}
	}
}
