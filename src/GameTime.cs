using System.Linq;

/// <summary>
/// A moment of an attempt in game ticks, 30 a second: the in-game time, the ticks it has stood still,
/// and the ticks the player had control of the ball.
/// </summary>
public class GameTime
{
  public const int TICKS_PER_SECOND = 30;
  public int igtFrames;
  public int pauseFrames;
  public int katamariControlFrames;

  public GameTime(int igtFrames, int pauseFrames, int katamariControlFrames)
  {
    this.igtFrames = igtFrames;
    this.pauseFrames = pauseFrames;
    this.katamariControlFrames = katamariControlFrames;
  }

  /// <summary>
  /// The three counts separated by spaces: no tab or newline, as ILSplitTimes joins times with tabs.
  /// </summary>
  public override string ToString()
  {
    return igtFrames + " " + pauseFrames + " " + katamariControlFrames;
  }

  public static GameTime FromString(string s)
  {
    var counts = s.Split(' ').Select(int.Parse).ToArray();
    return new GameTime(counts[0], counts[1], counts[2]);
  }

  /// <summary>
  /// IGT ticks of this time less the other's, so a faster time gives a negative delta.
  /// </summary>
  public int Delta(GameTime other)
  {
    return igtFrames - other.igtFrames;
  }

  /// <summary>
  /// IGT as m:ss.ff, then the control time the same way in brackets, e.g. "1:02.50 (1:05.00)".
  /// </summary>
  public string IGTAndControlString()
  {
    return FramesToString(igtFrames) + " (" + FramesToString(katamariControlFrames) + ")";
  }

  private static string FramesToString(int frames)
  {
    var seconds = frames / TICKS_PER_SECOND;
    var hundredths = frames % TICKS_PER_SECOND * 100 / TICKS_PER_SECOND;
    return string.Format("{0}:{1:00}.{2:00}", seconds / 60, seconds % 60, hundredths);
  }
}
