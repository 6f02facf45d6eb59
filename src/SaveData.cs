/*
 * Reads the JSON file into a string dictionary on first access, and reads it again if
 * persistentDataPath changes. Typed getters parse the stored strings and return the default when a
 * key is missing or its value does not parse. Setters change only memory until Save writes the
 * whole dictionary.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Key/value store kept in persistentDataPath/SaveData.json, separate from PlayerPrefs.
/// Changes are written only by Save().
/// </summary>
public static class SaveData {
    static Dictionary<string, string> data;
    static string loadedPath;

    static string FilePath {
        get { return Application.persistentDataPath + "/SaveData.json"; }
    }

    static Dictionary<string, string> Data {
        get {
            string path = FilePath;
            // The path is compared on each access, so a different persistentDataPath makes the
            // data load again.
            if (data == null || loadedPath != path) {
                loadedPath = path;
                data = File.Exists(path)
                    ? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }
            return data;
        }
    }

    public static bool GetBool(string key, bool def = false) {
        string value;
        bool result;
        // SetBool stores "True" or "False", and bool.TryParse ignores case when reading them.
        if (Data.TryGetValue(key, out value) && bool.TryParse(value, out result)) return result;
        return def;
    }

    public static void SetBool(string key, bool value) {
        Data[key] = value.ToString();
    }

    public static int GetInt(string key, int def) {
        string value;
        int result;
        // Ints are written and read with InvariantCulture, so the stored text does not depend on
        // the device locale.
        if (Data.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
        return def;
    }

    public static void SetInt(string key, int value) {
        Data[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public static string GetString(string key, string def) {
        string value;
        return Data.TryGetValue(key, out value) ? value : def;
    }

    public static void SetString(string key, string value) {
        Data[key] = value;
    }

    public static void Remove(string key) {
        Data.Remove(key);
    }

    public static void Save() {
        // The file is overwritten with every key in the dictionary, including values that were
        // loaded and never changed.
        File.WriteAllText(FilePath, JsonMapper.ToJson(Data));
    }
}
