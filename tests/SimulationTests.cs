/*
 * Feeds made-up native prop data into a PS2KatamariSimulation and checks what Tick and UpdateMono
 * do with it. Level builds one displayed, active prop for every three status bytes, fills the
 * native matrix buffer with 1, 2, 3 and so on, and runs one tick on mission 11. End puts the
 * shared native and gWork fields back afterwards, so later tests do not see this test's props or
 * counters.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static System.Linq.Enumerable;
using Native = SimulationNativeMethods;

public class SimulationTests
{
    static readonly GlobalWork gWork = Host.gWork;

    static PS2KatamariSimulation Level(params byte[] status)
    {
        // Each prop takes three bytes: a flag byte, an animation number and an alpha byte.
        int n = status.Length / 3;
        gWork.listProp = new AttachableProp[n].Select(_ => new AttachableProp { isDisp = true, isFarFadeIn = true }).ToArray();
        gWork.activeProp = Repeat(true, n).ToArray();
        (Native.propStatus, Native.propMatrices) = (status, Range(1, n * 16).Select(i => (float)i).ToArray());
        (Native.gravity, Native.initMission) = (default, 0);
        var s = Host.StartLevel(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_11, 3f, 99f);
        Host.Tick(s, 0f);
        return s;
    }

    static void End(PS2KatamariSimulation s)
    {
        Host.EndLevel(s);
        (Native.propStatus, Native.propMatrices, Native.catchCountB) = (new byte[0], new float[0], 0);
        (gWork.listProp, gWork.activeProp, gWork.u8GameInfoMode) = (null, null, 0);
        gWork.u16CatchCountB = gWork.u8SwMapChange = 0;
    }

    [Fact]
    public void TickHandsPropDataOnAndShowsCollectedProp()
    {
        var msgs = SingletonMonoBehaviour<GlobalManager>.Instance.messages;
        msgs.Clear();
        Native.catchCountB = 7;
        Native.collectedOnNextTick.AddRange(new[] { 1, 2 });
        // Prop i gets bytes (1 << i, 10 + i, 51 * i), so only flag i is set; prop 3 has animation
        // 13 and alpha 153 / 255 = 0.6.
        var s = Level(Range(0, 6).SelectMany(i => new[] { (byte)(1 << i), (byte)(10 + i), (byte)(51 * i) }).ToArray());
        Assert.Equal((new Vector3(0, -1, 0), 11), (Native.gravity, Native.initMission));
        // The catch count is copied from the native side, and the HUD shows the last prop
        // collected, 2.
        Assert.Equal((7, 2), (gWork.u16CatchCountB, gWork.manGame.hudController.shownPropIndex));
        Assert.Equal(new[] { 1, 2, 1, 2 }, s.mCollectedProps.Concat(msgs));
        s.GetPropMatrixFromSimulation(1, out var m);
        // Matrix 1 uses floats 17 to 32 in Matrix4x4 field order, with every fourth field reading
        // 0.
        Assert.Equal(Range(16, 16).Select(i => i % 4 == 3 ? 0 : i + 1f), typeof(Matrix4x4).GetFields().Select(f => (float)f.GetValue(m)));
        System.Func<int, bool>[] flags = { s.IsAttachedToKatamari, s.IsPropCollectable, s.PropHasSubObjects, s.IsPropStop, s.IsPropDispOff, s.IsPropChangeName };
        Assert.All(Range(0, 6), p => Assert.Equal(Range(0, 6).Select(f => f == p), flags.Select(f => f(p))));
        Assert.Equal((13, 0.6f), (s.GetPropAnimationNo(3), s.GetPropAlphaRatio(3)));
        var a = gWork.player[1].CharacterAnimController = new CharacterAnimController();
        s.PlayAnimation(0, 5, 2f, 3);
        s.PlayAnimation(1, 5, 2f, 3);
        // Only player 1's controller is checked, with motion 5, speed 2 and repeat 3 from the
        // second call.
        Assert.Equal((5, 2f, 3), ((int)a.motion, a.speed, a.repeat));
        End(s);
    }

    [Fact]
    public void TickAndUpdateMonoRules()
    {
        // Props 0 and 2 have flag bit 0, props 3 and 4 have 0x10, and prop 5 has 8; the third byte
        // of each is its alpha.
        var s = Level(1, 0, 0, 0, 0, 255, 1, 0, 10, 0x10, 0, 128, 0x10, 0, 2, 8, 0, 0);
        var hud = gWork.manGame.hudController;
        var p = gWork.listProp;
        gWork.u16CatchCountB = 999;
        gWork.u8GameInfoMode = DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS;
        hud.shownPropIndex = Native.catchCountB = 1;
        Native.collectedOnNextTick.Add(3);
        Host.Tick(s, 0f);
        // In VS mode the tick leaves the catch count and the shown prop unchanged, even though
        // prop 3 was collected.
        Assert.Equal((999, 1), (gWork.u16CatchCountB, hud.shownPropIndex));
        gWork.activeProp[0] = p[1].isDisp = p[3].isDisp = p[5].isDisp = false;
        s.UpdateMono();
        // The inactive prop 0 and the hidden props 1 and 5 get no update, but the hidden prop 3
        // with flag 0x10 still does.
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 0 }, p.Select(x => x.updates));
        Assert.True(p[2].attached && p[2].alpha == 1 && p[2].status == 1 && !p[2].shownForced);
        Assert.True(p[3].alpha == 128 / 255f && p[3].shownForced && p[3].isFarFadeIn);
        // Prop 4 was shown and not forced, and its far fade-in is cleared, unlike prop 3.
        Assert.True(p[4].alpha == 2 / 255f && !p[4].shownForced && !p[4].isFarFadeIn);
        gWork.u8SwMapChange = 1;
        s.UpdateMono();
        // With the map-change switch set, hidden prop 1 is updated as force-shown, while prop 5
        // still gets no update.
        Assert.Equal(new[] { 0, 1, 2, 2, 2, 0 }, p.Select(x => x.updates));
        Assert.True(p[1].isForceDisp && p[1].shownForced && p[2].shownForced);
        gWork.listProp = null;
        // A null prop list must not throw.
        s.UpdateMono();
        End(s);
    }
}
