/*
 * Tests of UICommon's earth screen and its eternal dialog. Each test builds the UI through a new
 * StartsMover's _uiCommon and runs one frame so that its Start has run. It reads private fields
 * through Host.Get and destroys the UI's parent at the end. The first test fills the localised
 * texts, save data and result tables it needs and restores them afterwards.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Mission = DefineEnum.GAMEINFO_MIS;
using Key = MyGame.InputStatus.KeyMap;
using ResultData = SelectManager.ResultData;

public class EarthTests
{
    static readonly GlobalWork gWork = Host.gWork;

    /// <summary>
    /// Records one split named "x" for mission m, with the times given in ticks.
    /// </summary>
    static void Save(Mission m, int igt, int ctl) =>
        SingletonMonoBehaviour<ILSplitsDatabase>.Instance.RecordSplitTimes(new ILSplitTimes(m, new[] { "x" }, new[] { new GameTime(igt, 0, ctl) }));

    static UICommon NewUI()
    {
        var ui = new GameObject().AddComponent<StartsMover>()._uiCommon;
        Engine.RunFrame();
        return ui;
    }

    static T Field<T>(UICommon ui, string f) => Host.Get<T>(ui, f);

    static void Done(UICommon ui)
    {
        Object.Destroy(ui.transform.parent.gameObject);
        Engine.RunFrame();
    }

    [Fact]
    public void EarthScreenShowsBestsLevelNameAndDetails()
    {
        Host.NewSave();
        var tx = gWork.localKingText.texts;
        // Every key maps to its own text plus "!", so a shown "T!" proves the lookup went through
        // the localised table.
        var keys = new[] { StringHelper.GetLevelStringID(Mission.GAMEINFO_MIS_01), "T", "N", "S", "UI_PRN_001", "UI_MSH_001" };
        foreach (var k in keys) tx[k] = k + "!";
        var si = gWork.siMission;
        // Twenty-two fresh mission saves, so only the counts and names set below differ from zero.
        gWork.siMission = Enumerable.Range(0, 22).Select(_ => new SaveInfoMission()).ToArray();
        gWork.siMission[11].u16CatchCount_B = 5;
        gWork.siMission[19].u8Name_A = 1;
        SelectManager.constellationUnits[Mission.GAMEINFO_MIS_11] = " crabs";
        // The bear and cow tables are what the MIS_17 and MIS_19 checks read. Only cow entry 1 is
        // filled, matching u8Name_A = 1 above.
        SelectManager.bearData = new[] { new ResultData { resultName = "N", resultSize = "S", monoID = "BEAR01_B" } };
        SelectManager.cowData = new[] { null, new ResultData { resultName = "S", resultSize = "N", monoID = "COW01_D" } };
        gWork.playMission = Mission.GAMEINFO_MIS_01;
        Save(Mission.GAMEINFO_MIS_01, 30, 33);
        var ui = NewUI();
        var title = ui._text_title;
        var p = title.transform.parent;
        var moon = p.Find("go_earchUI/GO_moonMode/Text_moon");
        var detail = p.Find("Text_contentDetail").GetComponent<Text>();
        var kuma = Field<Text>(ui, "_text_contentKumaOusi");
        var dialog = Field<GameObject>(ui, "_go_dialog");
        var earch = Field<GameObject>(ui, "_earchUI");
        var mono = Field<RawImage>(ui, "_rImage_mono");
        // Opens the content panel for a mission with text ID "T", shown as "T!".
        void Show(Mission m) => ui.EnableContent(new EarchObject { missionNo = m, textID = "T" });

        ui.EarchMode();
        // With only mission 1 saved, the best is grey. At 30 ticks a second, 30 and 33 ticks read
        // 0:01.00 and 0:01.10.
        Assert.Equal("<color=grey>0:01.00 (0:01.10)</color>", title.text);
        Assert.Equal((keys[0] + "!", false, true), (moon.GetComponent<Text>().text, moon.GetComponent<UITextLocalizer>().enabled, earch.activeSelf));
        Show(Mission.GAMEINFO_MIS_01);
        // The content of mission 1 shows its best as the detail, without the grey tags, and keeps
        // the dialog hidden.
        Assert.Equal(("T!", true, "0:01.00 (0:01.10)", false), (Field<Text>(ui, "_text_content").text, detail.enabled, detail.text, dialog.activeSelf));

        foreach (var m in ILSplits.GOALSIZE_SPLITS.Keys.Skip(1)) Save(m, 60, 60);
        ui.EarchMode();
        // No longer grey once every GOALSIZE_SPLITS key is saved. 0:19.00 is 570 ticks: the 30
        // already saved plus 60 for each other key.
        Assert.Equal("0:19.00 (0:19.10)", title.text);

        Show(Mission.GAMEINFO_MIS_11);
        // The catch count 5 is joined to the unit " crabs", and the dialog shows the _tex_kani
        // texture.
        Assert.Equal(("5 crabs", true, Field<Texture2D>(ui, "_tex_kani")), (detail.text, dialog.activeSelf, mono.texture));
        Show(Mission.GAMEINFO_MIS_17);
        // The name and size are joined by an ideographic space (U+3000).
        Assert.Equal((false, true, "N!\u3000S!"), (detail.enabled, kuma.enabled, kuma.text));
        Assert.Same(Field<Texture2D[]>(ui, "_tex_ooguma")[1], mono.texture);
        Show(Mission.GAMEINFO_MIS_19);
        Assert.Equal(("S!\u3000N!", Field<Texture2D[]>(ui, "_tex_ousi")[1]), (kuma.text, mono.texture));
        Show(Mission.GAMEINFO_MIS_21);
        // MIS_21 shows the _image_hokkyokusei object, hides the mono image and the name text, and
        // gives "-" as its detail.
        Assert.Equal((true, true, false, false, "-"), (Field<Image>(ui, "_image_hokkyokusei").gameObject.activeSelf,
            dialog.activeSelf, mono.gameObject.activeSelf, kuma.enabled, detail.text));

        ui.OujiStarMode();
        Assert.Equal(("UI_PRN_001!", false, false), (title.text, detail.enabled, dialog.activeSelf));
        ui.KinokoMode();
        Assert.Equal("UI_MSH_001!", title.text);
        ui.Clear();
        // Clear empties the title and hides the earth UI.
        Assert.Equal(("", false), (title.text, earch.activeSelf));

        Done(ui);
        foreach (var k in keys) tx.Remove(k);
        gWork.siMission = si;
        SelectManager.constellationUnits.Clear();
        // Empty arrays rather than null are put back in the result tables.
        SelectManager.bearData = SelectManager.cowData = new ResultData[0];
        Host.NewSave();
    }

    [Fact]
    public void EternalDialogMovesClicksCancelsAndSelects()
    {
        var ui = NewUI();
        var click = ui.GetComponent<VSButtonClick>();
        // The set of keys held on pad 0. Step fills it for a single UpdateEternalDialog call and
        // then empties it.
        var down = SingletonMonoBehaviour<MyGame.InputController>.Instance.pads[0].down;
        UICommon.Type Step(int c, params Key[] keys)
        {
            click.ClickIndex = c;
            down.UnionWith(keys);
            var r = ui.UpdateEternalDialog();
            down.Clear();
            return r;
        }
        var dlg = Field<Image>(ui, "_image_eternalDialog").gameObject;
        var mode = Field<GameObject>(ui, "_go_dialogMode");
        var guide = Field<GameObject>(ui, "_go_LButtonGuide");
        var content = Field<Text>(ui, "_text_content");
        var (W, N, E) = (UICommon.Type.WAIT, UICommon.Type.NORMAL, UICommon.Type.ETERNAL);

        ui.DisplayEternalDialog();
        // Opening the dialog hides the L-button guide and the content text.
        Assert.Equal((true, true, false, false), (dlg.activeSelf, mode.activeSelf, guide.activeSelf, content.enabled));
        // Right then Select gives ETERNAL, and Left then Select gives NORMAL. A click on button 1
        // while the cursor is on 0 only moves the cursor, so the result is WAIT.
        Assert.Equal(new[] { W, W, E, W, N, W }, new[] { Step(-1), Step(-1, Key.Right), Step(-1, Key.Select), Step(-1, Key.Left), Step(-1, Key.Select), Step(1) });
        // The click index is consumed, going back to -1 after it is read.
        Assert.Equal(-1, click.ClickIndex);
        // A second click on 1 confirms ETERNAL, and 0 then 0 gives NORMAL. Cancel pressed with
        // Select gives NON.
        Assert.Equal(new[] { E, W, N, UICommon.Type.NON }, new[] { Step(1), Step(0), Step(0), Step(-1, Key.Chancel, Key.Select) });
        Step(-1, Key.Right);
        ui.DisplayEternalDialog();
        // Reopening the dialog puts the cursor back on NORMAL, even though Right was pressed
        // before.
        Assert.Equal(N, Step(-1, Key.Select));

        ui.HideEternalDialog();
        // Hiding the dialog brings back the guide, the content text and the moon mode.
        Assert.Equal((false, false, true, true, true), (dlg.activeSelf, mode.activeSelf, guide.activeSelf, content.enabled,
            Field<GameObject>(ui, "_go_moonMode").activeSelf));
        Done(ui);
    }
}
