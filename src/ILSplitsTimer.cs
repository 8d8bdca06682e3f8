/*
 * Times a run against its split conditions and briefly shows the difference from the saved run
 * under the game timer. Init sets the conditions and comparison times, and AfterPhysicsTick is
 * then called once per tick. Each tick ages the delta text and tests only the next pending
 * condition, recording the current game time when it is met. The delta text object is static and
 * shared, so InitTextTimeDelta must have run before any tick or split touches it.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class ILSplitsTimer {
  private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
  private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

  private const int MAX_DELTA_FRAMES_SHOWN = 120;

  private static GameObject deltaObj;
  private static Text textTimeDelta;
  private static Vector3 underTimerPosition;
  private static Vector3 midscreenPosition;
  private static Vector3 underSizePosition;
  private int deltaShownDuration = 0;

  public ILSplits.SplitCondition[] splits;
  public GameTime[] comparisonTimes;
  public int numComparisonTimes;

  public GameTime[] currentTimes;
  public int nextSplitIdx;

  public static void InitTextTimeDelta()
  {
    var textTimer = gWork.manGame.hudController.transform.Find("GameTimer");
    var textTemplate = gWork.textTimeTarget[1];
    deltaObj = new GameObject("DeltaText");
    deltaObj.transform.parent = textTimer;

    textTimeDelta = deltaObj.AddComponent<Text>();
    gameplay.CopyTextProps(textTemplate, textTimeDelta);
    textTimeDelta.alignment = TextAnchor.MiddleRight;

    var shadow = deltaObj.AddComponent<Shadow>();
    shadow.effectColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
    shadow.effectDistance = new Vector2(2.0f, -4.0f);

    underTimerPosition = new Vector3(320.2f, -1979f, textTemplate.transform.position.z);
    midscreenPosition = new Vector3(280f, -2011f, textTemplate.transform.position.z);
    underSizePosition = new Vector3(249f, -1982f, textTemplate.transform.position.z);

    textTimeDelta.transform.position = underTimerPosition;
    // Stays hidden until a split that has a comparison time shows it.
    deltaObj.SetActive(false);
  }

  public void Init(ILSplits.SplitCondition[] splits, GameTime[] _comparisonTimes)
  {
    this.splits = splits;
    var length = splits.Length;
    this.currentTimes = new GameTime[length];
    for (var i = 0; i < length; i += 1) {
      this.currentTimes[i] = null;
    }

    // Always sized to the split count; a saved array longer than that makes CopyTo throw.
    this.comparisonTimes = new GameTime[length];

    if (_comparisonTimes != null) {
      _comparisonTimes.CopyTo(this.comparisonTimes, 0);
      // Remembers how many saved times exist; entries past that stay null.
      numComparisonTimes = _comparisonTimes.Length;
    } else {
      numComparisonTimes = 0;
    }

    this.nextSplitIdx = 0;
  }

  public void AfterPhysicsTick()
  {
    // Runs before the done check, so the last delta still hides on schedule after the final split.
    UpdateDeltaText();
    if (IsDone()) return;
    // One condition per tick: if the size jumps past two thresholds at once, the second split is
    // taken on the next tick.
    if (splits[nextSplitIdx].ConditionMet()) {
      OnSplit();
    }
  }

  public bool IsDone()
  {
    return nextSplitIdx >= splits.Length;
  }

  public ILSplitTimes CurrentSplitTimes()
  {
    if (splits == null) {
      return null;
    }

    // Splits not yet reached keep null times in the result.
    var splitIds = splits.Select(s => s.id).ToArray();

    return new ILSplitTimes(gameplay.CurrentMission(), splitIds, currentTimes);
  }

  private void OnSplit()
  {
    currentTimes[nextSplitIdx] = gameplay.CurrentGameTime();
    nextSplitIdx += 1;

    // Example: with 3 saved times, the first three splits show a delta and the fourth does not.
    if (nextSplitIdx <= numComparisonTimes) {
      deltaObj.SetActive(true);
      deltaShownDuration = 0;
      textTimeDelta.text = StringHelper.ConvertFramesToDelta(LastDelta());
    }
  }

  private void UpdateDeltaText()
  {
    if (deltaObj.activeSelf) {
      deltaShownDuration += 1;
      // The counter is reset to 0 on each split, so the text stays up for 120 further ticks and
      // hides on the 121st.
      if (deltaShownDuration > MAX_DELTA_FRAMES_SHOWN) {
        deltaObj.SetActive(false);
      }
    }
  }

  private int LastDelta()
  {
    var last = nextSplitIdx - 1;
    return currentTimes[last].Delta(comparisonTimes[last]);
  }
} // class ILSplitsTimer
