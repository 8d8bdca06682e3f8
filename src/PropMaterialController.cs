/*
 * Registers the scene's atlas materials in the shared prop-material dictionary when an area number
 * is set. Each is keyed by its material name, or by scene name plus material name when the mission
 * has no combine name.
 */
using UnityEngine;
using UnityEngine.Rendering;


public class PropMaterialController : MonoBehaviour
{
	[SerializeField]
	public int areaNo = -1;
	[SerializeField]
	public Material[] atlasMaterial;

	void Awake()
	{
		if (areaNo == -1 )
		{
			return;
		}
		var gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		if (atlasMaterial == null)
		{
			return;
		}
		foreach (var material in atlasMaterial)
		{
			var name = material.name;
			if (!material.name.IndexOf("Transparent").Equals(-1))
			{
				material.renderQueue = (int)(RenderQueue.Transparent);
			}
			if (gWork.mission.COMBINE_NAME.Equals(string.Empty))
			{
				name = gameObject.scene.name + material.name;
			}
			// Dictionary.Add throws if the key is already registered.
			gWork.dicPropMaterial.Add(name, material);
		}
	}

}
