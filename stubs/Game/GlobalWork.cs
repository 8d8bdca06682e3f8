// Stand-in for the game's global state, enums and managers (not the game's code): plain fields that
// the host's part sets and src/ reads and writes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlobalWork : SingletonMonoBehaviour<GlobalWork>
{
    public DefineEnum.GAMEINFO_MIS playMission;
    public int playArea;
    public DefineEnum.GI_GAMETYPE u8GameType;
    public DefineEnum.GI_GMODE u8GameMode;
    public DefineEnum.GAMEINFO_MODE u8GameInfoMode;
    public int language;
    public LocalizeText localKingText = new LocalizeText();
    public string titleBarName;
    public GameManager manGame;
    public Text[] textTimeTarget;

    public int u32GameTime;
    public int s32RemainTime;
    public byte u8SwMainTaskClr;
    public byte u8SwMainTaskStop;
    public byte u8SwFreeze;
    public byte u8SwMapChange;
    public ushort u16CatchCountB;
    public float f32ClearDiameter;
    public float[] katamariDiameter;
    public float[] katamariVolume;
    public PlayerWork[] player;

    public AttachableProp[] listProp;
    public bool[] activeProp;
    public int farFadeNum;
    /// <summary>Per player: collected count by prop kind, lost props under key 0.</summary>
    public Dictionary<int, int>[] dicCollectedProps;
    public Dictionary<string, Material> dicPropMaterial = new Dictionary<string, Material>();

    public MissionInfo mission = new MissionInfo();
    public SaveInfoMission[] siMission;
    public SaveInfoGame siGame = new SaveInfoGame();
}

public class PlayerWork
{
    public byte u8SwChangeEffect;
    public CharacterAnimController CharacterAnimController;
}

public class CharacterAnimController
{
    public DefineEnum.OUJI_MOT motion;
    public float speed;
    public int repeat;

    public void PlayAnimation(DefineEnum.OUJI_MOT motion, float speed, int repeat)
    {
        this.motion = motion;
        this.speed = speed;
        this.repeat = repeat;
    }
}

public class MissionInfo
{
    public string COMBINE_NAME = string.Empty;
}

public class SaveInfoMission
{
    public byte u8Name_A;
    public ushort u16CatchCount_B;
}

public class SaveInfoGame
{
    public ushort u16StarDustCount;
}

/// <summary>The game's text table for one language: an id without a text gives the id back.</summary>
public class LocalizeText
{
    public readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    public string GetLocaliseText(string id, int language)
    {
        return texts.TryGetValue(id, out var text) ? text : id;
    }
}

public class GlobalManager : SingletonMonoBehaviour<GlobalManager>
{
    public static int MAX_STAR_DUST;
    public readonly List<int> messages = new List<int>();

    public void sMessage(int monoControlIndex) { messages.Add(monoControlIndex); }
}

public static class Define
{
    public const int PLAYER_1 = 0;
}

public enum FLAG { OFF, ON }

public static class DefineEnum
{
    public enum GAMEINFO_MIS
    {
        GAMEINFO_MIS_01 = 1, GAMEINFO_MIS_02, GAMEINFO_MIS_03, GAMEINFO_MIS_04, GAMEINFO_MIS_05, GAMEINFO_MIS_06,
        GAMEINFO_MIS_07, GAMEINFO_MIS_08, GAMEINFO_MIS_09, GAMEINFO_MIS_10, GAMEINFO_MIS_11, GAMEINFO_MIS_12,
        GAMEINFO_MIS_13, GAMEINFO_MIS_14, GAMEINFO_MIS_15, GAMEINFO_MIS_16, GAMEINFO_MIS_17, GAMEINFO_MIS_18,
        GAMEINFO_MIS_19, GAMEINFO_MIS_20, GAMEINFO_MIS_21,
    }

    public enum GI_GAMETYPE { GI_STORY_MODE, GI_VS_MODE }
    public enum GI_GMODE { GI_GMODE_GAME, GI_GMODE_ENDING }
    public enum GAMEINFO_MODE { GAMEINFO_MODE_NORMAL, GAMEINFO_MODE_VS }
    /// <summary>The prince's animation numbers.</summary>
    public enum OUJI_MOT { }
}
