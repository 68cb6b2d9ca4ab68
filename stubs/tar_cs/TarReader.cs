// Replacement for tar_cs (TarReader): extracts a tar stream into a folder, through System.Formats.Tar.
using System.IO;
using System.Formats.Tar;

namespace tar_cs
{
	public class TarReader
	{
		readonly Stream stream;

		public TarReader(Stream tarredData)
		{
			stream = tarredData;
		}

		public void ReadToEnd(string destDirectory)
		{
			Directory.CreateDirectory(destDirectory);
			TarFile.ExtractToDirectory(stream, destDirectory, true);
		}
	}
}
