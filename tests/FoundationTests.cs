/*
 * Tests for the lower-level pieces: analytics records addressed by slash paths and their one-line
 * JSON, the cached session id, FileTool's file helpers, wall lives, texture frame packs saved and
 * reloaded through Resources, and the program's run-and-quit entry point. Parallel test execution
 * is turned off for the whole assembly, since tests here and in DialogTests swap shared static
 * state such as Console.Out, PlayerPrefs, Resources.root and Application.persistentDataPath.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FoundationTests : GameTest
{
    [Fact]
    public void AnalyticsRecordIsAddressedByPathsAndRoundTripsAsOneLine()
    {
        var record = new BIEventData();
        record.setProperty("properties/c0/x", 5);
        record.setProperty("properties/name", "a \"quoted\"\nline");
        record.setProperty("ts", "123");

        Assert.Equal(5, record.getProperty("properties/c0/x"));
        // A path through a missing node, and a missing top-level key, both read as null rather
        // than throwing.
        Assert.Null(record.getProperty("properties/missing/x"));
        Assert.Null(record.getProperty("nothing"));

        string line = record.serialzeToJsonString();
        // The embedded newline must be escaped, because the analytics queue keeps one record per
        // line.
        Assert.DoesNotContain("\n", line);

        var back = new BIEventData();
        back.deserializeFromJsonString(line);
        // The number comes back from JSON as a long, not the int that was stored.
        Assert.Equal(5L, back.getProperty("properties/c0/x"));
        Assert.Equal("a \"quoted\"\nline", back.getProperty("properties/name"));
        Assert.Equal("123", back.getProperty("ts"));
    }

    [Fact]
    public void SessionIdIsDeviceAndStartSecondsAndStaysTheSame()
    {
        long before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string session = BISessionModule.session;
        long after = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        string prefix = SystemInfo.deviceUniqueIdentifier + "_";
        Assert.StartsWith(prefix, session);
        long seconds = long.Parse(session.Substring(prefix.Length));
        // The session may have been created earlier in the process, so its start second may lie up
        // to a day before this test but never after it.
        Assert.InRange(seconds, before - 3600 * 24, after);
        // Same instance: the session string is made once and then reused.
        Assert.Same(session, BISessionModule.session);
    }

    [Fact]
    public void FileToolWritesAppendsReadsAndDeletes()
    {
        string dir = FileTool.CreateFolder(Path.GetTempPath(), "filetool-" + Guid.NewGuid().ToString("N"));
        Assert.True(Directory.Exists(dir));
        string path = Path.Combine(dir, "queue.txt");

        Assert.Null(FileTool.ReadFile(path));
        FileTool.WriteFile(path, "one", false);
        FileTool.WriteFile(path, "two", false);
        // Writing with false appends, and each write ends with a newline.
        Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, FileTool.ReadFile(path));
        FileTool.WriteFile(path, "three", true);
        // Writing with true replaces the file's contents.
        Assert.Equal("three" + Environment.NewLine, FileTool.ReadFile(path));

        FileTool.DeleteFile(path);
        Assert.Null(FileTool.ReadFile(path));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void WallLivesNeverDropBelowZero()
    {
        var edge = new Edge();
        Assert.Equal(1, edge.lives);
        edge.SetLives(3);
        edge.Damage(2);
        Assert.Equal(1, edge.lives);
        Assert.False(edge.IsLifeEmpty());
        edge.Damage(5);
        Assert.Equal(0, edge.lives);
        Assert.True(edge.IsLifeEmpty());
    }

    [Fact]
    public void FramePackSavedToResourcesLoadsTheSameFrames()
    {
        string root = Path.Combine(Path.GetTempPath(), "res-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(root, "packs"));
        string saved = Resources.root;
        try
        {
            var pack = new TextureFramePack();
            pack.addFrameByteData(new byte[] { 1, 2, 3 });
            pack.addFrameByteData(new byte[] { 4 });
            pack.addFrameByteData(new byte[] { 5, 6 });
            // Offsets start after a header of 4 bytes plus 8 per frame, 4 + 3 × 8 = 28; each later
            // offset adds the previous frame's size: 28 + 3 = 31, 31 + 1 = 32.
            Assert.Equal(new[] { 28, 31, 32 }, pack.allFrameByteOffset);
            pack.saveToFile(Path.Combine(root, "packs", "drink.bytes"));

            Resources.root = root;
            var loaded = new TextureFramePack();
            // The Resources path carries no extension; it resolves to packs/drink.bytes under the
            // root set above.
            loaded.loadFromResources("packs/drink");
            Assert.Equal(3, loaded.frameCount);
            Assert.Equal(pack.allFrameByteOffset, loaded.allFrameByteOffset);
            for (int i = 0; i < 3; i++) Assert.Equal(pack.getFrameByteData(i), loaded.getFrameByteData(i));

            // A smaller pack written over it has its own size.
            var smaller = new TextureFramePack();
            smaller.addFrameByteData(new byte[] { 7 });
            smaller.saveToFile(Path.Combine(root, "packs", "drink.bytes"));
            // One frame gives 4 + 8 header bytes plus its single data byte, so the larger file's
            // old tail must not remain.
            Assert.Equal(4 + 8 + 1, new FileInfo(Path.Combine(root, "packs", "drink.bytes")).Length);
        }
        finally
        {
            Resources.root = saved;
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void TheStartRunsFramesAndQuits()
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        int code;
        try { code = Program.Run(1f, 0.1f); }
        finally { Console.SetOut(console); }

        Assert.Equal(0, code);
        Assert.Contains("AppManager: started", output.ToString());
        // 1 s of game time in 0.1 s steps makes the 10 frames expected in the output.
        Assert.Contains("ran 10 frames", output.ToString());
        Assert.True(AppManager.isApplicationQuit);
    }
}
