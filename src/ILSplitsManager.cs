/*
 * Drives the split timer through a level and shows the results afterwards. OnPhysicsStart loads
 * the mission's conditions and saved best times into the timer, and AfterPhysicsTick advances it
 * each tick. AfterOverworldStarts saves a completed run and builds the table on the overworld
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

class ILSplitsManager : SingletonMonoBehaviour<ILSplitsManager> {
  private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
  private ILSplitsDatabase splitsDB;
  private ILSplitsTimer timer;
  private ILSplitsTable table;

  private bool running;

  public ILSplitsManager()
  {
    splitsDB = SingletonMonoBehaviour<ILSplitsDatabase>.Instance;
    timer = new ILSplitsTimer();
    table = new ILSplitsTable();
    running = false;
  }

  public void OnPhysicsStart()
  {
    var mission = gameplay.CurrentMission();
    var splits = ILSplits.GOALSIZE_SPLITS[mission];
    var savedTimes = splitsDB.GetSavedSplitTimes(mission);
    // With no saved run the comparison array is empty, so the timer shows no deltas.
    var comparisonTimes = savedTimes == null ? new GameTime[0] : savedTimes.times;

    running = true;
    timer.Init(splits, comparisonTimes);
  }

  public void AfterPhysicsTick()
  {
    timer.AfterPhysicsTick();
    // The running flag makes OnDone fire once, on the first tick the timer reports done.
    if (running && timer.IsDone()) {
      OnDone();
    }
  }

  public void OnDone()
  {
    running = false;
  }

  public void AfterOverworldStarts(StartsMover startsMover)
  {
    // Read before recording, so the table compares against the previous best rather than the run
    // just saved.
    var oldSplitTimes = splitsDB.GetSavedSplitTimes(gameplay.CurrentMission());
    var newSplitTimes = timer.CurrentSplitTimes();
    if (newSplitTimes != null) {
      if (newSplitTimes.IsComplete()) {
        splitsDB.RecordSplitTimes(newSplitTimes);
        // With no earlier run, the new times become the baseline and are shown without deltas.
        if (oldSplitTimes == null) {
          oldSplitTimes = newSplitTimes;
          newSplitTimes = null;
        }
      }
      if (oldSplitTimes != null) {
        table.Init(startsMover, oldSplitTimes, newSplitTimes);
      }
    }
  }

  public void OnOverworldPlanetChange(StartsMover startsMover, StartsMover.STAR_KIND starKind)
  {
    table.SetVisibility(starKind == StartsMover.STAR_KIND.EARCH);
  }
}
