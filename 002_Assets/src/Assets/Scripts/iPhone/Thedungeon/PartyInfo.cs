/*
 * Keeps the party's card ids, parsed from a server list, and a card list. Init appends to the
 * existing ids, so calling it twice duplicates them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartyInfo
{
	 List<int> party_card_ids = new List<int>();
	 List<Card> party_cards = new List<Card>();
	
	
	public void Init(List<object> card_ids) {
		// Convert.ToInt32 accepts boxed numbers or numeric strings.
		foreach(object uid in card_ids) {
			party_card_ids.Add(Convert.ToInt32(uid));
		}
	}

	public List<int> GetCardIds() {
		return party_card_ids;
	}

	public List<Card> GetCards() {
		return party_cards;
	}
	
}
