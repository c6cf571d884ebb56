// Stand-in for Unity's scene loading, written from the calls of the scripts in src/.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // What each scene holds, built in code; the start registers them.
    public static readonly Dictionary<string, Action> builders = new();
    internal static string pending;

    public static void LoadSceneAsync(string name) => pending = name;
}
