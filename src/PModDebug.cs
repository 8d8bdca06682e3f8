/*
 * Provides debug helpers for logging to files and inspecting the scene and the run's frame
 * counters. Almost every writer goes through Log, which does nothing while IS_DEBUG is false; only
 * TempForcedDebugLog writes regardless. The rest dump child objects and text properties, track
 * drift between frame counters and finish a story-mode mission.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Functions to aid in debugging
public static class PModDebug {
  private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
  private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
  /// <summary>
  /// A relative path, so it resolves against the process working directory.
  /// </summary>
  public static string DEBUG_LOG_PATH = "debug.log";

  /// <summary>
  /// A const, so the branch in Log is fixed at compile time for every caller.
  /// </summary>
  public const bool IS_DEBUG = false;

  /// <summary>
  /// Appends str to filePath, only when IS_DEBUG is true.
  /// </summary>
  public static void Log(string filePath, string str)
  {
    if (IS_DEBUG) {
      File.AppendAllText(filePath, str);
    }
  }

  public static void TempForcedDebugLog(string str)
  {
    // Opens in append mode and does not check IS_DEBUG, so this always writes.
    var sw = new StreamWriter(DEBUG_LOG_PATH, true);
    sw.Write(str);
    sw.Close();
  }

  public static void TempDebugLog(string line)
  {
    Log(DEBUG_LOG_PATH, line + "\n");
  }

  public static void TempExceptionLog(Action f)
  {
    try {
      // Exceptions from f are swallowed; they reach the log only when IS_DEBUG is true.
      f();
    } catch (Exception e) {
      DebugLog(e.ToString() + "\n");
    }
  }

  public static void AppendRecord(string filePath, params object[] fields)
  {
    var strs = new String[fields.Length];
    for (var i = 0; i < fields.Length; i++) {
      // A null field makes this throw NullReferenceException.
      strs[i] = fields[i].ToString();
    }

    // Writes one tab-separated line; for example, fields 3, "a" and 1.5 become "3\ta\t1.5".
    Log(filePath, string.Join("\t", strs) + "\n");
  }

  public static void DebugLog(string line)
  {
    Log(DEBUG_LOG_PATH, line + "\n");
  }

  public static void LogChildObjectNames(GameObject obj)
  {
    DebugLog("Children of " + obj.name + ":");
    ChildObjectNames(obj).ForEach(DebugLog);
  }

  public static string ArrayCSV<T>(T[] arr)
  {
    // Example: an array of 1, 2, 3 gives "1,2,3", and an empty array gives an empty string.
    return string.Join(",", arr.Select(e => e.ToString()).ToArray());
  }

  // List of childObjects of obj (recursive)
  public static List<GameObject> ChildObjects(GameObject obj)
  {
    var objects = new List<GameObject>();
    // Depth-first: each child is listed before its own descendants, which come before the next
    // sibling.
    foreach (Transform child in obj.transform) { // Iterate children
      objects.Add(child.gameObject);
      objects.AddRange(ChildObjects(child.gameObject));
    }

    return objects;
  }

  // Names of childObjects of obj (recursive), names containing "/"
  // to show paths relative to the root `obj`.
  public static List<string> ChildObjectNames(GameObject obj)
  {
    var objNames = new List<string>();
    foreach (Transform child in obj.transform) {
      objNames.Add(child.name);
      objNames.AddRange(
        ChildObjectNames(child.gameObject)
          .Select(str => child.name + "/" + str));
    }

    return objNames;
  }

  public static void DebugLogTextProps(Text t)
  {
    DebugLog("text: " + t.text);
    DebugLog("transform pos: " + t.transform.position.ToString());
    DebugLog("transform scale: " + t.transform.localScale.ToString());
    DebugLog("rectTransform pos: " + t.rectTransform.position.ToString());
    DebugLog("rectTransform scale: " + t.rectTransform.localScale.ToString());
    DebugLog("font: " + t.font.ToString());
    DebugLog("font size: " + t.fontSize.ToString());
    DebugLog("font style: " + t.fontStyle.ToString());
    DebugLog("depth: " + t.depth.ToString());
    DebugLog("alignment: " + t.alignment.ToString());
  }

  // Helpful for debugging lost-frames since lost-frames naively tracked
  // as the diff between controlTime and clearTime gets funky with rocket pauses.
  // Diff is between GameTime and CLEAR_TIME (under `Challenge > Score`).
  private static int lastDiff = 0;
  private static int lastStableDiff = 0;
  private static bool lastDidChange = false;

  public static void LogFrameCounts()
  {
    var gameTime = gameplay.CurrentGameTime();
    // This counts the ticks where the katamari was under control but IGT did not advance.
    var diff = gameTime.katamariControlFrames - gameTime.igtFrames;
    var didChange = (lastDiff != diff);
    // Logs once the difference stops changing after a change. Example: diffs 0, 2, 3, 3 over four
    // calls log diff=3 with increase 3 on the fourth call, and 3 becomes the new stable value.
    if (lastDidChange && !didChange) {
      DebugLog(string.Format("new stable framecount diff={0}, increase={1}",
                             diff, diff - lastStableDiff));
      lastStableDiff = diff;
    }
    lastDiff = diff;
    lastDidChange = didChange;
  }

  // Completes mission
  public static void Win()
  {
    // Outside story mode this does nothing.
    if (gWork.u8GameType != DefineEnum.GI_GAMETYPE.GI_STORY_MODE) {
      return;
    }
    // Adds the mission's clear diameter to the radius of katamari 0.
    SimulationNativeMethods.AddKatamariRadius(0, gWork.f32ClearDiameter);
  }

  // Writes to swirl-sizes.log, the scales of katamari that accelerate after
  // absorbing items.
  public static void WriteSwirlSizes()
  {
    for (var i = 0; i < 28; i += 1) {
      var data = MissionCameraData.CameraDataTable[i];
      var relevant = new List<float>();
      // Takes entries 0, 10, 20 and so on from each row.
      for (var j = 0; j < data.Length; j += 10) {
        relevant.Add(data[j]);
      }
      // Each line starts with the row index, then the values taken, all tab-separated.
      var logline = i.ToString() + "\t";
      logline += string.Join("\t", relevant.Select(f => f.ToString()).ToArray());

      Log("swirl-sizes.log", logline + "\n");
    }
  }
}
