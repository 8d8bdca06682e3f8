// Stand-in for the game's level objects and its native physics library (not the game's code): they
// hold the data that the host's part sets and hand it on as the game would.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Makes the HUD as the game's scene holds it: a GameTimer with its timer texts.</summary>
public class GameManager : MonoBehaviour
{
    public HUDManager hudController;

    private void Awake()
    {
        var gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        var hud = new GameObject("HUD");
        hud.transform.SetParent(transform);
        hudController = hud.AddComponent<HUDManager>();
        var timer = new GameObject("GameTimer");
        timer.transform.SetParent(hud.transform);
        gWork.textTimeTarget = new[] { "Text_minutes", "Text_seconds" }.Select(name => {
            var text = new GameObject(name);
            text.transform.SetParent(timer.transform);
            return text.AddComponent<Text>();
        }).ToArray();
        gWork.manGame = this;
    }
}

public class HUDManager : MonoBehaviour
{
    public int shownPropIndex = -1;

    public void ShowCollectedProp(int monoControlIndex) { shownPropIndex = monoControlIndex; }
}

public class AttachableProp
{
    public static PS2KatamariSimulation mSimulation;
    public bool isDisp;
    public bool isForceDisp;
    public bool isFarFadeIn;
    public float f32Volume;
    public int s32KataCatchDiameter;
    public int monoControlIndex;
    public ushort u16MonoNameIdx;

    /// <summary>What the simulation handed on in its last UpdateMono.</summary>
    public bool shownForced, attached;
    public float alpha;
    public int status;
    public int updates;

    public void UpdateMono(bool isForceDisp, bool isAttached, float alpha, int status)
    {
        shownForced = isForceDisp;
        attached = isAttached;
        this.alpha = alpha;
        this.status = status;
        updates += 1;
    }
}

public static class MissionCameraData
{
    public static float[][] CameraDataTable;
}

/// <summary>
/// Stands in for the native physics library: the prop matrices (16 floats a prop), status bytes
/// (3 a prop), catch count, radii and props collected on the next tick are plain data that the host
/// sets, copied to the buffers the simulation gives.
/// </summary>
public class SimulationNativeMethods : MonoBehaviour
{
    public static float[] propMatrices = new float[0];
    public static byte[] propStatus = new byte[0];
    public static ushort catchCountB;
    public static float[] katamariRadius = new float[2];
    public static readonly List<int> collectedOnNextTick = new List<int>();
    public static Vector3 gravity;
    public static int initMission;
    public static bool drawCollisionMesh;
    /// <summary>The host's part of a tick: what the physics does to the ball (its size, volume and catch).</summary>
    public static System.Action physicsStep;
    private static PS2KatamariSimulation simulation;

    public void Initialise(PS2KatamariSimulation simulation) { SimulationNativeMethods.simulation = simulation; }

    public static void Init(int player, float overrideSize, int mission) { initMission = mission; }

    public static void SetGravity(float x, float y, float z) { gravity = new Vector3(x, y, z); }

    public static void SetDrawCollisionMesh(bool draw) { drawCollisionMesh = draw; }

    public static void SetGameTime(int catchFrame, int remainTime, int freeze, byte changeEffect) { }

    /// <summary>Runs the host's physics step, then reports the props collected this tick, as the native callback does.</summary>
    public static void Tick(float delta)
    {
        physicsStep?.Invoke();
        var collected = collectedOnNextTick.ToList();
        collectedOnNextTick.Clear();
        collected.ForEach(simulation.LogPropCollected);
    }

    public static ushort GetKatamariCatchCountB() { return catchCountB; }

    public static int GetPropMatrices(nint destination)
    {
        Marshal.Copy(propMatrices, 0, destination, propMatrices.Length);
        return propMatrices.Length / 16;
    }

    public static int GetPropAttached(nint destination)
    {
        Marshal.Copy(propStatus, 0, destination, propStatus.Length);
        return propStatus.Length / 3;
    }

    public static void AddKatamariRadius(int player, float add) { katamariRadius[player] += add; }
}
