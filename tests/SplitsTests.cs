using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SplitsTests
{
    private static readonly GlobalWork gWork = Host.gWork;

    [Fact]
    public void LevelTakesSplitsAndShowsDeltasAgainstTheSavedRun()
    {
        Host.NewSave();
        SingletonMonoBehaviour<ILSplitsDatabase>.Instance.RecordSplitTimes(new ILSplitTimes(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01,
            new[] { "7cm", "10cm" }, new[] { new GameTime(24, 0, 24), new GameTime(30, 0, 30) }));
        var simulation = Host.StartLevel(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01, 3f, 10f);
        var timer = Host.Get<ILSplitsTimer>(SingletonMonoBehaviour<ILSplitsManager>.Instance, "timer");
        var delta = gWork.manGame.hudController.transform.Find("GameTimer/DeltaText").gameObject;
        for (var tick = 1; tick <= 8; tick += 1) {
            Host.Tick(simulation, 0.5f);
        }
        Assert.Null(timer.currentTimes[0]);
        Assert.False(delta.activeSelf);

        Host.Tick(simulation, 0.5f);
        Assert.Equal(9, timer.currentTimes[0].igtFrames);
        Assert.True(delta.activeSelf);
        Assert.Equal("-0.50", delta.GetComponent<Text>().text);

        for (var tick = 10; tick <= 129; tick += 1) {
            Host.Tick(simulation, 0f);
        }
        Assert.True(delta.activeSelf);
        Host.Tick(simulation, 0f);
        Assert.False(delta.activeSelf);
        Host.EndLevel(simulation);
    }
}
