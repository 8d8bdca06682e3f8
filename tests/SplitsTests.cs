/*
 * Checks the in-level split timer, the delta shown on the HUD, and the game-time and clear-time
 * counters in PModGameplay. Timer reads the manager's private timer field through Host.Get, and
 * Clock finds the HUD's GameTimer transform, where any DeltaText child is placed. Each test starts
 * and ends its own level on the shared singletons.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SplitsTests
{
    private static readonly GlobalWork gWork = Host.gWork;
    private static readonly PModGameplay play = SingletonMonoBehaviour<PModGameplay>.Instance;
    private static ILSplitsTimer Timer() => Host.Get<ILSplitsTimer>(SingletonMonoBehaviour<ILSplitsManager>.Instance, "timer");
    private static Transform Clock() => gWork.manGame.hudController.transform.Find("GameTimer");

    [Fact]
    public void LevelTakesSplitsAndShowsDeltasAgainstTheSavedRun()
    {
        Host.NewSave();
        // Saved times of 24 and 30 frames give the deltas something to compare against.
        SingletonMonoBehaviour<ILSplitsDatabase>.Instance.RecordSplitTimes(new ILSplitTimes(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01,
            new[] { "7cm", "10cm" }, new[] { new GameTime(24, 0, 24), new GameTime(30, 0, 30) }));
        var simulation = Host.StartLevel(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01, 3f, 10f);
        var timer = Timer();
        var delta = Clock().Find("DeltaText").gameObject;
        for (var tick = 1; tick <= 8; tick += 1) {
            Host.Tick(simulation, 0.5f);
        }
        // Eight ticks of 0.5 do not reach the first split.
        Assert.Null(timer.currentTimes[0]);
        Assert.False(delta.activeSelf);

        Host.Tick(simulation, 0.5f);
        Assert.Equal(9, timer.currentTimes[0].igtFrames);
        Assert.True(delta.activeSelf);
        // The split at frame 9 against the saved 24 shows as -0.50.
        Assert.Equal("-0.50", delta.GetComponent<Text>().text);

        for (var tick = 10; tick <= 129; tick += 1) {
            Host.Tick(simulation, 0f);
        }
        Assert.True(delta.activeSelf);
        Host.Tick(simulation, 0f);
        // The delta stays up through tick 129 and is hidden on tick 130.
        Assert.False(delta.activeSelf);
        Host.EndLevel(simulation);
    }

    [Fact]
    public void GameTimeCountsPauseAndControlFramesOnlyWhileCounting()
    {
        var s = Host.StartLevel(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01, 3f, 10f);
        // The game time prints as three figures separated by spaces.
        string T() => play.CurrentGameTime().ToString();
        Host.Tick(s, 0f, 0);
        // A tick with a third argument of 0 as the very first tick counts nothing.
        Assert.Equal("0 0 0", T());
        Host.Tick(s, 0f);
        Host.Tick(s, 0f, 0);
        Host.Tick(s, 0f, 0);
        // After one plain tick, each further tick with 0 raises the middle figure, and the last
        // figure counts every counted tick.
        Assert.Equal("1 2 3", T());
        Host.Tick(s, 0f);
        // A plain tick raises the first figure and resets the middle one to 0.
        Assert.Equal("2 0 4", T());
        foreach (var f in new[] { "u8SwFreeze", "u8SwMainTaskStop", "u8SwMainTaskClr" }) {
            Host.Set(gWork, f, (byte)1);
            Host.Tick(s, 0f);
            Host.Set(gWork, f, (byte)0);
        }
        // Each of the three gWork switches, set for one tick, stops all counting.
        Assert.Equal("2 0 4", T());
        Host.EndLevel(s);
    }

    [Fact]
    public void OneSplitATickAndClearTimeFixedOnFirstTickAtGoal()
    {
        var s = Host.StartLevel(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01, 3f, 15f);
        var t = Timer().currentTimes;
        Host.Tick(s, 1f);
        Host.Tick(s, 8f);
        // The tick with argument 8 takes the first split at frame 2 but not the second, since only
        // one split is taken per tick.
        Assert.Equal(2, t[0].igtFrames);
        Assert.Null(t[1]);
        Assert.Null(play.CurrentClearTime());
        Host.Tick(s, 3f);
        Host.Tick(s, 1f);
        Assert.Equal(3, t[1].igtFrames);
        // The second split and the clear time both land on frame 3, and the fourth tick does not
        // move either.
        Assert.Equal(3, play.CurrentClearTime().igtFrames);
        Host.EndLevel(s);
    }

    [Fact]
    public void MissionWithoutSplitsTakesNoSplit()
    {
        // Playing mission 01 first makes the timer build its array, so its identity can be checked
        // below.
        Host.EndLevel(Host.StartLevel(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01, 3f, 10f));
        var t = Timer().currentTimes;
        var s = Host.StartLevel(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_11, 3f, 10f);
        Host.Tick(s, 8f);
        Host.Tick(s, 0f);
        // Mission 11 has no splits, so the timer keeps the same array and records nothing in it.
        Assert.Same(t, Timer().currentTimes);
        Assert.Null(t[0]);
        Assert.Null(Clock().Find("DeltaText"));
        // The clear time is still set, at frame 1.
        Assert.Equal(1, play.CurrentClearTime().igtFrames);
        Host.EndLevel(s);
    }
}
