/*
 * Holds one mission's split ids and times and round-trips them through a text record: the mission
 * name, tab-separated ids, tab-separated times, then a blank line.
 */
using System.Linq;

public class ILSplitTimes
{
    public static readonly int UNRECORDED_TIME = -1;
    public static int LINES = 4;
    public DefineEnum.GAMEINFO_MIS mission;
    public string[] splitIds;
    public GameTime[] times;

    public ILSplitTimes(DefineEnum.GAMEINFO_MIS mission, string[] splitIds, GameTime[] times)
    {
        this.mission = mission;
        this.splitIds = splitIds;
        this.times = times;
    }

    /// <summary>
    /// Enum.Parse throws on an unknown mission name. Splitting even an empty time row yields one
    /// element, so times is never empty when built here.
    /// </summary>
    public static ILSplitTimes FromLines(string[] lines)
    {
        return new ILSplitTimes(
                (DefineEnum.GAMEINFO_MIS)System.Enum.Parse(typeof(DefineEnum.GAMEINFO_MIS), lines[0]), //mission id
                lines[1].Split('\t'), //split ids
                lines[2].Split('\t').Select(GameTime.FromString).ToArray() //split times
        );
    }

    public override string ToString()
    {
        return string.Join("\n", new string[] {
                mission.ToString(),
                string.Join("\t", this.splitIds),
                string.Join("\t", this.times.Select(i =>i.ToString()).ToArray())
        }) + "\n\n";
    }

    /// <summary>
    /// Throws on an empty times array; a null last time makes IsComplete false.
    /// </summary>
    public GameTime FinalTime() { return times[times.Length - 1]; }

    public bool IsComplete() { return FinalTime() != null; }
}
