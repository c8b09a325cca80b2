/*
 * Sends gameplay metrics to a remote server. OnEnable subscribes to session, floor-entry and
 * enemy-placement events. Each handler builds a small payload and starts SendData, which
 * serializes it to JSON with LitJson and posts it with the headers built once in Awake. The
 * request is awaited but its response is never read.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArMetrics : MonoBehaviour {  
  const string DOMAIN = "metrics.game.example";
  struct FloorMetrics {
    public int totalRooms;
    public int specialRooms;
    public int combatRooms;
    public int minibossRooms;
  }
  struct PopulationPlacementMetrics {
    public ArDirection direction;
    public int[] closeObjects;
    public int[] midObjects;
    public int[] farObjects;
    public int[] noneObjects;
  }

  /// <summary>
  /// Shared by every request: a JSON content type and a Basic authorization header.
  /// </summary>
  Hashtable _headers;
  UTF8Encoding _encoding;

  void Awake() {
    _headers = new Hashtable();
    _headers.Add("Content-Type", "application/json");
    _headers.Add("Authorization", "Basic " + System.Convert.ToBase64String(
      System.Text.Encoding.ASCII.GetBytes("METRICS_USER:METRICS_PASSWORD")));
    _encoding = new UTF8Encoding();
  }

  void OnEnable() {
    ArEventManager.Game.PostSession += OnPostSession;
    ArEventManager.Dungeon.OnFloorEntered += OnFloorEntered;
    ArEventManager.Population.OnEnemiesPlaced += OnEnemiesPlaced;
  }

  /// <summary>
  /// Removing the handlers stops events from reaching a disabled or destroyed component.
  /// </summary>
  void OnDisable() {
    ArEventManager.Game.PostSession -= OnPostSession;
    ArEventManager.Dungeon.OnFloorEntered -= OnFloorEntered;
    ArEventManager.Population.OnEnemiesPlaced -= OnEnemiesPlaced;
  }

  void OnPostSession(Session session) {
    StartCoroutine(SendData("/api/session", session));
  }

  void OnFloorEntered(ArFloor floor, ArFloorGenerator floorGenerator) {
    FloorMetrics metrics = new FloorMetrics();
    metrics.totalRooms = floorGenerator.totalRooms;
    metrics.specialRooms = floorGenerator.specialRooms;
    metrics.combatRooms = floorGenerator.combatRooms;
    metrics.minibossRooms = floorGenerator.minibossRooms;

    StartCoroutine(SendData("/api/floor", metrics));
  }

  void OnEnemiesPlaced(ArDirection dir, List<GameObject>[] segments) {
    // One slot per segment; for two segments where the first holds two CLOSE objects and one FAR,
    // close ends as [2,0] and far as [1,0].
    int[] close = new int[segments.Length];
    int[] mid = new int[segments.Length];
    int[] far = new int[segments.Length];
    int[] none = new int[segments.Length];
    ArPopulatable.RangeValue rangeValue;

    for (int i = 0; i < segments.Length; i++) {
      foreach (GameObject obj in segments[i]) {
        // Each placed object is expected to carry an ArPopulatable component.
        rangeValue = obj.GetComponent<ArPopulatable>().rangeValue;
        switch (rangeValue) {
        case ArPopulatable.RangeValue.CLOSE: close[i]++; break;
        case ArPopulatable.RangeValue.MID: mid[i]++; break;
        case ArPopulatable.RangeValue.FAR: far[i]++; break;
        case ArPopulatable.RangeValue.NONE: none[i]++; break;
        }
      }
    }

    PopulationPlacementMetrics metrics = new PopulationPlacementMetrics();
    metrics.direction = dir;
    metrics.closeObjects = close;
    metrics.midObjects = mid;
    metrics.farObjects = far;
    metrics.noneObjects = none;

    StartCoroutine(SendData("/api/population", metrics));
  }

  IEnumerator SendData<T>(string route, T data) {
    string json = LitJson.JsonMapper.ToJson(data);
    // Passing post data makes WWW send a POST; yielding the request waits until it completes.
    WWW request = new WWW(DOMAIN + route, _encoding.GetBytes(json), _headers);
    yield return request;
  }
}
