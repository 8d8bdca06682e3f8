/*
 * Holds per-mission tables of size thresholds that an individual-level run splits on, each one
 * checked against the live katamari diameter. ILSplitsManager looks up the current mission's array
 * and hands it to ILSplitsTimer. The timer tests only the next unmet entry each physics tick, so
 * each array is listed in ascending order and a run passes its thresholds one after another. All
 * conditions share the static player index, so every one of them reads the same katamari.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class ILSplits {
  /// <summary>
  /// Read once, when the class is first used, and kept for every later ConditionMet call.
  /// </summary>
  private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

  /// <summary>
  /// The indexer lookup in ILSplitsManager.OnPhysicsStart throws KeyNotFoundException for any
  /// mission without an entry here. The order of entries in this initializer does not matter, but
  /// the order within each array does, since the timer walks it by index.
  /// </summary>
  public static Dictionary<DefineEnum.GAMEINFO_MIS, SplitCondition[]> GOALSIZE_SPLITS = 
        new Dictionary<DefineEnum.GAMEINFO_MIS, SplitCondition[]>
    {
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01, new SplitCondition[]  // 1m-10m
        { new SizeSplit(7)
        , new SizeSplit(10)
        }},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_02, new SplitCondition[]  // 3mx2m-20m
        { new SizeSplit(7)
        , new SizeSplit(10)
        , new SizeSplit(15)
        , new SizeSplit(20)
        }},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_04, new SplitCondition[]  // 2mx3m-50m
        { new SizeSplit(15)
        , new SizeSplit(20)
        , new SizeSplit(30)
        , new SizeSplit(50)
        }},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_03, new SplitCondition[]  // 2mx3m-100m
        { new SizeSplit(10)
        , new SizeSplit(15)
        , new SizeSplit(20)
        , new SizeSplit(30)
        , new SizeSplit(50)
        , new SizeSplit(75)
        , new SizeSplit(100)
        }},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_05, new SplitCondition[]  // 5mx5m-150m
        { new SizeSplit(20)
        , new SizeSplit(30)
        , new SizeSplit(45)
        , new SizeSplit(70)
        , new SizeSplit(100)
        , new SizeSplit(150)
        }},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_06, new SplitCondition[]  // skyscraper-300m
        { new SizeSplit(75)
        , new SizeSplit(100)
        , new SizeSplit(150)
        , new SizeSplit(200)
        , new SizeSplit(300)
        }},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_07, new SplitCondition[]  // rainbow bridge-600m
        { new SizeSplit(75)
        , new SizeSplit(100)
        , new SizeSplit(150)
        , new SizeSplit(200)
        , new SizeSplit(300)
        , new SizeSplit(450)
        , new SizeSplit(600)
        }},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_08, new SplitCondition[]  // daytime-1200m
        { new SizeSplit(15)
        , new SizeSplit(20)
        , new SizeSplit(30)
        , new SizeSplit(45)
        , new SizeSplit(70)
        , new SizeSplit(100)
        , new SizeSplit(150)
        , new SizeSplit(230)
        , new SizeSplit(340)
        , new SizeSplit(500)
        , new SizeSplit(770)
        , new SizeSplit(1200)
        }},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_09, new SplitCondition[]  // oil-3km
        { new SizeSplit(100)
        , new SizeSplit(150)
        , new SizeSplit(200)
        , new SizeSplit(300)
        , new SizeSplit(500)
        , new SizeSplit(750)
        , new SizeSplit(1200)
        , new SizeSplit(1800)
        , new SizeSplit(3000)
        }},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_10, new SplitCondition[]  // 30m panel-30km
        { new SizeSplit(150)
        , new SizeSplit(200)
        , new SizeSplit(300)
        , new SizeSplit(500)
        , new SizeSplit(750)
        , new SizeSplit(1200)
        , new SizeSplit(1800)
        , new SizeSplit(3000)
        , new SizeSplit(4500)
        , new SizeSplit(6000)
        , new SizeSplit(9000)
        , new SizeSplit(13500)
        , new SizeSplit(20000)
        , new SizeSplit(30000)
        }},
    };

  public abstract class SplitCondition
  {
    /// <summary>
    /// Shared by every condition; SizeSplit reads it to pick which entry of katamariDiameter to
    /// test.
    /// </summary>
    public static int player = 0;
    /// <summary>
    /// Label shown in the splits table and stored with the split times.
    /// </summary>
    public string id;
    public abstract bool ConditionMet();
  }

  public class SizeSplit : SplitCondition
  {
    public float cm;

    public SizeSplit(float cm)
    {
      this.cm = cm;
      // The label uses the floored size, so a fractional threshold such as 7.5 would be labelled
      // from 7.
      id = StringHelper.CmToString((int) Math.Floor(cm));
    }

    public override bool ConditionMet()
    {
      // Strictly greater: a diameter exactly equal to cm does not split yet.
      return gWork.katamariDiameter[player] > cm;
    }
  }
} // class ILSplits
