/*
 * Holds one GameSave for the game. It is read lazily with BinaryFormatter from a file in the
 * persistent data folder on the first access of Save, and it is written back only by Commit.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class SaveData {
    static GameSave save;

    static string SavePath {
        get {
            return Path.Combine (Application.persistentDataPath, "fingerjets.save");
        }
    }

    public static GameSave Save {
        get {
            if (save == null) {
                save = Load ();
            }
            return save;
        }
    }

    static GameSave Load () {
        if (File.Exists (SavePath)) {
            try {
                using (var stream = File.OpenRead (SavePath)) {
                    return (GameSave) new BinaryFormatter ().Deserialize (stream);
                }
            }
            catch (System.Exception e) {
                // A file that fails to open or deserialize is logged and replaced by a fresh save
                // in memory; the file stays as it is until Commit overwrites it.
                Debug.Log ("Could not read the save, starting a new one: " + e.Message);
            }
        }
        var fresh = new GameSave ();
        fresh.VersionNumber = GameSave.VersionNumberLatest;
        return fresh;
    }

    public static void Commit () {
        Directory.CreateDirectory (Application.persistentDataPath);
        using (var stream = File.Create (SavePath)) {
            new BinaryFormatter ().Serialize (stream, Save);
        }
    }
}
