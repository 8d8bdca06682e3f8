/*
 * Checks the splits table built under the overworld title text after a level: the saved run in
 * grey, new times in plain text with their deltas, and when the table is shown. Cells joins the
 * texts of the table's children in order, which for each split gives its name, its time and its
 * delta.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SaveTests;

public class TableTests
{
    private static Transform Table(StartsMover m) => m._uiCommon._text_title.transform.parent.Find("splits_table");
    private static string Cells(StartsMover m) => string.Join("|", Table(m).Cast<Transform>().Select(c => c.GetComponent<Text>().text));
    private static string G(string s) => StringHelper.AddColor("grey", s);

    [Fact]
    public void TableShowsSavedRunThenNewTimesAndDeltas()
    {
        Host.NewSave();
        var m = Run(1f, 8);
        // On a fresh save the first run is saved, so every time cell shows the saved run in grey
        // with "-" for the delta.
        Assert.Equal("7cm|" + G("0:00.16 (0:00.16)") + "|" + G("-") + "|10cm|" + G("0:00.26 (0:00.26)") + "|" + G("-"), Cells(m));
        Drop(m);
        m = Run(2f, 3);
        // An unfinished run shows its first split as new with a delta of -0.07, while the second
        // split stays grey from the saved run.
        Assert.Equal("7cm|0:00.10 (0:00.10)|-0.07|10cm|" + G("0:00.26 (0:00.26)") + "|" + G("-"), Cells(m));
        Drop(m);
        m = Run(2f, 4);
        Assert.Equal("7cm|0:00.10 (0:00.10)|-0.07|10cm|0:00.13 (0:00.13)|-0.13", Cells(m));
        Drop(m);
    }

    [Fact]
    public void OneTitledTableShownOnlyOnEarch()
    {
        Host.NewSave();
        // A manager that has built no table yet, as for a mission with no saved run.
        var fresh = new GameObject().AddComponent<ILSplitsManager>();
        // With no table built, a planet change must not fail.
        fresh.OnOverworldPlanetChange(null, StartsMover.STAR_KIND.EARCH);
        Drop(fresh);
        Host.gWork.localKingText.texts[StringHelper.GetLevelStringID(Mission)] = "Park";
        var h = SingletonMonoBehaviour<PModHandlers>.Instance;
        var m = Run(1f, 8);
        h.AfterOverworldStarts(m);
        Engine.RunFrame();
        var t = Table(m);
        // Calling AfterOverworldStarts a second time, after Run's call, must still leave a single
        // table.
        Assert.Single(t.parent.Cast<Transform>(), c => c.name == "splits_table");
        // The table's own text is the level name looked up from localKingText.
        Assert.Equal("Park", t.GetComponent<Text>().text);
        h.OnOverworldPlanetChange(m, StartsMover.STAR_KIND.OUJI);
        Assert.False(t.gameObject.activeSelf);
        h.OnOverworldPlanetChange(m, StartsMover.STAR_KIND.EARCH);
        Assert.True(t.gameObject.activeSelf);
        Host.gWork.localKingText.texts.Remove(StringHelper.GetLevelStringID(Mission));
        Drop(m);
    }
}
