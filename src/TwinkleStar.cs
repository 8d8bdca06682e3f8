/*
 * Makes a share of a particle system's stars flicker, with the number of stars scaled by the
 * collected star dust. Start hides the system when the dust count in GlobalWork is zero or less.
 * Otherwise it lowers the particle cap in proportion to that count and starts a coroutine. Every
 * few frames, the coroutine reads the live particles, gives a random subset a new random alpha and
 * writes them back.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 星の明滅スクリプト
/// </summary>
public class TwinkleStar : MonoBehaviour
{
	[SerializeField, Header( "瞬きする間隔の最小フレーム　例）１０だったら、１０フレームごとに瞬く" ), Range( 0 , 50 )]
	private int minFrame = 3;
	[SerializeField, Header( "瞬きする間隔の最大フレーム　例）２５だったら、２５フレームごとに瞬く" ), Range( 0 , 50 )]
	private int maxFrame = 5;
	[SerializeField, Header( "星の全体の？％が瞬く対象にする" ), Range( 0 , 100 )]
	private int wholePercent = 50;
	[SerializeField, Header( "最小のアルファ" ), Range( 0f , 1f )]
	private float minAlpha = 0.5f;
	[SerializeField, Header( "最大のアルファ" ), Range( 0f , 1f )]
	private float maxAlpha = 1f;

	private ParticleSystem _particleSystem;
	private ParticleSystem.Particle[] _array;


	private GlobalWork _gWork;

	private bool _init = false;

	void Start ()
	{
		this._particleSystem = GetComponent<ParticleSystem>();
		this._gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		if( this._gWork.siGame.u16StarDustCount <= 0 )
		{
			this._particleSystem.gameObject.SetActive( false );
		}
		else
		{
			var main = this._particleSystem.main;
			// The cast to float keeps the division from truncating. With 50 dust, a MAX_STAR_DUST
			// of 100 and a cap of 1000, the share is 0.5 and the cap becomes 500.
			float dustShare = (float)this._gWork.siGame.u16StarDustCount / GlobalManager.MAX_STAR_DUST;
			float starCount = dustShare * main.maxParticles;
			main.maxParticles = (int)starCount;

			StartCoroutine( this.StartTwinkle() );
		}
	}

	void Update ()
	{

	}

	void LateUpdate ()
	{

	}

	IEnumerator StartTwinkle ()
	{
		yield return null;

		// The array is sized after Start has lowered the cap, so GetParticles never returns more
		// particles than the array holds.
		this._array = new ParticleSystem.Particle[this._particleSystem.main.maxParticles];
		while( true )
		{
			// 瞬く間隔を取得
			var frame = UnityEngine.Random.Range( this.minFrame , this.maxFrame + 1 );

			// ?フレームループさせる
			for( int i = 0 ; i < frame ; i++ )
			{
				yield return null;
			}

			int num = this._particleSystem.GetParticles( this._array );
			// Integer Random.Range excludes its upper bound, so Range(0, 100) yields 0 to 99 and a
			// wholePercent of 50 passes for exactly half of those values.
			for( int i = 0 ; i < num ; i++ )
			{
				// ?％で透明になる
				if( UnityEngine.Random.Range( 0 , 100 ) < this.wholePercent )
				{
					Color col = this._array[i].color;
					// アルファを変える
					col.a = UnityEngine.Random.Range( this.minAlpha , this.maxAlpha );
					this._array[i].color = col;
				}
			}
			// 適応
			this._particleSystem.SetParticles( this._array , num );
		}
	}

}
