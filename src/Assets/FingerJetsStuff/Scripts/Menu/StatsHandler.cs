using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class StatsHandler : MonoBehaviour
{
	// total number of games played
	public int totalGamesPlayed { get; private set; }
	
	public class StatAchievement
	{
		public FJStat stat;
		public int threshold;
		public AchievementHandler.Achievement achievement;
		public bool triggered;
		public double progress = 0;
		public int minThreshold;
		public StatAchievement(FJStat stat, int threshold, AchievementHandler.Achievement achievement, int minThreshold = 0)
		{
			this.stat = stat;
			this.threshold = threshold;
			this.achievement = achievement;
			this.minThreshold = minThreshold;
		}
	}

	public class StatInfo_t
	{
		public string ExternalName;
		public string FriendlyName;
		public Func<int, string> Formatter;
		public int SortOrder;

		public StatInfo_t(int SortOrder, string ExternalName, string FriendlyName, Func<int, string> formatter = null)
		{
			this.SortOrder = SortOrder;
			this.ExternalName = ExternalName;
			this.FriendlyName = FriendlyName;
			if (formatter == null)
			{
				this.Formatter = FormatInt;
			}
			else
			{
				this.Formatter = formatter;
			}
		}

		public static string FormatInt(int num)
		{
			return $"{num}";
		}
	}

	public static string STAT_INSTALL_ID_STEAM = "steam";

	public static readonly Dictionary<FJStat, StatInfo_t> StatInfo = new Dictionary<FJStat, StatInfo_t>
	{
		{ FJStat.GAMES_PLAYED, new StatInfo_t(1, "games_played", "Games Played") },
		{ FJStat.PLAY_TIME, new StatInfo_t(2, "play_time", "Total Time Played", FJUtils.FormatPlaytime) },
		{ FJStat.FUEL_COLLECTED, new StatInfo_t(3, "fuel_collected", "Fuel Cans Collected") },
		{ FJStat.FUEL_USED, new StatInfo_t(4, "fuel_used", "Fuel Used") },
		{ FJStat.TIMES_LANDED, new StatInfo_t(5, "times_landed", "Successful Landings") },
		{ FJStat.TIMES_SHOCKED, new StatInfo_t(6, "times_shocked", "Electric Shocks") },
		{ FJStat.TIMES_SHATTERED, new StatInfo_t(7, "times_shattered", "Glass Shatters") },
		{ FJStat.TIMES_EXPLODED, new StatInfo_t(8, "times_exploded", "Explosions") },
		{ FJStat.PENDULUMS_BURNED, new StatInfo_t(9, "pendulums_burned", "Pendulums burned") },
		{ FJStat.COINS_COLLECTED, new StatInfo_t(10, "coins_collected", "Coins collected") },
		{ FJStat.GOLD_LEVEL_RESULTS, new StatInfo_t(11, "gold_level_results", "Gold level results") }
	};
	
	private static StatAchievement[] StatAchievements = new[]
	{
		new StatAchievement(FJStat.TIMES_LANDED, 1, AchievementHandler.Achievement.LANDED_1),
		new StatAchievement(FJStat.TIMES_LANDED, 25, AchievementHandler.Achievement.LANDED_25, 1),
		new StatAchievement(FJStat.TIMES_LANDED, 100, AchievementHandler.Achievement.LANDED_100, 25),

		new StatAchievement(FJStat.TIMES_SHOCKED, 1, AchievementHandler.Achievement.SHOCKED_1),
		new StatAchievement(FJStat.TIMES_SHOCKED, 25, AchievementHandler.Achievement.SHOCKED_25, 1),
		new StatAchievement(FJStat.TIMES_SHOCKED, 100, AchievementHandler.Achievement.SHOCKED_100, 25),

		new StatAchievement(FJStat.TIMES_SHATTERED, 1, AchievementHandler.Achievement.SHATTERED_1),
		new StatAchievement(FJStat.TIMES_SHATTERED, 25, AchievementHandler.Achievement.SHATTERED_25, 1),
		new StatAchievement(FJStat.TIMES_SHATTERED, 100, AchievementHandler.Achievement.SHATTERED_100, 25),

		new StatAchievement(FJStat.TIMES_EXPLODED, 1, AchievementHandler.Achievement.EXPLODED_1),
		new StatAchievement(FJStat.TIMES_EXPLODED, 25, AchievementHandler.Achievement.EXPLODED_25, 1),
		new StatAchievement(FJStat.TIMES_EXPLODED, 100, AchievementHandler.Achievement.EXPLODED_100, 25),
		new StatAchievement(FJStat.TIMES_EXPLODED, 1000, AchievementHandler.Achievement.EXPLODED_1000, 100),

		new StatAchievement(FJStat.GAMES_PLAYED, 100, AchievementHandler.Achievement.PLAY_100_GAMES),
		new StatAchievement(FJStat.GAMES_PLAYED, 500, AchievementHandler.Achievement.PLAY_500_GAMES, 100),

		new StatAchievement(FJStat.FUEL_USED, 1000, AchievementHandler.Achievement.FUEL_USED_1000),

		new StatAchievement(FJStat.FUEL_COLLECTED, 1, AchievementHandler.Achievement.FUEL_CANS_1),
		new StatAchievement(FJStat.FUEL_COLLECTED, 50, AchievementHandler.Achievement.FUEL_CANS_50, 1),

		new StatAchievement(FJStat.PENDULUMS_BURNED, 1, AchievementHandler.Achievement.PENDULUM_BURN),
		new StatAchievement(FJStat.PENDULUMS_BURNED, 10, AchievementHandler.Achievement.PENDULUM_BURN_10, 1),

		new StatAchievement(FJStat.COINS_COLLECTED, 5, AchievementHandler.Achievement.COINS_5),
		new StatAchievement(FJStat.COINS_COLLECTED, 100, AchievementHandler.Achievement.COINS_100, 5),
		new StatAchievement(FJStat.COINS_COLLECTED, 1000, AchievementHandler.Achievement.COINS_1000, 100),
		
		new StatAchievement(FJStat.GOLD_LEVEL_RESULTS, 1, AchievementHandler.Achievement.GOLD_LEVEL_1),
		new StatAchievement(FJStat.GOLD_LEVEL_RESULTS, 6, AchievementHandler.Achievement.GOLD_LEVEL_6, 1),
		new StatAchievement(FJStat.GOLD_LEVEL_RESULTS, 12, AchievementHandler.Achievement.GOLD_LEVEL_12, 6),
		new StatAchievement(FJStat.GOLD_LEVEL_RESULTS, 18, AchievementHandler.Achievement.GOLD_LEVEL_18, 12)
	};

	private IAchievement[] UserAchievements;

	private bool initializedStats = false;

	public bool statsDirty = false;

	public static StatsHandler Instance {
		get;
		private set;
	}

	public void Awake()
	{
		if(Instance)
		{
			return;
		}

		Instance = this;
	}

	public void OnEnable()
	{
	}

	public void CommitStats()
	{
	}

	public string installID => FingerJetsPrefs.InstallID;

	public void IncrementStat(FJStat stat)
	{
		IncrementStat(stat, 1);
	}

	void AfterUpdate(FJStat stat, int amount)
	{
		var statAchievements = StatAchievements.Where(statAch => statAch.stat == stat);
		foreach (var statAchievement in statAchievements)
		{
			if(statAchievement.triggered)
			{
				// we only fire an achievement once per run
				continue;
			}
			if(amount >= statAchievement.threshold)
			{
				statAchievement.triggered = true;
				AchievementHandler.Instance.ReportAchievement(statAchievement.achievement);
			}
			else
			{
				var progress = (double) amount / statAchievement.threshold * 100.0;
				
				AchievementHandler.Instance.ReportProgress(statAchievement.achievement, progress);
			}
		}
	}

	public void OverrideStat(FJStat stat, int amount)
	{
		bool changed = SaveData.Save.OverrideStat(installID, stat, amount);
		if (changed)
		{
			statsDirty = true;
		}
		AfterUpdate(stat, amount);
		
	}

	public void IncrementStat(FJStat stat, int amount)
	{
		var newTotal = SaveData.Save.IncrementNumberStat(installID, stat, amount);

		AfterUpdate(stat, newTotal);
		
		statsDirty = true;
	}

	public int GetStat(FJStat stat)
	{
		return SaveData.Save.GetNumberStatTotal(stat);
	}
}
