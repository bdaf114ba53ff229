using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 每个测试的开始：一个新的数据目录和一个新的世界
/// </summary>
public static class GameTest
{
    public static string Start()
    {
        string path = NewFolder();
        StandIn.Init(path);
        return path;
    }

    public static string NewFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }
}
