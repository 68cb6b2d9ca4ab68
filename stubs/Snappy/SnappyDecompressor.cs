// Replacement for Snappy.Sharp (SnappyDecompressor): Snappy raw-format decompression (varint length, then literal and copy elements).
using System;
using System.IO;

namespace Snappy.Sharp
{
	public class SnappyDecompressor
	{
		public byte[] Decompress(byte[] compressed, int offset, int length)
		{
			int pos = offset, end = offset + length;
			int size = 0;
			for (int shift = 0; ; shift += 7)
			{
				if (pos >= end || shift > 28) throw new InvalidDataException("snappy: bad length");
				byte b = compressed[pos++];
				size |= (b & 0x7f) << shift;
				if (b < 0x80) break;
			}
			byte[] output = new byte[size];
			int op = 0;
			while (pos < end)
			{
				int tag = compressed[pos++];
				int len, dist;
				switch (tag & 3)
				{
					case 0:
						len = tag >> 2;
						if (len >= 60)
						{
							int n = len - 59;
							len = 0;
							for (int i = 0; i < n; i++) len |= compressed[pos++] << (8 * i);
						}
						len++;
						if (pos + len > end || op + len > size) throw new InvalidDataException("snappy: bad literal");
						Buffer.BlockCopy(compressed, pos, output, op, len);
						pos += len;
						op += len;
						continue;
					case 1:
						len = 4 + ((tag >> 2) & 7);
						dist = ((tag >> 5) << 8) | compressed[pos++];
						break;
					case 2:
						len = 1 + (tag >> 2);
						dist = compressed[pos] | (compressed[pos + 1] << 8);
						pos += 2;
						break;
					default:
						len = 1 + (tag >> 2);
						dist = compressed[pos] | (compressed[pos + 1] << 8) | (compressed[pos + 2] << 16) | (compressed[pos + 3] << 24);
						pos += 4;
						break;
				}
				if (dist <= 0 || dist > op || op + len > size) throw new InvalidDataException("snappy: bad copy");
				for (int i = 0; i < len; i++, op++) output[op] = output[op - dist];
			}
			if (op != size) throw new InvalidDataException("snappy: short output");
			return output;
		}
	}
}
