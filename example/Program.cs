// The start: plays the host's part (the game on Unity, which cannot run here) for one level of a
// mission, then visits the Earth screen and prints what it shows.
// Usage: dotnet run --project example -- GAMEINFO_MIS_01 0.05   (mission, growth in cm a tick)
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

var mission = Enum.Parse<DefineEnum.GAMEINFO_MIS>(args[0]);
var growth = float.Parse(args[1], CultureInfo.InvariantCulture);

// The game readies the mission: the ball at 3cm, the goal (the last split, else 10cm), texts, the HUD.
var gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
gWork.playMission = mission;
gWork.katamariDiameter = new[] { 3f, 3f };
gWork.f32ClearDiameter = ILSplits.GOALSIZE_SPLITS.TryGetValue(mission, out var splits) ? ((ILSplits.SizeSplit)splits.Last()).cm : 10f;
gWork.player = new[] { new PlayerWork(), new PlayerWork() };
gWork.siMission = Enumerable.Range(0, 22).Select(i => new SaveInfoMission()).ToArray();
gWork.localKingText.texts[StringHelper.GetLevelStringID(mission)] = "Level " + (int)mission;
SelectManager.constellationUnits[mission] = " objects";
SelectManager.bearData = SelectManager.cowData = new[] { new SelectManager.ResultData { monoID = "-" } };
new GameObject("GameManager").AddComponent<GameManager>();
var hud = gWork.manGame.hudController;

var level = new GameObject("PS2KatamariSimulation");
var simulation = level.AddComponent<PS2KatamariSimulation>();
simulation.HUDManager = new[] { hud };
Engine.RunFrame();

string shown = null;
for (var ticksPastGoal = 0; ticksPastGoal < 5; ) {
  gWork.u32GameTime += 1;
  gWork.katamariDiameter[0] += growth;
  simulation.DoTick(1f / 30f);
  Engine.RunFrame();
  var delta = hud.transform.Find("GameTimer/DeltaText");
  var text = delta != null && delta.gameObject.activeSelf ? delta.GetComponent<Text>().text : null;
  if (text != null && text != shown) {
    Console.WriteLine("tick " + gWork.u32GameTime + ", " + StringHelper.CmToString((int)gWork.katamariDiameter[0]) + ": delta " + text);
  }
  shown = text;
  if (gWork.katamariDiameter[0] >= gWork.f32ClearDiameter) {
    ticksPastGoal += 1;
  }
}
Console.WriteLine("Clear time: " + SingletonMonoBehaviour<PModGameplay>.Instance.CurrentClearTime().IGTAndControlString());
UnityEngine.Object.Destroy(level);
Engine.RunFrame();

// The Earth screen: the overworld starts, the EARCH star is selected and the played level shown.
var startsMover = new GameObject("StartsMover").AddComponent<StartsMover>();
Engine.RunFrame();
var handlers = SingletonMonoBehaviour<PModHandlers>.Instance;
handlers.AfterOverworldStarts(startsMover);
handlers.OnOverworldPlanetChange(startsMover, StartsMover.STAR_KIND.EARCH);
var ui = startsMover._uiCommon;
ui.EarchMode();
ui.EnableContent(new EarchObject { missionNo = mission, textID = StringHelper.GetLevelStringID(mission) });
Engine.RunFrame();

var root = ui._text_title.transform.parent;
Console.WriteLine("Earth title: " + ui._text_title.text);
Console.WriteLine("Moon text: " + root.Find("go_earchUI/GO_moonMode/Text_moon").GetComponent<Text>().text);
Console.WriteLine("Level detail: " + root.Find("Text_contentDetail").GetComponent<Text>().text);
var table = root.Find("splits_table");
if (table != null && table.gameObject.activeSelf) {
  Console.WriteLine("Splits table: " + table.GetComponent<Text>().text);
  var cells = table.Cast<Transform>().Select(t => t.GetComponent<Text>().text).ToList();
  for (var i = 0; i < cells.Count; i += 3) {
    Console.WriteLine("  " + cells[i].PadRight(8) + cells[i + 1] + "  " + cells[i + 2]);
  }
}
