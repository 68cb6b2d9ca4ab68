/*
 * Keeps a queue of notice strings that persists across scenes. While started, Update asks the
 * server for notices every cooltime seconds through App.lp. Insert_Msg turns a response into
 * strings: public notices are queued as they are, and rolling notices are formatted by type from
 * locale templates. Consumers should check Has_Msg before calling PopMsg.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoRollingNoticeManager : MonoBehaviour {
	static GoRollingNoticeManager			s_inst;
	public static GoRollingNoticeManager	Inst	{ get { return s_inst; } }
	
	Queue<string>	msg_queue							= new Queue<string>();
	
	/// <summary>
	/// Polling interval in seconds. With 0, a request is sent every frame while started.
	/// </summary>
	float cooltime;
	float total_time;
	bool start;
	
	public bool Has_Msg()
	{
		return msg_queue.Count > 0;
	}
	
	/// <summary>
	/// Stopping does not reset total_time, so a restart continues from the time already
	/// accumulated.
	/// </summary>
	public void Set_Start( bool _start )
	{
		start = _start;
	}
	
	public void Set_CoolTime( float time )
	{
		cooltime = time;
	}
		
	void Awake() 
	{
		s_inst = this;
		
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () 
	{
	}	

	void SendReqNoticeMsg()
	{
		App.lp.ReqRollingNotice();
	}

	/// <summary>
	/// Expects "public_notice" to be a list of strings and "rolling_notice" to be a list of [type,
	/// params] pairs.
	/// </summary>
	public void Insert_Msg( Dictionary<string, object> data )
	{
		var public_notice = data.Get<List<object>>("public_notice");
		var rolling_notice = data.Get<List<object>>("rolling_notice");
		
		foreach( string msg in public_notice )
		{
			msg_queue.Enqueue(msg);
		}
	
		foreach( List<object> rolling in rolling_notice )
		{
			int type = rolling.Get<int>(0);
			var rolling_params = rolling.Get<List<object>>(1);
	
			// Unknown types leave this empty, and the empty string is still queued.
			string msg = string.Empty;
			
			switch(type)
			{
			case 1 :	// 스카웃 
			{
				// 어카운트 닉네임, 플레이어 애칭, 레어리티, 카드명	
				
				string acc_nick			= rolling_params.Get<string>(0);
				string character_name	= rolling_params.Get<string>(1);
				string rarity			= rolling_params.Get<string>(2);
				string card_id			= rolling_params.Get<string>(3); 

				// Rarity and card id arrive as strings and are converted to integers before their
				// lookups.
				string rarity_locale	= App.fn.GetRarityLocale((Def.RARITY)System.Convert.ToInt32(rarity));
				string card_name		= App.fn.GetCardName(System.Convert.ToInt32(card_id));
			
				// The locale template is chosen by the type number, and its placeholders {0} to
				// {3} take the values in this order.
				msg	= string.Format(App.db.GetLocale( LOCALE_DB.LT.MESSAGE_LOCALE, type ),
								acc_nick, 
								character_name,
								rarity_locale,
								card_name);
				break;
			}				
			case 2 : // 조각 카드 
			{
				string acc_nick		= rolling_params.Get<string>(0);
				string character_name = rolling_params.Get<string>(1);

				msg	= string.Format(App.db.GetLocale( LOCALE_DB.LT.MESSAGE_LOCALE, type ),
													acc_nick, character_name);
				break;	
			}					
			case 3: // 연마 
			{
				string acc_nick = rolling_params.Get<string>(0);
				string character_name = rolling_params.Get<string>(1);
				string skill_id = rolling_params.Get<string>(2);
					
				// The second parameter is converted to an integer and looked up as a card name.
				string character	= App.fn.GetCardName(System.Convert.ToInt32(character_name));
				string skill		= App.db.GetLocale( LOCALE_DB.LT.SKILL_NAME_LOCALE, System.Convert.ToInt32(skill_id) );
				
				msg	= string.Format(App.db.GetLocale( LOCALE_DB.LT.MESSAGE_LOCALE, type ),
													acc_nick, character, skill);
				break;
			}					
			case 4 : // 인연 레벨 업 
			{		
				string acc_nick		= rolling_params.Get<string>(0);
				string name			= rolling_params.Get<string>(1);
					
				string character_name = App.fn.GetCardName(System.Convert.ToInt32(name));

				msg	= string.Format(App.db.GetLocale( LOCALE_DB.LT.MESSAGE_LOCALE, type ),
													acc_nick, character_name);
				break;
			}
			case 5 : // 길드 레벨 
			{
				string acc_nick	= rolling_params.Get<string>(0);
				string title	= rolling_params.Get<string>(1);

				msg	= string.Format(App.db.GetLocale( LOCALE_DB.LT.MESSAGE_LOCALE, type ),
													acc_nick, title);			
				break;
			}
			case 6 : // DLC
			{
				string acc_nick	= rolling_params.Get<string>(0);
				string character_id	= rolling_params.Get<string>(1);
				
				string character_name = App.fn.GetCardName(System.Convert.ToInt32(character_id));
				
				msg	= string.Format(App.db.GetLocale( LOCALE_DB.LT.MESSAGE_LOCALE, type ),
												acc_nick,	character_name);
				break;
			}
			case 10 : // 비욜의 숲 
			{
				string acc_nick	= rolling_params.Get<string>(0);
				string character_id	= rolling_params.Get<string>(1);
				
				string character_name = App.fn.GetCardName(System.Convert.ToInt32(character_id));

				msg	= string.Format(App.db.GetLocale( LOCALE_DB.LT.MESSAGE_LOCALE, type ),
												acc_nick,	character_name);
				break;
			}
			case 11:		// 시그마 배틀 
				{
				string acc_nick = rolling_params.Get<string>(0);
				string reward = rolling_params.Get<string>(1);
				//메시지 구성
				msg = string.Format(App.db.GetLocale(LOCALE_DB.LT.MESSAGE_LOCALE, type),
					acc_nick, reward);
				}
				break;

            // 시그마 프로필 달성 시 서버에서 롤링 공지를 보내지 않으므로,
            // 클라에서 이미지를 띄우기 위해 직접 메시지를 구성함. (카드명은 params의 3번 째.)
            case 30003:
                // Builds a raw, space-separated string that begins with the type code instead of
                // using a template; for example, params [x,"a","b","c"] give "30003 a b c".
                string cc_opponent = rolling_params.Get<string>(3);

                msg = "30003 " + rolling_params.Get<string>(1)
                    + " " + rolling_params.Get<string>(2) + " " + cc_opponent;
                break;
			case 30004:
				// Gives "30004 " followed by the second and third parameters; for example,
				// [x,"a","b"] gives "30004 a b".
				string chr_cc_id = rolling_params.Get<string>(2);
                msg = "30004 " + rolling_params.Get<string>(1) + " " + chr_cc_id;
				break;
				

			default :
				DebugEmptyLogger.Log("wrong msg type!!");
				break;	
			}

			msg_queue.Enqueue( msg );
		}
	}

	// Update is called once per frame
	void Update () 
	{	
		// Nothing accumulates until Set_Start(true) is called.
		if( start == false ) return;
		
		total_time += Time.deltaTime;
		
		// With cooltime 5 at 60 frames per second, a request goes out about every 300 frames. The
		// timer then restarts from zero, dropping any overshoot.
		if( total_time >= cooltime )
		{
			SendReqNoticeMsg();
			
			total_time = 0f;	
		}
	}
	
	public string PopMsg()
	{
		// Dequeue throws when the queue is empty, so check Has_Msg first.
		return msg_queue.Dequeue();
	}
}
