/*
 * Sends named events through Unity Analytics. Every Trigger overload ends at the three-argument
 * one. It prefixes the event name with the scene name, which is the active scene unless one is
 * given. It then merges the caller's data over a base set of game-state values read from
 * GameController and the paddle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public static class LevelEvent
{
	public static void Trigger( string event_name )
	{
		var event_data = new Dictionary<string, object>();
		Trigger( event_name, event_data );
	}

	private static void AddData( IDictionary<string, object> event_data )
	{
		GameController gc = GameController.GetInstance();
		PaddleState paddle = gc.paddle;

		event_data.Add( "mode", GameController.Mode.ToString() );

		if( GameController.Mode == GameController.GameMode.CHALLENGE )
		{
			event_data.Add( "phase_time", GameController.PhaseResult.time );
		}

		event_data.Add( "fuel", paddle.FUEL );
		event_data.Add( "time", paddle.ELAPSED );
		event_data.Add( "coins", paddle.COINS );
		event_data.Add( "game", AdController.GamesThisSession );
	}

	public static void Trigger( string event_name, IDictionary<string, object> event_data )
	{
		string scene_name = SceneManager.GetActiveScene().name;
		Trigger( scene_name, event_name, event_data );
	}

	public static void Trigger( string scene_name, string event_name, IDictionary<string, object> event_data )
	{
		Dictionary<string, object> firstEventData = new Dictionary<string, object>();
		string eventName = scene_name + "_" + event_name;
		AddData( firstEventData );

		// Caller keys replace base keys. The key is removed first so that Add succeeds when a key
		// such as "time" is already present, because Dictionary.Add throws on a duplicate key.
		foreach( KeyValuePair<string, object> pair in event_data )
		{
			firstEventData.Remove( pair.Key );
			firstEventData.Add( pair.Key, pair.Value );
		}

		Analytics.CustomEvent( eventName, firstEventData );
	}

}
