using System;
using System.Text;

// One chat packet as it goes over the socket (TCPNetwork): m_Header = length of m_Data (4 bytes, little-endian),
// then m_Data = UTF-8 JSON text. key = "ip:port" of the socket it goes to.
public class PACKET_DATA
{
	public const int HEADER_SIZE = 4;

	public string key;
	public int m_Header;
	public byte[] m_Data;

	public PACKET_DATA()
	{
	}

	public PACKET_DATA(string str_data)
	{
		m_Data = Encoding.UTF8.GetBytes(str_data);
		m_Header = m_Data.Length;
	}

	// a whole packet (header + data), as sent
	public PACKET_DATA(byte[] buffer)
	{
		SetSize(buffer);
		InitData();
		Array.Copy(buffer, HEADER_SIZE, m_Data, 0, Math.Min(m_Header, buffer.Length - HEADER_SIZE));
	}

	public void SetSize(byte[] header)
	{
		m_Header = header[0] | header[1] << 8 | header[2] << 16 | header[3] << 24;
	}

	public void InitData()
	{
		m_Data = new byte[m_Header];
	}

	public int GetTotalLength()
	{
		return HEADER_SIZE + m_Header;
	}

	public byte[] GetBytes()
	{
		byte[] ret = new byte[GetTotalLength()];
		ret[0] = (byte)m_Header;
		ret[1] = (byte)(m_Header >> 8);
		ret[2] = (byte)(m_Header >> 16);
		ret[3] = (byte)(m_Header >> 24);
		Array.Copy(m_Data, 0, ret, HEADER_SIZE, m_Header);
		return ret;
	}

	public string GetString()
	{
		return Encoding.UTF8.GetString(m_Data, 0, m_Header);
	}
}
