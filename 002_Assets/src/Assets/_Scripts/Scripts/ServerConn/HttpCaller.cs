/*
 * Sends JSON requests to a server by HTTP POST, one at a time, and hands each reply to a dispatch
 * delegate from a per-frame Update loop. Subclass code queues a request with Send or SecureSend.
 * Update posts the head of req_queue when nothing is in flight, and a chain of async callbacks
 * (request stream, write, response, read) sends the body, AES-encrypted with S_KEY when set, and
 * parses the reply, which may be Snappy-compressed and encrypted, into rep_queue. Update then
 * takes one reply, drops the finished request and calls dispatch_fn. Network errors and timeouts
 * set clean_reason, and the next Update runs Cleanup, which empties both queues and shows a dialog
 * or moves to the title or patch screens.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Snappy.Sharp;
using MiniJSON;
using UnityEngine;

public class HttpCaller
{
    /// <summary>
    /// Per-request state carried as AsyncState through the callback chain. A new instance is made
    /// for the write phase and another for the read phase, so nothing here is shared between them.
    /// </summary>
    public class RequestState
    {
        public StringBuilder RequestData;
        /// <summary>
        /// Accumulates the whole response body across reads; its Length decides whether a reply is
        /// parsed or queued as empty.
        /// </summary>
        public MemoryStream stream;
        public BinaryWriter read_stream;

        /// <summary>
        /// Receives each chunk of the response, at most BUFFER_SIZE bytes per BeginRead.
        /// </summary>
        public byte[] BufferRead;
        public byte[] BufferWrite;
        public HttpWebRequest Request;
        public HttpWebResponse Response;
        public Stream ResponseStream;
        public Stream RequestStream;
        public List<byte[]> bytes_lst;
        public Decoder StreamDecode = System.Text.Encoding.UTF8.GetDecoder();

        public RequestState()
        {
            BufferRead = new byte[HttpCaller.BUFFER_SIZE];
            BufferWrite = null;
            RequestData = new StringBuilder(String.Empty);
            stream = new MemoryStream();
            read_stream = new BinaryWriter(stream);
            Request = null;
            Response = null;
            ResponseStream = null;
            RequestStream = null;
            bytes_lst = null;
        }
    }

    /// <summary>
    /// Chunk size for response reads. A 3000-byte body arrives in reads of 1024, 1024 and 952
    /// bytes, then a 0-byte read that ends the loop.
    /// </summary>
    const int BUFFER_SIZE = 1024;
    /// <summary>
    /// Used as milliseconds on the request and as seconds by Update's own clock, which is checked
    /// from m_dt_last_sent.
    /// </summary>
    const int HTTP_TIMEOUT_SEC = 10;

    /// <summary>
    /// Why the connection must be torn down. Anything other than NO_CLEAN makes the next Update
    /// call Cleanup, which picks a dialog and follow-up per value.
    /// </summary>
    enum CLEAN_REASON
    {
        NO_CLEAN,
        NET_CLOSED,
        DOUBLE_LOGIN,
        SESSION_EXPIRED,
        WRONG_DATA_VERSION,
        NET_CLOSED_30,
        CONNECT_FAILURE,
        LAST_PACKET_IS_NONE,
        NO_SESSIONID_IN_COOKIE,
        CLIENT_VERSION_IS_OLD,
        SERVER_CHECK,
        SERVER_BUSY,
        GENERIC_ERROR,
        GOTO_PATCH,
        NET_CLOSED_GO_TITLE,
        QUIT_PROGRAM,
        DISPATCH_FAIL,
    }

    protected struct ReqInfo
    {
        public int packet_id;
        public string url;
        public string json_str;
        public bool is_secure;
        /// <summary>
        /// Snapshot of send_queue_seq at enqueue time; Post copies it to send_seq when the request
        /// is actually posted.
        /// </summary>
        public int send_queue_seq;
    }

    protected struct RepInfo
    {
        public int packet_id;
        public object json_obj;
    }

    protected delegate void DispatchFn(int packet_id, object obj);

    /// <summary>
    /// Counts retries of the head request after a protocol violation or a DISPATCH timeout; a third
    /// retry is the last, and a processed reply resets it to 0.
    /// </summary>
    private int ReceiveFailureRetry = 0;
    /// <summary>
    /// Session key. While null, bodies go out as plain ASCII and replies are read as text; once
    /// set, both directions use AES.
    /// </summary>
    protected byte[] S_KEY;
    /// <summary>
    /// The request that was in flight at a general timeout, kept so a late reply to it can be
    /// recognised and discarded.
    /// </summary>
    ReqInfo timeout_packet;
    bool time_out;
    protected DispatchFn dispatch_fn;
    /// <summary>
    /// Written from network callbacks and timeouts, read in Update; Cleanup resets it to NO_CLEAN
    /// at the end.
    /// </summary>
    CLEAN_REASON clean_reason;
    public int send_seq;
    public int send_queue_seq;
    public bool is_sended_login;
    public bool last_send_secure;
    public string last_jstr;
    public string error_dscr;
    public int send_login_count;
    /// <summary>
    /// Set where a ROLLING request fails so that Update turns the loading indicator off on the
    /// update loop.
    /// </summary>
    private bool loading_off = false;
    public bool dispatched;

    static System.Net.Security.RemoteCertificateValidationCallback avl;

    public string server_url = GS.TALLENO_SERVER_URL;
    public string s_server_url = GS.S_TALLENO_SERVER_URL;
    public string log_url = string.Empty;
    public int log_flag = 1;
    private CookieContainer cc = new CookieContainer();
    /// <summary>
    /// DateTime.MinValue means no request is in flight; any other value is when the head request
    /// was posted and starts the timeout clock.
    /// </summary>
    DateTime m_dt_last_sent = DateTime.MinValue;
    /// <summary>
    /// The head is the request in flight. It stays queued until its reply is handled in Update, so
    /// the callbacks can Peek it for its body and type.
    /// </summary>
    Queue<ReqInfo> req_queue = new Queue<ReqInfo>();
    /// <summary>
    /// Filled from async callback threads and drained in Update, so every access takes a lock on
    /// it.
    /// </summary>
    Queue<RepInfo> rep_queue = new Queue<RepInfo>();

    public int processed_seq = -1;

    GS.PACKET_TYPE last_packet_type = GS.PACKET_TYPE.LOGIN;

    //----------------------------------------------------------------------------
    public HttpCaller()
    {
        // Sets process-wide defaults for every HttpWebRequest: certificates are accepted only when
        // there is no SSL policy error, and POST bodies are sent without waiting for a
        // 100-Continue reply.
        ServicePointManager.ServerCertificateValidationCallback
        = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        ServicePointManager.Expect100Continue = false;

    }
    //----------------------------------------------------------------------------
    protected void Send(int packet_id, string url, string json_str)
    {
        req_queue.Enqueue(new ReqInfo { packet_id = packet_id, url = url, json_str = json_str, send_queue_seq = send_queue_seq });

        // Only LOGIN and ACTION advance the counter. With send_queue_seq at 5, an ACTION is
        // stamped 5 and the counter becomes 6; a following request of another type is stamped 6
        // and the counter stays 6.
        switch ((GS.PACKET_TYPE)packet_id)
        {
            case GS.PACKET_TYPE.LOGIN:
            case GS.PACKET_TYPE.ACTION:
                ++send_queue_seq;
                break;
        }
    }
    /// <summary>
    /// Same as Send, but the request is flagged so ProcReqQueue posts it to s_server_url instead of
    /// server_url.
    /// </summary>
    protected void SecureSend(int packet_id, string url, string json_str)
    {
        req_queue.Enqueue(new ReqInfo
        {
            is_secure = true,
            packet_id = packet_id,
            url = url,
            json_str = json_str,
            send_queue_seq = send_queue_seq
        });
        switch ((GS.PACKET_TYPE)packet_id)
        {
            case GS.PACKET_TYPE.LOGIN:
            case GS.PACKET_TYPE.ACTION:
                ++send_queue_seq;
                break;
        }
    }
    //----------------------------------------------------------------------------
    private void Post(string url, bool is_encrypt = false)
    {
        HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
        httpRequest.Method = "POST";
        // Sharing one container across requests keeps any session cookies set by the server for
        // later requests.
        httpRequest.CookieContainer = this.cc;
        httpRequest.KeepAlive = true;
        httpRequest.Timeout = HTTP_TIMEOUT_SEC * 1000;

        try
        {
            // The caller only posts when req_queue is non-empty, so Peek returns the request being
            // sent.
            var info = req_queue.Peek();
            switch ((GS.PACKET_TYPE)info.packet_id)
            {
                case GS.PACKET_TYPE.LOGIN:
                case GS.PACKET_TYPE.ACTION:
                    // send_seq moves only when a LOGIN or ACTION is actually posted, not when it
                    // is queued.
                    send_seq = info.send_queue_seq;
                    break;
            }
            // Later failures are judged by this type: ProcessWebException and ProcTimeOut treat
            // DISPATCH and ROLLING differently.
            last_packet_type = (GS.PACKET_TYPE)info.packet_id;
            DebugEmptyLogger.Log("Post : " + last_packet_type);
            httpRequest.BeginGetRequestStream(new AsyncCallback(this.AsyncGetRequestStream), httpRequest);

        }
        catch (WebException x)
        {
            ProcessWebException(x);
        }
        catch (Exception x)
        {
            DebugEmptyLogger.Log(x);
        }
    }
    //----------------------------------------------------------------------------
    private void AsyncGetRequestStream(IAsyncResult asynchronousResult)
    {
        // EndGetRequestStream
        HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
        var info = req_queue.Peek();
        // Packet id 1 is always sent as ASCII; other ids are encrypted, but only once S_KEY is
        // set.
        bool is_encrypt = (info.packet_id != 1);
        string json_str = info.json_str;

        try
        {
            // End the operation
            Stream stream = request.EndGetRequestStream(asynchronousResult);
            RequestState request_state = new RequestState();
            request_state.Request = request;
            request_state.RequestStream = stream;

            if (is_encrypt && S_KEY != null)
            {
                request_state.BufferWrite = EncryptAes(json_str, S_KEY);
            }
            else
            {
                request_state.BufferWrite = GetBytes(json_str);
            }

            // The body is written asynchronously; AsyncWriteCallBack finishes the write and asks
            // for the response.
            stream.BeginWrite(request_state.BufferWrite, 0, request_state.BufferWrite.Length, new AsyncCallback(this.AsyncWriteCallBack), request_state);
        }
        catch (WebException x)
        {
            ProcessWebException(x);
        }
        catch (Exception x)
        {
            DebugEmptyLogger.Log(x);
        }
    }
    //----------------------------------------------------------------------------
    private void AsyncWriteCallBack(IAsyncResult ar)
    {
        try
        {
            // 다 기록했을때 호출 된다.
            RequestState request_state = (RequestState)ar.AsyncState;
            Stream RequestStream = request_state.RequestStream;
            RequestStream.EndWrite(ar);
            // The request stream is closed before BeginGetResponse so that the request body is
            // complete.
            RequestStream.Close();
            DebugEmptyLogger.Log(">AsyncWriteCallBack : ");

            // 결과 왔다.
            var result = request_state.Request.BeginGetResponse(new AsyncCallback(this.AsyncRepCallback), request_state.Request);
            DebugEmptyLogger.Log(result);
        }
        catch (WebException x)
        {
            ProcessWebException(x);
        }
        catch (Exception x)
        {
            DebugEmptyLogger.Log(x);
        }
    }
    //----------------------------------------------------------------------------
    private void AsyncRepCallback(IAsyncResult asynchronousResult)
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
            HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asynchronousResult);

            // Start reading data from the response stream
            RequestState request_state = new RequestState();
            request_state.Request = request;
            request_state.Response = response;

            Stream responseStream = response.GetResponseStream();
            request_state.ResponseStream = responseStream;

            // Begin reading contents of the response data
            responseStream.BeginRead(request_state.BufferRead, 0, HttpCaller.BUFFER_SIZE, new AsyncCallback(this.AsyncReadCallBack), request_state);

        }
        catch (WebException ex)
        {
            ProcessWebException(ex);
        }
        catch (Exception ex)
        {
            DebugEmptyLogger.LogError("Exception : " + ex);
        }

    }
    //----------------------------------------------------------------------------
    private void AsyncReadCallBack(IAsyncResult ar)
    {
        try
        {
            RequestState request_state = (RequestState)ar.AsyncState;
            Stream responseStream = request_state.ResponseStream;

            // Read the data.
            int bytes_read_count = responseStream.EndRead(ar);

            // A positive count means more data may follow, so the same callback is scheduled
            // again; a count of 0 marks the end of the body.
            if (bytes_read_count > 0)
            {
                // The chunk is handed to read_stream, which writes into stream; stream's Length is
                // checked once the body is complete.
                request_state.read_stream.Append(request_state.BufferRead, bytes_read_count);
                DebugEmptyLogger.Log(request_state.read_stream.ToString());

                // get more data
                responseStream.BeginRead(request_state.BufferRead, 0, HttpCaller.BUFFER_SIZE, new AsyncCallback(this.AsyncReadCallBack), request_state);
            }
            else
            {
                request_state.read_stream.Flush();

                if (request_state.stream.Length > 0)
                {
                    byte[] bytes;

                    // 압축 여부 체크
                    if (request_state.Response.Headers["Compressed"] != null && request_state.Response.Headers["Compressed"].Equals("1"))
                    {
                        var Snappy = new SnappyDecompressor();
                        bytes = Snappy.Decompress(request_state.stream.ToArray(), 0, request_state.stream.ToArray().Length);
                        DebugEmptyLogger.LogError("is compressed");
                    }
                    else
                    {
                        bytes = request_state.stream.ToArray();
                        DebugEmptyLogger.LogError("is not compressed");
                    }

                    string jstr;
                    // Decryption depends only on whether S_KEY is set, not on which packet was
                    // sent.
                    if (S_KEY == null)
                    {
                        jstr = System.Text.Encoding.Default.GetString(bytes);
                    }
                    else
                    {
                        jstr = Decrypt(bytes, S_KEY);
                    }

                    // MiniJSON returns lists and dictionaries; Update expects a list of
                    // dictionaries, each with a cmd entry.
                    object obj = Json.Deserialize(jstr);

                    lock (rep_queue) rep_queue.Enqueue(new RepInfo { packet_id = 1, json_obj = obj });
                    DebugEmptyLogger.Log(DateTime.Now + " : HttpCaller>async : " + jstr);
                }
                else
                {
                    // An empty body still queues a default reply (packet_id 0, json_obj null), so
                    // Update completes the request and calls dispatch_fn with it.
                    lock (rep_queue) rep_queue.Enqueue(new RepInfo());
                    DebugEmptyLogger.Log("body value is 0");
                }

                // return OK
                responseStream.Close();
            }
        }
        catch (WebException x)
        {
            ProcessWebException(x);
        }
        catch (Exception ex)
        {
            DebugEmptyLogger.LogError("Exception : " + ex);
        }
    }
    //----------------------------------------------------------------------------
    private void ProcessWebException(WebException e)
    {
        DebugEmptyLogger.LogError("WebException : " + e);

        DebugEmptyLogger.Log("ProcessWebException : " + last_packet_type);
        // A failed DISPATCH request skips the status checks and sends the player to patching.
        if (last_packet_type == GS.PACKET_TYPE.DISPATCH)
        {
            clean_reason = CLEAN_REASON.GOTO_PATCH;
            return;
        }

        // A failed ROLLING request is dropped quietly: the head request is removed, the sender is
        // marked idle and only the loading indicator is turned off.
        if (last_packet_type == GS.PACKET_TYPE.ROLLING)
        {
            ReceiveFailureRetry = 0;
            req_queue.Dequeue();
            m_dt_last_sent = DateTime.MinValue;
            clean_reason = CLEAN_REASON.NO_CLEAN;
            loading_off = true;
            return;
        }

        switch (e.Status)
        {
            // Tcp 연결되지 않은 경우 아래 예외가 난다
            case WebExceptionStatus.NameResolutionFailure:
            case WebExceptionStatus.ConnectFailure:
                {
                    DebugEmptyLogger.Log("[WebException]Connect Fail.");
                    clean_reason = CLEAN_REASON.CONNECT_FAILURE;
                    break;
                }
            default:
                {
                    // HTTP 응답 코드가 오지 않은 경우 아래 예외가 난다. 재전송 필요... 쌓여 있는 req_queue에 있는 정보 가지고... 

                    if (ReceiveFailureRetry < 3 && e.Status == WebExceptionStatus.ServerProtocolViolation)
                    {
                        ReceiveFailureRetry++;
                        ProcReqQueue();
                    }
                    else
                    {
                        var response = (HttpWebResponse)e.Response;
                        // Without a response there is no status code, so clean_reason stays as it
                        // was.
                        if (response == null)
                        {
                            break;
                        }
                        // The server reports session and maintenance states through these status
                        // codes. A code not listed leaves clean_reason unchanged and only logs it.
                        switch ((int)response.StatusCode)
                        {
                            case 994: // DOUBLE_SESSION
                                {
                                    DebugEmptyLogger.Log("[WebException]Double login.");
                                    clean_reason = CLEAN_REASON.DOUBLE_LOGIN;
                                    break;
                                }
                            case 999: // SESSION_EXPIRED
                                {
                                    DebugEmptyLogger.Log("[WebException]Session expired.");
                                    clean_reason = CLEAN_REASON.SESSION_EXPIRED;
                                    break;
                                }
                            case 998: // WRONG_DATA_VERSION
                                {
                                    DebugEmptyLogger.Log("[WebException]Data version is not match.");
                                    clean_reason = CLEAN_REASON.WRONG_DATA_VERSION;
                                    break;
                                }
                            case 997: // NET_CLOSED_30
                                {
                                    DebugEmptyLogger.Log("[WebException]Long time over.");
                                    clean_reason = CLEAN_REASON.NET_CLOSED_30;
                                    break;
                                }
                            case 996: // LAST_PACKET_IS_NONE
                                {
                                    DebugEmptyLogger.Log("[WebException]Last packet is none.");
                                    clean_reason = CLEAN_REASON.LAST_PACKET_IS_NONE;
                                    break;
                                }
                            case 995: // NO_SESSIONID_IN_COOKIE
                                {
                                    DebugEmptyLogger.Log("[WebException]SessionID did not exist in cookie.");
                                    clean_reason = CLEAN_REASON.NO_SESSIONID_IN_COOKIE;
                                    break;
                                }
                            case 992: // WEBCODE_UNDER_MAINTENANCE
                            case 502: // SERVER MAINTENANCE PROCESS
                                {
                                    DebugEmptyLogger.Log("[WebException]Server Check.");
                                    clean_reason = CLEAN_REASON.SERVER_CHECK;
                                    break;
                                }
                            case 993: // WEBCODE_VERSION_IS_OLD
                                {
                                    DebugEmptyLogger.Log("[WebException]Client version is old.");
                                    clean_reason = CLEAN_REASON.CLIENT_VERSION_IS_OLD;
                                    break;
                                }
                            case 991: // SERVER BUSY (Patch in progress)
                                {
                                    DebugEmptyLogger.Log("[WebException]Server busy.");
                                    clean_reason = CLEAN_REASON.SERVER_BUSY;
                                    break;
                                }
                            case 990: // WEBCODE_ERROR
                                {
                                    DebugEmptyLogger.Log("[WebException]Generic error.");
                                    clean_reason = CLEAN_REASON.GENERIC_ERROR;
                                    // The server's status description becomes the text of the
                                    // GENERIC_ERROR dialog in Cleanup.
                                    error_dscr = response.StatusDescription;
                                    DebugEmptyLogger.Log(error_dscr);
                                    break;
                                }
                            case 988: // END_THE_PROGRAM_TO_REQUEST
                                {
                                    DebugEmptyLogger.Log("[WebException]End the program to request.");
                                    clean_reason = CLEAN_REASON.QUIT_PROGRAM;
                                    break;
                                }
                        }
                        DebugEmptyLogger.Log((int)response.StatusCode);
                    }
                    break;
                }
        }
    }
    //----------------------------------------------------------------------------
    public void Update()
    {
        // Posting only when m_dt_last_sent is MinValue keeps one request in flight at a time.
        if (req_queue.Count > 0 && m_dt_last_sent == DateTime.MinValue)
        {
            ProcReqQueue();
        }

        if (req_queue.Count > 0 && m_dt_last_sent != DateTime.MinValue)
        {
            // A request posted at 12:00:00 times out on the first Update after 12:00:10.
            DateTime timeout = m_dt_last_sent.AddSeconds(HTTP_TIMEOUT_SEC);
            DateTime now = DateTime.Now;

            if (timeout < now)
            {
                ProcTimeOut();
            }
        }

        // Cleanup runs here, on the update loop, because clean_reason is usually set from a
        // network callback thread.
        if ((int)clean_reason != (int)CLEAN_REASON.NO_CLEAN)
        {
            Cleanup();
        }

        if (loading_off)
        {
            loading_off = false;
            App.loading.Off();
        }

        int rep_count;
        lock (rep_queue) rep_count = rep_queue.Count;
        if (rep_count == 0)
        {
            return;
        }

        // After a general timeout, the first reply to arrive may be the late answer to
        // timeout_packet. cmd values are compared without their first character, so "Xabc" and
        // "Yabc" match; a match discards that reply, otherwise it is handled normally below.
        if (time_out)
        {
            object json;
            lock (rep_queue) json = rep_queue.Peek().json_obj;

            var reqs = json as List<object>;

            // A reply that is not a list is treated as empty and so counts as not found.
            foreach (var req in reqs ?? new List<object>())
            {
                var reqDic = req as Dictionary<string, object>;
                string res_cmd = reqDic.Get<string>("cmd");
                string res_head_cmd = res_cmd.Substring(1);

                var query = MiniJSON.Json.Deserialize(timeout_packet.json_str);
                var queryDic = query as Dictionary<string, object>;
                string req_cmd = queryDic.Get<string>("cmd");
                string req_head_cmd = req_cmd.Substring(1);

                // Found.
                if (res_head_cmd == req_head_cmd)
                {
                    timeout_packet.url = string.Empty;
                    lock (rep_queue) rep_queue.Dequeue();
                    time_out = false;

                    return;
                }
            }

            // Not found.
            timeout_packet.url = string.Empty;
            time_out = false;
        }

        App.loading.Off();
        RepInfo info;
        lock (rep_queue) info = rep_queue.Dequeue();

        // A reply was received, so the retry budget for the next request starts over.
        ReceiveFailureRetry = 0;

        // The finished request leaves the queue only when a reply is handled, and only then is the
        // sender marked idle for the next post. If Cleanup has already emptied req_queue, the
        // reply is dropped without dispatch.
        if (req_queue.Count > 0)
        {
            req_queue.Dequeue();
            m_dt_last_sent = DateTime.MinValue;
            dispatch_fn(info.packet_id, info.json_obj);
        }
    }
    //----------------------------------------------------------------------------
    private void ProcTimeOut()
    {
        DebugEmptyLogger.Log("HTTP TIME OUT===================================================");

        if (last_packet_type == GS.PACKET_TYPE.ROLLING)
        {
            ReceiveFailureRetry = 0;
            req_queue.Dequeue();
            m_dt_last_sent = DateTime.MinValue;
            clean_reason = CLEAN_REASON.NO_CLEAN;
            loading_off = true;
        }
        else if (last_packet_type == GS.PACKET_TYPE.DISPATCH)
        {
            // A DISPATCH request is re-posted up to three times before its failure sends the
            // player to patching.
            if (ReceiveFailureRetry < 3)
            {
                ReceiveFailureRetry++;
                ProcReqQueue();
            }
            else
            {
                clean_reason = CLEAN_REASON.DISPATCH_FAIL;
                Cleanup();
            }
        }
        else
        {
            // For every other type the session is treated as lost. The timed-out request is kept
            // so that Update can drop a late reply to it.
            clean_reason = CLEAN_REASON.NET_CLOSED;
            time_out = true;
            timeout_packet = req_queue.Peek();
            // rep_queue 늦게 올수 도 있으니까... req_queue는 초기화 하지 말고... 처리해 줘야 한다.

            Cleanup();
        }
    }
    //----------------------------------------------------------------------------
    private void ProcReqQueue()
    {
        // Both callers make sure req_queue is non-empty; Peek throws if it is empty.
        var info = req_queue.Peek();
        m_dt_last_sent = DateTime.Now;

        if (rep_queue.Count == 0 && m_dt_last_sent == DateTime.MinValue)
        {
            return;
        }

        bool is_encrypt = (info.packet_id != 1);

        if (info.is_secure)
        {
            var url = s_server_url + info.url;
            DebugEmptyLogger.Log(DateTime.Now + " : HttpCaller>Send : " + url + ", " + info.json_str);
            Post(url, is_encrypt);
        }
        else
        {
            var url = server_url + info.url;
            DebugEmptyLogger.Log(DateTime.Now + " : HttpCaller>Send : " + url + ", " + info.json_str);
            Post(url, is_encrypt);
        }
    }
    //----------------------------------------------------------------------------
    public void CloseNet()
    {
        App.my.ResetUserID();

        S_KEY = null;
        send_seq = 0;
        send_queue_seq = 0;
        is_sended_login = false;
        dispatched = false;

        NortatorContainer.logged_in = false;

        GoRollingNoticeManager.Inst.Set_Start(false);
        App.mdm.PopAll();
    }
    //----------------------------------------------------------------------------
    public void GotoTitle()
    {
        App.input.Off(INPUT_STATUS.CALLER_GOTO_TITLE);

        App.sm.PopAll();
        App.sm.PushCom<ScMD5>("pnl_md5_check", null);

        App.input.On(INPUT_STATUS.CALLER_GOTO_TITLE);
    }
    //----------------------------------------------------------------------------
    private void Cleanup()
    {
        req_queue.Clear();
        lock (rep_queue) rep_queue.Clear();
        // DispatchTime을 강제로 리셋한다. 이렇게 하지 않으면 새 메세지를 보낼 때 Update에서 req_queue.Count가 1이상일 때 받을 수 있다.
        m_dt_last_sent = DateTime.MinValue;

        // 새로고침을 해야 함
        App.loading.Cleanup();

        // GOTO_PATCH does not close the session or show a dialog; it starts patching on the ScMD5
        // scene and returns at once.
        if (clean_reason == CLEAN_REASON.GOTO_PATCH)
        {
            App.sm.PeekComp<ScMD5>().StartPatch(App.patch.CurPatchType);
            clean_reason = CLEAN_REASON.NO_CLEAN;
            return;
        }


        switch (clean_reason)
        {
            case CLEAN_REASON.SESSION_EXPIRED:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40f);
                    dlg.AddOutEndEvent(GotoTitle);
                break;
            }
            case CLEAN_REASON.DOUBLE_LOGIN:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONNECT_SAME_ID), -40f);
                    dlg.AddOutEndEvent(GotoTitle);
                break;
            }
            case CLEAN_REASON.NET_CLOSED:
            {
                // A timeout on a DISPATCH request shows no dialog; the session is left open, since
                // CloseNet is not called for NET_CLOSED.
                if (last_packet_type != GS.PACKET_TYPE.DISPATCH)
                {
                    var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UNSTABLE_NETWORK), -40f);
                        dlg.AddOutEndEvent(ConnectionFail);
                }
                break;
            }
            case CLEAN_REASON.WRONG_DATA_VERSION:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.VERSION_UP_NEED_PATCH), -40f);
                    dlg.AddOutEndEvent(GotoTitle);
                break;
            }
            case CLEAN_REASON.NET_CLOSED_30:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NET_CLOSED_30), -40f);
                    dlg.AddOutEndEvent(GotoTitle);
                break;
            }
            // A failed connection also keeps the session open and, when its dialog closes, lets
            // ConnectionFail decide between re-enabling login and asking for the last packet
            // sequence.
            case CLEAN_REASON.CONNECT_FAILURE:
            {
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONNECTION_FAILED), -40f);
                    dlg.AddOutEndEvent(ConnectionFail);
                break;
            }
            case CLEAN_REASON.LAST_PACKET_IS_NONE:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NET_CLOSED_30), -40f);
                    dlg.AddOutEndEvent(GotoTitle);
                break;
            }
            case CLEAN_REASON.NO_SESSIONID_IN_COOKIE:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SESSIONID_IN_COOKIE), -40f);
                    dlg.AddOutEndEvent(GotoTitle);
                break;
            }
            case CLEAN_REASON.CLIENT_VERSION_IS_OLD:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CLIENT_VERSION_IS_OLD), -40f);
                    dlg.AddOutEndEvent(GotoTitle);
                break;
            }
            case CLEAN_REASON.SERVER_CHECK:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_CHECK), -40f);
                    dlg.AddOutEndEvent(ConnectionFail);
                break;
            }
            case CLEAN_REASON.SERVER_BUSY:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_BUSY), -40f);
                    dlg.AddOutEndEvent(ConnectionFail);
                break;
            }
            case CLEAN_REASON.GENERIC_ERROR:
            {
                CloseNet();
                var dlg = App.mdm.Confirm(error_dscr, -40f);
                    dlg.AddOutEndEvent(ConnectionFail);
                break;
            }
            case CLEAN_REASON.NET_CLOSED_GO_TITLE:
            {
                CloseNet();
                GotoTitle();
                break;
            }
            case CLEAN_REASON.QUIT_PROGRAM:
            {
                // The title is loaded first, and the program quits only when the dialog closes.
                CloseNet();
                GotoTitle();
                var dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FIND_CLIENT_ERROR_QUIT_GAME), -40f);
                    dlg.AddOutEndEvent(Quit);
                break;
            }
            case CLEAN_REASON.DISPATCH_FAIL:
            {
                App.sm.PeekComp<ScMD5>().StartPatch(App.patch.CurPatchType);
                break;
            }
        }

        // Reset last so the next Update does not run Cleanup again for the same reason.
        clean_reason = CLEAN_REASON.NO_CLEAN;

        DebugEmptyLogger.Log("HTTPCaller is cleaned up...");
    }

    private void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Called when a connection dialog closes. Login is re-enabled whenever a title scene is on
    /// top; without one, the last packet sequence is requested only if no login was pending.
    /// </summary>
    private void ConnectionFail()
    {
        DebugEmptyLogger.Log("ConnectionFail : " + is_sended_login);
        if (is_sended_login)
        {
            is_sended_login = false;
            var sc = App.sm.PeekComp<ScTitle>();

            if (sc != null)
            {
                sc.EnableLogin();
            }
        }
        else
        {
            var sc = App.sm.PeekComp<ScTitle>();
            if (sc != null)
            {
                sc.EnableLogin();
            }
            else
            {
                App.lp.ReqLastPacketSeq();
            }
        }
    }
    //----------------------------------------------------------------------------
    public void NetCloseGoTitle()
    {
        clean_reason = CLEAN_REASON.NET_CLOSED_GO_TITLE;
        Cleanup();
    }
    //----------------------------------------------------------------------------
    private byte[] EncryptAes(string input, byte[] key)
    {
        while (Encoding.UTF8.GetByteCount(input) % 16 != 0)
        {
            input += " ";
        }

        byte[] encrypted = null;

        using (Aes myAes = Aes.Create())
        {
            myAes.Mode = CipherMode.CBC;
            myAes.Padding = PaddingMode.None;
            myAes.Key = key;

            // The IV is all zero bytes, so the same key and text always give the same output.
            ICryptoTransform encryptor = myAes.CreateEncryptor(myAes.Key, new byte[16]);

            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter sw = new StreamWriter(cs))
                    {
                        sw.Write(input);
                    }

                    // The array is read after the writer is disposed, which flushes the last block
                    // into ms.
                    encrypted = ms.ToArray();
                }
            }
        }

        return encrypted;
    }

    /// <summary>
    /// Reverses EncryptAes with the same key and IV. With no padding mode, the spaces added before
    /// encryption remain at the end of the returned text.
    /// </summary>
    private string Decrypt(byte[] cyper, byte[] key)
    {
        string plaintext = null;

        using (Aes myAes = Aes.Create())
        {
            myAes.Mode = CipherMode.CBC;
            myAes.Padding = PaddingMode.None;
            myAes.Key = key;

            ICryptoTransform decryptor = myAes.CreateDecryptor(myAes.Key, new byte[16]);

            using (MemoryStream ms = new MemoryStream(cyper))
            {
                using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader sr = new StreamReader(cs))
                    {
                        plaintext = sr.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;
    }

    /// <summary>
    /// Characters outside ASCII cannot be kept here; the encoder substitutes them.
    /// </summary>
    private byte[] GetBytes(string str)
    {
        return System.Text.Encoding.ASCII.GetBytes(str);
    }
}
