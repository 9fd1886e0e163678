// Stand-in for the Kongregate portal API (a portal and sign-in service, not rebuilt): always
// connected as the local user; each call is printed and submitted stats are kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Kongregate
{
	public static readonly List<KeyValuePair<string, int>> SubmittedStats = new List<KeyValuePair<string, int>>();

	public static bool isConnected { get { return true; } }

	public static string username { get { return Environment.UserName; } }

	public static void ShowSignIn()
	{
		Debug.Log("[Kongregate] ShowSignIn");
	}

	public static void SubmitStat(string statName, int value)
	{
		Debug.Log("[Kongregate] SubmitStat " + statName + " = " + value);
		SubmittedStats.Add(new KeyValuePair<string, int>(statName, value));
	}
}
