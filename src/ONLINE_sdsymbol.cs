/*
 * Describes the ONLINE scripting define symbol: its link key, a text about the online features it
 * enables, and the symbol string itself.
 */
using UnityEngine;
using Yurowm.GameCore;

public class ONLINE_sdsymbol : IScriptingDefineSymbol
{
	public override string GetBerryLink()
	{
		return "online";
	}

	public override string GetDescription()
	{
		return "The implementation code for such features as Facebook connection, leaderboards, score sharing, friends invite, cloud storing of user data. This code requires to install Facebook SDK, GameSparks SDK and PlayServicesResolver. Read more in the manual.";
	}

	public override string GetSybmol()
	{
		return "ONLINE";
	}
}
