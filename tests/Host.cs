// The host's part for the tests: readies the game's objects as the game would and plays frames.
// The engine's state is process-wide, so the tests run one at a time.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
    public static readonly GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

    /// <summary>A fresh save file and no saved runs.</summary>
    public static void NewSave()
    {
        PModSave.SAVE_FILE_PATH = Path.Combine(Path.GetTempPath(), "pmod-tests-save.txt");
        File.Delete(PModSave.SAVE_FILE_PATH);
        SingletonMonoBehaviour<PModSave>.Instance.ToString();
        SingletonMonoBehaviour<ILSplitsDatabase>.Instance.InitNewSection();
    }

    /// <summary>Readies a mission as the game does, with the ball at startCm and a new HUD, and starts its simulation.</summary>
    public static PS2KatamariSimulation StartLevel(DefineEnum.GAMEINFO_MIS mission, float startCm, float goalCm)
    {
        gWork.playMission = mission;
        gWork.u32GameTime = 0;
        gWork.u8SwFreeze = gWork.u8SwMainTaskClr = gWork.u8SwMainTaskStop = 0;
        gWork.katamariDiameter = new[] { startCm, startCm };
        gWork.katamariVolume = new[] { 0f, 0f };
        gWork.dicCollectedProps = new[] { new Dictionary<int, int>(), new Dictionary<int, int>() };
        gWork.f32ClearDiameter = goalCm;
        gWork.player = new[] { new PlayerWork(), new PlayerWork() };
        new GameObject("GameManager").AddComponent<GameManager>();
        var simulation = new GameObject("PS2KatamariSimulation").AddComponent<PS2KatamariSimulation>();
        simulation.HUDManager = new[] { gWork.manGame.hudController };
        Engine.RunFrame();
        return simulation;
    }

    /// <summary>One game tick: IGT and the ball grow, then the simulation ticks and a frame runs.</summary>
    public static void Tick(PS2KatamariSimulation simulation, float growthCm, int igtStep = 1)
    {
        gWork.u32GameTime += igtStep;
        gWork.katamariDiameter[0] += growthCm;
        simulation.DoTick(1f / 30f);
        Engine.RunFrame();
    }

    public static void EndLevel(PS2KatamariSimulation simulation)
    {
        Object.Destroy(simulation.gameObject);
        Object.Destroy(gWork.manGame.gameObject);
        Engine.RunFrame();
    }

    /// <summary>Sets a serialised field, as the scene does in the game.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }
}
