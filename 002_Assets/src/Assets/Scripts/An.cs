/*
 * Exposes the game's managers, data sources and helpers as static fields, each created once when
 * App is first used. sc, am and gm are properties that fetch their object on every access instead
 * of holding one. C# runs all static field initializers in textual order before the static
 * constructor body. Every object below is therefore constructed before the logger is initialized
 * and before conf, def and material_list are loaded.
 */
using UnityEngine;

public static class App
{
	/// <summary>
	/// Not readonly, unlike most fields here, so it can be replaced at runtime. The same holds for
	/// pc, kakao and android.
	/// </summary>
	public static TempValue              tv = new TempValue();
	public static readonly My            my = new My();
	public static readonly ServerData    sv = new ServerData();
	public static readonly TutorialResources tr = new TutorialResources();
	public static readonly PatchTip     pt = new PatchTip();
	public static readonly Nmath         math = new Nmath();
	public static readonly DB            db = new DB();
	public static readonly UILocale      ui_locale = new UILocale();
	public static readonly NorroviaProtocol lp = new NorroviaProtocol();
	public static readonly ScreenManager sm = new ScreenManager();
	/// <summary>
	/// Reads the top of the screen manager's stack on each access, so it follows screen changes.
	/// </summary>
	public static GameObject sc { get { return sm.PeekGobj(); } }	// the current screen's object
	public static readonly ModalDlgManager mdm = new ModalDlgManager();
	public static readonly HidingObjectManager hom = new HidingObjectManager();
	public static readonly EventManager	  em = new EventManager();
	public static readonly CardUpgradeManager um = new CardUpgradeManager();
	public static readonly AchieveManager acm = new AchieveManager();
	public static readonly ChatManager cm = new ChatManager();
	public static GoAtlasManager am { get { return GoAtlasManager.Inst; } }
	public static readonly ChannelManager chm = new ChannelManager();
	public static readonly PacketProcess cpp = new PacketProcess();
	public static readonly CostInfo      ci = new CostInfo();
	public static readonly Loading       loading = new Loading();
	public static readonly NInput        input = new NInput();
	public static readonly Movie         movie = new Movie();
	public static readonly Sound         sound = new Sound();
	public static readonly Vibration     vibration = new Vibration();
	public static readonly SeedRandom    rand = new SeedRandom();
	public static readonly Conf          conf = new Conf();
	public static readonly Def           Def = new Def();
	public static readonly Define        def = new Define();
	public static readonly MaterialList  material_list = new MaterialList();
	public static readonly Prefab        prefab = new Prefab();
	public static readonly Patch         patch = new Patch();
	public static readonly Fn            fn = new Fn();
	public static readonly Fomula        fm = new Fomula();
	public static readonly Clock         clock = new Clock();
	public static readonly SlangFilter   sp = new SlangFilter();
	/// <summary>
	/// Stays null until assigned; code reading it must handle null.
	/// </summary>
	public static NortatorContainer       pc = null; // 게스트로는 이게 없다    
	public static readonly Crypto        crypto = new Crypto();
	public static GuildManager gm { get { return GuildManager.instance; } }
	public static Kakao kakao = new Kakao();
	public static NAndroid android = new NAndroid();

	/// <summary>
	/// Order matters: the logger opens first so the loads below can log.
	/// </summary>
	static App()
	{
		DebugEmptyLogger.Init("log.txt", true);
		conf.Load();
		def.Load();
		material_list.Load();
	}
};
