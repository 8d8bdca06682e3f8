using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// The add-on's save file: one section per manager, each a "[name]" line followed by the lines of
/// that manager's body. It is read once, when PModSave is created.
/// </summary>
public class PModSave : SingletonMonoBehaviour<PModSave> {
  public static string SAVE_FILE_PATH = "pmod-save.txt";

  public interface SaveFileSectionManager
  {
    /// <summary>
    /// Called instead of ParseSectionBody when the file or the section is missing.
    /// </summary>
    void InitNewSection();
    string ToSectionBody();
    void ParseSectionBody(string[] lines);
  }

  private Dictionary<string, SaveFileSectionManager> sections;

  private void Awake()
  {
    sections = new Dictionary<string, SaveFileSectionManager> {
      {"ILSplits", SingletonMonoBehaviour<ILSplitsDatabase>.Instance},
    };
    ReadSaveFile();
  }

  private void ReadSaveFile()
  {
    var bodies = new Dictionary<string, List<string>>();
    if (File.Exists(SAVE_FILE_PATH)) {
      List<string> body = null;
      foreach (var line in File.ReadAllLines(SAVE_FILE_PATH)) {
        if (line.StartsWith("[") && line.EndsWith("]")) {
          body = new List<string>();
          bodies[line.Substring(1, line.Length - 2)] = body;
        } else if (body != null) {
          body.Add(line);
        }
      }
    }

    foreach (var section in sections) {
      if (bodies.ContainsKey(section.Key)) {
        section.Value.ParseSectionBody(bodies[section.Key].ToArray());
      } else {
        section.Value.InitNewSection();
      }
    }
  }

  /// <summary>
  /// A body ends with its records' blank lines, so each section ends with a blank line before the
  /// next header.
  /// </summary>
  public void WriteSaveFile()
  {
    var text = string.Concat(sections.Select(s => "[" + s.Key + "]\n" + s.Value.ToSectionBody() + "\n"));
    File.WriteAllText(SAVE_FILE_PATH, text);
  }
}
