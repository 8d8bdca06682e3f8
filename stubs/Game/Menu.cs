// Stand-in for the game's settings, window handling, menu utility, input and sound (not the game's
// code): plain state that the host's part sets, and records of what src/ asked for.
using System;
using System.Collections.Generic;
using UnityEngine;

public class QualitySetting : SingletonMonoBehaviour<QualitySetting>
{
    /// <summary>Each line's option names and chosen option, set by the host.</summary>
    public string[][] items = new string[0][];
    public int[] chosen = new int[0];
    public bool IsFullScreen;
    public bool IsWindowScreen;
    public int refreshCount;
    public int saveCount;
    /// <summary>The game window's title bar, and whether it is minimised.</summary>
    public static string windowTitle;
    public static bool minimised;

    public int ItemMax { get { return items.Length; } }

    public string GetItemName(int line) { return items[line][chosen[line]]; }

    public void ChangeIndex(int line, int add) { chosen[line] = (chosen[line] + add + items[line].Length) % items[line].Length; }

    public void Refresh() { refreshCount += 1; }

    public void Save() { saveCount += 1; }

    public static bool HandleInit(string titleBarName) { return titleBarName == windowTitle; }

    public static bool IsMinimize() { return minimised; }
}

public class UguiUtility : MonoBehaviour
{
    public Action<int, GameObject, bool> OnButtonClick;
    public Action<int, int, GameObject> OnFocusChange;
    public Action<int> OnChancel;
    public bool BlocksRaycast = true;
    public int focus;
    public readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    public void SetText(string objectName, string text) { texts[objectName] = text; }

    public void SetFocus(int line) { focus = line; }
}

namespace MyGame
{
    public class InputStatus
    {
        public enum KeyMap { Left, Right, Select, Chancel }

        /// <summary>The keys pressed this frame, set by the host.</summary>
        public readonly HashSet<KeyMap> down = new HashSet<KeyMap>();

        public bool IsDown(KeyMap key) { return down.Contains(key); }
    }

    public class InputController : SingletonMonoBehaviour<InputController>
    {
        public readonly InputStatus[] pads = { new InputStatus(), new InputStatus() };

        public InputStatus Pad(int pad) { return pads[pad]; }

        public bool IsChancel(int pad) { return pads[pad].IsDown(InputStatus.KeyMap.Chancel); }

        public bool IsChancelDown() { return IsChancel(0); }

        public bool IsSelectDown(int pad, bool repeat) { return pads[pad].IsDown(InputStatus.KeyMap.Select); }
    }

    public class SoundData
    {
        public enum eClipGroup { CommonBank }
        public enum eCommonClip { SE_MENU_CANCEL, SE_MENU_DECIDE, SE_MENU_CURSOR }
    }

    public class SoundController : SingletonMonoBehaviour<SoundController>
    {
        public enum eChannel { BGM, SE }

        public readonly List<(eChannel channel, SoundData.eClipGroup group, int clip)> played = new List<(eChannel, SoundData.eClipGroup, int)>();

        public void Play(eChannel channel, SoundData.eClipGroup group, int clip) { played.Add((channel, group, clip)); }
    }
}
