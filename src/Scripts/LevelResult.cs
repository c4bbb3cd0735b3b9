using UnityEngine;

public enum LevelResultTrophy
{
	BRONZE, SILVER, GOLD
}

public static class LevelResultTrophyExtension
{
   public static string COLOR_GOLD = "#C8D05AFF";
   public static string COLOR_SILVER = "#A8A8A8FF";
   public static string COLOR_BRONZE = "#965A38FF";

	public static string ColorHEX(this LevelResultTrophy self)
	{
		switch( self )
		{
			case LevelResultTrophy.BRONZE:
				return COLOR_BRONZE;
			case LevelResultTrophy.SILVER:
				return COLOR_SILVER;
			case LevelResultTrophy.GOLD:
				return COLOR_GOLD;
		}
		// White is the fallback for any value outside the three trophies.
		return "#FFFFFFFF";
	}

	public static Color Color(this LevelResultTrophy self)
	{
		Color color;

		string htmlColor = ColorHEX(self);

		// A hex that fails to parse also gives white.
		if(ColorUtility.TryParseHtmlString(htmlColor, out color))
			return color;
		
		return new Color(1f, 1f, 1f);
	}
}

[System.Serializable]
public partial class LevelResult
{
	public string scene_name;
	public float time;
	public int coins;
	public float fuel;

	public LevelResultTrophy trophy;

	public LevelResult( string scene_name, float time, int coins, float fuel )
	{
		this.scene_name = scene_name;
		this.time = time;
		this.coins = coins;
		this.fuel = fuel;

		// The trophy comes from coins alone: 0–2 bronze, 3–4 silver, 5 or more gold.
		if( coins < 3 ) trophy = LevelResultTrophy.BRONZE;
		else if( coins < 5 ) trophy = LevelResultTrophy.SILVER;
		else trophy = LevelResultTrophy.GOLD;
	}

	/// <summary>
	/// Checks if this result will surpass a previous result in value.
	///
	/// Values will be Trophy, Time, Coins and then Fuel.
	///
	/// They will be compared in that order--a Silver result with 1 second will still be
	/// better than a Bronze result with 1 second due to trophy.
	/// </summary>
	public static bool operator >( LevelResult result, LevelResult old_result )
	{
		if( result.trophy > old_result.trophy ) return true;
		if( result.trophy < old_result.trophy ) return false;
		
		// Check for time
		string time = FJUtils.FormatTime(result.time);
		// The lower formatted time is better; times that format alike tie and fall through to
		// coins.
		string oldTime = FJUtils.FormatTime(old_result.time);
		if( string.Compare(time, oldTime, System.StringComparison.Ordinal) < 0 ) return true;
		if( string.Compare(time, oldTime, System.StringComparison.Ordinal) > 0 ) return false;
		

		// Check for coins
		if( result.coins > old_result.coins ) return true;
		if( result.coins < old_result.coins ) return false;

		// Equal fuel, or a full tie, is not an improvement.
		if( result.fuel > old_result.fuel ) return true;

		return false;
	}

	/// <summary>
	/// Return true if this result will NOT surpass a previous result in value
	/// </summary>
	public static bool operator <( LevelResult result, LevelResult old_result )
	{
		// Equal results make a > b false and a < b true.
		return !(result > old_result);
	}
}
