/*
 * Checks the game-data tables and the patch rules directly through the static App objects, with no
 * PlayerSession. The class is in the "App" collection, whose tests xUnit does not run in parallel.
 * That matters because these tests change shared state: the dialog stack in App.mdm and the static
 * Patch.PATCH_LOCAL. Tests that can raise a dialog empty the stack before and after, so a leftover
 * dialog cannot change another test's count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Xunit;

// DB (game-data tables) and Patch (patch lists, md5 rule, saving)
[Collection("App")]
public class DataRulesTests
{
	[Fact]
	public void DB_Load_refuses_a_table_whose_rows_have_the_wrong_length()
	{
		Assert.True(App.db.IsLoaded);	// the shipped tables: a complaint there would have failed the fixture (no scene yet)
		// Clears earlier dialogs, so the dialog named after the load can only be the one this bad
		// table raises.
		App.mdm.PopAll();

		// Each run gets a fresh temp folder; the finally block deletes it and restores the old
		// path even if Load throws.
		string keep = Patch.PATCH_LOCAL;
		Patch.PATCH_LOCAL = Path.Combine(Path.GetTempPath(), "rules_bad_" + Guid.NewGuid().ToString("N"));
		GameData.WriteClientData(Patch.PATCH_LOCAL, "CARD_UPGRADE", "{\"CARD_UPGRADE\":{\"1\":[100,500,10]}}");
		try { GameData.Run(new DB().Load()); }
		finally { Directory.Delete(Patch.PATCH_LOCAL, true); Patch.PATCH_LOCAL = keep; }

		Assert.Equal("dlg_confirm", App.mdm.CurDlgName);
		Assert.Contains("data loading err(table name : CARD_UPGRADE)", GameData.Labels());
		App.mdm.PopAll();
	}

	[Theory]
	[InlineData(DATA_DB.DT.CARD_OPTION, false)]	// optional rows: a missing key is no error
	[InlineData(DATA_DB.DT.CARD_UPGRADE, true)]
	public void DB_Get_of_a_missing_row_answers_default(DATA_DB.DT table, bool complains)
	{
		App.mdm.PopAll();
		// Key 99999 is missing from both tables: both give 0, and only CARD_UPGRADE adds a dialog.
		Assert.Equal(0, App.db.Get<int>(table, DATA_DB.CARD_UPGRADE.cost, 99999));
		Assert.Equal(complains ? 1 : 0, App.mdm.Count);
		App.mdm.PopAll();
	}

	[Fact]
	public void DB_Get_reads_the_column_of_the_row()
	{
		Assert.Equal(2, App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, 2));
		Assert.Equal(4, App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_cost, 2));
		Assert.Equal(1000f, App.db.Get<float>(DATA_DB.DT.STATE_VARIABLE, DATA_DB.STATE_VARIABLE.defense_arg, 1));
	}

	[Fact]
	public void Patch_list_lines_are_parsed_and_only_new_or_changed_files_are_needed()
	{
		// Lines are name|bytes|md5, ending in \r\n or \n; the line with no pipes does not appear
		// in the result, as the three names show.
		List<PatchInfo> server = App.patch.GetPatchInfos("a.bundle|10|aa\r\nnot a line\nb.bundle|20|bb\r\ndata.tar|30|cc\n");
		List<PatchInfo> client = App.patch.GetPatchInfos("a.bundle|10|aa\nb.bundle|20|old\n");

		Assert.Equal(new[] { "a.bundle", "b.bundle", "data.tar" }, server.Select(p => p.fname));
		Assert.Equal("aa", server[0].md5);
		// a.bundle matches on both sides and is left out; b.bundle differs in md5, and data.tar is
		// missing on the client.
		Assert.Equal(new[] { "b.bundle", "data.tar" }, App.patch.GetNeedPatchInfos(server, client).Select(p => p.fname));
		Assert.Equal(new[] { "data.tar" }, App.patch.GetNeedZipInfos(server).Select(p => p.fname));
	}

	[Theory]
	[InlineData("and/big.bundle", 3000, true)]			// 2 KiB or more: first and last KiB only
	[InlineData("and/small.bundle", 2047, false)]
	[InlineData("client_data/db/BIG.bytes", 3000, false)]	// client data: always the whole file
	public void Patch_IsPatched_hashes_head_and_tail_of_big_files_except_client_data(string name, int size, bool head_tail)
	{
		byte[] bytes = new byte[size];
		new Random(size).NextBytes(bytes);
		string path = App.patch.GetLocalPath(name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, bytes);
		string whole = Md5(bytes);
		// For 3000 bytes this hashes bytes 0-1023 and 1976-2999; each case expects one of the two
		// hashes and must refuse the other.
		string ends = Md5(bytes.Take(1024).Concat(bytes.Skip(size - 1024)).ToArray());

		Assert.True(App.patch.IsPatched(new PatchInfo { fname = name, bytes = size.ToString(), md5 = head_tail ? ends : whole }));
		Assert.False(App.patch.IsPatched(new PatchInfo { fname = name, bytes = size.ToString(), md5 = head_tail ? whole : ends }));
		// A size off by one fails even with the right hash.
		Assert.False(App.patch.IsPatched(new PatchInfo { fname = name, bytes = (size + 1).ToString(), md5 = head_tail ? ends : whole }));
	}

	[Fact]
	public void Patch_Save_replaces_a_file_and_refuses_names_outside_the_data_folder()
	{
		App.patch.Save("saved.bytes", new byte[] { 1 });
		App.patch.Save("saved.bytes", new byte[] { 2 });
		Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(App.patch.GetLocalPath("saved.bytes")));

		Assert.Throws<ArgumentException>(() => App.patch.Save("../escaped.bytes", new byte[] { 3 }));
		// "../" would land in the parent folder of PATCH_LOCAL, so no file may appear there.
		Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(Patch.PATCH_LOCAL), "escaped.bytes")));
	}

	static string Md5(byte[] b)
	{
		using (MD5 md5 = MD5.Create())
			return BitConverter.ToString(md5.ComputeHash(b)).Replace("-", "").ToLowerInvariant();
	}
}
