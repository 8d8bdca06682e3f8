/*
 * Maps a mission and the ball's diameter in cm to a volume multiplier, by linear interpolation
 * over a fixed table of breakpoints for each mission. Missions outside the table get 1. Each call
 * walks its mission's row from the first pair.
 */
using System.Collections.Generic;

public static class SizeCalc {
  /// <summary>
  /// Per mission, (diameter in cm, volume multiplier) pairs in ascending diameter. A mission missing
  /// here keeps a multiplier of 1 at every size.
  /// </summary>
  private static Dictionary<DefineEnum.GAMEINFO_MIS, float[]> VOL_DECAY_POINTS =
        new Dictionary<DefineEnum.GAMEINFO_MIS, float[]>
    {
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01, new float[] {0, 1, 10, 1, 15, 0.5f, 20, 0.2f, 30, 0.1f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_02, new float[] {0, 1, 10, 1, 20, 0.9f, 30, 0.5f, 40, 0.1f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_03, new float[] {0, 1, 50, 1, 100, 0.6f, 110, 0.4f, 120, 0.25f, 125, 0.15f, 130, 0.1f, 135, 0, 160, 0}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_04, new float[] {0, 1, 50, 1, 75, 0.5f, 100, 0.2f, 160, 0.01f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_05, new float[] {0, 1, 150, 1, 200, 0.5f, 250, 0.2f, 300, 0.1f, 500, 0.01f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_06, new float[] {0, 1, 50, 1, 100, 1, 200, 0.9f, 300, 0.9f, 500, 0.7f, 600, 0.7f, 700, 0.6f, 800, 0.1f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_07, new float[] {0, 1, 50, 1.1f, 100, 1, 300, 1, 500, 1, 600, 1, 700, 1, 800, 1, 900, 0.6f, 1000, 0.2f, 1100, 0.1f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_08, new float[] {0, 1, 10, 1.1f, 20, 1.2f, 50, 1, 1000, 1, 1200, 0.8f, 2000, 0.7f, 2500, 0.6f, 3000, 0.3f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_09, new float[] {0, 1, 50, 1, 300, 1.2f, 1000, 1, 2000, 0.6f, 3000, 0.8f, 4000, 0.8f, 4500, 0.6f, 5000, 0.4f, 5500, 0.2f, 6000, 0.1f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_10, new float[] {0, 1, 50, 1, 100, 1, 1000, 1, 10000, 1.1f, 20000, 0.9f, 30000, 0.9f, 40000, 1, 50000, 1, 60000, 1, 70000, 0.8f, 80000, 0.7f, 90000, 0.5f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_11, new float[] {0, 1, 10, 1, 30, 1, 50, 0.5f, 60, 0.3f, 65, 0.1f, 70, 0}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_12, new float[] {0, 1, 13, 0.2f, 30, 0.2f, 50, 0.01f, 100, 0.01f, 160, 0.01f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_14, new float[] {0, 1, 40, 0.7f, 70, 0.6f, 100, 0.5f, 150, 0.4f, 200, 0.3f, 500, 0.3f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_15, new float[] {0, 1, 80, 0.9f, 100, 0.8f, 120, 0.7f, 170, 0.6f, 220, 0.5f, 250, 0.3f, 300, 0.2f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_16, new float[] {0, 1, 100, 0.95f, 120, 0.85f, 150, 0.6f, 180, 0.5f, 220, 0.4f, 250, 0.3f, 300, 0.2f, 350, 0.1f, 450, 0.05f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_18, new float[] {0, 1, 10, 1, 20, 1, 50, 1, 100, 0.8f, 150, 0.8f, 200, 0.8f, 300, 0.8f, 400, 0.6f, 500, 0.2f}},
      {DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_21, new float[] {0, 1, 1000, 0.8f, 1150, 0.5f, 1300, 0.1f}},
    };

  /// <summary>
  /// The volume a collected object is expected to add per unit of its own volume, piecewise linear
  /// in the ball's diameter between the mission's points, and the last point's value past the end.
  /// </summary>
  public static float VolDecayMultiplier(DefineEnum.GAMEINFO_MIS mission, float diameterCm)
  {
    float[] points;
    // Missions without a row, such as GAMEINFO_MIS_13, return here.
    if (!VOL_DECAY_POINTS.TryGetValue(mission, out points)) {
      return 1;
    }
    // Even indices hold diameters and odd indices hold multipliers, so i steps over whole pairs
    // and points[i - 2] is the start of the segment. This relies on each row being of even length
    // and in ascending diameter. The first segment whose end lies above the diameter is used.
    for (var i = 2; i < points.Length; i += 2) {
      if (diameterCm < points[i]) {
        // For GAMEINFO_MIS_01 at 12cm, 12 is not below 10 but is below 15, so t = (12 - 10) / (15
        // - 10) = 0.4 and the result is 1 + 0.4 * (0.5 - 1) = 0.8. At exactly 10cm, t = 0, which
        // gives 1.
        var t = (diameterCm - points[i - 2]) / (points[i] - points[i - 2]);
        return points[i - 1] + t * (points[i + 1] - points[i - 1]);
      }
    }
    // Reached at or past the last diameter, or on NaN, since every comparison with NaN is false.
    // GAMEINFO_MIS_01 at 40cm gives 0.1, and GAMEINFO_MIS_03 gives 0 from 135cm up.
    return points[points.Length - 1];
  }
}
