/*
 * Describes a phase as an ordered list of scene names and derives level labels and achievement IDs
 * from where the active scene sits in that list. Positions come from Levels.IndexOf, so a scene
 * not in the list gives -1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
[CreateAssetMenu()]
public class FJPhase : ScriptableObject {
    public string PhaseNumber;
    public string Option;
    public string Name;
    public List<string> Levels;

    public int IndexOf(string sceneName) {
        return Levels.IndexOf(sceneName);
    }
    public int CurrentIndex() {
        return Levels.IndexOf(SceneManager.GetActiveScene().name);
    }
    public bool IsLast() {
        // An empty Levels list gives Count - 1 == -1, so any scene outside it counts as last.
        return CurrentIndex() == Levels.Count - 1;
    }
    public string CurrentLevelName() {
        // The number is one-based: the third scene of phase "2" gives "2 - 3", and a scene not in
        // the list gives "2 - 0".
        return string.Format("{0} - {1}", PhaseNumber, CurrentIndex() + 1);
    }
    public string LevelName(string sceneName) {
        return string.Format("{0} - {1}", PhaseNumber, IndexOf(sceneName) + 1);
    }

    public AchievementHandler.Achievement? CurrentLevelAch() {
        // For example, phase "2", third scene gives "cleared_2_3"; the lookup result is nullable
        // and callers check it.
        string achName = string.Format("cleared_{0}_{1}", PhaseNumber, CurrentIndex() + 1);
        return AchievementHandler.GetAchievementFromID(achName);
    }
    public AchievementHandler.Achievement? PhaseAch() {
        string achName = string.Format("challenged_{0}", PhaseNumber);
        var ach = AchievementHandler.GetAchievementFromID(achName);
        Debug.Log(string.Format("Try to find phase ach {0} - {1}", achName, ach));
        return ach;
    }
}
