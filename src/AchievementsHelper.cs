/*
 * Records achievement progress only once the first-time user experience (FTUE) is finished. When a
 * call completes an achievement, it queues a message, refreshes the menu's achievements button and
 * logs an analytics event that carries the overall completion percentage. The two lookup methods
 * map the current scene name to that solar system's discovery achievement reference, and return
 * null with a warning for any other scene.
 */
using UnityEngine;

public static class AchievementsHelper
{
	public static void AddProgress( string reference, int progress = 1 )
	{
		// Progress made before the FTUE completes is dropped, not deferred.
		if( !GameController.Instance.FTUEController.FTUECompleted )
		{
			return;
		}

		bool completed = AchievementDataManager.AddProgress( reference, progress );
		if( completed )
		{
			GameController.Instance.QueueAchievementMessage( reference );
			GameController.Instance.SubviewController.UpdateMenuViewAchievementsButtonProgression();
			var analyticsParam1 = PairFactory.Make<string, object>( "reference", reference );
			var analyticsParam2 = PairFactory.Make<string, object>( "percent_completed", AchievementDataManager.GetTotalCompletionPercentage() );
			ZalviDex.Log( "AchievementComplete", analyticsParam1, analyticsParam2 );
		}
	}
	
	public static string GetDiscoveredAllPlanetsRefForCurrentSystem() 
	{
		switch( GameController.Instance.CurrentScene )
		{
			case "SolarSystem1":
				return "discovered_all_planets_ss1";
			case "SolarSystem2":
				return "discovered_all_planets_ss2";
			case "SolarSystem3":
				return "discovered_all_planets_ss3";
		}
		
		Utilities.LogWarning( "The current scene does not have discovery achievements set up!" );
		return null;
	}
	
	public static string GetDiscoveredEverythingRefForCurrentSystem()
	{
		switch( GameController.Instance.CurrentScene )
		{
			case "SolarSystem1":
				return "discovered_everything_ss1";
			case "SolarSystem2":
				return "discovered_everything_ss2";
			case "SolarSystem3":
				return "discovered_everything_ss3";
		}
		
		Utilities.LogWarning( "The current scene does not have discovery achievements set up!" );
		return null;
	}
}
