/*
 * Serializable settings record; UserController overwrites newMemberCredit and maxBet from server
 * parameters.
 */
using UnityEngine;

[System.Serializable]
public class Options
{
	public bool sound = true;
	public int version = -1;
	public int newMemberCredit = 100;
	public int maxBet = 50;
}
