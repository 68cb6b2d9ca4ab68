// Stand-in for the publisher SDK's native bridge (NortatorController on ReceiverObject): one local test member, no store, no SNS;
// the profile page (LaunchUI PROFILE_MAIN) offers logout.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Answers the game's SDK calls locally. Each answer is queued and run on a later Update of the
/// instance that init creates. An answer goes either to the callback object stored under its key or
/// to each listener in a copy of its list. It is delivered by invoking the interface method of that
/// name with a new model whose fields are set by name. Login takes the member number and nickname
/// from environment settings. The session ticket is the member number plus a hex HMAC-SHA256 of it.
/// A purchase answers cancelled unless MarkNextPurchasePaid was called after the last purchase.
/// </summary>
public class NortatorController : MonoBehaviour
{
	public static string objectName = "ReceiverObject";

	public static List<object> afterLoginListenerList = new List<object>();
	public static List<object> afterLogoutListenerList = new List<object>();
	public static List<object> purchaseItemListenerList = new List<object>();
	public static List<object> gameNoticeMessageListenerList = new List<object>();
	public static List<object> changeUserInfoListenerList = new List<object>();
	public static List<object> afterPostFeedListenerList = new List<object>();

	private const int BILLING_CANCELLED = 31001;

	private static NortatorController instance;
	private static bool initialized = false;
	private static bool logged_in = false;
	private static long member_no = -1;
	private static bool next_purchase_paid = false;
	private static List<Action> answers = new List<Action>();

	private void Awake()
	{
		instance = this;
	}

	// the native side answers on a later frame, as UnitySendMessage does
	private void Update()
	{
		List<Action> now = new List<Action>(answers);
		answers.Clear();
		foreach (Action answer in now)
			answer();
	}

	// a test's own call: the next purchase answers paid, with an order id
	public static void MarkNextPurchasePaid()
	{
		next_purchase_paid = true;
	}

	public static void init()
	{
		if (instance == null)
			new GameObject(objectName).AddComponent<NortatorController>();
	}

	public static void nortatorInitialize(string receiver_name, int key)
	{
		objectName = receiver_name;
		initialized = true;
		AnswerCallback(key, "OnReturnModel", Model(0, "success"));
	}

	public static bool nortatorIsInitialize()
	{
		return initialized;
	}

	public static void nortatorSetGameWindow()
	{
	}

	public static void nortatorPause()
	{
	}

	public static void nortatorResume()
	{
	}

	public static void nortatorLogin()
	{
		member_no = long.Parse(Setting("NORTATOR_MEMBER_NO", "1001"));
		logged_in = true;
		Dictionary<string, object> model = Model(0, "success");
		model["memberNo"] = member_no;
		model["nickName"] = Setting("NORTATOR_NICKNAME", "tester");
		model["profileUrl"] = string.Empty;
		AnswerListeners(afterLoginListenerList, "OnAfterLogin", model);
	}

	// ticket: "<memberNo>.<hex HMAC-SHA256(NORTATOR_TICKET_KEY, memberNo)>"
	public static void nortatorGetSecureSessionTicket(int key)
	{
		if (!logged_in)
		{
			AnswerCallback(key, "OnSecureSessionTicket", Model(-1, "not logged in"));
			return;
		}
		string no = member_no.ToString();
		byte[] mac;
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Setting("NORTATOR_TICKET_KEY", "local-ticket-key"))))
			mac = hmac.ComputeHash(Encoding.UTF8.GetBytes(no));
		Dictionary<string, object> model = Model(0, "success");
		model["secureSessionTicket"] = no + "." + BitConverter.ToString(mac).Replace("-", "").ToLowerInvariant();
		AnswerCallback(key, "OnSecureSessionTicket", model);
	}

	public static void nortatorItemInfo(string item_id, int key)
	{
		Dictionary<string, object> model = Model(-1, "no store");
		model["itemID"] = item_id;
		AnswerCallback(key, "OnItemInfoModel", model);
	}

	public static void nortatorPurchase(string item_id)
	{
		Dictionary<string, object> model;
		if (next_purchase_paid)
		{
			next_purchase_paid = false;
			model = Model(0, "success");
			model["orderID"] = "paid-" + Guid.NewGuid().ToString("N");
		}
		else
		{
			model = Model(BILLING_CANCELLED, "cancelled");
			model["orderID"] = string.Empty;
		}
		Debug.Log("[Nortator] purchase " + item_id + ": " + model["returnMessage"]);
		AnswerListeners(purchaseItemListenerList, "OnPurchaseItem", model);
	}

	public static void nortatorPostFeed(int type, string feed_json)
	{
		Debug.Log("[Nortator] post feed " + type + ": " + feed_json);
		AnswerListeners(afterPostFeedListenerList, "OnPostFeed", Model(0, "success"));
	}

	public static void nortatorLaunchUI(string uri)
	{
		Debug.Log("[Nortator] launch UI " + uri);
		if (uri == "NORTATORUI://profile/main")
			NortatorProfilePage.Open();
	}

	// the profile page's logout: signed out, the logout listeners told
	public static void nortatorLogout()
	{
		logged_in = false;
		member_no = -1;
		AnswerListeners(afterLogoutListenerList, "OnAfterLogout", Model(0, "success"));
	}

	private static string Setting(string name, string default_value)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? default_value : value;
	}

	private static Dictionary<string, object> Model(int code, string message)
	{
		Dictionary<string, object> model = new Dictionary<string, object>();
		model["returnCode"] = code;
		model["returnMessage"] = message;
		return model;
	}

	private static void AnswerCallback(int key, string method, Dictionary<string, object> model)
	{
		object callback = NortatorHelper.TakeCallbackObject(key);
		answers.Add(() => Deliver(callback, method, model));
	}

	private static void AnswerListeners(List<object> listeners, string method, Dictionary<string, object> model)
	{
		answers.Add(() => {
			foreach (object listener in new List<object>(listeners))
				Deliver(listener, method, model);
		});
	}

	// fills the SDK's model type by field name (as the SDK's C# side does from the native JSON) and calls the listener
	private static void Deliver(object target, string method, Dictionary<string, object> fields)
	{
		if (target == null)
			return;
		foreach (Type type in target.GetType().GetInterfaces())
		{
			MethodInfo m = type.GetMethod(method);
			if (m == null)
				continue;
			Type model_type = m.GetParameters()[0].ParameterType;
			object model = Activator.CreateInstance(model_type);
			foreach (KeyValuePair<string, object> field in fields)
				model_type.GetField(field.Key).SetValue(model, field.Value);
			m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new object[] { model }, null);
			return;
		}
	}
}
