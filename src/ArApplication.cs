using UnityEngine;

public static class ArApplication {

  /// <summary>
  /// Passing null as loadingScene loads the target level directly instead of going through the
  /// loading scene.
  /// </summary>
  public static void LoadLevel(string levelToLoad, string loadingScene = "LoadingScene") {
    // Stored before any load so the loading scene can read which level to open next.
    ArWhiteBoard.levelToLoad = levelToLoad;

    // Both events fire before the scene change starts, while the current scene's objects still
    // exist.
    if (Application.loadedLevelName == "GameplayScene") {
      ArEventManager.Dungeon.OnFloorExit();
    }

    // Dispatch level unloaded event
    if (ArEventManager.Game.OnLevelUnloaded != null) {
      ArEventManager.Game.OnLevelUnloaded();
    }

    // If loading scene is null, means load level directly
    if (loadingScene != null) {
      Application.LoadLevel(loadingScene);
    } else {
      Application.LoadLevel(ArWhiteBoard.levelToLoad);
    }   
  }
}
