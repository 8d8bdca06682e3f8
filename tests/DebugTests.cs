/*
 * Tests of the debug helpers, the size decay curve and the size logger, run against the GlobalWork
 * that Host shares. Each test changes global state, such as the debug log path, game type, clear
 * diameter, ball radii and work arrays, checks the result, then puts the old values back. The
 * tests run one at a time on the same process-wide state, so each one has to start clean.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Mission = DefineEnum.GAMEINFO_MIS;

public class DebugTests
{
    static readonly GlobalWork gWork = Host.gWork;

    [Fact]
    public void LogWritesNothingAndExceptionsStopAtTempExceptionLog()
    {
        // GetTempFileName creates the file, so it is deleted at once. The path is then free, and
        // the test can check whether anything writes to it.
        var path = Path.GetTempFileName();
        File.Delete(path);
        var old = PModDebug.DEBUG_LOG_PATH;
        PModDebug.DEBUG_LOG_PATH = path;
        var ran = false;
        // The test only goes on if TempExceptionLog catches the thrown exception; ran proves the
        // action was called.
        PModDebug.TempExceptionLog(() => { ran = true; throw new System.Exception(); });
        PModDebug.Log(path, "a");
        PModDebug.AppendRecord(path, 1, "b");
        // Neither the caught exception nor Log nor AppendRecord may create the file at the debug
        // path.
        Assert.True(ran && !File.Exists(path));
        PModDebug.TempForcedDebugLog("a");
        PModDebug.TempForcedDebugLog("b");
        // Each forced call appends its text with no separator, so "a" then "b" reads "ab".
        Assert.Equal("ab", File.ReadAllText(path));
        File.Delete(path);
        PModDebug.DEBUG_LOG_PATH = old;
    }

    [Fact]
    public void WinGrowsTheBallInStoryModeOnly()
    {
        var (type, clear) = (gWork.u8GameType, gWork.f32ClearDiameter);
        gWork.f32ClearDiameter = 10f;
        SimulationNativeMethods.katamariRadius = new[] { 1f, 1f };
        gWork.u8GameType = DefineEnum.GI_GAMETYPE.GI_STORY_MODE;
        PModDebug.Win();
        // Story mode grows only player 0's entry from 1 to 11 with the clear diameter at 10;
        // player 1 keeps 1.
        Assert.Equal(new[] { 11f, 1f }, SimulationNativeMethods.katamariRadius);
        gWork.u8GameType = DefineEnum.GI_GAMETYPE.GI_VS_MODE;
        PModDebug.Win();
        // VS mode leaves the radius at 11, so Win grows nothing there.
        Assert.Equal(11f, SimulationNativeMethods.katamariRadius[0]);
        SimulationNativeMethods.katamariRadius = new float[2];
        (gWork.u8GameType, gWork.f32ClearDiameter) = (type, clear);
    }

    [Fact]
    public void ChildObjectNamesGivesPaths()
    {
        var root = new GameObject("r").transform;
        var a = new GameObject("a").transform;
        a.SetParent(root);
        new GameObject("b").transform.SetParent(a);
        new GameObject("c").transform.SetParent(root);
        // Paths are built from the names below the root, in child order, and the root's own name
        // is left out.
        Assert.Equal(new[] { "a", "a/b", "c" }, PModDebug.ChildObjectNames(root.gameObject));
        Object.Destroy(root.gameObject);
        Engine.RunFrame();
    }

    [Fact]
    public void VolDecayMultiplierFollowsTheMissionsPoints()
    {
        // Mission 1's multiplier falls from 0.75 at 12.5 to 0.1 at 40, compared to 4 decimal
        // places. Mission 17 stays at 1.
        Assert.Equal(0.75f, SizeCalc.VolDecayMultiplier(Mission.GAMEINFO_MIS_01, 12.5f), 4);
        Assert.Equal(0.1f, SizeCalc.VolDecayMultiplier(Mission.GAMEINFO_MIS_01, 40f), 4);
        Assert.Equal(1f, SizeCalc.VolDecayMultiplier(Mission.GAMEINFO_MIS_17, 50f));
    }

    [Fact]
    public void SizeLoggerTracksThePropsOfEachTick()
    {
        // Start the ball at 3 cm with a 100 cm goal.
        var sim = Host.StartLevel(Mission.GAMEINFO_MIS_11, 3f, 100f);
        gWork.katamariVolume = new[] { 5f, 5f };
        gWork.dicCollectedProps = new[] { new Dictionary<int, int> { { 0, 4 }, { 7, 1 }, { 8, 2 } } };
        gWork.listProp = new[] { new AttachableProp { f32Volume = 2f, u16MonoNameIdx = 40 }, new AttachableProp { u16MonoNameIdx = 41 } };
        gWork.activeProp = new[] { true, true };
        // Prop 0 is reported collected on the next tick.
        SimulationNativeMethods.collectedOnNextTick.Add(0);
        Host.Tick(sim, 0.5f);
        // The diameter before the update is 3.5 because Host.Tick adds the 0.5 growth before
        // DoTick. The name index 40 and the volume 2 come from listProp[0].
        Assert.Equal((1, 40, 2f, 5f, 3.5f, 3), (SizeLogger.objsCollectedInFrame, SizeLogger.lastCollectedNameIdx, SizeLogger.collectedObjVol,
            SizeLogger.volBeforeUpdate, SizeLogger.diamBeforeUpdate, SizeLogger.objCountBeforeUpdate));

        gWork.katamariVolume[0] = 6f;
        SimulationNativeMethods.collectedOnNextTick.AddRange(new[] { 0, 1 });
        Host.Tick(sim, 0.5f);
        // Two props are collected, the last is listProp[1] with index 41, and the diameter is 3.5
        // + 0.5 = 4.
        Assert.Equal((2, 41, 6f, 4f), (SizeLogger.objsCollectedInFrame, SizeLogger.lastCollectedNameIdx, SizeLogger.volBeforeUpdate, SizeLogger.diamBeforeUpdate));

        Host.Tick(sim, 0f);
        // With nothing queued, a tick reports no collections.
        Assert.Equal(0, SizeLogger.objsCollectedInFrame);

        Host.EndLevel(sim);
        (gWork.katamariVolume, gWork.dicCollectedProps, gWork.listProp, gWork.activeProp) = (null, null, null, null);
        // The HUD and GlobalManager keep what this tick left behind, so both are reset for the
        // next test.
        gWork.manGame.hudController.shownPropIndex = -1;
        SingletonMonoBehaviour<GlobalManager>.Instance.messages.Clear();
    }
}
