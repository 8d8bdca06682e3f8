/*
 * Builds the splits table shown on the overworld screen after a level, with one row per split
 * holding its label, its delta against the saved run and its time. Init turns the old and new
 * ILSplitTimes into three string columns. CreateTableEntries destroys any earlier table and
 * rebuilds it, and InitTableObject places the title and derives row height and column positions
 * from existing UI text. SetVisibility then shows or hides the whole table as one object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class ILSplitsTable {
  private Vector3 TITLE_POS;
  private Vector3 TABLE_START_POS;
  private float ROW_HEIGHT;
  private Dictionary<TABLE_COLUMN, float> COL_XPOS;
  private enum TABLE_COLUMN { SPLIT_ID, DELTA, TIME }

  private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

  private StartsMover startsMover;
  private Text _planetNameText; // Not actually title or name (in the sense of name of level)
  private GameObject tableObj;
  private Text titleText;

  public void Init(StartsMover startsMover, ILSplitTimes oldTimes, ILSplitTimes newTimes)
  {
    this.startsMover = startsMover;

    if (oldTimes == null && newTimes == null) {
      return;
    }

    // The row count comes from the saved times, so oldTimes is the argument that must be present
    // here.
    var numSplits = oldTimes.splitIds.Length;
    var ids = new string[numSplits];
    var times = new string[numSplits];
    var deltas = new string[numSplits];

    for (var i = 0; i < numSplits; i += 1) {
      ids[i] = oldTimes.splitIds[i];
      // A split the new run reached shows its time and delta in normal colour; otherwise the saved
      // time and a dash are shown in grey.
      if (newTimes != null && newTimes.times[i] != null) {
        times[i] = newTimes.times[i].IGTAndControlString();
        deltas[i] = StringHelper.ConvertFramesToDelta(newTimes.times[i].Delta(oldTimes.times[i]));
      } else {
        times[i] = StringHelper.AddColor("grey", oldTimes.times[i].IGTAndControlString());
        deltas[i] = StringHelper.AddColor("grey", "-");
      }
    }

    CreateTableEntries(ids, times, deltas);
  }

  public void SetVisibility(bool visibility)
  {
    // No table is built for a mission without a saved run.
    if (tableObj != null) {
      tableObj.SetActive(visibility);
    }
  }

  private void InitTableObject()
  {
    // StartsMover.cs refers to this object as _planetNameText,
    // but it isn't strictly speaking, the planet name
    _planetNameText = startsMover._uiCommon._text_title;

    // The table hangs off the same parent as the title text, so it is shown and moved along with
    // that overworld UI.
    var overworldUI = _planetNameText.gameObject.transform.parent;
    tableObj = new GameObject("splits_table");
    tableObj.transform.SetParent(overworldUI);

    titleText = tableObj.AddComponent<Text>();
    gameplay.CopyTextProps(_planetNameText, titleText);
    titleText.alignment = TextAnchor.MiddleLeft;

    var globePosition = overworldUI.Find("go_earchUI/Text_L1<<")
                                   .transform.position;

    // The title takes the x of the globe text but the height and depth of the existing title text.
    TITLE_POS = new Vector3(globePosition.x,
                            _planetNameText.transform.position.y,
                            _planetNameText.transform.position.z);

    titleText.transform.position = TITLE_POS;

    var pickPlanetPosition = overworldUI.Find("go_earchUI/GO_moonMode/Text_sentaku")
                                        .transform.position;
    var titleY = TITLE_POS.y;
    var titleX = TITLE_POS.x;
    var pickPlanetX = pickPlanetPosition.x;
    var pickPlanetY = pickPlanetPosition.y;

    // We start to the left of "Select a planet"
    var tableEndX = titleX + (pickPlanetX - titleX) * 0.88f;
    // Example: a title at y 600 and the select text at y 300 give a row height of 10.
    ROW_HEIGHT = (titleY - pickPlanetY) / 30.0f;
    // The start is one row below the title, and EntryTextPosition adds another row, so with the
    // title at 600 and rows of 10 the first row sits at 580.
    TABLE_START_POS = new Vector3(TITLE_POS.x, TITLE_POS.y - ROW_HEIGHT, TITLE_POS.z);

    // The columns split the width from titleX to tableEndX in thirds. For example, titleX 100 and a
    // select-text x of 600 give tableEndX 540, DELTA at about 247 and TIME at about 393.
    COL_XPOS = new Dictionary<TABLE_COLUMN, float> {
      {TABLE_COLUMN.SPLIT_ID, titleX},
      {TABLE_COLUMN.DELTA, titleX + (tableEndX - titleX) * 1.0f / 3.0f},
      {TABLE_COLUMN.TIME, titleX + (tableEndX - titleX) * 2.0f / 3.0f},
    };

    titleText.text = gameplay.GetLocalString(StringHelper.GetLevelStringID(gameplay.CurrentMission()));
  }

  private Vector3 EntryTextPosition(TABLE_COLUMN col, int row)
  {
    // Row is zero-based; row 2 lands three row heights below TABLE_START_POS.
    return new Vector3(COL_XPOS[col], TABLE_START_POS.y - (row + 1) * ROW_HEIGHT, TABLE_START_POS.z);
  }

  private GameObject CreateEntryText(TABLE_COLUMN col, int row, string value)
  {
    var obj = new GameObject();
    obj.transform.SetParent(tableObj.transform);

    var text = obj.AddComponent<Text>();
    // Copying the title's properties also copies its position, which the next line replaces with
    // the cell's own.
    gameplay.CopyTextProps(titleText, text);
    text.transform.position = EntryTextPosition(col, row);
    text.fontSize = 25;
    text.text = value;

    return obj;
  }

  private void CreateTableEntries(string[] ids, string[] times, string[] deltas)
  {
    var length = ids.Length;

    if (tableObj != null) {
      // Rebuilding from scratch on each Init keeps rows from an earlier run from staying on
      // screen.
      UnityEngine.Object.Destroy(tableObj);
    }
    InitTableObject();

    for (var i = 0; i < length; i += 1) {
      CreateEntryText(TABLE_COLUMN.SPLIT_ID, i, ids[i]);
      CreateEntryText(TABLE_COLUMN.TIME, i, times[i]);
      if (deltas != null) {
        CreateEntryText(TABLE_COLUMN.DELTA, i, deltas[i]);
      }
    }
  }
}
