/*
 * Tracks per-run timing and gives other modules shared access to the current mission, localized
 * strings and text styling. OnPhysicsStart resets both counters, AfterPhysicsTick advances the
 * game-time counter, and OnReachedGoalSize latches the first clear time of the run. GameTime
 * values are snapshots built from the counters at the moment they are requested.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PModGameplay : SingletonMonoBehaviour<PModGameplay> {
  public GlobalManager gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
  public GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

  private GameTimeManager gtm = new GameTimeManager();
  private ClearTimeManager ctm = new ClearTimeManager();

  public enum VERSION { v0_1 = 0, v0_2 };

  public const VERSION version = VERSION.v0_2;

  public DefineEnum.GAMEINFO_MIS CurrentMission()
  {
    return gWork.playMission;
  }

  public GameTime CurrentGameTime()
  {
    return gtm.CurrentGameTime();
  }

  public GameTime CurrentClearTime()
  {
    return ctm.clearTime;
  }

  // Lost objects are stored with key of 0 - so just exclude that.
  public int AttachedObjCount()
  {
    var count = 0;
    // Counts items, not kinds: an entry list of 0:3, 5:2, 9:1 gives 3.
    foreach (KeyValuePair<int, int> kv in gWork.dicCollectedProps[0]) {
      if (kv.Key != 0) {
        count += kv.Value;
      }
    }
    return count;
  }

  /// <summary>
  /// Only layout and font settings are copied; the text, colour and other components are left as
  /// they are.
  /// </summary>
  public void CopyTextProps(Text source, Text target)
  {
    target.transform.position = source.transform.position;
    target.transform.localScale = source.transform.localScale;
    target.horizontalOverflow = source.horizontalOverflow;
    target.alignment = source.alignment;
    target.font = source.font;
    target.fontSize = source.fontSize;
    target.fontStyle = source.fontStyle;
  }

  public string GetLocalString(string stringID)
  {
    // The language enum is passed as its integer value.
    return gWork.localKingText.GetLocaliseText(stringID, (int) gWork.language);
  }

  public void OnPhysicsStart()
  {
    gtm.OnPhysicsStart();
    ctm.OnPhysicsStart();
  }

  public void AfterPhysicsTick()
  {
    gtm.AfterPhysicsTick();
  }

  public void OnReachedGoalSize()
  {
    ctm.OnReachedGoalSize();
  }

  private class GameTimeManager {
    private int igtFrames;
    private int igtCurrentPauseFrames = 0;
    private int katamariControlFrames;

    public void Reset()
    {
      igtFrames = 0;
      igtCurrentPauseFrames = 0;
      katamariControlFrames = 0;
    }

    public void OnPhysicsStart()
    {
      Reset();
    }

    // 1. Update controlTimeFrames even if IGT doesn't change.
    // 2. Update pause frames. Full pauses and time changes behave differently
    //    in the level select screen. In particular, with a full pause, the
    //    mouse cursor keeps animating, so this accounting is a little more
    //    accurate.
    public void AfterPhysicsTick()
    {
      GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
      var newIGT = gWork.u32GameTime;

      // Frames count only while none of the clear, stop or freeze flags is set and IGT has
      // started.
      if (gWork.u8SwMainTaskClr == 0 && gWork.u8SwMainTaskStop == 0 &&
          newIGT > 0 && gWork.u8SwFreeze == 0) {
        katamariControlFrames += 1;
        // Example: if IGT moves to 100 and then reads 100, 100, 101, pause frames go 0, 1, 2, 0,
        // and control frames rise by one on each of those ticks.
        if (newIGT == igtFrames) {
          igtCurrentPauseFrames += 1;
        } else {
          igtCurrentPauseFrames = 0;
          igtFrames = newIGT;
        }
      }
    }

    public GameTime CurrentGameTime()
    {
      return new GameTime(igtFrames, igtCurrentPauseFrames, katamariControlFrames);
    }
  }

  private class ClearTimeManager {
    public PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
    public bool cleared;
    public GameTime clearTime;

    private void Reset()
    {
      cleared = false;
      clearTime = null;
    }

    public void OnPhysicsStart()
    {
      Reset();
    }

    public void OnReachedGoalSize()
    {
      // Only the first goal-size event per run records a time; later ones are ignored until
      // OnPhysicsStart resets.
      if (!cleared) {
        cleared = true;
        clearTime = gameplay.CurrentGameTime();
      }
    }
  }
} // class PModGameplay
