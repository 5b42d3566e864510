/*
 * Tracks the remaining lives of one board edge; lives start at 1 and damage never takes them below
 * 0.
 */
using UnityEngine;

public class Edge
{
	protected int m_lives;

	public Edge()
	{
		m_lives = 1;
	}

	public int lives
	{ get{ return m_lives; } }

	public void SetLives(uint amount)
	{
		m_lives = (int) amount;
	}

	public bool IsLifeEmpty()
	{
		return m_lives <= 0;
	}

	public void Damage(int amount)
	{
		m_lives -= amount;
		m_lives = Mathf.Max(m_lives, 0);
	}
}
