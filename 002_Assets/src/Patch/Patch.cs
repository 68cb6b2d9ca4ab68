/*
 * Drives the resource patch: it builds server and local URLs, and parses the decrypted server and
 * client file lists. It works out which .tar archives must be downloaded and extracted, saves
 * received files under the persistent data folder, and checks local files by size and MD5. Most
 * state is static. Init sets the local root, and SetPatchServerURL, SetPatchDir and SetPatchType
 * set the server root, the folder and the list file name; all must run before URLs are built or
 * files saved. UpdateNeedPatchInfos fills the patch lists and totals, and RefreshPatchInfo then
 * stores the server list locally or drops it on error.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

public class Patch {

	const float GET_S_PATCH_TIMEOUT_SEC = 20f;
	
	const string PATCH_CLIENT_DATA_DIR = "client_data";

	public readonly string PATCH_INFO_FNAME = "info.txt";	// 패치서버에서 만들어서 저장한 최신 목록.

	public readonly string PATCH_MD5_TUTO_FNAME = "patch_and_tuto.bytes"; //튜토리얼 플로우 covering 필요.	
	public readonly string PATCH_MD5_GAME_FNAME = "patch_and.bytes"; // 이미지.
	public readonly string PATCH_MD5_SND_FNAME  = "patch_and.bytes";    // 사운드.

	public static readonly string ZIP_MD5_GAME_FNAME  = "zip_and.bytes";    // zip.

	public static string PATCH_DIR; // /or/net
	public static string PATCH_LOCAL; // Application.persistentdatapath
	public static string PATCH_SERVER;
	public static string PATCH_MD5_FNAME; // or/net/patch_and.bytes;
	public static Def.PATCHTYPE curPatchType;

	public int total_size = 0;
	public int receive_size = 0;
	public int total_patch_cnt = -1; // 패치 해야 하는 총 파일 갯수.
	public bool is_on_preloading = false;
	public bool is_pass_login = false;
	public bool is_check_complete = false;

	/// <summary>
	/// Archives to extract after download; both branches of UpdateNeedPatchInfos append to it, and
	/// nothing in this class clears it.
	/// </summary>
	public List<PatchInfo> extract_zip_infos = new List<PatchInfo>();

	/// <summary>
	/// Archives in which at least one member is new or changed; this becomes need_patch_infos when
	/// a client list exists.
	/// </summary>
	public List<PatchInfo> need_zip_infos = new List<PatchInfo>();

	/// <summary>
	/// Flat list of the files inside the archives, used whole as the patch list when there is no
	/// client list.
	/// </summary>
	public List<PatchInfo> zip_list_infos = new List<PatchInfo>();
	/// <summary>
	/// Maps an archive name to its member entries; every .tar name in the difference must have an
	/// entry here, or the lookup throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, List<PatchInfo>> zip_list_dic = new Dictionary<string, List<PatchInfo>>();

	public List<PatchInfo> need_patch_infos; // 패치 해야 하는 총 파일 리스트.

	/// <summary>
	/// Still-encrypted server list, held between UpdateNeedPatchInfos and RefreshPatchInfo.
	/// </summary>
	byte[] s_patch_bytes;
 
	#region Public
	public Def.PATCHTYPE CurPatchType
	{
		get
		{
			return Patch.curPatchType;
		}
	}

	/// <summary>
	/// True only after UpdateNeedPatchInfos has left a non-empty list; null before that counts as
	/// nothing to patch.
	/// </summary>
	public bool IsNeedPatching { get { return need_patch_infos != null && need_patch_infos.Count != 0; } }
	public bool IsPassLogin { get{ return is_pass_login; } }
	public bool IsCheckComplete { get { return is_check_complete; } }
	#endregion

	#region public
	public void Init()
	{
		PATCH_LOCAL = Application.persistentDataPath; // Local data preservation..
		
		if (!Directory.Exists(PATCH_LOCAL))
		{
			Directory.CreateDirectory(PATCH_LOCAL);
		}
	}
	
	public void SetPatchServerURL(string serv_url)
	{
		DebugEmptyLogger.Log (serv_url);
		PATCH_SERVER = serv_url; // like "http://127.0.0.1"
	}
	
	public void SetPatchDir(string dir)
	{		
		PATCH_DIR = dir; // ~title/
	}
	
	public void SetPatchType(Def.PATCHTYPE patchType)
	{
		curPatchType = patchType;
		
		switch (curPatchType) 
		{
		case Def.PATCHTYPE.TUTORIAL:
			// Tutorial patches for the China and Korean locales use the full game list; patch
			// types not handled here keep the previous file name.
			if (App.conf.country_code == Conf.LOCALE_COUNTRY.China || App.conf.country_code == Conf.LOCALE_COUNTRY.Korean)
			{
				PATCH_MD5_FNAME = PATCH_MD5_GAME_FNAME;
			}
			else
			{
				PATCH_MD5_FNAME = PATCH_MD5_TUTO_FNAME;
			}
			break;

		case Def.PATCHTYPE.GAMEIMAGE:
			PATCH_MD5_FNAME = PATCH_MD5_GAME_FNAME;
			break;

		case Def.PATCHTYPE.SOUND:
			PATCH_MD5_FNAME = PATCH_MD5_SND_FNAME;
			break;
		}
		
		DebugEmptyLogger.Log("PATCH_MD5_FNAME:" + PATCH_MD5_FNAME);
	}
	
	// File download from server.
	public string GetServerURL(string name)
	{
		// The current ticks go into the p query, so each URL differs and an HTTP cache can't
		// answer with an older copy: server S, dir D and name a.bundle give
		// S/D/a.bundle?p=<ticks>.
		string url = string.Format("{0}/{1}/{2}?p={3}", 
		                           PATCH_SERVER, 
		                           PATCH_DIR, 
		                           name,
		                           System.DateTime.Now.Ticks);
		
		DebugEmptyLogger.Log(url);
		
		return url;
	}
	
	// Patch info download.
	public WWW GetServerInfoWWW()
	{		
		DebugEmptyLogger.Log(string.Format("{0}/{1}?p={2}", PATCH_SERVER, PATCH_INFO_FNAME, System.DateTime.Now.Ticks));
		
		return new WWW(string.Format("{0}/{1}?p={2}", 
		                             PATCH_SERVER, 
		                             PATCH_INFO_FNAME,
		                             System.DateTime.Now.Ticks));
	}
	
	public WWW GetServerWWW(string name)
	{
		DebugEmptyLogger.Log(string.Format("{0}/{1}/{2}?p={3}", PATCH_SERVER, PATCH_DIR, name, System.DateTime.Now.Ticks));
		
		return new WWW(string.Format("{0}/{1}/{2}?p={3}", 
		                             PATCH_SERVER, 
		                             PATCH_DIR, 
		                             name,
		                             System.DateTime.Now.Ticks));
	}		

	public WWW GetLocalTextureWWW(string name)
	{
		// Texture bundles sit in the and folder of the local root as <name>.bundle; sound bundles
		// use the same folder with an snd_ prefix.
		return new WWW(string.Format("file://{0}/and/{1}.bundle", PATCH_LOCAL, name));
	}
	public WWW GetLocalSoundWWW(string sound_name)
	{
		return new WWW(string.Format("file://{0}/and/snd_{1}.bundle", PATCH_LOCAL, sound_name));
	}

	public string GetLocalSoundPath(string sound_name)
	{
		return string.Format("{0}/and/snd_{1}.bundle", PATCH_LOCAL, sound_name);
	}
	
	public WWW GetClientDataWWW(string fname)
	{
		return new WWW (string.Format("file://{0}/{1}/{2}", PATCH_LOCAL, PATCH_CLIENT_DATA_DIR, fname));
	}
	
	public void Save(string name, byte[] bytes)
	{
		DebugEmptyLogger.Log("before save bytes file");

		string full_path = string.Format("{0}/{1}", PATCH_LOCAL, name);
		// The temp_ and backup_ copies sit beside the target, so File.Replace works within one
		// folder.
		string temp_path = string.Format("{0}/{1}{2}", Path.GetDirectoryName(full_path), "temp_", Path.GetFileName(full_path));
		string backup_path = string.Format("{0}/{1}{2}", Path.GetDirectoryName(full_path), "backup_", Path.GetFileName(full_path));		

		// Any name that resolves outside PATCH_LOCAL, such as "../x", is refused before anything
		// is written.
		if (!IsUnderLocalDir(full_path) || !IsUnderLocalDir(temp_path) || !IsUnderLocalDir(backup_path))
		{
			throw new ArgumentException("Patch file name leaves the local data folder: " + name);
		}
								
		var root_dir = Path.GetDirectoryName(full_path);

		if (!Directory.Exists(root_dir))
		{
			Directory.CreateDirectory(root_dir);
		}		
		
		// Data goes to the temp file first. If the target exists, File.Replace swaps it in and
		// keeps the old content as backup_; otherwise the bytes go straight to the target, and
		// File.Delete removes the leftover temp file. File.Delete does nothing when File.Replace
		// has already moved it.
		File.WriteAllBytes(temp_path, bytes);
		
		if (File.Exists(full_path))
		{
			File.Replace(temp_path, full_path, backup_path);
		}
		else
		{
			File.WriteAllBytes(full_path, bytes);
		}
		
		File.Delete(temp_path);
	}
	
	// 다음 씬 으로 넘어 간다		
	public void SetNextScene()
	{
		DebugEmptyLogger.Log("SetNextScene!!!!!!!");
		App.sm.Replace("pnl_title", null);
	}
	
	public bool IsPatched(PatchInfo pi)
	{
		// A file counts as patched only when it exists and its length equals the listed byte text
		// exactly. Its MD5 must also match: the full hash for paths containing client_data, the
		// sampled hash for all others.
		string localpath = GetLocalPath(pi.fname);
		if (File.Exists(localpath) == true)
		{
			FileInfo fi = new FileInfo(localpath);
			if(fi.Length.ToString() == pi.bytes) 
			{
				if(pi.fname.Contains(PATCH_CLIENT_DATA_DIR) == true)
				{
					if (pi.md5 == GetFullMD5HashFromFile(localpath))
					{
						return true;
					}
				}
				else
				{
					if (pi.md5 == GetMD5HashFromFile (localpath))
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	
	// Link texture about material..
	public void LinkTexture(Material mat)
	{
		// Does nothing while preloading, for a null material, or when the material already has a
		// texture.
		if (is_on_preloading)
		{
			return;
		}
		
		if (mat == null || mat.mainTexture != null)
		{
			return;
		}

		//Atlas는 ScreenManager::load() 함수에서 한번에 로딩함.
		if (App.am.IsUsedSingleAtlas(mat.name))
		{
			return;
		}
			
		GoTextureLinker.Inst.LinkTexture(mat, string.Empty, false);
	}
	
	// Link texture about UISprite..
	public void LinkTexture(UISprite sprite)
	{
		if (is_on_preloading)
		{
			return;
		}

		if (sprite == null || sprite.material.mainTexture != null)
		{
			return;
		}
		
		GoTextureLinker.Inst.LinkTexture(sprite);
	}
	
	//Patch info content to List<PatchInfo>
	public List<PatchInfo> GetPatchInfos(string text)
	{
		// Each line is filename|bytes|md5. Lines with fewer than three fields are skipped and
		// fields past the third are ignored; md5 is trimmed so a trailing carriage return doesn't
		// spoil comparisons.
		string[] tokens = text.Trim().Split('\n');
		
		List<PatchInfo> ret = new List<PatchInfo>();
		
		foreach (string token in tokens)
		{
			string[] info = token.Split('|'); // filename|bytes|md5

			if (info.Length < 3)
			{
				continue;
			}
			else
			{
				PatchInfo pi = new PatchInfo();
				
				pi.fname = info[0];
				pi.bytes = info[1];
				pi.md5 = info[2].Trim(); // filename|bytes|md5
				
				ret.Add(pi);
			}
		}
		
		return ret;
	}
	
	public string GetLocalPath(string name)
	{
		return string.Format("{0}/{1}", PATCH_LOCAL, name);
	}
	
	public WWW GetLocalWWW(string name)
	{
		return new WWW(string.Format("file://{0}/{1}", PATCH_LOCAL, name));
	}

	public List<PatchInfo> GetNeedZipInfos(List<PatchInfo> s_patch_infos)
	{
		List<PatchInfo> ret = new List<PatchInfo>();
		
		foreach (PatchInfo pi in s_patch_infos)
		{
			string pname = pi.fname;
			
			// A name counts if it contains .tar anywhere, not only at its end.
			if (pname.Contains(".tar"))
			{
				ret.Add (pi);
			}
		}

		return ret;
	}

	// Return NEW S, DIFF S
	public List<PatchInfo> GetNeedPatchInfos(List<PatchInfo> s_patch_infos, List<PatchInfo> c_patch_infos)
	{
		List<PatchInfo> ret = new List<PatchInfo>();

		int cnt = 0;
		
		// Client entries are indexed by name, the last one winning on duplicates. A server entry
		// is returned unless the client has the same name with equal bytes and md5: server a|10|x,
		// b|20|y against client a|10|x, b|20|z returns only b.
		Dictionary<string, PatchInfo> c_patch_dic = new Dictionary<string, PatchInfo>();
		
		foreach (PatchInfo c in c_patch_infos)
		{
			c_patch_dic[c.fname] = c;
			cnt++;
		}
		
		foreach (PatchInfo s in s_patch_infos)
		{
			string pname = s.fname;

			if (c_patch_dic.ContainsKey(pname))
			{
				PatchInfo c = c_patch_dic[pname];
				
				if (c.bytes == s.bytes && c.md5 == s.md5)
				{
					continue;
				}
			}

			
			ret.Add(s);
		}
		
		return ret;
	}


	// IMPORTANT POINT.
	public void UpdateNeedPatchInfos(byte[] s_patch_bytes, byte[] c_patch_bytes)
	{
		this.s_patch_bytes = s_patch_bytes;

		//Byte[] to String
		string cpatch = App.crypto.ClientDecrypt(this.s_patch_bytes); // Bytes to string. (Client encrypt process)

		List<PatchInfo> imsi_s_patch_info = GetPatchInfos (cpatch);	 // Split string:: NEW C
		
		// 클라이언트 패치정보가 없는경우 (새로 받는 파일을 제외한 plain text파일만)
		if(null == c_patch_bytes || 0 == c_patch_bytes.Length) 
		{
			DebugEmptyLogger.Log ("nnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnn");
			// Without a client list, every file taken from the archives is needed and queued for
			// extraction. total_size grows by each byte count, and int.Parse throws on a
			// non-numeric one.
			need_patch_infos = zip_list_infos; // zipped에서 뽑아낸 리스트 추가 .
			receive_size = 0;
			total_patch_cnt = need_patch_infos.Count;
			foreach (PatchInfo p in need_patch_infos)
			{
				extract_zip_infos.Add(p); // 압축 해제 추가 .
				string bytesString = p.bytes;
				int bytesInt = int.Parse(bytesString);
				total_size += bytesInt;
			}
		}
		else // Client Patch Info exists
		{
			DebugEmptyLogger.Log ("eeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeeee");
			string c_patch = App.crypto.ClientDecrypt(c_patch_bytes);
			List<PatchInfo> need_s_info = GetPatchInfos (c_patch); //Previously patched.
			
			total_size = 0;
			receive_size = 0;
			
			// 차이점을 리턴..
			need_patch_infos = GetNeedPatchInfos(imsi_s_patch_info, need_s_info); // Make difference between two DTAs

			Dictionary<string, PatchInfo> need_s_info_dic = new Dictionary<string, PatchInfo>();
			
			foreach (PatchInfo p in need_s_info)
			{
				need_s_info_dic[p.fname] = p;
			}
			
			// Only .tar entries of the difference are examined; other changed files are dropped
			// when need_patch_infos is replaced below.
			foreach (PatchInfo p in need_patch_infos)
			{
				// Client test and check zip file.. not extract.. 
				if(true == p.fname.Contains(".tar"))
				{
					List<PatchInfo> compare_zip_list = new List<PatchInfo>();
					//Dictionary<string, List<PatchInfo>>에 해당하는 p.fname을 찾아서 리턴시킨다.
					compare_zip_list = zip_list_dic[p.fname];
					
					// is_need stays true only when every member has a client entry with equal
					// bytes and md5. One absent or changed member makes it false, which queues the
					// archive: with members a and b, where b's client md5 differs, the archive is
					// queued.
					bool is_need = true; 
					foreach (PatchInfo pp in compare_zip_list)
					{
						string fname = pp.fname;
						if (need_s_info_dic.ContainsKey(fname))
						{
							PatchInfo clientPatch = need_s_info_dic[fname];
							
							if (pp.bytes == clientPatch.bytes && pp.md5 == clientPatch.md5)
							{
								continue;
							}
							else
							{
								is_need = false;
							}
						}
						else
						{
							is_need = false;
						}
					}
					
					if (false == is_need)
					{
						extract_zip_infos.Add (p); // 압축 해제 추가 .
						need_zip_infos.Add (p);
					}
				}
			}
			
			foreach (PatchInfo pi in need_zip_infos)
			{
				total_size += System.Convert.ToInt32 (pi.bytes);
			}

			// The count, the size sum and the final list all come from need_zip_infos.
			total_patch_cnt = need_zip_infos.Count;
			need_patch_infos = need_zip_infos;
		}
	}
	
	public void RefreshPatchInfo(bool is_error)
	{
		// On success the server list is saved as the local list file, so the next run compares
		// against it; on error the old local file stays.
		if (!is_error)
		{
			Save(PATCH_MD5_FNAME, s_patch_bytes);  // patch_and.bytes가 重復저장됨.
		}
		
		this.s_patch_bytes = null; // Byte[]
		this.total_patch_cnt = -1; // to distinguish if user pass the patch procedure..
	}
	#endregion

	#region Private METHODS
	const int REASONABLE_BYTE_CALC_FROM = 1024; // MD5 Check Safe Zone

	private static bool IsUnderLocalDir(string path)
	{
		// The base path gets a trailing separator, so a sibling such as /data/app2 does not pass
		// as lying under /data/app.
		string base_dir = Path.GetFullPath(string.IsNullOrEmpty(PATCH_LOCAL) ? "/" : PATCH_LOCAL)
			.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return Path.GetFullPath(path).StartsWith(base_dir, StringComparison.Ordinal);
	}
	
	private string GetMD5HashFromFile(string fpath)
	{
		int readSize = REASONABLE_BYTE_CALC_FROM;

		//File Length..
		FileInfo fi = new FileInfo(fpath);
		long totalFileLength = fi.Length;

		// Files of at least 2048 bytes are hashed from their first and last 1024 bytes only, and
		// smaller files whole: a 5000-byte file hashes bytes 0-1023 and 3976-4999.
		if ( totalFileLength >= readSize * 2 )
		{
			return GetSimpleMD5HashFromFile(fpath);
		}

		return GetFullMD5HashFromFile(fpath);
	}

	private string GetSimpleMD5HashFromFile(string fpath)
	{
		int readSize = REASONABLE_BYTE_CALC_FROM;

		// MD5 probably have atleast readSize * 2 bytes..

		System.Text.StringBuilder hash = new System.Text.StringBuilder();

		FileStream fs = System.IO.File.OpenRead (fpath);
		BinaryReader reader = new BinaryReader (fs);
		byte[] head_b_array = reader.ReadBytes (readSize); // read head 
		reader.BaseStream.Seek(-readSize, SeekOrigin.End); 
		byte[] tail_b_array = reader.ReadBytes (readSize); // read tail

		byte[] concat_array = new byte[head_b_array.Length+tail_b_array.Length];
		System.Buffer.BlockCopy(head_b_array, 0, concat_array, 0, head_b_array.Length);
		System.Buffer.BlockCopy(tail_b_array, 0, concat_array, head_b_array.Length, tail_b_array.Length);

		System.Security.Cryptography.MD5CryptoServiceProvider md5 = 
			new System.Security.Cryptography.MD5CryptoServiceProvider();
		
		byte[] b = md5.ComputeHash(concat_array);

		for (int i = 0; i < b.Length; i++)
		{
			// Each byte becomes two lowercase hex digits, giving the 32-character text compared
			// with the list's md5.
			hash.Append(b[i].ToString("x2"));
		}

		reader.Close ();
		fs.Close ();

		return hash.ToString();
	}

	private string GetFullMD5HashFromFile(string fpath)
	{
		FileStream fs = System.IO.File.OpenRead (fpath);

		System.Security.Cryptography.MD5CryptoServiceProvider md5 = 
			new System.Security.Cryptography.MD5CryptoServiceProvider();
		
		Byte[] b = md5.ComputeHash(fs);

		fs.Close();

		System.Text.StringBuilder hash = new System.Text.StringBuilder();

		for (int i = 0; i < b.Length; i++)
		{
			hash.Append(b[i].ToString("x2"));
		}
		
		return hash.ToString();
	}
	#endregion
}
