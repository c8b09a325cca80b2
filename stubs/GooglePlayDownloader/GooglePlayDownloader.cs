// Stand-in for the Google Play OBB Downloader plug-in (expansion file download): plain C#; the expansion folder is Engine.DataFolder and the licence server always refuses.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader {
	// The main expansion file as installed with the app; the host writes it through InstallOBBForHost().
	public const string MainOBBFileName = "main.1.game.obb";

	public static string GetExpansionFilePath() {
		Directory.CreateDirectory(Engine.DataFolder);
		return Engine.DataFolder;
	}

	public static string GetMainOBBPath(string expansionFilePath) {
		if (expansionFilePath == null) return null;
		string path = Path.Combine(expansionFilePath, MainOBBFileName);
		return File.Exists(path) ? path : null;
	}

	// The download must first pass Google Play's licence check, whose stand-in refuses every request, so no file appears.
	public static void FetchOBB() {
		Debug.Log("GooglePlayDownloader: licence check refused by the Google Play licence server; " + MainOBBFileName + " not downloaded");
	}

	// Puts the main expansion file in place as if installed with the app; returns its path.
	public static string InstallOBBForHost() {
		string path = Path.Combine(GetExpansionFilePath(), MainOBBFileName);
		if (!File.Exists(path)) File.WriteAllBytes(path, new byte[0]);
		return path;
	}
}
