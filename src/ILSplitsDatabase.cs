/*
 * Keeps the best split times for each mission and round-trips them through one section of the save
 * file. ILSplitTimes serializes each record, and the records are joined with newlines. Parsing
 * reads them back as fixed-size blocks separated by any number of blank lines. A new record
 * replaces a saved one only when it finishes sooner, and the save file is rewritten only then.
 */
using System.Linq;
using System.Collections.Generic;

class ILSplitsDatabase : SingletonMonoBehaviour<ILSplitsDatabase>,
                         PModSave.SaveFileSectionManager {
  private static PModSave save = SingletonMonoBehaviour<PModSave>.Instance;
  private List<ILSplitTimes> splits;

  private void WriteSaveFile()
  {
    save.WriteSaveFile();
  }

  public void InitNewSection()
  {
    splits = new List<ILSplitTimes>();
  }

  public string ToSectionBody()
  {
    var splitSerializations = splits.Select(s => s.ToString()).ToArray();
    return string.Join("\n", splitSerializations);
  }

  public void ParseSectionBody(string[] lines)
  {
    splits = new List<ILSplitTimes>();
    // Every record is exactly this many lines; one buffer is refilled for each record.
    var recordSize = ILSplitTimes.LINES;
    var record = new string[recordSize];
    var idx = 0;
    while (idx < lines.Length && lines[idx].Length == 0) {
      idx += 1;
    }

    while (idx < lines.Length) {
      for (var j = 0; j < recordSize; j += 1) {
        record[j] = lines[idx + j];
      }

      splits.Add(ILSplitTimes.FromLines(record));

      idx += recordSize;
      while (idx < lines.Length && lines[idx].Length == 0) {
        idx += 1;
      }
    }
  }

  public void RecordSplitTimes(ILSplitTimes newSplits)
  {
    var idx = splits.FindIndex(s => s.mission == newSplits.mission);
    var needSave = false;
    if (idx == -1) {
      splits.Add(newSplits);
      needSave = true;
    } else {
      var savedSplit = splits[idx];
      // Ties keep the saved run; only a strictly smaller final IGT frame count replaces it.
      if (savedSplit.FinalTime().igtFrames > newSplits.FinalTime().igtFrames) {
        splits[idx] = newSplits;
        needSave = true;
      }
    }
    if (needSave) {
      WriteSaveFile();
    }
  }

  public ILSplitTimes GetSavedSplitTimes(DefineEnum.GAMEINFO_MIS mission)
  {
    var idx = splits.FindIndex(s => s.mission == mission);
    return idx == -1 ? null : splits[idx];
  }
}
