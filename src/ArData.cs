/*
 * Keeps small saved values in PlayerPrefs: ints directly, objects as Base64 of their
 * UnitySerializer bytes, plus a per-install GUID that survives a full purge.
 */
using Serialization;
using System;
using UnityEngine;

public static class ArData {
  static string ID_KEY = "Unique_ID";

  static Guid _uniqueId = Guid.Empty;
  /// <summary>
  /// Created lazily: the stored string is parsed if present, otherwise a new GUID is generated and
  /// stored, so later reads return the same value.
  /// </summary>
  public static Guid uniqueId {
    get {
      if (_uniqueId == Guid.Empty) {
        string id = PlayerPrefs.GetString(ID_KEY, string.Empty);
        if (id != string.Empty) {
          _uniqueId = new Guid(id);
        } else {
          _uniqueId = Guid.NewGuid();
          PlayerPrefs.SetString(ID_KEY, _uniqueId.ToString());
        }
      }
      return _uniqueId;
    }
  }

  public static void Save(string key, int number) {
    PlayerPrefs.SetInt(key, number);
    PlayerPrefs.Save();    
  }

  public static void Save(string key, object obj) {
    string data = Convert.ToBase64String(UnitySerializer.Serialize(obj));
    PlayerPrefs.SetString(key, data);
    PlayerPrefs.Save();
  }

  public static T Load<T>(string key) where T : class {
    T restoredObj = null;
    string data = PlayerPrefs.GetString(key);
    // A missing key gives null, as does any deserialization error, since the catch swallows it.
    if (!string.IsNullOrEmpty(data)) {
      try {
        restoredObj = UnitySerializer.Deserialize<T>(Convert.FromBase64String(data));
      } catch {}
    }
    return restoredObj;
  }

  public static int Load(string key) {    
    return PlayerPrefs.GetInt(key);
  }
  
  public static void Purge(string key) {
    PlayerPrefs.DeleteKey(key);
  }

  public static void Purge() {
    // Read before DeleteAll so the ID can be written back afterwards.
    Guid id = uniqueId;
    PlayerPrefs.DeleteAll();
    PlayerPrefs.SetString(ID_KEY, id.ToString());
    PlayerPrefs.Save();
  }
}
