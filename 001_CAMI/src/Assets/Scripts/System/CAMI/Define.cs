/*
 * Public entry point that games call into, holding URI constants for the UI screens, result model
 * classes, callback and listener interfaces, and static methods that log each call and forward it
 * to NortatorController. One-shot results use a callback handed to
 * NortatorHelper.PutCallbackObject, and the integer key it returns travels with the request to the
 * controller. Ongoing events such as login, logout, purchase, user-info change, notice and feed
 * posting reach listeners that the game appends to lists held by NortatorController. Initialize
 * runs NortatorController.init before anything is sent, and IsInitialize reads the controller's
 * own readiness flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Only static members and nested types, so callers never create an instance and all state lives in
/// NortatorController and NortatorHelper.
/// </summary>
public class NortatorSDK
{
	#region Constant Value

	// URL
	public static readonly string NORTATORUI_URI_WEB_FAQ 			= "NORTATORUI://web/faq";				// FAQ
	/// <summary>
	/// These URI strings are handed unchanged to NortatorController.nortatorLaunchUI, either by the
	/// game through LaunchUI or internally by ViewProfilePage and ViewNews.
	/// </summary>
	public static readonly string NORTATORUI_URI_WEB_GAMENEWS 		= "NORTATORUI://web/gamenews";			// News
	public static readonly string NORTATORUI_URI_WEB_EVENT 			= "NORTATORUI://web/event";				// Event
	public static readonly string NORTATORUI_URI_PROFILE_MAIN		= "NORTATORUI://profile/main"; 			// Profile
	public static readonly string NORTATORUI_URI_PROFILE_SETTING 	= "NORTATORUI://profile/setting"; 		// Profile setting 
	public static readonly string NORTATORUI_URI_WEB_ROOKIEGUIDE 	= "NORTATORUI://web/rookieguide";        // Rookie guide

	#endregion
	#region Enum

	// 피드 게시 타입   
	public enum NortatorFeedType
	{
		/// <summary>
		/// PostFeed casts this enum to int, so FEED_FACEBOOK_TO_ME is sent as 0 and
		/// FEED_FACEBOOK_TO_NORTATOR as 1; reordering or inserting members changes the numbers
		/// sent.
		/// </summary>
		FEED_FACEBOOK_TO_ME = 0,	// 페이스북_내 피드에 게시하기
		FEED_FACEBOOK_TO_NORTATOR,	// 페이스북_운영사 페이지에 게시하기
	}
	#endregion

    #region ReturnModel
    /// <summary>
    /// Base result carrying returnCode and returnMessage, which every model deriving from it
    /// inherits alongside its own payload fields.
    /// </summary>
    public class ReturnModel
    {
        public int returnCode;
        public String returnMessage;
    }

    public class SecureSessionTicketModel : ReturnModel
    {
        public String secureSessionTicket;
    }

    public class SessionTicketModel : ReturnModel 
    {
        public String sessionTicket;
    }

    /// <summary>
    /// The price comes both as a string in price and as an integer in priceCash.
    /// </summary>
    public class ItemInfoModel : ReturnModel 
    {
        public String price;
        public int priceCash;
        public string itemType;
        public string gameID;
        public string itemID;
        public string marketItemID;
        public int priceTier;
    }

    public class PurchaseItemModel : ReturnModel
    {
        public string orderID;
    }

    public class UserInfoModel : ReturnModel
    {
        public long memberNo;
        public String nickName;
        public String profileUrl;
    }

    /// <summary>
    /// Unlike the models above, this one and the two below do not derive from ReturnModel, so they
    /// carry no returnCode or returnMessage.
    /// </summary>
    public class ChangeUserInfoModel
    {
        public String nickName;
        public String profileUrl;
    }

    public class NoticeMessageInfoModel
    {
        public int noticeCode;
        public int noticeCount;
        public string noticeMessage;
        public long noticeSeqNo;
        public int noticeTerm;
    }
		
	public class FriendInfoModel
	{
		public long memberNo;
		public string NickName;
		public string profileImgUrl;
	}
    #endregion

    #region ICallbackReturnModel

    /// <summary>
    /// The callback interfaces in this region serve single requests: the object is passed per call
    /// and registered through PutCallbackObject, in contrast with the listener interfaces below,
    /// which are added once to controller lists.
    /// </summary>
    public interface IReturnModelCallback
    {
        void OnReturnModel(ReturnModel returnModel);
    }

    public interface ISecureSessionTicketModelCallback
    {
        void OnSecureSessionTicket(SecureSessionTicketModel returnModel);
    }

    public interface IItemInfoModelCallback
    {
        void OnItemInfoModel(ItemInfoModel returnModel);
    }

    public interface IUserInfoModelCallback
    {
        void OnUserInfoModel(UserInfoModel returnModel);
    }


    public interface INoticeMessageInfoListener
    {
        void OnNoticeMessage(NoticeMessageInfoModel model);
    }


    #endregion

    #region Listener
    /// <summary>
    /// 로그인 리스너.
    /// </summary>
    public interface IAfterLoginListener
    {
        /// <summary>
        /// 로그인 응답.
        /// </summary>
        void OnAfterLogin(UserInfoModel model);
    }
    /// <summary>
    /// 로그 아웃 리스너.
    /// </summary>
    public interface IAfterLogoutListener
    {
        void OnAfterLogout(ReturnModel model);
    }
   
    /// <summary>
    /// 결제 리스너.
    /// </summary>
    public interface IPurchaseItemListener
    {
        void OnPurchaseItem(PurchaseItemModel model);
    }
    /// <summary>
    /// 사용자 정보 변경 리스너.
    /// </summary>
    public interface IChangeUserInfoListener
    {
        void OnChangeUserInfo(ChangeUserInfoModel model);
    }

    /// <summary>
    /// 피드 게시 리스너.
    /// </summary>
    public interface IAfterPostFeedListener
    {
        /// <summary>
        /// Feed posting reports only the shared return code and message, so the plain ReturnModel
        /// is used instead of a subclass.
        /// </summary>
        void OnPostFeed(ReturnModel model);
    }
    #endregion

    #region SDK
    /// <summary>
    /// 초기화.
    /// </summary>
    /// <param name="callback">반환값 처리를 위한 리스너.</param>
    public static void Initialize( IReturnModelCallback callback )
    {
        Debug.Log( "NortatorSDK Version: " + NortatorHelper.Version );
        NortatorHelper.Log( "00:00:01", "Initialize", "Initialize" );

        // The controller is set up first, so it is ready before the callback is registered and
        // before the initialize request that carries the key is sent.
        NortatorController.init();

        // The key identifies the stored callback when the result comes back; a value of -1 is what
        // this code treats as the null-callback case.
        int returnObjectKey = NortatorHelper.PutCallbackObject( callback );

        if( returnObjectKey == -1 )
        {
            NortatorHelper.Log( "00:00:02", "Initialize", "callback is null" );
        }

        NortatorHelper.Log( "00:00:03", "Initialize", "object name : " + NortatorController.objectName );

        // The -1 key is still forwarded when no callback was given; the call is not skipped.
        NortatorController.nortatorInitialize( "ReceiverObject", returnObjectKey );
    }
    
    /// <summary>
    /// (전면) 게임 화면 띄우기.
    /// </summary>
    public static void SetGameWindow()
    {
        NortatorHelper.Log( "00:01:01", "SetGameWindow", "called" );

        NortatorController.nortatorSetGameWindow();
    }


    /// <summary>
    /// UI 숨기기.
    /// </summary>
    public static void Pause()
    {
        NortatorHelper.Log( "00:02:01", "Pause", "called" );

        NortatorController.nortatorPause();
    }

    /// <summary>
    /// UI로 돌아가기
    /// </summary>
    public static void Resume()
    {
        NortatorHelper.Log( "00:03:01", "Resume", "called" );

        NortatorController.nortatorResume();
    }
		
    /// <summary>
    /// 초기화가 되어있는지.
    /// </summary>
    /// <returns><c>true</c>, 초기화가 완료되어있으면, <c>false</c> 초기화가 완료되지 않았다면.</returns>
    public static bool IsInitialize()
    {
        // Unlike the other methods, this one neither logs nor registers anything and just returns
        // the controller's state directly.
        return NortatorController.nortatorIsInitialize();
    }
		
    /// <summary>
    /// 로그인 화면 띄우기
    /// </summary>
    public static void Login()
    {
        NortatorHelper.Log( "00:05:01", "Login", "called" );

        NortatorController.nortatorLogin();
    }

    /// <summary>
    /// SecureSessionTicket 반환.
    /// </summary>
    /// <param name="callback">반환값 처리를 위한 리스너.</param>
    public static void GetSecureSessionTicket( ISecureSessionTicketModelCallback callback )
    {
        NortatorHelper.Log( "00:06:01", "GetSecureSessionTicket", "called" );

        // Same key pattern as Initialize: the callback is stored, the key goes with the request,
        // and OnSecureSessionTicket is expected to be invoked with the matching model.
        int returnObjectKey = NortatorHelper.PutCallbackObject( callback );

        if( returnObjectKey == -1 )
        {
            NortatorHelper.Log( "00:06:02", "GetSecureSessionTicket", "callback is null" );
        }

        NortatorController.nortatorGetSecureSessionTicket( returnObjectKey );
    }

    /// <summary>
    /// 로그인 후 호출되는 리스너를 추가한다.
    /// </summary>
    public static void AddLoginListener( IAfterLoginListener listener )
    {
        NortatorHelper.Log( "00:07:01", "AddLoginListener", "called" );

        if( listener == null )
        {
            NortatorHelper.Log( "00:07:02", "AddLoginListener", "listener is null" );
        }

        // Listeners are appended, so adding the same object twice puts it in the list twice; this
        // class offers no method to remove one.
        NortatorController.afterLoginListenerList.Add( listener );
    }

    /// <summary>
    /// 로그아웃 후 호출되는 리스너를 추가한다.
    /// </summary>
    public static void AddLogoutListener( IAfterLogoutListener listener )
    {
        NortatorHelper.Log( "00:08:01", "AddLogoutListener", "called" );

        if( listener == null )
        {
            NortatorHelper.Log( "00:08:02", "AddLogoutListener", "listener is null" );
        }

        NortatorController.afterLogoutListenerList.Add( listener );
    }
		
    /// <summary>
    /// 상품정보 요청함수.
    /// </summary>
    /// <param name="itemID">상품 ID.</param>
    /// <param name="callback">반환값 처리를 위한 리스너.</param>
    public static void ItemInfoByItemID( String itemID, IItemInfoModelCallback callback )
    {
        NortatorHelper.Log( "00:10:01", "ItemInfoByItemID", "called" );

        // The key from the stored callback is sent together with itemID so the ItemInfoModel reply
        // can be routed to this callback.
        int returnObjectKey = NortatorHelper.PutCallbackObject( callback );

        if( returnObjectKey == -1 )
        {
            NortatorHelper.Log( "00:10:01", "ItemInfoByItemID", "callback is null" );
        }

        NortatorController.nortatorItemInfo( itemID, returnObjectKey );
    }

    /// <summary>
    /// 인앱 결제 진행함수.
    /// </summary>
    /// <param name="itemID">상품 ID</param>
    public static void PurchaseByItemID( String itemID )
    {
        NortatorHelper.Log( "00:11:01", "PurchaseByItemID", "called. item id: " + itemID );

        // No callback is taken here; the outcome, an order ID in PurchaseItemModel, reaches
        // listeners added through AddPurchaseItemListener.
        NortatorController.nortatorPurchase( itemID );
    }

    /// <summary>
    /// 결제 후 호출되는 리스너를 추가한다.
    /// </summary>
    public static void AddPurchaseItemListener( IPurchaseItemListener listener )
    {
        NortatorHelper.Log( "00:12:01", "AddPurchaseItemListener", "called" );

        if( listener == null )
        {
            NortatorHelper.Log( "00:12:02", "AddPurchaseItemListener", "listener is null." );
        }

        NortatorController.purchaseItemListenerList.Add( listener );
    }

    /// <summary>
    /// 주요 화면 띄우기.
    /// </summary>
    /// <param name="webTarget">웹 타겟.</param>
    public static void LaunchUI( String webTarget )
    {
        NortatorHelper.Log( "00:13:01", "LaunchUI", "called. target: " + webTarget );

        // The target is passed through as given, so callers normally use one of the NORTATORUI_URI
        // constants at the top of this class.
        NortatorController.nortatorLaunchUI( webTarget );
    }


    /// <summary>
    /// 공지 메세지 리스너를 추가한다.
    /// </summary>
    /// <param name="listener">리스너.</param>
    public static void AddNoticeMessageListener( INoticeMessageInfoListener listener )
    {
        NortatorHelper.Log( "00:14:01", "AddNoticeMessageListener", "called");

        if( listener == null )
        {
            NortatorHelper.Log( "00:14:02", "AddNoticeMessageListener", "listener is null.");
        }

        NortatorController.gameNoticeMessageListenerList.Add( listener );
    }

    /// <summary>
    /// USER_INFO_CHANGE 리스너를 추가한다.
    /// </summary>
    /// <param name="listener">리스너.</param>
    public static void AddChangeUserInfoListener( IChangeUserInfoListener listener )
    {
        NortatorHelper.Log( "00:15:01", "AddChangeUserInfoListener", "called");

        if( listener == null )
        {
            NortatorHelper.Log( "00:15:02", "AddChangeUserInfoListener", "listener is null.");
        }

        NortatorController.changeUserInfoListenerList.Add( listener );
    }

    /// <summary>
    /// 사용자가 프로필 페이지를 보도록 함.
    /// </summary>
    public static void ViewProfilePage()
    {
        NortatorHelper.Log( "00:16:01", "ViewProfilePage", "called");
        // This is equivalent to LaunchUI with NORTATORUI_URI_PROFILE_MAIN, with its own log code.
        NortatorController.nortatorLaunchUI(NortatorSDK.NORTATORUI_URI_PROFILE_MAIN);
    }

    /// <summary>
    /// 사용자가 게임 뉴스를 보도록 함.
    /// </summary>
    public static void ViewNews()
    {
        NortatorHelper.Log( "00:17:01", "ViewNews", "called");
        // Same as ViewProfilePage but with the game-news URI.
        NortatorController.nortatorLaunchUI( NortatorSDK.NORTATORUI_URI_WEB_GAMENEWS );
    }

    /// <summary>
    /// 피드 게시
    /// </summary>
    /// <param name="type">피드 게시 타입</param>
    /// <param name="feedInfo">피드 정보</param>
    public static void PostFeed( NortatorFeedType type, Dictionary<String, String>feedInfo)
    {
        NortatorHelper.Log( "00:20:01", "PostFeed", "called. Type: " + type + ", feedInfo: " + feedInfo );

        // MiniJSON turns the dictionary into a JSON object string, for example one entry with key
        // "title" and value "Hi" becomes {"title":"Hi"}, so the controller receives the type as an
        // int and the data as text.
        String feedInfoJson = MiniJSON.Json.Serialize( feedInfo );
        NortatorController.nortatorPostFeed( (int)type, feedInfoJson );
    }


    /// <summary>
    /// 피드 게시 완료 후 호출되는 리스너를 추가한다.
    /// </summary>
    public static void AddPostFeedListener( IAfterPostFeedListener listener )
    {
        NortatorHelper.Log( "00:21:01", "AddPostFeedListener", "called" );

        if( listener == null )
        {
            NortatorHelper.Log( "00:21:02", "AddPostFeedListener", "listener is null." );
        }

        // The posting result from PostFeed is delivered to these listeners through OnPostFeed and
        // not to a per-call callback.
        NortatorController.afterPostFeedListenerList.Add( listener );
    }


    #endregion
}
