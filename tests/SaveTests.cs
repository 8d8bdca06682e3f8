/*
 * Runs mission 01 through the host, opens the overworld afterwards, and checks what split times
 * reach the save file. Run plays a level and returns the StartsMover that AfterOverworldStarts was
 * given. Drop and Saved then destroy objects and reload the save, so each assertion reads the file
 * and not values held in memory.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    internal const DefineEnum.GAMEINFO_MIS Mission = DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01;

    /// <summary>
    /// Starts mission 01 with 3f and 10f, passes g to each of n Host.Tick calls, and ends the level
    /// before the overworld hook runs, so split times are already final.
    /// </summary>
    internal static StartsMover Run(float g, int n)
    {
        var s = Host.StartLevel(Mission, 3f, 10f);
        for (var i = 0; i < n; i++) {
            Host.Tick(s, g);
        }
        Host.EndLevel(s);
        var m = new GameObject().AddComponent<StartsMover>();
        SingletonMonoBehaviour<PModHandlers>.Instance.AfterOverworldStarts(m);
        return m;
    }

    internal static void Drop(Component c)
    {
        // Unity destroys objects at the end of a frame, so the frame that follows makes the
        // destroy take effect before the next step.
        UnityEngine.Object.Destroy(c.gameObject);
        Engine.RunFrame();
    }

    private static string Saved(DefineEnum.GAMEINFO_MIS m)
    {
        // Dropping the live PModSave and clearing the database section means the next Instance
        // access starts from the file on disk; the ToString result is discarded.
        Drop(SingletonMonoBehaviour<PModSave>.Instance);
        SingletonMonoBehaviour<ILSplitsDatabase>.Instance.InitNewSection();
        SingletonMonoBehaviour<PModSave>.Instance.ToString();
        // Null when nothing is saved for the mission; otherwise the mission name, a tab-separated
        // line of split names, a line of times, then a blank line.
        return SingletonMonoBehaviour<ILSplitsDatabase>.Instance.GetSavedSplitTimes(m)?.ToString();
    }

    [Fact]
    public void EarthScreenSavesTheRunForAFreshRead()
    {
        Host.NewSave();
        // A saved entry for another mission must survive the write for mission 01, as the second
        // assertion shows.
        SingletonMonoBehaviour<ILSplitsDatabase>.Instance.RecordSplitTimes(new ILSplitTimes(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_02,
            new[] { "7cm", "20cm" }, new[] { new GameTime(9, 1, 8), new GameTime(40, 2, 30) }));
        Drop(Run(1f, 8));
        Assert.Equal("GAMEINFO_MIS_01\n7cm\t10cm\n5 0 5\t8 0 8\n\n", Saved(Mission));
        Assert.Equal("GAMEINFO_MIS_02\n7cm\t20cm\n9 1 8\t40 2 30\n\n", Saved(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_02));
    }

    [Fact]
    public void OnlyACompleteFirstOrFasterRunIsWritten()
    {
        Host.NewSave();
        var p = PModSave.SAVE_FILE_PATH;
        Drop(Run(2f, 3));
        // Three ticks do not complete the level, so no file is created.
        Assert.False(File.Exists(p));
        Drop(Run(1f, 8));
        var old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Backdating the file lets the next assertion show that a slower run leaves it unwritten,
        // not just rewritten with the same text.
        File.SetLastWriteTimeUtc(p, old);
        var text = File.ReadAllText(p);
        Drop(Run(0.5f, 15));
        Assert.Equal(old, File.GetLastWriteTimeUtc(p));
        Assert.Equal(text, File.ReadAllText(p));
        Drop(Run(2f, 4));
        // Four ticks are fewer than the eight in the saved run, so the file now holds 3 and 4 in
        // place of 5 and 8.
        Assert.Equal("GAMEINFO_MIS_01\n7cm\t10cm\n3 0 3\t4 0 4\n\n", Saved(Mission));
    }
}
