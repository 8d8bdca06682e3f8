/*
 * Drives the quality menu, the window-state check and small UI effect scripts one engine frame at
 * a time. Menu builds a QualityManager in a fresh Quality scene, wiring its private fields through
 * Host.Set, and Closed checks and resets the shared QualitySetting afterwards. Press, Click,
 * Frames and Kill stand in for input and the passing of time.
 */
using System.Linq;
using MyGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Key = MyGame.InputStatus.KeyMap;

public class UIScriptTests
{
    static readonly GlobalWork gWork = Host.gWork;
    static readonly QualitySetting settings = QualitySetting.Instance;

    static void Frames(int n) { while (n-- > 0) Engine.RunFrame(); }

    static void Kill(params Object[] os)
    {
        // All destroys are queued first, and one frame then applies them together.
        os.ToList().ForEach(Object.Destroy);
        Engine.RunFrame();
    }

    static void Press(Key key)
    {
        var k = InputController.Instance.pads[0].down;
        k.Add(key);
        // The key is held for exactly one frame; the finally block clears it even if the frame
        // throws, so it cannot leak into later tests.
        try { Engine.RunFrame(); } finally { k.Clear(); }
    }

    /// <summary>
    /// Created inactive so that its components' setup runs only when a test activates it.
    /// </summary>
    static GameObject Off(string name, GameObject parent = null)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent?.transform);
        o.SetActive(false);
        return o;
    }

    static (UguiUtility, GameObject, GameObject) Menu(params string[][] items)
    {
        // Drops any Quality scene left by an earlier test before a new one with the same name is
        // made.
        SceneManager.UnloadSceneAsync("Quality");
        Engine.RunFrame();
        (settings.items, settings.chosen, settings.IsWindowScreen, settings.saveCount) = (items, new int[items.Length], true, 0);
        SoundController.Instance.played.Clear();
        var main = SceneManager.GetActiveScene();
        SceneManager.SetActiveScene(SceneManager.CreateScene("Quality"));
        var m = new GameObject("Quality");
        // The manager object was created while the Quality scene was active, so it belongs to that
        // scene; the main scene is then restored.
        SceneManager.SetActiveScene(main);
        var u = m.AddComponent<UguiUtility>();
        var qm = m.AddComponent<QualityManager>();
        var loading = Off("Loading", m);
        // Loading starts active, so the tests can see the manager hide it.
        loading.SetActive(true);
        var black = Off("Black", m);
        Host.Set(qm, "mainUguiUtility", u);
        Host.Set(qm, "objLoading", loading);
        Host.Set(qm, "rimgBlack", black.AddComponent<RawImage>());
        Engine.RunFrame();
        return (u, loading, black);
    }

    /// <summary>
    /// The clicked object only needs a name; it is a fresh inactive child of the menu.
    /// </summary>
    static void Click(UguiUtility u, string name) { u.OnButtonClick(0, Off(name, u.gameObject), false); }

    static void Closed()
    {
        // A closed menu has saved exactly once and left no QualityManager.
        Assert.True(settings.saveCount == 1 && Object.FindObjectOfType<QualityManager>() == null);
        (settings.saveCount, settings.IsWindowScreen, settings.items, settings.chosen) = (0, false, new string[0][], new int[0]);
    }

    [Fact]
    public void QualityMenuStepsSettingsAndCancelSaves()
    {
        var (u, _, _) = Menu(new[] { "a0", "b0" }, new[] { "W" }, new[] { "a2", "b2", "c2", "d2" });
        // Each row first shows its option 0.
        Assert.Equal("a0 W a2", string.Join(" ", u.texts.Values));
        u.OnFocusChange(0, 2, null);
        Press(Key.Right);
        Assert.Equal("b2", u.texts["TextItemExp2"]);
        u.OnFocusChange(0, 0, null);
        Click(u, "Button0R");
        Press(Key.Right);
        // Row 2 keeps option 1 (b2) from the earlier Right press.
        Assert.Equal(new[] { 0, 0, 1 }, settings.chosen);
        Click(u, "Button2L");
        Frames(9);
        // Nine frames after Button2L, focus is on row 2 and it shows a2 again.
        Assert.Equal((2, "a2"), (u.focus, u.texts["TextItemExp2"]));
        Press(Key.Chancel);
        // Sound clips played, in order, by the steps above.
        Assert.Equal(new[] { 2, 1, 1, 0 }, SoundController.Instance.played.Select(p => p.clip));
        Closed();
    }

    [Fact]
    public void WindowStepBackIsTwoStepsAndIconClosesOnce()
    {
        var (u, loading, black) = Menu(new[] { "x" }, new[] { "W", "F", "B", "X" });
        Assert.False(loading.activeSelf);
        u.OnFocusChange(0, 1, null);
        Press(Key.Left);
        Engine.RunFrame();
        // One Left press moves row 1 to option 1 while the loading and black screens are up.
        Assert.True(loading.activeSelf && black.activeSelf && settings.chosen[1] == 1);
        Frames(30);
        // Thirty frames later both screens are hidden and the row shows B, option 2.
        Assert.True(!loading.activeSelf && !black.activeSelf && u.texts["TextItemExp1"] == "B");
        Click(u, "Image_icon");
        // The icon saves once, and the later cancel adds no second save, since Closed expects a
        // count of 1.
        Assert.Equal(1, settings.saveCount);
        Press(Key.Chancel);
        Closed();
    }

    [Fact]
    public void QualityCheckRefreshesOnEachRestore()
    {
        var a = new GameObject("A").AddComponent<QualityCheck>();
        new GameObject("B").AddComponent<QualityCheck>();
        // Each row gives the title bar name, the window title, minimised, full screen and the
        // expected refresh count; the count rises only on the third and fifth rows.
        foreach (var (t, w, min, full, n) in new[] { ("", "", false, true, 0), ("X", "K", false, true, 0), ("K", "K", false, true, 1),
                ("K", "K", true, true, 1), ("K", "K", false, true, 2), ("K", "K", true, false, 2), ("K", "K", false, false, 2) }) {
            (gWork.titleBarName, QualitySetting.windowTitle, QualitySetting.minimised, settings.IsFullScreen) = (t, w, min, full);
            Frames(3);
            Assert.Equal(n, settings.refreshCount);
        }
        Kill(a.gameObject);
        // After A is destroyed, no QualityCheck remains, B included.
        Assert.Null(Object.FindObjectOfType<QualityCheck>());
        gWork.titleBarName = QualitySetting.windowTitle = null;
        settings.refreshCount = 0;
    }

    [Fact]
    public void TwinkleStarScalesToStardustAndTwinkles()
    {
        TwinkleStar Star() => new GameObject("Stars").AddComponent<ParticleSystem>().gameObject.AddComponent<TwinkleStar>();
        var o = Star().gameObject;
        Engine.RunFrame();
        // With no stardust the star object turns itself off.
        Assert.False(o.activeSelf);
        (gWork.siGame.u16StarDustCount, GlobalManager.MAX_STAR_DUST) = (30, 120);
        var t = Star();
        var s = t.GetComponent<ParticleSystem>();
        s.particles = new ParticleSystem.Particle[300];
        Host.Set(t, "minAlpha", 0.2f);
        Host.Set(t, "maxAlpha", 0.3f);
        Frames(20);
        // With 30 of 120 stardust, maxParticles becomes 250.
        Assert.Equal(250, s.main.maxParticles);
        // Each particle is either clear or has an alpha within the minAlpha to maxAlpha range set
        // above.
        Assert.True(s.particles.Any(p => p.color.a > 0) && s.particles.All(p => p.color.a is 0 or >= 0.2f and <= 0.3f));
        (gWork.siGame.u16StarDustCount, GlobalManager.MAX_STAR_DUST) = (0, 0);
        Kill(o, s.gameObject);
    }

    [Fact]
    public void AlphaPulsesWhileEnabled()
    {
        var o = Off("Pulse");
        var c = o.AddComponent<CanvasGroup>();
        var a = o.AddComponent<UIAlphaChanger>();
        Host.Set(a, "_canvasGruop", c);
        Host.Set(a, "speed", 3f);
        o.SetActive(true);
        var v = Enumerable.Range(0, 40).Select(_ => { Engine.RunFrame(); return c.alpha; }).ToList();
        // At speed 3 the alpha goes above 1 and down to 0.4 or lower, each more than once, within
        // 40 frames.
        Assert.True(v.Min() > 0.29f && v.Max() < 1.11f && v.Count(x => x > 1) > 1 && v.Count(x => x <= 0.4f) > 1);
        a.enabled = false;
        var held = c.alpha;
        Frames(5);
        // Disabling the component holds the alpha where it was.
        Assert.Equal(held, c.alpha);
        Kill(o);
    }

    [Fact]
    public void TutorialEndDestroysObject()
    {
        new GameObject("Tutorial").AddComponent<TutorialUIEffect>().End();
        Engine.RunFrame();
        Assert.Null(Object.FindObjectOfType<TutorialUIEffect>());
    }

    [Fact]
    public void PropMaterialsRegisterByName()
    {
        var d = gWork.dicPropMaterial;
        d.Clear();
        foreach (var (combine, area, name) in new[] { ("", 1, "Rock"), ("C", 2, "GlassTransparent"), ("", -1, "None") }) {
            gWork.mission.COMBINE_NAME = combine;
            var o = Off("Props");
            var p = o.AddComponent<PropMaterialController>();
            (p.areaNo, p.atlasMaterial) = (area, new[] { new Material { name = name } });
            o.SetActive(true);
            Object.Destroy(o);
        }
        // With no combine name the key is prefixed with the scene name; the entry with area -1 is
        // never registered.
        Assert.Equal(new[] { SceneManager.GetActiveScene().name + "Rock", "GlassTransparent" }, d.Keys);
        // Only the GlassTransparent material gets render queue 3000.
        Assert.Equal(new[] { -1, 3000 }, d.Values.Select(x => x.renderQueue));
        gWork.mission.COMBINE_NAME = string.Empty;
        d.Clear();
        // One frame lets the destroys queued in the loop take effect.
        Engine.RunFrame();
    }
}
