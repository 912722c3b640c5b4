/*
 * Sends a named analytics custom event with up to three optional key-value parameters. It then
 * logs the event to the console in color and, in debug builds with in-game logs enabled, as a UI
 * message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

public static class ZalviDex 
{
	const string LOG_COLOR_DARK = "#055901";
	const string LOG_COLOR_LIGHT = "#63ad37";
		
	public static void Log(string evt, Pair<string, object> param1 = null, Pair<string, object> param2 = null, Pair<string, object> param3 = null)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		if( param1 != null )
		{
			// A later pair with the same key overwrites an earlier one instead of throwing.
			parameters[param1.First] = param1.Second;
		}
		if( param2 != null )
		{
			parameters[param2.First] = param2.Second;
		}
		if( param3 != null )
		{
			parameters[param3.First] = param3.Second;
		}
		
		Analytics.CustomEvent(evt, parameters);

		string message = null;

		// Events without parameters are logged by name only, skipping the ">>" separator.
		if (parameters.Keys.Count > 0)
		{
			message = "[ZalviDex]: " + evt + " >> " + parameters.PrettyPrint(); 
		}
		else
		{
			message = "[ZalviDex]: " + evt;
		}

		Debug.Log (message.Color(LOG_COLOR_DARK));
		
		if(BuildSettings.DEBUG_BUILD && DebugModal.ShowLogsInMessageArea && GameController.Instance != null)
		{
			GameController.Instance.MakeUIMessage(message.Color(LOG_COLOR_LIGHT), true, false);
		}
	}
}
