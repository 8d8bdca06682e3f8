/*
 * Persistent singleton that waits until the title bar name is set and QualitySetting.HandleInit
 * succeeds. After that, each frame it refreshes full-screen settings once whenever the window
 * leaves the minimised state.
 */
using System.Collections;
using UnityEngine;

public class QualityCheck : SingletonMonoBehaviour<QualityCheck>
{
	private void Awake()
	{
		if (this != SingletonMonoBehaviour<QualityCheck>.Instance)
		{
			Destroy(base.gameObject);
			return;
		}
		DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{ 
		StartCoroutine(IUpdate());
	}

	private IEnumerator IUpdate()
	{
		bool isReset = false;
		while (string.IsNullOrEmpty(SingletonMonoBehaviour<GlobalWork>.Instance.titleBarName))
		{
			yield return null;
		}
		while (!QualitySetting.HandleInit(SingletonMonoBehaviour<GlobalWork>.Instance.titleBarName))
		{
			yield return null;
		}

		while (true)
		{
			// isReset also starts false, so one refresh runs when the loop first begins while the
			// window is not minimised.
			if (QualitySetting.IsMinimize()) { isReset = false; }

			if (!isReset && !QualitySetting.IsMinimize())
			{
				// window size reset.
				if (QualitySetting.Instance.IsFullScreen)
				{
					QualitySetting.Instance.Refresh();
				}
				isReset = true;
			}
			yield return null;
		}
	}
}
