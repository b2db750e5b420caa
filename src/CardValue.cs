/*
 * Pairs a card type with its count, which CardManager requires above zero.
 */
using UnityEngine;

public class CardValue {
	
	public CardType cardType;
	
	public int count;
	
	public CardValue(int cnt, CardType crdType) {
		count = cnt;
		cardType = crdType;
	}

}
