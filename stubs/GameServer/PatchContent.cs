// Stand-in for the game's server and patch server: the patch content (info.txt, the encrypted file lists, gamedata.tar) built at start from the JSON data files and the word lists.
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class PatchContent
{
	const string KEY_SEED = "Norrovia.ClientData";	// as the client's Crypto
	const string TAR_NAME = "gamedata.tar";

	public readonly string dir;
	readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	readonly byte[] key;

	public PatchContent(string data_dir)
	{
		using (SHA256 sha = SHA256.Create())
			key = sha.ComputeHash(Encoding.UTF8.GetBytes(KEY_SEED));

		// client_data/db/<TABLE>.bytes and client_data/locale/<TABLE>.bytes: the JSON text, encrypted
		SortedDictionary<string, byte[]> inner = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
		foreach (string sub in new[] { "db", "locale" })
		{
			string folder = Path.Combine(data_dir, sub);
			if (!Directory.Exists(folder)) continue;
			foreach (string f in Directory.GetFiles(folder, "*.json"))
				inner["client_data/" + sub + "/" + Path.GetFileNameWithoutExtension(f) + ".bytes"] = Encrypt(File.ReadAllBytes(f));
		}
		// client_data/slang/<country>_slang.txt: the forbidden words, one a line, plain text as SlangFilter reads them
		string slang = Path.Combine(data_dir, "slang");
		if (Directory.Exists(slang))
			foreach (string f in Directory.GetFiles(slang, "*.txt"))
				inner["client_data/slang/" + Path.GetFileName(f)] = File.ReadAllBytes(f);

		byte[] tar;
		using (MemoryStream ms = new MemoryStream())
		{
			using (TarWriter w = new TarWriter(ms, TarEntryFormat.Ustar, true))
			{
				foreach (KeyValuePair<string, byte[]> kv in inner)
				{
					UstarTarEntry e = new UstarTarEntry(TarEntryType.RegularFile, kv.Key);
					e.DataStream = new MemoryStream(kv.Value);
					e.ModificationTime = new DateTimeOffset(2016, 1, 1, 0, 0, 0, TimeSpan.Zero);
					w.WriteEntry(e);
				}
			}
			tar = ms.ToArray();
		}

		// lines "fname|bytes|md5"; md5 of first and last KiB for files of 2 KiB or more, except client_data/* (the client tests "contains client_data")
		StringBuilder tar_list = new StringBuilder();
		foreach (KeyValuePair<string, byte[]> kv in inner)
			tar_list.Append(Line(kv.Key, kv.Value));
		string list = Line(TAR_NAME, tar) + tar_list;

		using (MD5 md5 = MD5.Create())
			dir = "and_" + Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(list))).Substring(0, 8);
		files["info.txt"] = Encoding.UTF8.GetBytes(dir);
		files[dir + "/patch_and.bytes"] = Encrypt(Encoding.UTF8.GetBytes(list));
		files[dir + "/patch_and_tuto.bytes"] = files[dir + "/patch_and.bytes"];
		files[dir + "/" + TAR_NAME + ".bytes"] = Encrypt(Encoding.UTF8.GetBytes(tar_list.ToString()));
		files[dir + "/" + TAR_NAME] = tar;
	}

	// path below /patch/
	public byte[] Get(string path)
	{
		byte[] b;
		return files.TryGetValue(path, out b) ? b : null;
	}

	static string Line(string fname, byte[] bytes)
	{
		byte[] hashed = bytes;
		if (bytes.Length >= 2048 && !fname.Contains("client_data"))
		{
			hashed = new byte[2048];
			Array.Copy(bytes, 0, hashed, 0, 1024);
			Array.Copy(bytes, bytes.Length - 1024, hashed, 1024, 1024);
		}
		using (MD5 md5 = MD5.Create())
			return fname + "|" + bytes.Length + "|" + Hex(md5.ComputeHash(hashed)) + "\n";
	}

	static string Hex(byte[] b)
	{
		return BitConverter.ToString(b).Replace("-", "").ToLowerInvariant();
	}

	// as Crypto.ClientDecrypt expects: AES-256-CBC, key = SHA-256 of KEY_SEED, zero IV, PKCS7
	byte[] Encrypt(byte[] plain)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return aes.EncryptCbc(plain, new byte[16], PaddingMode.PKCS7);
		}
	}
}
