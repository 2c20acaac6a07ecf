using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A data folder of a test's own: Application.persistentDataPath points at a fresh temporary folder,
/// holding a copy of the repository's config.json unless asked not to, until Dispose puts it back.
/// </summary>
public sealed class DataFolder : IDisposable
{
    public readonly string Dir = Directory.CreateTempSubdirectory("gametests").FullName;
    readonly string oldDataPath = Application.persistentDataPath;

    public DataFolder(bool config = true)
    {
        if (config) File.Copy(Path.Combine(RepoRoot, "config.json"), Path.Combine(Dir, "config.json"));
        Use(Dir);
    }

    public void Dispose()
    {
        Use(oldDataPath);
        Directory.Delete(Dir, true);
    }

    /// <summary>The folder above the tests' output that holds config.json.</summary>
    public static readonly string RepoRoot = FindRoot();

    static string FindRoot()
    {
        for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "config.json"))) return d.FullName;
        throw new InvalidOperationException("no config.json above " + AppContext.BaseDirectory);
    }

    /// <summary>Config, FMath, Setting and Warning read their files once, when first made.</summary>
    public static void Use(string path)
    {
        Application.persistentDataPath = path;
        ResetSingletonA<Config>();
        ResetSingletonA<FMath>();
        ResetSingletonA<Setting>();
        ResetSingletonA<Warning>();
    }

    public static void ResetSingletonA<T>() where T : class
    {
        typeof(SingletonA<T>).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }
}
