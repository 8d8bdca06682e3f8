// Stand-in for the game's overworld (Earth screen) objects (not the game's code). StartsMover builds
// the UI that the game's scene holds, with the names and paths that src/ looks up, and sets UICommon's
// serialised fields before UICommon wakes. Texts and mission data come from the host's part.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using MyGame;

public class StartsMover : MonoBehaviour
{
    public enum STAR_KIND { EARCH, OUJI, KINOKO }

    public UICommon _uiCommon;

    private void Awake()
    {
        var ui = new GameObject("UICommon");
        ui.SetActive(false);
        ui.transform.SetParent(transform);
        _uiCommon = ui.AddComponent<UICommon>();
        ui.AddComponent<VSButtonClick>();

        Set("_text_title", Add<Text>(ui, "Text_title"));
        Set("_text_content", Add<Text>(ui, "Text_content"));
        Set("_text_contentDetail", Add<Text>(ui, "Text_contentDetail"));
        Set("_text_contentKumaOusi", Add<Text>(ui, "Text_contentKumaOusi"));
        Set("_earchUI", Add<Transform>(ui, "go_earchUI").gameObject);
        Add<Text>(ui, "go_earchUI/Text_L1<<");
        Add<Text>(ui, "go_earchUI/Text_R1>>");
        Set("_go_moonMode", Add<Transform>(ui, "go_earchUI/GO_moonMode").gameObject);
        Add<Text>(ui, "go_earchUI/GO_moonMode/Text_sentaku");
        Add<Text>(ui, "go_earchUI/GO_moonMode/Text_moon");
        Add<UITextLocalizer>(ui, "go_earchUI/GO_moonMode/Text_moon");
        Set("_go_noMoonMode", Add<Transform>(ui, "GO_noMoonMode").gameObject);
        Set("_go_dialogMode", Add<Transform>(ui, "GO_dialogMode").gameObject);
        Set("_go_LButtonGuide", Add<Transform>(ui, "GO_LButtonGuide").gameObject);
        Set("_go_RButtonGuide", Add<Transform>(ui, "GO_RButtonGuide").gameObject);
        Set("_go_dialog", Add<Transform>(ui, "go_dialog").gameObject);
        Set("_rImage_mono", Add<RawImage>(ui, "go_dialog/RawImage_mono"));
        Set("_image_hokkyokusei", Add<Image>(ui, "go_dialog/Image_hokkyokusei"));
        Set("_image_eternalDialog", Add<Image>(ui, "Image_eternalDialog"));
        // The selected choice is shown in blue.
        Set("_text_normal", Add<Text>(ui, "Image_eternalDialog/Text_normal")).color = new Color(0f, 0f, 1f, 1f);
        Set("_text_eternal", Add<Text>(ui, "Image_eternalDialog/Text_eternal"));
        Set("_uiMonoCamera", Add<UIMonoCamera>(ui, "UIMonoCamera"));
        Set("_cameraMenu", Add<Camera>(ui, "CameraMenu"));
        Set("_lrEffector", Add<LREffector>(ui, "LREffector"));
        Set("_renderTexture", new RenderTexture(256, 256, 24));
        foreach (var name in new[] { "_tex_kani", "_tex_hakutyou", "_tex_kanmuri", "_tex_uo", "_tex_otome", "_tex_futago", "_tex_hokkyoku" }) {
            Set(name, Blank(name));
        }
        Set("_tex_ooguma", Blanks("_tex_ooguma", 10));
        Set("_tex_ousi", Blanks("_tex_ousi", 11));

        ui.SetActive(true);
    }

    private T Set<T>(string field, T value)
    {
        typeof(UICommon).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(_uiCommon, value);
        return value;
    }

    private static T Add<T>(GameObject root, string path) where T : Component
    {
        var parent = root.transform;
        foreach (var name in path.Split('/')) {
            var child = parent.Find(name);
            if (child == null) {
                child = new GameObject(name).transform;
                child.SetParent(parent);
            }
            parent = child;
        }
        return parent.GetComponent<T>() ?? parent.gameObject.AddComponent<T>();
    }

    /// <summary>Missing art: blank textures named after their field.</summary>
    private static Texture2D Blank(string name) { return new Texture2D(1, 1) { name = name }; }

    private static Texture2D[] Blanks(string name, int count)
    {
        var textures = new Texture2D[count];
        for (var i = 0; i < count; i += 1) {
            textures[i] = Blank(name + i);
        }
        return textures;
    }
}

public class EarchObject
{
    public string textID;
    public DefineEnum.GAMEINFO_MIS missionNo;
}

public static class SelectManager
{
    public class ResultData
    {
        public string resultName;
        public string resultSize;
        public string monoID;
    }

    /// <summary>The bear's and cow's results by name index, and each constellation's unit.</summary>
    public static ResultData[] bearData = new ResultData[0];
    public static ResultData[] cowData = new ResultData[0];
    public static readonly Dictionary<DefineEnum.GAMEINFO_MIS, string> constellationUnits = new Dictionary<DefineEnum.GAMEINFO_MIS, string>();

    public static ResultData GetBearData(byte nameIndex) { return bearData[nameIndex]; }

    public static ResultData GetCowData(byte nameIndex) { return cowData[nameIndex]; }

    public static string GetConstellationUnit(GlobalWork gWork, DefineEnum.GAMEINFO_MIS mission) { return constellationUnits[mission]; }
}

/// <summary>The L/R shoulder effect; it plays for one frame.</summary>
public class LREffector : MonoBehaviour
{
    public IEnumerator StartEffector(InputStatus.KeyMap keyMap)
    {
        yield return null;
    }
}

public class UIMonoCamera : MonoBehaviour
{
    public RenderTexture targetTexture;

    public void SetTargetTextureDonotAddCamera(RenderTexture texture) { targetTexture = texture; }
}

public class VSButtonClick : MonoBehaviour
{
    /// <summary>The clicked button's index, -1 when none.</summary>
    public int ClickIndex = -1;
}

public class UITextLocalizer : MonoBehaviour
{
    public void SetEnabled(bool enabled) { this.enabled = enabled; }
}
