/*
 * Holds a title's id, ownership flag and rank, all set together by Init. Start and Update are
 * empty.
 */
using UnityEngine;

public class Title {

	public int m_id;
	public bool m_own;
	public int m_rank;

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void Init( int id, bool own, int rank )
	{
		m_id = id;
		m_own = own;
		m_rank = rank;
	}
}
