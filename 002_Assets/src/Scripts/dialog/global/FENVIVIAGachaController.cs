/*
 * Runs the gacha animation scene for the card stored under "card" in the current scene context.
 * Awake makes this object the go_controller_class of the moon and card children and hides both.
 * Start then plays the moon animation, marking ranks of 4 or higher as rare. The OnFinishMoon
 * handler starts the card sequence, and the card sequence sends OnEnding back to recede the moon.
 * One tap on the oversized collider switches to the result panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FENVIVIAGachaController : MonoBehaviour 
{
	FENVIVIAGachaMoonAnimation grp_gacha_moon;
	FENVIVIAGachaCardAnimation grp_card_soul;
	bool m_clicked;

	void Awake()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		var card = (Card)ctx["card"];

		var bd = this.FGetComp<BoxCollider>();
		// The collider is far larger than the scene, so a tap anywhere reaches OnClick.
		bd.size   = new Vector3( 2222, 2222, 0f );
		bd.center = new Vector3( 0f, 0f, -60 );

		this.FGetComp<GoCard>("grp_gacha_card/grp_card/ani_floating_card/grp_card_front").SetCard(card, Def.SPRITE_SUBSET._card, false);

		grp_gacha_moon = this.FGetComp<FENVIVIAGachaMoonAnimation>("grp_gacha_moon");
		grp_gacha_moon.go_controller_class = this.gameObject;

		grp_card_soul = this.FGetComp<FENVIVIAGachaCardAnimation>("grp_gacha_card");
		grp_card_soul.go_controller_class = this.gameObject;

		grp_gacha_moon.gameObject.SetActive(false);
		grp_card_soul.gameObject.SetActive(false);
	}

	void Start()
	{
		Play();
	}

	void Play()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		var card = (Card)ctx["card"];

		// For example, a rank 4 card plays the rare moon and a rank 3 card plays the normal one.
		var isRareGacha = 4 <= card.rank;
		grp_card_soul.gameObject.SetActive( false );
		grp_gacha_moon.gameObject.SetActive( true );
		grp_gacha_moon.Play( isRareGacha );
	}

	public void ResetData()
	{
		grp_gacha_moon.ResetData();
		grp_card_soul.ResetData();
	}

	void OnFinishMoon()
	{
		grp_card_soul.gameObject.SetActive(true);

		// Resetting before setting the image and playing means every run starts with the soul
		// hidden and at full alpha.
		grp_card_soul.ResetData();

		Dictionary<string, object> ctx = App.sm.PeekCTX();
		var card = (Card)ctx["card"];

		grp_card_soul.SetCardImg(card.id);
		grp_card_soul.Play();
	}

	public void OnEnding()
	{
		grp_gacha_moon.PlayRecededMoon();
		// After five seconds the coroutine only writes a log line.
		StartCoroutine(WaitBtnAppear(5.0f));
	}

	IEnumerator WaitBtnAppear( float time )
	{
		yield return new WaitForSeconds(time);
		DebugEmptyLogger.Log("GACHA FINISH!");
	}

	void OnClick()
	{
		// The flag keeps repeated taps from replacing the scene more than once.
		if(m_clicked)
			return;
		m_clicked = true;
		// A copy of the context passes the same card and boost_id on to the result panel.
		App.sm.Replace("pnl_result_gacha", new Dictionary<string, object>(App.sm.PeekCTX()));
	}
}
