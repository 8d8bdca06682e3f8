/*
 * Drives a shared in-game info panel made of a title, content texts, a dialog with a picture, and
 * a choice dialog between two options. Awake caches the GlobalWork and InputController singletons
 * and hides every part, and Start builds a render texture for the picture. Callers then switch the
 * panel with the mode methods and fill it for one object with EnableContent. They can run the
 * choice dialog with DisplayEternalDialog, then UpdateEternalDialog until it returns something
 * other than WAIT, then HideEternalDialog. All visible strings are looked up in localKingText by
 * string ID and the current language.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using MyGame;

/// <summary>
/// ゲーム中の共通UI用
/// </summary>
public class UICommon : MonoBehaviour
{
	/// <summary>
	/// Result of UpdateEternalDialog: NON on cancel, NORMAL or ETERNAL when the highlighted option
	/// is confirmed, and WAIT while nothing is decided yet.
	/// </summary>
	public enum Type
	{
		NON,
		NORMAL,
		ETERNAL,
		WAIT,
	}

	[SerializeField]
	private Text _text_content;
	[SerializeField]
	public Text _text_title;
	[SerializeField]
	private Text _text_contentDetail;

	[SerializeField]
	private Text _text_contentKumaOusi;

	[SerializeField]
	private GameObject _go_dialog;

	[SerializeField]
	private UIMonoCamera _uiMonoCamera;
	[SerializeField]
	private RenderTexture _renderTexture;
	[SerializeField]
	private Camera _cameraMenu;

	[SerializeField]
	private GameObject _earchUI;

	[SerializeField]
	private Image _image_hokkyokusei;

	[SerializeField]
	private Image _image_eternalDialog;

	[SerializeField]
	private RawImage _rImage_mono;

	// 通常月見かエターナル月見か選ぶ時のImage(青の反転は月見側)
	[SerializeField]
	private Text _text_normal;

	[SerializeField]
	private Text _text_eternal;

	//月見用Image
	[SerializeField]
	private GameObject _go_moonMode;

	//ダイアログ用Image
	[SerializeField]
	private GameObject _go_dialogMode;

	//図鑑用Image
	[SerializeField]
	private GameObject _go_noMoonMode;

	[SerializeField]
	private GameObject _go_LButtonGuide;

	[SerializeField]
	private GameObject _go_RButtonGuide;

	[SerializeField]
	private LREffector _lrEffector;

	[SerializeField]
	private Texture2D _tex_kani;
	[SerializeField]
	private Texture2D _tex_hakutyou;
	[SerializeField]
	private Texture2D _tex_kanmuri;
	[SerializeField]
	private Texture2D _tex_uo;
	[SerializeField]
	private Texture2D _tex_otome;
	[SerializeField]
	private Texture2D _tex_futago;
	[SerializeField]
	private Texture2D _tex_hokkyoku;
	/// <summary>
	/// DisplayDialog indexes these by monoID, so _tex_ooguma needs at least 10 entries and
	/// _tex_ousi at least 11.
	/// </summary>
	[SerializeField]
	private Texture2D[] _tex_ooguma;
	[SerializeField]
	private Texture2D[] _tex_ousi;

	/// <summary>
	/// Taken in Awake from the starting colours of the two option texts. The choice dialog tells
	/// which option is selected only by comparing _text_normal's colour with _color_enable, so the
	/// two colours must differ in the scene.
	/// </summary>
	Color _color_enable;
	Color _color_disable;

	GlobalWork _gWork;

	InputController _input;

	/// <summary>
	/// Destroyed by DisableContent whenever it is not null.
	/// </summary>
	GameObject _go_displayedMono = null;

	/// <summary>
	/// Supplies ClickIndex, which UpdateEternalDialog reads and resets to -1; a value below 0 means
	/// no pending click.
	/// </summary>
	private VSButtonClick btnClick;

	/// <summary>
	/// Created in Start and shown by _rImage_mono until DisplayDialog assigns one of the fixed
	/// textures.
	/// </summary>
	private RenderTexture _texture = null;

	private void Awake ()
	{
		this._gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		this._input = SingletonMonoBehaviour<InputController>.Instance;

		// Empties and hides every content part, so the panel starts blank until a mode method or
		// EnableContent fills it.
		this._text_content.text = string.Empty;
		this._text_contentDetail.text = string.Empty;
		this._text_contentKumaOusi.text = string.Empty;

		this._go_dialog.SetActive( false );
		this._earchUI.SetActive( false );

		this._image_eternalDialog.gameObject.SetActive( false );
		this._go_dialogMode.SetActive( false );

		this._color_enable = this._text_normal.color;
		this._color_disable = this._text_eternal.color;

		// Clears the HUDProp layer's bit from the menu camera's culling mask so that camera skips
		// objects on that layer. If the layer were index 8, bit 256 is removed and all other bits
		// are kept.
		this._cameraMenu.cullingMask &= ~( 1 << LayerMask.NameToLayer( "HUDProp" ) );

		// GetComponent looks only on this GameObject, so VSButtonClick must sit on the same
		// object.
		this.btnClick = GetComponent<VSButtonClick>();
	}


	private IEnumerator Start ()
	{
		this.UpdateGuide();

		// Waits one frame, then creates a 256x256 render texture with a 24-bit depth buffer, hands
		// it to the UIMonoCamera and shows it in the raw image.
		yield return null;
		
		this._texture = new RenderTexture( 256 , 256 , 24 );
		this._uiMonoCamera.SetTargetTextureDonotAddCamera(this._texture);

		this._rImage_mono.texture = this._texture;
		
		yield break;
	}

	/// <summary>
	/// buttionガイドの更新（月見なのか、図鑑なのか）
	/// </summary>
	private void UpdateGuide ()
	{
		// The two toggles are applied twice; the net result is the moon guide shown and the
		// no-moon guide hidden.
		this._go_moonMode.SetActive( false );
		this._go_noMoonMode.SetActive( true );
		this._go_moonMode.SetActive( true );
		this._go_noMoonMode.SetActive( false );
	}

	private void Update ()
	{

	}

	public void EarchMode ()
	{
		this.DisableContent();
		this._text_title.text = SingletonMonoBehaviour<PBManager>.Instance.SumOfILsString( true );
		this._earchUI.SetActive( true );

		this.UpdateGuide();

		{
			// The path is relative to the title's parent, so the hierarchy must keep
			// go_earchUI/GO_moonMode/Text_moon. The localizer there is switched off through
			// SetEnabled(false) before its Text is set directly to the level name chosen by
			// playMission.
			var gObj = this._text_title.transform.parent.Find( "go_earchUI/GO_moonMode/Text_moon" );
			gObj.GetComponent<UITextLocalizer>().SetEnabled(false);

			string moonName = this._gWork.localKingText.GetLocaliseText( StringHelper.levelNameStringIDs[ this._gWork.playMission ] , (int)this._gWork.language );
			gObj.GetComponent<Text>().text = moonName;
		}

	}

	/// <summary>
	/// Like KinokoMode, this hides the content and sets only the title from a fixed string ID. The
	/// earch UI's active state is left as it was.
	/// </summary>
	public void OujiStarMode ()
	{
		this.DisableContent();
		this._text_title.text = this._gWork.localKingText.GetLocaliseText( "UI_PRN_001" , (int)this._gWork.language );
	}

	public void KinokoMode ()
	{
		this.DisableContent();
		this._text_title.text = this._gWork.localKingText.GetLocaliseText( "UI_MSH_001" , (int)this._gWork.language );
	}

	/// <summary>
	/// Empties the title and hides the earch UI; the content texts keep their current state.
	/// </summary>
	public void Clear ()
	{
		this._text_title.text = string.Empty;
		this._earchUI.SetActive( false );
	}

	/// <summary>
	/// Waits for the LR effector coroutine for keyMap to finish before clearing, so the title stays
	/// visible during the effect.
	/// </summary>
	public void Clear( InputStatus.KeyMap keyMap )
	{
		StartCoroutine( ClearCoroutine( keyMap ) );
	}
	private IEnumerator ClearCoroutine( InputStatus.KeyMap keyMap )
	{
		yield return StartCoroutine( this._lrEffector.StartEffector( keyMap ) );
		this.Clear();

		yield break;
	}

	public void DisableContent ()
	{
		this._text_content.enabled = false;
		this._text_contentDetail.enabled = false;
		this._text_contentKumaOusi.enabled = false;
		this._go_dialog.SetActive( false );

		// Destroys the shown object only when one is held.
		if( this._go_displayedMono != null )
		{
			Destroy( this._go_displayedMono );
		}
	}

	/// <summary>
	/// Fills the panel for one object, choosing by its missionNo. Missions 17 and 19 show a name
	/// and size line. The six listed missions show a count and unit. All others show PBManager's
	/// detail text, moved between the moon text and the R1 text. Every branch but the last opens
	/// the dialog; the last opens it only for mission 21.
	/// </summary>
	public void EnableContent ( EarchObject eObject )
	{
		this._text_content.enabled = true;
		this._text_content.text = this._gWork.localKingText.GetLocaliseText( eObject.textID , (int)this._gWork.language );
		this._text_contentDetail.enabled = false;
		this._text_contentKumaOusi.enabled = false;

		if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_17 )
		{
			this._text_contentKumaOusi.enabled = true;

			{
				// u8Name_A from mission 17's saved data selects the bear entry. Its localized name
				// and size are joined by a full-width space.
				var data = SelectManager.GetBearData( this._gWork.siMission[(int)eObject.missionNo].u8Name_A );

				this._text_contentKumaOusi.text = this._gWork.localKingText.GetLocaliseText( data.resultName , (int)this._gWork.language );
				this._text_contentKumaOusi.text += "　";
				this._text_contentKumaOusi.text += this._gWork.localKingText.GetLocaliseText( data.resultSize , (int)this._gWork.language );
			}

			this.DisplayDialog( eObject );
		}
		else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_19 )
		{
			this._text_contentKumaOusi.enabled = true;

			{
				// Same as the mission 17 branch, but with the cow table and mission 19's saved
				// data.
				var data = SelectManager.GetCowData( this._gWork.siMission[(int)eObject.missionNo].u8Name_A );

				this._text_contentKumaOusi.text = this._gWork.localKingText.GetLocaliseText( data.resultName , (int)this._gWork.language );
				this._text_contentKumaOusi.text += "　";
				this._text_contentKumaOusi.text += this._gWork.localKingText.GetLocaliseText( data.resultSize , (int)this._gWork.language );
			}

			this.DisplayDialog( eObject );
		}
		else
		{
			// For these missions the detail line is the catch count followed by the unit from
			// GetConstellationUnit.
			int[] display_missionNos = { 11,12,14,15,16,18 };

			if( System.Array.IndexOf( display_missionNos , (int)eObject.missionNo ) != -1 )
			{
				this._text_contentDetail.enabled = true;

				this._text_contentDetail.text = this._gWork.siMission[(int)eObject.missionNo].u16CatchCount_B.ToString( );
				this._text_contentDetail.text += SelectManager.GetConstellationUnit( this._gWork , eObject.missionNo );


				this.DisplayDialog( eObject );
			}
			else 
			{
				if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_21 )
				{
					this.DisplayDialog( eObject );
				}

				this._text_contentDetail.enabled = true;

				this._text_contentDetail.text = SingletonMonoBehaviour<PBManager>.Instance.EarthDetailString( eObject.missionNo );

				Vector3 moonTextPosition = this._text_title.transform.parent.Find( "go_earchUI/GO_moonMode/Text_moon" ).transform.position;
				Vector3 rightTextPosition = this._text_title.transform.parent.Find( "go_earchUI/Text_R1>>" ).transform.position;
				Vector3 midPosition = this._text_title.transform.position;

				// The x is 40% of the moon text's x plus 60% of the R1 text's x, so x values of
				// 100 and 300 give 220. The y is midway between the moon text and the title, so 50
				// and 150 give 100. The z comes from the title.
				Vector3 textPostion = new Vector3( ( moonTextPosition.x * 0.4f ) + ( rightTextPosition.x * 0.6f )
				                                 , ( moonTextPosition.y + midPosition.y ) / 2f , midPosition.z );

				this._text_contentDetail.transform.position = textPostion;

				// Overflow lets the moved text spill vertically instead of being cut off. No
				// branch resets the position, overflow or alignment, so they stay on the Text for
				// later calls.
				this._text_contentDetail.verticalOverflow = VerticalWrapMode.Overflow;
				this._text_contentDetail.alignment = TextAnchor.MiddleCenter;
			}
		}
	}

	/// <summary>
	/// Opens the dialog and picks its picture. Mission 21 swaps the raw image for the hokkyokusei
	/// image. Missions 13 and 20 keep whatever texture the raw image already holds, and the others
	/// assign a fixed texture.
	/// </summary>
	void DisplayDialog ( EarchObject eObject  )
	{
		this._go_dialog.SetActive( true );
		this._rImage_mono.gameObject.SetActive( true );
		this._image_hokkyokusei.gameObject.SetActive( false );
		if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_21 )
		{
			this._rImage_mono.gameObject.SetActive( false );
			this._image_hokkyokusei.gameObject.SetActive( true );
		}
		else
		{
			{
				if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_13
				   || eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_20 )
				{

				}
				else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_11 )
				{
					this._rImage_mono.texture = this._tex_kani;
				}
				else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_12 )
				{
					this._rImage_mono.texture = this._tex_hakutyou;
				}
				else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_14 )
				{
					this._rImage_mono.texture = this._tex_kanmuri;
				}
				else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_15 )
				{
					this._rImage_mono.texture = this._tex_uo;
				}
				else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_16 )
				{
					this._rImage_mono.texture = this._tex_otome;
				}
				else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_18 )
				{
					this._rImage_mono.texture = this._tex_futago;
				}
				else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_17 )
				{
					// The bear picture is chosen by the entry's monoID, one of ten IDs mapped to
					// _tex_ooguma 0 to 9. An ID not listed leaves the previous texture in place.
					var data = SelectManager.GetBearData( this._gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_17].u8Name_A );

					if( data.monoID.Equals( "TEDDYBEAR01_C" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[0];
					}
					if( data.monoID.Equals( "BEAR01_B" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[1];
					}
					if( data.monoID.Equals( "WOODYBEAR_C" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[2];
					}
					if( data.monoID.Equals( "BEAR02_C" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[3];
					}
					if( data.monoID.Equals( "MOUNTSIGN02_D" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[4];
					}
					if( data.monoID.Equals( "STATUE09_E" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[5];
					}
					if( data.monoID.Equals( "MANANIMAL02_D" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[6];
					}
					if( data.monoID.Equals( "BEAR03_D" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[7];
					}
					if( data.monoID.Equals( "BEAR04_E" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[8];
					}
					if( data.monoID.Equals( "BEAR05_F" ) )
					{
						this._rImage_mono.texture = this._tex_ooguma[9];
					}
				}
				else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_19 )
				{
					// The cow picture follows the same scheme, with eleven IDs mapped to _tex_ousi
					// 0 to 10.
					var data = SelectManager.GetCowData( this._gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_19].u8Name_A );

					if( data.monoID.Equals( "MILKPACK01_C" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[0];
					}
					if( data.monoID.Equals( "COW01_D" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[1];
					}
					if( data.monoID.Equals( "COWKANBAN_D" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[2];
					}
					if( data.monoID.Equals( "PILON10_D" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[3];
					}
					if( data.monoID.Equals( "ZIHANKI03_E" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[4];
					}
					if( data.monoID.Equals( "COW02_E" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[5];
					}
					if( data.monoID.Equals( "COW03_E" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[6];
					}
					if( data.monoID.Equals( "MANANIMAL03_D" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[7];
					}
					if( data.monoID.Equals( "PARASOL03_E" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[8];
					}
					if( data.monoID.Equals( "COW04_E" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[9];
					}
					if( data.monoID.Equals( "COW05_F" ) )
					{
						this._rImage_mono.texture = this._tex_ousi[10];
					}
				}
                else if( eObject.missionNo == DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_21 )
                {
                    this._rImage_mono.texture = this._tex_hokkyoku;
                }
            }
		}
	}

	public bool DisplaingEternalDialog()
	{
		// True while the choice dialog's own GameObject is active.
		return this._image_eternalDialog.gameObject.activeSelf;
	}

	/// <summary>
	/// Always opens with the normal option highlighted. It hides the content texts, the mode guides
	/// and the L/R guides until HideEternalDialog runs.
	/// </summary>
	public void DisplayEternalDialog ()
	{
		this._image_eternalDialog.gameObject.SetActive( true );

		{
			this._text_normal.color = this._color_enable;
			this._text_eternal.color = this._color_disable;
		}

		this._text_content.enabled = false;
		this._text_contentDetail.enabled = false;

		this._go_moonMode.SetActive( false );
		this._go_noMoonMode.SetActive( false );
		this._go_dialogMode.SetActive( true );

		this._go_LButtonGuide.SetActive( false );
		this._go_RButtonGuide.SetActive( false );
	}

	/// <summary>
	/// Re-enables both content texts whatever their state was before the dialog. It also restores
	/// the guides through UpdateGuide and shows the L/R guides.
	/// </summary>
	public void HideEternalDialog ()
	{
		this._image_eternalDialog.gameObject.SetActive( false );

		{
			this._text_content.enabled = true;
			this._text_contentDetail.enabled = true;

			this.UpdateGuide();
			this._go_dialogMode.SetActive( false );

			this._go_LButtonGuide.SetActive( true );
			this._go_RButtonGuide.SetActive( true );
		}
	}

	/// <summary>
	/// Handles one frame of input for the choice dialog in a fixed order: a click, then Left/Right,
	/// then cancel before confirm. So cancel wins when both are pressed in the same frame.
	/// </summary>
	public Type UpdateEternalDialog ()
	{

		var change = false;

		// A click on index 0 highlights normal, and any other index highlights eternal. change is
		// true when the normal text's colour did not change, meaning the clicked option was
		// already highlighted, so a second click on it confirms. ClickIndex is reset so each click
		// is handled once.
		if( this._image_eternalDialog.gameObject.activeSelf
		    && this.btnClick.ClickIndex >= 0 )
		{
			SoundController.Instance.Play( SoundController.eChannel.SE , SoundData.eClipGroup.CommonBank , 2 );

			var nColor = this._text_normal.color;
			this._text_normal.color = ( this.btnClick.ClickIndex == 0 ) ? this._color_enable : this._color_disable;
			this._text_eternal.color = ( this.btnClick.ClickIndex == 0 ) ? this._color_disable : this._color_enable;

			change = ( this._text_normal.color == nColor );

			this.btnClick.ClickIndex = -1;
		}


		// カーソルの左右移動
		// 上下移動はない
		if( this._input.Pad( 0 ).IsDown( InputStatus.KeyMap.Left )
		   || this._input.Pad( 0 ).IsDown( InputStatus.KeyMap.Right ) )
		{
			// Left and Right both flip the highlight, since there are only two options.
			SoundController.Instance.Play( SoundController.eChannel.SE , SoundData.eClipGroup.CommonBank , 2 );
			var nColor = this._text_normal.color;
			if( nColor.Equals( this._color_enable ) )
			{
				this._text_normal.color = this._color_disable;
				this._text_eternal.color = this._color_enable;
			}
			else
			{
				this._text_normal.color = this._color_enable;
				this._text_eternal.color = this._color_disable;
			}
		}

		if( this._input.IsChancel( 0 ) )
		{
			// Cancel returns NON whatever option is highlighted.
			SoundController.Instance.Play( SoundController.eChannel.SE , SoundData.eClipGroup.CommonBank , 0 );

			return Type.NON;
		}
		else if( this._input.IsSelectDown( 0 , false ) || change )
		{
			SoundController.Instance.Play( SoundController.eChannel.SE , SoundData.eClipGroup.CommonBank , 1 );
			// The returned option depends only on whether _text_normal still has the enable
			// colour.
			var nColor = this._text_normal.color;
			if( nColor.Equals( this._color_enable ) )
			{
				return Type.NORMAL;
			}
			else
			{
				return Type.ETERNAL;
			}

		}
		else
		{
			return Type.WAIT;
		}
	}
}
