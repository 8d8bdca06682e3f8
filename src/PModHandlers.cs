/// <summary>
/// The add-on's entry points, called by the game's own scripts. Each hook's work runs inside
/// PModDebug.TempExceptionLog, so a fault in the add-on is logged and the game carries on. Missions
/// without splits get no splits work on any hook.
/// </summary>
public class PModHandlers : SingletonMonoBehaviour<PModHandlers> {
  private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
  private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

  private void Awake()
  {
    // The add-on starts here: the save file is read before any run is kept or shown.
    PModDebug.TempExceptionLog(() => { _ = SingletonMonoBehaviour<PModSave>.Instance; });
  }

  private static bool HasSplits()
  {
    return ILSplits.GOALSIZE_SPLITS.ContainsKey(gameplay.CurrentMission());
  }

  private static ILSplitsManager SplitsManager()
  {
    return SingletonMonoBehaviour<ILSplitsManager>.Instance;
  }

  public void AfterPhysicsStart()
  {
    PModDebug.TempExceptionLog(() => {
      gameplay.OnPhysicsStart();
      if (HasSplits()) {
        ILSplitsTimer.InitTextTimeDelta();
        SplitsManager().OnPhysicsStart();
      }
    });
  }

  public void BeforePhysicsTick()
  {
    PModDebug.TempExceptionLog(SizeLogger.OnStartOfUpdate);
  }

  /// <summary>
  /// The clear time is fixed on the first tick the ball's diameter reaches the clear diameter.
  /// </summary>
  public void AfterPhysicsTick()
  {
    PModDebug.TempExceptionLog(() => {
      gameplay.AfterPhysicsTick();
      if (HasSplits()) {
        SplitsManager().AfterPhysicsTick();
      }
      if (gWork.katamariDiameter[0] >= gWork.f32ClearDiameter) {
        gameplay.OnReachedGoalSize();
      }
      SizeLogger.OnEndOfUpdate();
    });
  }

  /// <summary>
  /// The attempt is over.
  /// </summary>
  public void AfterPhysicsStop()
  {
    PModDebug.TempExceptionLog(() => {
      if (HasSplits()) {
        SplitsManager().OnDone();
      }
    });
  }

  public void OnPropCollected(int monoControlIndex)
  {
    PModDebug.TempExceptionLog(() => SizeLogger.OnCollectedObject(gWork.listProp[monoControlIndex]));
  }

  /// <summary>
  /// Called by the game when the overworld starts, after a level.
  /// </summary>
  public void AfterOverworldStarts(StartsMover startsMover)
  {
    PModDebug.TempExceptionLog(() => {
      if (HasSplits()) {
        SplitsManager().AfterOverworldStarts(startsMover);
      }
    });
  }

  /// <summary>
  /// Called by the game when the selected star changes on the overworld.
  /// </summary>
  public void OnOverworldPlanetChange(StartsMover startsMover, StartsMover.STAR_KIND starKind)
  {
    PModDebug.TempExceptionLog(() => {
      if (HasSplits()) {
        SplitsManager().OnOverworldPlanetChange(startsMover, starKind);
      }
    });
  }
}
