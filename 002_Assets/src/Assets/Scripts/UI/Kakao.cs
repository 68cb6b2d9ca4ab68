/*
 * Holds one public flag, is_kakao_special, and has no behaviour of its own.
 */
using UnityEngine;

public class Kakao
{	
	public bool is_kakao_special;
}
