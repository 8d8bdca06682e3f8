/*
 * Drives the quality settings menu. Start wires the UI callbacks and fills the item labels. Pad
 * left/right or the L/R buttons start ISetup for a line, which changes the setting while isChange
 * blocks further input. Close saves and unloads the menu scene, and Update rebuilds the labels
 * whenever redraw is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MyGame;

public class QualityManager : MonoBehaviour
{
	[SerializeField]
	private UguiUtility mainUguiUtility;

	[SerializeField]
	private RawImage rimgBlack;

	[SerializeField]
	private GameObject objLoading;


	private int cursorLine = 0;
	private bool redraw = false;
	public UnityAction funcCameraFieldOfView = null;

	private bool isSceneChange = false;
	private bool isChange = false;

	private void Start()
	{
		objLoading.SetActive(false);

		mainUguiUtility.OnButtonClick = ButtonClick;
		mainUguiUtility.OnFocusChange = FocusChange;
		mainUguiUtility.OnChancel = Chancel;

		for (int i = 0; i < QualitySetting.Instance.ItemMax; i++)
		{
			mainUguiUtility.SetText("TextItemExp" + i, QualitySetting.Instance.GetItemName(i));
		}
	}

	private void Update()
	{
		// While ISetup runs or after Close, input is ignored, so the redraw below also waits until
		// the change has finished.
		if (isChange || isSceneChange) { return; }

		if (InputController.Instance.IsChancelDown())
		{
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)(SoundData.eCommonClip.SE_MENU_CANCEL));
			Close();
			return;
		}
		else if (InputController.Instance.Pad(0).IsDown(InputStatus.KeyMap.Left))
		{
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)(SoundData.eCommonClip.SE_MENU_DECIDE));
			StartCoroutine(ISetup(cursorLine, -1));
		}
		else if (InputController.Instance.Pad(0).IsDown(InputStatus.KeyMap.Right))
		{
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)(SoundData.eCommonClip.SE_MENU_DECIDE));
			StartCoroutine(ISetup(cursorLine, +1));
		}

		if (redraw)
		{
			for (int i = 0; i < QualitySetting.Instance.ItemMax; i++)
			{
				mainUguiUtility.SetText("TextItemExp" + i, QualitySetting.Instance.GetItemName(i));
			}
			redraw = false;
		}
	}

	private void Close()
	{
		// Settings are saved before the scene starts unloading.
		QualitySetting.Instance.Save();

		mainUguiUtility.BlocksRaycast = false;
		isSceneChange = true;

		SceneManager.UnloadSceneAsync("Quality");
	}

	private void Chancel(int menuID)
	{
	}

	private void FocusChange(int menuID, int focusID, GameObject obj)
	{
		if (!isChange)
		{
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)(SoundData.eCommonClip.SE_MENU_CURSOR));
			// Pad changes in Update apply to the focused line recorded here.
			cursorLine = focusID;
		}
	}

	private void ButtonClick(int menuID, GameObject obj, bool longPress)
	{
		int lineNo = -1;
		int add = 0;

		// The icon closes the menu even while a change is running, because this check comes before
		// the isChange guard.
		if (obj.name == "Image_icon")
		{
			Close();
			return;
		}

		if (isChange) { return; }

		for (int i = 0; i < QualitySetting.Instance.ItemMax; i++)
		{
			if (obj.name.StartsWith("Button" + i + "L"))
			{
				lineNo = i;
				add = -1;
				break;
			}

			if (obj.name.StartsWith("Button" + i + "R"))
			{
				lineNo = i;
				add = +1;
				break;
			}
		}

		if (lineNo >= 0)
		{
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)(SoundData.eCommonClip.SE_MENU_DECIDE));

			cursorLine = lineNo;

			mainUguiUtility.SetFocus(lineNo);

			StartCoroutine(ISetup(cursorLine, add));
			redraw = true;
		}
	}

	private IEnumerator ISetup(int lineNo, int add)
	{
		// Raycasts and isChange stay blocked until the last step, so overlapping changes cannot
		// start.
		isChange = true;
		mainUguiUtility.BlocksRaycast = false;

		if ((lineNo == 1) && (QualitySetting.Instance.IsWindowScreen && add < 0))
		{
			objLoading.SetActive(true);

			yield return null;

			rimgBlack.gameObject.SetActive(true);

			QualitySetting.Instance.ChangeIndex(lineNo, 1);

			yield return new WaitForSeconds(0.1f);

			QualitySetting.Instance.ChangeIndex(lineNo, 1);

			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			QualitySetting.Instance.ChangeIndex(lineNo, add);
		}

		redraw = true;

		if (rimgBlack.gameObject.activeSelf)
		{
			yield return null;

			rimgBlack.gameObject.SetActive(false);
		}

		if (objLoading.activeSelf)
		{
			objLoading.SetActive(false);
		}

		if (lineNo == 0 || lineNo == 1)
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return null;

		if (funcCameraFieldOfView != null)
		{
			funcCameraFieldOfView();
		}

		mainUguiUtility.BlocksRaycast = true;

		isChange = false;
	}
}
