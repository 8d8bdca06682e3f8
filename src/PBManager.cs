using System.Linq;

/// <summary>
/// Personal-best texts for the Earth screen, from the best runs that ILSplitsDatabase keeps.
/// </summary>
public class PBManager : SingletonMonoBehaviour<PBManager> {
  private ILSplitsDatabase splitsDB;

  private void Awake()
  {
    // Creating the save reads the file into the database.
    _ = SingletonMonoBehaviour<PModSave>.Instance;
    splitsDB = SingletonMonoBehaviour<ILSplitsDatabase>.Instance;
  }

  /// <summary>
  /// The sum of the saved best final times over the missions with splits, greyed when asked and some
  /// of those missions has no saved run.
  /// </summary>
  public string SumOfILsString(bool greyIfIncomplete)
  {
    var bests = ILSplits.GOALSIZE_SPLITS.Keys.Select(splitsDB.GetSavedSplitTimes).ToList();
    var finals = bests.Where(s => s != null).Select(s => s.FinalTime()).ToList();
    var sum = new GameTime(finals.Sum(t => t.igtFrames), finals.Sum(t => t.pauseFrames),
                           finals.Sum(t => t.katamariControlFrames));
    var text = sum.IGTAndControlString();
    return greyIfIncomplete && finals.Count < bests.Count ? StringHelper.AddColor("grey", text) : text;
  }

  /// <summary>
  /// The mission's saved best final time, or "-" when it has none.
  /// </summary>
  public string EarthDetailString(DefineEnum.GAMEINFO_MIS mission)
  {
    var best = splitsDB.GetSavedSplitTimes(mission);
    return best == null ? "-" : best.FinalTime().IGTAndControlString();
  }
}
