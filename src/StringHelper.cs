using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class StringHelper {
  /// <summary>
  /// The game's text id of each mission's name, looked up in the localised text table.
  /// </summary>
  public static Dictionary<DefineEnum.GAMEINFO_MIS, string> levelNameStringIDs =
        Enum.GetValues(typeof(DefineEnum.GAMEINFO_MIS)).Cast<DefineEnum.GAMEINFO_MIS>()
            .ToDictionary(mission => mission, mission => "UI_MIS_" + ((int) mission).ToString("000"));

  public static string GetLevelStringID(DefineEnum.GAMEINFO_MIS mission)
  {
    return levelNameStringIDs[mission];
  }

  /// <summary>
  /// A size label from whole cm: 7 gives "7cm", 100 "1m", 150 "1m50cm", 30000 "300m".
  /// </summary>
  public static string CmToString(int cm)
  {
    var m = cm / 100;
    var rest = cm % 100;
    if (m == 0) {
      return rest + "cm";
    }
    return rest == 0 ? m + "m" : m + "m" + rest + "cm";
  }

  /// <summary>
  /// Signed seconds with two decimals, at 30 ticks a second: -12 gives "-0.40", 31 "+1.03".
  /// </summary>
  public static string ConvertFramesToDelta(int frames)
  {
    var seconds = Math.Abs(frames) / (double) GameTime.TICKS_PER_SECOND;
    return (frames < 0 ? "-" : "+") + seconds.ToString("0.00", CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// Unity rich text in the given colour.
  /// </summary>
  public static string AddColor(string colour, string text)
  {
    return "<color=" + colour + ">" + text + "</color>";
  }
}
