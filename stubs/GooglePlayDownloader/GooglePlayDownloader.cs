/*
 * Stand-in for the Google Play expansion-file downloader: the expansion folder is "obb" under
 * the persistent data path; FetchOBB places the main expansion file there, as the store would.
 */
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    private const string MainFile = "main.obb";

    public static bool Initialize(string publicKey) { return true; }

    public static string GetExpansionFilePath() { return Path.Combine(Application.persistentDataPath, "obb"); }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        string main = Path.Combine(expansionFilePath, MainFile);
        return File.Exists(main) ? main : null;
    }

    public static void FetchOBB()
    {
        string dir = GetExpansionFilePath();
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, MainFile), Application.version);
        EngineHost.Print("obb", "expansion file fetched");
    }
}
