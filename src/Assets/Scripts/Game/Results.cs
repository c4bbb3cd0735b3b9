/*
 * Adds a level name and a setter to LevelResult. It also defines PhaseResult, which stores
 * per-level results, previous results and bonus time for a phase, and rebuilds its own totals
 * after every change.
 */
using UnityEngine;

public partial class LevelResult {
	public string level_name;

	public void setResult(float time, int coins, float fuel){
		this.time = time;
		this.coins = coins;
		this.fuel = fuel;
	}

}

[System.Serializable]
public class PhaseResult : LevelResult {
	public string Phase_name;

	public int Phase_version;

	public LevelResult[] Results;

	public LevelResult[] oldResults;

	public float[] bonusTime;

	public int ResultCount;

	/// <summary>
	/// The arrays are sized to the phase's level count. With no results yet, ComputeTotals leaves
	/// the time at the summed bonus time, zero fuel and coins, and a BRONZE trophy.
	/// </summary>
	public PhaseResult(FJPhase phase) : base(phase.name, 0, 0, 0) {
		this.Phase_name = phase.PhaseNumber;

		if (Results == null)
			Results = new LevelResult[phase.Levels.Count];

		if (oldResults == null)
			oldResults = new LevelResult[phase.Levels.Count];

		if (bonusTime == null) {
			bonusTime = new float[phase.Levels.Count];
		}

		ComputeTotals ();
	}

	public void AddLevelResult(int idx, LevelResult result, LevelResult oldResult){

		// ResultCount becomes idx + 1, and totals sum every slot below it, so slots before idx
		// must already hold results.
		ResultCount = idx + 1;
	
		Results [idx] = result;

		oldResults [idx] = oldResult;
		ComputeTotals ();
	}

	public void AddBonusTime(int idx, float time){
		bonusTime [idx] += time;
		// ComputeTotals rebuilds time from scratch right after this line, so the bonusTime entry
		// is what actually keeps the addition.
		this.time += time;
		ComputeTotals ();
	}

	public void ComputeTotals ()
	{

		time = 0;
		fuel = 0;
		coins = 0;
		trophy = LevelResultTrophy.GOLD;

		for (int i = 0; i < ResultCount; i++) {
			var r = Results [i];
			time += r.time;
			time += bonusTime [i];
			fuel += r.fuel;
			coins += r.coins;

			// The phase trophy starts at GOLD and drops to the lowest trophy value among the
			// counted levels.
			if (Results [i].trophy < trophy) {
				trophy = Results [i].trophy;
			}

		}

		// Bonus time for levels that have no result yet still counts toward the phase time.
		for (int i = ResultCount; i < bonusTime.Length; i++) {
			time += bonusTime [i];
		}

		if (ResultCount == 0) {
			trophy = LevelResultTrophy.BRONZE;
		}

	}
}
