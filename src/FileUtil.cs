using UnityEngine;

public static class FileUtil
{
    // The streaming-assets folder as a WWW url, ending in "/".
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }
}
