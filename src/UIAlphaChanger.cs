using UnityEngine;
using System.Collections;

/// <summary>
/// Pulses a CanvasGroup's alpha down to the minimum and back up to 1 forever while the object is
/// enabled.
/// </summary>
public class UIAlphaChanger : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup _canvasGruop;

	[SerializeField]
	private float _minAlpha = 0.4f;

	[SerializeField]
	private float speed = 1f;

	private void Start ()
	{
		// OnEnable has already started the loop on the first enable, so it is restarted here and
		// only one coroutine runs.
		StopAllCoroutines();
		StartCoroutine( ChangeAlpha() );
	}

	private void OnEnable ()
	{
		StartCoroutine( ChangeAlpha() );
	}

	private void OnDisable ()
	{
		StopAllCoroutines();
	}

	private void Update ()
	{

	}

	private IEnumerator ChangeAlpha ()
	{
		while( true )
		{
			var alpha = this._canvasGruop.alpha;
			while (alpha > this._minAlpha)
			{
				alpha -= this.speed * Time.deltaTime;
				this._canvasGruop.alpha = alpha;
				yield return null;
			}
			alpha = this._canvasGruop.alpha;
			// The rise continues until alpha passes 1, so the last frame sets a value slightly
			// over 1 before the next fall begins.
			while (alpha <= 1)
			{
				alpha += this.speed * Time.deltaTime;
				this._canvasGruop.alpha = alpha;
				yield return null;
			}
		}
	}
}
