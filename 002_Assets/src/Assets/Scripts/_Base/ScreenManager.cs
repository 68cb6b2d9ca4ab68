using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class ScreenManager
{
	#region 멤버
	Stack<ScreenItem> m_screen_stack = new Stack<ScreenItem>();		// 화면내에 Stack
	#endregion

	public Dictionary<string, object> material_ctx = new Dictionary<string, object>();	// 재료 선택하러 나갈때 넘겨주어야 하는정보

	#region 접근자
	public int Count
	{
		get { return m_screen_stack.Count; }
	}
	#endregion

	#region 함수
	/// <summary>
	/// 패널 이름으로 Stack검색
	/// </summary>
	/// <param name="pnl_name"></param>
	/// <returns></returns>
	public bool HasPnl(string pnl_name)
	{
		for( int i = 0; i < m_screen_stack.Count; ++i ) {
			if( m_screen_stack.ElementAt( i ).pnl_name.Equals( pnl_name ) ) {
				return true;
			}
		}
		return false;
	}

	// 메인화면 별도 처리때문에 생김
	// 메인의 pnl_main_main, pnl_main_friends, pnl_main_takashi 는 변경 되어도 전부 같은 panel로 처리 되어야 한다
	string ConvPN( string pnl_name )
	{
		return IsMainPnl( pnl_name ) ? "pnl_main_slide" : pnl_name;
	}

	/// <summary>
	/// Every "pnl_main_" name counts as one screen, so pushing the current screen returns the top
	/// item unchanged and ignores ctx. On an empty stack the current name is empty and the first
	/// push has no from item.
	/// </summary>
	public ScreenItem Push( string pnl_name, Dictionary<string, object> ctx = null )
	{
		// 라이브러리에서 마이페이지 대화시 오류 수정
		string pnl_name_cur = ConvPN( GetCurScreenName() );
		if( pnl_name_cur == ConvPN( pnl_name ) )
			return m_screen_stack.Peek();
	
		ScreenItem from =  m_screen_stack.Count > 0 ? m_screen_stack.Peek() : null;	// 기존스크린은 Peek
		ScreenItem si = new ScreenItem( pnl_name, ctx );							// 새로운 화면은 일단 만들어서
		m_screen_stack.Push( si );													// Stack에 add
		si.Load();
		GoScreenManager.Inst.StartCoSwap( from, si );								// Swap(기존의 화면에서 새로운화면으로)
		return si;
	}

	/// <summary>
	/// The bottom item is never popped. ctx reaches the revealed item only when it has no pnl_main
	/// and is swapped in; otherwise the popped item is just removed.
	/// </summary>
	public void Pop( Dictionary<string, object> ctx = null )
	{
		if( m_screen_stack.Count <= 1 )
			return;
		
		ScreenItem from = m_screen_stack.Pop();
		ScreenItem to = m_screen_stack.Peek();
		
		// 호버는 pnl_main이 없을 수 있다
		if( to.pnl_main == null ) {
			if( ctx != null )
				to.ctx = ctx;
			GoScreenManager.Inst.StartCoSwap( from, to );
		}
		else if( from != null ) {
			from.RemoveWithoutEffect();
		}
	}

	/// <summary>
	/// When Push returns the existing top, its component name is overwritten.
	/// </summary>
	public void PushCom<T>( string pnl_name, Dictionary<string, object> ctx = null ) where T : Component
	{
		ScreenItem si = Push( pnl_name, ctx );
		si.SetCompName( typeof(T).ToString() );
	}

	/// <summary>
	/// 구조적으로 이상한것 같기는 하지만 pnl_name 에 도달할때 까지 pop
	/// 실질적으로 pnl_name 부터는 애니메이션이 있게 된다
	/// </summary>
	/// <param name="pnl_name">Pnl name.</param>
	/// <param name="ctx">Context.</param>
	public ScreenItem PopUntil( string pnl_name, Dictionary<string, object> ctx = null )
	{
		string pnl_name_cur = ConvPN( GetCurScreenName() );
		if( pnl_name_cur == ConvPN( pnl_name ) )
			return m_screen_stack.Peek();

		// With a single item nothing is popped and ctx is ignored.
		if( m_screen_stack.Count <= 1 )
			return Peek();

		ScreenItem from = m_screen_stack.Pop();
		while( m_screen_stack.Count > 1 ) {
			pnl_name_cur = ConvPN( GetCurScreenName() );
			if( pnl_name_cur == ConvPN( pnl_name ) )
				break;
			
			m_screen_stack.Pop().RemoveWithoutEffect();
		}
		
		ScreenItem to = m_screen_stack.Peek();		// 기존스크린은 Peek
		if( ctx != null )
			to.ctx = ctx;

		GoScreenManager.Inst.StartCoSwap( from, to );						// Swap(기존의 화면에서 새로운화면으로)
		return to;
	}

	/// <summary>
	/// 스택의 아이템들을 한번에 pop 한다
	/// !!! 주의! 이 경로로 메인 씬으로 넘어가면 예상치 못한 에러가 발생할 수 있다 특정함수 호출을 요구할수 있다
	/// ex) App.lobby.OnEndFlowMain()
	/// </summary>
	public void PopAll()
	{
		if( m_screen_stack.Count == 0 )
			return;

		m_screen_stack.Pop().RemoveWithoutEffect();
		while( m_screen_stack.Count > 0 )
			m_screen_stack.Pop().RemoveWithoutEffect();
	}

	/// <summary>
	/// Needs a non-empty stack. Main-to-main only renames the top item, with no load, no swap and
	/// no use of ctx.
	/// </summary>
	public ScreenItem Replace( string pnl_name, Dictionary<string, object> ctx = null )
	{
		ScreenItem from = m_screen_stack.Peek();

		// 메인페이지간의 이동은 pop push 를 할필요가 없다 (로비에서 사용하는전용의 Main 은 항상 최하단에 하나만 남아있으므로 인정)
		if( IsMainPnl( from.pnl_name ) && IsMainPnl( pnl_name ) ) {
			from.pnl_name = pnl_name;
			return from;
		}

		from = m_screen_stack.Pop();
		ScreenItem to = new ScreenItem( pnl_name, ctx );
		m_screen_stack.Push( to );													// Swap(기존의 화면에서 새로운화면으로)
		to.Load();
		GoScreenManager.Inst.StartCoSwap( from, to );
		return to;
	}

	public ScreenItem Hover( string pnl_name, Dictionary<string, object> ctx = null )
	{
		// The current top must have a loaded pnl_main. The hover sits 140 units nearer on z than
		// that top.
		Vector3 position = m_screen_stack.Peek().pnl_main.transform.position;		// 기존의 스크린은 Peek

		// 호버는 씬과 관계없이 자기가 알아서 나타나는게 맞는 구조이다

		ScreenItem si = new ScreenItem( pnl_name, ctx );							// 새로운 화면은 일단 만들어서
		// Set before Load so the item is already marked as a hover while it loads.
		si.is_hover = true;															// 이건 호버임
		m_screen_stack.Push( si );													// Stack에 add
		si.Load();
		GoScreenManager.Inst.StartShow( si, position + new Vector3( 0.0f, 0.0f, -140.0f ) );			// 밑에있는 화면의 depth 를 맨위로 올리고 alpha 를 1로 만든다

		return si;
	}
	public T ReplaceCom<T>( string pnl_name, Dictionary<string, object> ctx = null ) where T : Component
	{
		ScreenItem si = Replace( pnl_name, ctx );
		// After a main-to-main Replace this is the component on the existing panel.
		T script = si.pnl_main.FGetComp<T>();
		si.SetCompName( typeof(T).ToString() );

		return script;
	}

	private string GetCurScreenName()
	{
		if( m_screen_stack.Count == 0 )
			return String.Empty;
		return m_screen_stack.Peek().pnl_name;
	}

	public static bool IsMainPnl( string pnl_name )
	{
		// 메인 씬은 pnl_name 이 "pnl_main_" 으로 시작해야 한다
		return pnl_name.StartsWith( "pnl_main_" );
	}

	#region peek 앞단
	// peek 은 js 쪽이 아닌 경우는 쓰지 말자...

	public GameObject PeekGobj()
	{
		if( m_screen_stack.Count == 0 )
			return null;

		return m_screen_stack.Peek().pnl_main;
	}

	/**
	 * 컨텍스트 정보를 돌려준다
	 */
	public Dictionary<string, object> PeekCTX()
	{
		if( m_screen_stack.Count == 0 )
			return null;

		return m_screen_stack.Peek().ctx;
	}

	public T PeekComp<T>() where T : Component
	{
		if( m_screen_stack.Count == 0 )
			return null;

		if( m_screen_stack.Peek().pnl_main == null )		// popped back to while its panel is still unloaded: make it now
			m_screen_stack.Peek().Show();
		if( m_screen_stack.Peek().pnl_main == null )		// asked from its own Awake, while it is being made
			return null;
		return m_screen_stack.Peek().pnl_main.GetComponent<T>();
	}

	public ScreenItem Peek()
	{
		if( m_screen_stack.Count == 0 )
			return null;

		return m_screen_stack.Peek();
	}

	// 현재 화면의 컨텍스트 셋팅
	public void SetCTX( Dictionary<string, object> ctx )
	{
		m_screen_stack.Peek().ctx = ctx;
	}
	#endregion
	#endregion
}
