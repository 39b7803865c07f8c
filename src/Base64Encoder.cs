using System;

namespace ixnoZa.DVR
{
	/// <summary>
	/// Encodes bytes as standard Base64 text, as used by the Basic credential line.
	/// </summary>
	public class Base64Encoder
	{
		private byte[] m_source;

		public Base64Encoder(byte[] source)
		{
			m_source = source;
		}

		public string GetEncoded()
		{
			return Convert.ToBase64String(m_source);
		}
	}
}
