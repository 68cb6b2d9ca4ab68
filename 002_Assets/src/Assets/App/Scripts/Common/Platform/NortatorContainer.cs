/*
 * Connects the game to NortatorSDK's login, session ticket, purchase, user info, notice and feed
 * events. The first Initialize registers one listener of each kind and starts SDK initialization.
 * A return code of 0 from that starts login. A successful login stores the nickname and member
 * number in static fields and asks the game server to dispatch. GetSecureSessionTicket later
 * yields a ticket that is sent, together with those statics, as the server login. The nested
 * callbacks share state only through the static fields and App services, and they answer failures
 * with confirm dialogs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NortatorContainer : MonoBehaviour
{
    /// <summary>
    /// Set by a successful SDK login and cleared by a successful logout. Later calls to Initialize
    /// read it to choose between going to the next scene and logging in again.
    /// </summary>
    public static bool logged_in = false;
    /// <summary>
    /// Filled by SecureSessionTicketModelCallback when the return code is 0, then sent with
    /// nickname and member_num in the server login request.
    /// </summary>
    public static string secure_session_ticket;
    public static string nickname;                // GPGS용
    public static long member_num;
    public static string kakao_nick;

    /// <summary>
    /// Purchase return codes that PurchaseItemListener maps to localized messages. Any other
    /// nonzero code is cast, matches no case and shows nothing.
    /// </summary>
    private enum PALMPLE_REQUEST_BILLING_ERROR
    {
        PALMPLE_REQUEST_BILLING_CANCELLED         = 31001,
        PALMPLE_REQUEST_BILLING_NOT_ALLOWED       = 31002,
        PALMPLE_REQUEST_BILLING_INVALID           = 31003,
        PALMPLE_REQUEST_BILLING_PRODUCT_NOT_AVAIL = 31004,
        PALMPLE_REQUEST_BILLING_CLINET_INVALID    = 31005,
        PALMPLE_REQUEST_BILLING_NO_PRODUCT        = 31006,
    }
    // Callback variables
    private ReturnModelCallback callback = new ReturnModelCallback();
    /// <summary>
    /// Each listener object is created once per component and handed to the SDK in Initialize. None
    /// of the callback classes reads fields of this instance; they use only the statics.
    /// </summary>
    private AfterLoginListener loginListener = new AfterLoginListener();
    private SecureSessionTicketModelCallback secureSessiontTicketCallback = new SecureSessionTicketModelCallback();
    private AfterLogoutListener logoutListener = new AfterLogoutListener();
    private PurchaseItemListener purchaseItemListener = new PurchaseItemListener();
    private ItemInfoModelCallback itemInfoModelCallback = new ItemInfoModelCallback();
    private ChangeUserInfoListener changeUserInfoListener = new ChangeUserInfoListener();
    private NoticeMessageInfoListener noticeMessageInfoListener = new NoticeMessageInfoListener();
    private AfterPostFeedListener afterPostFeedListener = new AfterPostFeedListener();
    /// <summary>
    /// Static, so once any instance has initialized, a later instance's Initialize skips
    /// registering its own listeners.
    /// </summary>
    public static bool initialized = false;

    /// <summary>
    /// QuitGame, RetryLogin and GotoMd5Check are not called directly here. The callbacks pass their
    /// names as strings to App.mdm.Confirm along with App.pc.gameObject.
    /// </summary>
    private void QuitGame()
    {
        Application.Quit();
    }
    private void RetryLogin()
    {
        DebugEmptyLogger.Log("PalmpleSDK.Login : RetryLogin");
        NortatorSDK.Login();
    }

    private void GotoMd5Check()
    {
        App.sm.PushCom<ScMD5>("pnl_md5_check");
    }

    /// <summary>
    /// Unity calls this with true when the app is paused and false when it resumes, and each state
    /// is forwarded to the SDK.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        DebugEmptyLogger.Log("OnApplicationPause : " + pause);
        if (pause)
        {
            NortatorSDK.Pause();
        }
        else
        {
            NortatorSDK.Resume();
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Initialize()
    {        
        // On the first call the login, logout, purchase, user-info and notice listeners are
        // registered before NortatorSDK.Initialize, whose callback goes on to call Login; the feed
        // listener is added after it. Later calls do no setup: they move past the patch scene if
        // already logged in, or else start a new login.
        if (!initialized)
        {            
            NortatorSDK.AddLoginListener(loginListener);
            NortatorSDK.AddLogoutListener(logoutListener);
            NortatorSDK.AddPurchaseItemListener(purchaseItemListener);
            NortatorSDK.AddChangeUserInfoListener(changeUserInfoListener);
            NortatorSDK.AddNoticeMessageListener(noticeMessageInfoListener);

            NortatorSDK.Initialize(callback);

            NortatorSDK.AddPostFeedListener(afterPostFeedListener);

            initialized = true;
        }          
        else
        {
            if (logged_in)
            {
                App.patch.SetNextScene();
            }
            else
            {
                DebugEmptyLogger.Log("PalmpleSDK.Login : Initialize");
                NortatorSDK.Login();
            }
        }        

    }

    /// <summary>
    /// SST(SecureSessionTicket)을받아옴
    /// </summary>
    public void GetSecureSessionTicket()
    {
        // The answer arrives in SecureSessionTicketModelCallback, which sends nickname and
        // member_num. Those are set only by a successful login, so call this after it.
        NortatorSDK.GetSecureSessionTicket(secureSessiontTicketCallback);
    }

    /// <summary>
    /// 캐시 상품정보
    /// </summary>
    public void ItemInfoByItemID(string item_id = "TEST_ITEM_ID!!")
    {
        // The result is only logged by ItemInfoModelCallback.
        NortatorSDK.ItemInfoByItemID(item_id, itemInfoModelCallback);
    }

    /// <summary>
    /// Kakao 친구 목록 가져오기 - 사용 X
    /// </summary>
    public void GetGameFriendList()
    {
    }

    /// <summary>
    /// Kakao 친구 목록 가져오기
    /// </summary>
    public void GetExceptFriendList()
    {
    }

    /// <summary>
    /// Kakao 친구 목록 가져오기
    /// </summary>
    public void GetTotalFriendList()
    {
    }

    /// <summary>
    /// Kakao 메시지 보내기
    /// </summary>
    public void SendMessage(string kakaoUserID, string message)
    {
    }

    /// <summary>
    /// Kakao 초대 메시지 보내기
    /// </summary>
    public void SendKakaoInvite(string receiverID, Dictionary<string, string> tagInfo, string templateID, string excuteUrl)
    {
    }

    /// <summary>
    /// Facebook 피드 전송
    /// </summary>
    public void SendFecebookFeed(NortatorSDK.NortatorFeedType feed_type, Dictionary<string, string> feed_info)
    {
        // Success or failure is reported to AfterPostFeedListener, which was registered in
        // Initialize.
        NortatorSDK.PostFeed(feed_type, feed_info);
    }
    #region CALLBACK_CLASS
    /// <summary>
    /// Handles the result of NortatorSDK.Initialize: code 0 starts login, -1 offers only an exit
    /// through QuitGame, and any other code is just logged.
    /// </summary>
    public class ReturnModelCallback : NortatorSDK.IReturnModelCallback
    {
        public void OnReturnModel(NortatorSDK.ReturnModel returnModel)
        {
            string logMessage = "Code:[" + returnModel.returnCode + "], Message:[" + returnModel.returnMessage + "]";
            DebugEmptyLogger.Log(logMessage);
                        
            if (returnModel.returnCode == 0)
            {                
                DebugEmptyLogger.Log("PalmpleSDK.Login : OnReturnModel");                
                NortatorSDK.Login();
            }
            else if (returnModel.returnCode == -1)
            {
                App.mdm.Confirm("Palmple Init fail. Click to exit game.", App.pc.gameObject, "QuitGame");
            }
        }
    }

    /// <summary>
    /// Palmple Login callback.
    /// </summary>
    public class AfterLoginListener : NortatorSDK.IAfterLoginListener
    {
        public void OnAfterLogin(NortatorSDK.UserInfoModel model)
        {
            string logMessage = "MemberNo:[" + model.memberNo + "],Nick name:[" + model.nickName + "],Profile URL:[" + model.profileUrl + "]";
            DebugEmptyLogger.Log(logMessage);

            // A memberNo of -1 marks failure. On success, processed_seq is reset to -1 before
            // dispatch, and the nickname and member number are kept for the later server login.
            if (model.memberNo != -1)
            {
                App.lp.processed_seq = -1;
                NortatorContainer.logged_in = true;
                DebugEmptyLogger.Log("AfterLoginListener - 1");
                NortatorContainer.nickname = model.nickName;
                NortatorContainer.member_num = model.memberNo;
                App.lp.ReqDispatch();
            }
            else
            {
                // On failure logged_in stays as it was, and the confirm leads to RetryLogin.
                App.mdm.Confirm("Palmple Login fail. Click to retry login.", App.pc.gameObject, "RetryLogin");
            }
        }
    }
    public class SecureSessionTicketModelCallback : NortatorSDK.ISecureSessionTicketModelCallback
    {
        public void OnSecureSessionTicket(NortatorSDK.SecureSessionTicketModel returnModel)
        {
            string logMessage = "Code:[" + returnModel.returnCode + "], Message:[" + 
                returnModel.returnMessage + "]";
            DebugEmptyLogger.Log(logMessage);

            // 기본 플랫폼 코드 0
            if (returnModel.returnCode == 0)            
            {
                NortatorContainer.secure_session_ticket = returnModel.secureSessionTicket;

                // 팔플 로그인
                App.lp.ReqLoginPalmple(NortatorContainer.secure_session_ticket, NortatorContainer.nickname, NortatorContainer.member_num);
            }
            else
            {
                // Any nonzero code shows a connection failure and re-enables login on the ScTitle
                // screen found on top of the screen stack.
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONNECTION_FAILED));
                (App.sm.PeekComp<ScTitle>()).EnableLogin();
            }
        }
    }
    public class AfterLogoutListener : NortatorSDK.IAfterLogoutListener
    {
        public void OnAfterLogout(NortatorSDK.ReturnModel model)
        {
            string logMessage = "[AfterLogoutListener.OnAfterLogout] return code:[" + model.returnCode + "]" +
                                "return message:[" + model.returnMessage +"]";
            DebugEmptyLogger.Log(logMessage);

            // On success logged_in is cleared, so the next Initialize logs in again; the push id
            // deletion is requested before the network is closed. On failure the stored user id is
            // reset and the confirm leads to the MD5 check screen.
            if(model.returnCode == 0)
            {
                NortatorContainer.logged_in = false;
                DebugEmptyLogger.Log("AfterLogoutListener");
                App.lp.ReqDeletePushId();
                App.lp.CloseNet();
            }
            else
            {
                App.my.ResetUserID();
                App.mdm.Confirm("Palmple Logout fail. Click.", App.pc.gameObject, "GotoMd5Check");
            }
        }
    }

    public class PurchaseItemListener : NortatorSDK.IPurchaseItemListener
    {
        public void OnPurchaseItem(NortatorSDK.PurchaseItemModel model)
        {
            string logMessage = "[PurchaseItemListener.OnPurchaseItem] return code:[" + model.returnCode + "] " +
                                "return message:[" + model.returnMessage + "] order ID:[" + model.orderID + "]";
            DebugEmptyLogger.Log(logMessage);
            // The loading indicator is turned off for every result, success or failure.
            App.loading.Off();

            //Success, cashbill :  구매완료된 아이템의 IAP 영수증을 검증한 후 획득처리를 해주셔야합니다.
            if (model.returnCode == 0)
            {
                // A success with an empty order id gets the same invalid-billing message as
                // INVALID. Only a non-empty order id is sent to the server with ReqBuyShopCash.
                if (model.orderID.Equals(string.Empty))
                {                   
                    App.fn.ConfirmForPnlCash(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PALMPLE_BILLING_INVALID));
                }
                else
                {
                    App.lp.ReqBuyShopCash(model.orderID);
			    }
            }
            else
            {
                // Each known failure code shows its own localized text through ConfirmForPnlCash.
                switch ((PALMPLE_REQUEST_BILLING_ERROR)model.returnCode)
                {
                    case PALMPLE_REQUEST_BILLING_ERROR.PALMPLE_REQUEST_BILLING_CANCELLED:
                        App.fn.ConfirmForPnlCash(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PALMPLE_BILLING_CANCELLED));
                        break;

                    case PALMPLE_REQUEST_BILLING_ERROR.PALMPLE_REQUEST_BILLING_NOT_ALLOWED:
                        App.fn.ConfirmForPnlCash(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PALMPLE_BILLING_NOT_ALLOWED));
                        break;

                    case PALMPLE_REQUEST_BILLING_ERROR.PALMPLE_REQUEST_BILLING_INVALID:
                        App.fn.ConfirmForPnlCash(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PALMPLE_BILLING_INVALID));
                        break;

                    case PALMPLE_REQUEST_BILLING_ERROR.PALMPLE_REQUEST_BILLING_PRODUCT_NOT_AVAIL:
                        App.fn.ConfirmForPnlCash(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PALMPLE_BILLING_PRODUCT_NOT_AVAIL));
                        break;

                    case PALMPLE_REQUEST_BILLING_ERROR.PALMPLE_REQUEST_BILLING_CLINET_INVALID:
                        App.fn.ConfirmForPnlCash(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PALMPLE_BILLING_CLINET_INVALID));
                        break;

                    case PALMPLE_REQUEST_BILLING_ERROR.PALMPLE_REQUEST_BILLING_NO_PRODUCT:
                        App.fn.ConfirmForPnlCash(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PALMPLE_BILLING_NO_PRODUCT));
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Only logs the item info; nothing is stored or shown.
    /// </summary>
    public class ItemInfoModelCallback : NortatorSDK.IItemInfoModelCallback
    {
        public void OnItemInfoModel(NortatorSDK.ItemInfoModel returnModel)
        {
            string logMessage = "Code:[" + returnModel.returnCode + "], Message:[" + returnModel.returnMessage + "], " + 
                "price:[" + returnModel.price + "], priceCash:[" + returnModel.priceCash + "], itemType:[" + returnModel.itemType + "], " +
                "gameID:[" + returnModel.gameID + "], itemID:[" + returnModel.itemID + "], marketItemID:[" + returnModel.marketItemID + "], " +
                "PriceTier:[" + returnModel.priceTier + "]";
            DebugEmptyLogger.Log(logMessage);
        }
    }

    public class ChangeUserInfoListener : NortatorSDK.IChangeUserInfoListener
    {
        public void OnChangeUserInfo(NortatorSDK.ChangeUserInfoModel model)
        {
            string logMessage = "[ChangeUserInfoListener.OnChangeUserInfo] Nick name:[" + model.nickName + "]";
            DebugEmptyLogger.Log(logMessage);

            // A nickname change reported by the SDK is copied into the local user info.
            App.my.user_info.ChangeNickname(model.nickName);
        }
    }

    public class NoticeMessageInfoListener : NortatorSDK.INoticeMessageInfoListener
    {
        public void OnNoticeMessage(NortatorSDK.NoticeMessageInfoModel model)
        {
            string logMessage = "[NoticeMessageInfoListener.OnNoticeMessage] code:[" + model.noticeCode + "], Count:[" + model.noticeCount + "], " +
                "Message:[" + model.noticeMessage + "], Seq. No.:[" + model.noticeSeqNo + "], Term:[" + model.noticeTerm + "]";
            // Notices are only logged.
            DebugEmptyLogger.Log(logMessage);
        }
    }

    #endregion
    public class AfterPostFeedListener : NortatorSDK.IAfterPostFeedListener
    {
        public void OnPostFeed(NortatorSDK.ReturnModel model)
        {

            string logMessage = "[AfterPostFeedListener.OnPostFeed]\n return code:[" + model.returnCode + "] " +
                "return message:[" + model.returnMessage + "]";
            DebugEmptyLogger.Log(logMessage);

            // On success, the follow-up depends on the screen on top of the stack. The single-card
            // result pops the open dialog and confirms into ExitFromGacha or ExitFromUpgrade,
            // depending on m_isCardUpgrade. pnl_result_getcard pops, then confirms into Exit. Any
            // other screen only confirms.
            if (model.returnCode == 0)
            {
                /**
                 * SUCCEED Return model.
                 */
                // 가챠에서 화면유지시
                if (App.sm.Peek().pnl_name == "pnl_card_get_result")
                {
                    if (App.sm.PeekComp<ScCardGetResult1>() != null)
                    {
                        if (App.sm.PeekComp<ScCardGetResult1>().m_isCardUpgrade == false)
                        {
                            App.mdm.Pop();
                            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FEED_SUCCESS), App.sm.PeekGobj(), "ExitFromGacha");
                        }
                        else
                        {
                            App.mdm.Pop();
                            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FEED_SUCCESS), App.sm.PeekGobj(),"ExitFromUpgrade");
                        }
                    }
                    else if (App.sm.PeekComp<ScCardGetResult10>() != null)
                    {
                        // The ten-card result confirms into Exit without popping first, unlike the
                        // other result branches.
                        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FEED_SUCCESS), App.sm.PeekGobj(), "Exit");
                    }
                }
                // 가챠결과에서 화면유지시
                else if (App.sm.Peek().pnl_name == "pnl_result_getcard")
                {
                    App.mdm.Pop();
                    App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FEED_SUCCESS), App.sm.PeekGobj(), "Exit");
                }
                // SNS 랭킹에서 화면유지시
                else if (App.sm.Peek().pnl_name == "pnl_facebook")
                {
                    ScFacebook scf = App.sm.PeekComp<ScFacebook>();
                    if (scf != null)
                    {
                        switch (scf.facebook_state)
                        {
                            // The ranking states just confirm. The invite state sends the invite
                            // request instead of showing a dialog. Other states do nothing.
                            case Def.FACEBOOK_UI_STATE.FRIEND_RANKING:
                            case Def.FACEBOOK_UI_STATE.TOTAL_RANKING:
                                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FEED_SUCCESS));
                                break;
                            case Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE:
                                App.lp.Reqfacebookinvite();
                                break;

                        }
                    }
                }
                else
                {
                    App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FEED_SUCCESS));
                }
            }
            else
            {
                // Any nonzero code shows the feed-failed message, whatever screen is open.
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_FAILED));
            }
        }
    }
}
