/*
 * Couples a native katamari physics simulation to the game's props. Awake initialises the native
 * side for the current mission and allocates unmanaged buffers for 4000 props, and Start pushes
 * gravity and registers this component as AttachableProp.mSimulation. Each DoTick sends the game
 * clock, advances the simulation and copies prop matrices and three status bytes per prop into
 * managed arrays. UpdateMono and the per-index accessors then read those arrays. OnDestroy frees
 * the buffers, so they are only valid between Awake and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;

public class PS2KatamariSimulation : MonoBehaviour
{
	[SerializeField]
	public HUDManager[] HUDManager;

	[SerializeField]
	private bool DrawCollisionMesh;

	private bool mLastDrawCollisionMesh;
	private float mKatamariScale = 1.75f;
	private SimulationNativeMethods mNativeMethods;
	private Vector3 mTargetVelocity;

	public float KatamariScale { get { return mKatamariScale; } }
	public SimulationNativeMethods NativeMethod { get { return mNativeMethods; } }

	/// <summary>
	/// Indices of collected props in collection order; LateUpdate shows the newest one.
	/// </summary>
	public List<int> mCollectedProps = new List<int>();
	private const int maxPropCount = 4000;

	/// Communicated with native dll.
	Matrix4x4[] mPropMatricies = new Matrix4x4[maxPropCount];
	nint mPropMatriciesRaw;
	/// <summary>
	/// Three bytes per prop: byte 0 is a bit field tested by the Is... accessors, byte 1 is the
	/// animation number, and byte 2 is the alpha from 0 to 255.
	/// </summary>
	byte[] mPropStatus = new byte[maxPropCount * 3];
	nint mPropStatusRaw;

	private static DateTime initTime;
	private int autoPilotStartUpFrames;
	private GlobalWork gWork;
	private GlobalManager gMan;

	private float mInitialKatamariSize = 2.5f;
	Vector3 Gravity = new Vector3(0, -1.0f, 0);
	[SerializeField]
	float OverrideSize = -1;
	/// <summary>
	/// Resolved once at type initialisation and shared by every instance.
	/// </summary>
	private static PModHandlers modHandlers = SingletonMonoBehaviour<PModHandlers>.Instance;

	void Start()
	{
		SimulationNativeMethods.SetGravity(Gravity.x, Gravity.y, Gravity.z);
		AttachableProp.mSimulation = this;

		// DoTick measures its clock in milliseconds from this moment.
		initTime = DateTime.UtcNow;
		mLastDrawCollisionMesh = false;
		modHandlers.AfterPhysicsStart();
	}

	void Awake()
	{
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
		mNativeMethods = gameObject.AddComponent<SimulationNativeMethods>();
		mNativeMethods.Initialise(this);
		SimulationNativeMethods.Init(0, OverrideSize, (int)gWork.playMission);

		SimulationNativeMethods.SetDrawCollisionMesh(DrawCollisionMesh);

		// Matrix4x4 marshals as 16 floats, or 64 bytes, so this is 256000 bytes; the status block
		// below is 12000 bytes.
		int matrixMemSize = Marshal.SizeOf(typeof(Matrix4x4)) * maxPropCount;
		mPropMatriciesRaw = Marshal.AllocHGlobal(matrixMemSize);

		int statusMemSize = Marshal.SizeOf(typeof(byte)) * maxPropCount * 3;
		mPropStatusRaw = Marshal.AllocHGlobal(statusMemSize);
	}

	void OnDisable()
	{
	}

	void OnDestroy()
	{
		Marshal.FreeHGlobal(mPropStatusRaw);
		Marshal.FreeHGlobal(mPropMatriciesRaw);
		AttachableProp.mSimulation = null;
		modHandlers.AfterPhysicsStop();
	}

	public void UpdateMono()
	{
		if (gWork.listProp == null) return; // may be called when mission is over - this is not this code's fault
		var PropMax = gWork.listProp.Length;
		var isScrollMap = (gWork.u8SwMapChange != (byte)FLAG.OFF);

		gWork.farFadeNum = 0;

		for (var propNo = 0; propNo < PropMax; propNo++)
		{
			if (!gWork.activeProp[propNo])
			{
				continue;
			}

			var prop = gWork.listProp[propNo];
			var propStatus = (int)mPropStatus[propNo * 3];
			bool isAttached = (propStatus & 0x01) != 0;
			bool isForceDto = (propStatus & 0x10) != 0;
			// While the map scrolls, a prop without the 0x08 bit is forced visible.
			if (isScrollMap && (propStatus & 8) == 0)
			{
				prop.isForceDisp = true;
				isForceDto = true;
			}
			if (!(isForceDto || prop.isDisp))
			{
				continue;
			}
			float propAlpha = 1.0f;
			// Only loose props fade; attached props keep full alpha. Example: byte 128 gives about
			// 0.50, while a byte of 2 or less gives 0.01 or under and cancels both forced display
			// and far fade-in.
			if (!isAttached)
			{
				var tempAlpha = mPropStatus[propNo * 3 + 2];
				if (tempAlpha != 255)
				{
					propAlpha = tempAlpha / 255.0f;
					if (propAlpha <= 0.01f)
					{
						isForceDto = false;
						prop.isFarFadeIn = false;
					}
				}
			}

			prop.UpdateMono(isForceDto, isAttached, propAlpha, propStatus);
		}
	}

	public void DoTick(float delta)
	{
		modHandlers.BeforePhysicsTick();
		var catchFrame = (int)(DateTime.UtcNow - initTime).TotalMilliseconds;

		// The clock is not pushed during the ending game mode.
		if (DefineEnum.GI_GMODE.GI_GMODE_ENDING != gWork.u8GameMode)
		{
			SimulationNativeMethods.SetGameTime(catchFrame, gWork.s32RemainTime, (gWork.u8SwFreeze == (int)FLAG.OFF) ? 0 : 1, gWork.player[Define.PLAYER_1].u8SwChangeEffect);
		}

		SimulationNativeMethods.Tick(delta);

		// Once the count holds 999, it is no longer taken from the simulation.
		if (gWork.u16CatchCountB != 999)
		{
			gWork.u16CatchCountB = SimulationNativeMethods.GetKatamariCatchCountB();
		}

		//Update obj transforms
		var numUpdates = SimulationNativeMethods.GetPropMatrices(mPropMatriciesRaw);
		UpdatePropMatricies(numUpdates);

		//Get if attached
		numUpdates = SimulationNativeMethods.GetPropAttached(mPropStatusRaw);
		UpdatePropAttachedData(numUpdates);
		modHandlers.AfterPhysicsTick();
	}

	public void LateUpdate()
	{
		// Runs every frame, so outside versus mode the HUD is handed the newest collected prop
		// again and again.
		if (gWork.u8GameInfoMode != DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS && mCollectedProps.Count > 0)
		{
			HUDManager[0].ShowCollectedProp(mCollectedProps[mCollectedProps.Count - 1]);
		}
	}

	private float[] destination;
	const int floatCount = 16;

	/// <summary>
	/// Allocates the 64000-float destination once, on the first call, then copies 16 floats per
	/// prop. propCount must not exceed maxPropCount, because both buffers hold only that many
	/// entries.
	/// </summary>
	public void UpdatePropMatricies(int propCount)
	{
		bool recreate = true;

		if (destination != null)
		{
			if (destination.Length >= maxPropCount * floatCount)
			{
				recreate = false;
			}
		}

		if (recreate)
		{
			destination = new float[maxPropCount * floatCount];
		}

		Marshal.Copy(mPropMatriciesRaw, this.destination, 0, floatCount * propCount);
	}

	/// <summary>
	/// Copies three status bytes per prop from the native buffer into mPropStatus, replacing the
	/// previous tick's values for those props.
	/// </summary>
	public void UpdatePropAttachedData(int propCount)
	{
		Marshal.Copy(mPropStatusRaw, this.mPropStatus, 0, 3 * propCount);
	}

	/// <summary>
	/// Reads the 16-float block for the index; each row takes three floats with one skipped, and the
	/// last column is zeroed.
	/// </summary>
	public void GetPropMatrixFromSimulation(int monoControlIndex, out Matrix4x4 propMatricies)
	{
		// Valid only after the first DoTick, which allocates destination; an index at or past 4000
		// yields the zero matrix. Example: index 2 reads floats 32 to 46 and skips 35, 39 and 43.
		int i = monoControlIndex * floatCount;
		if (i >= destination.Length)
		{
			propMatricies = Matrix4x4.zero;
			return;
		}
		propMatricies.m00 = destination[i++];
		propMatricies.m01 = destination[i++];
		propMatricies.m02 = destination[i++];
		i++;
		propMatricies.m03 = 0;
		propMatricies.m10 = destination[i++];
		propMatricies.m11 = destination[i++];
		propMatricies.m12 = destination[i++];
		i++;
		propMatricies.m13 = 0;
		propMatricies.m20 = destination[i++];
		propMatricies.m21 = destination[i++];
		propMatricies.m22 = destination[i++];
		i++;
		propMatricies.m23 = 0;
		propMatricies.m30 = destination[i++];
		propMatricies.m31 = destination[i++];
		propMatricies.m32 = destination[i++];
		propMatricies.m33 = 0;
	}

	public bool IsAttachedToKatamari(int monoControlIndex)
	{
		// Each status accessor tests one bit of byte 0 in the prop's triple; the index must be
		// below 4000.
		return (mPropStatus[monoControlIndex * 3] & 0x01) != 0;
	}

	public bool IsPropCollectable(int monoControlIndex)
	{
		return (mPropStatus[monoControlIndex * 3] & 0x02) != 0;
	}

	public bool PropHasSubObjects(int monoControlIndex)
	{
		return (mPropStatus[monoControlIndex * 3] & 0x04) != 0;
	}

	public bool IsPropStop(int monoControlIndex)
	{
		return (mPropStatus[monoControlIndex * 3] & 0x08) != 0;
	}

	public bool IsPropDispOff(int monoControlIndex)
	{
		return (mPropStatus[monoControlIndex * 3] & 0x10) != 0;
	}

	public bool IsPropChangeName(int monoControlIndex)
	{
		return (mPropStatus[monoControlIndex * 3] & 0x20) != 0;
	}

	public int GetPropAnimationNo(int monoControlIndex)
	{
		return mPropStatus[monoControlIndex * 3 + 1];
	}

	public float GetPropAlphaRatio(int monoControlIndex)
	{
		return mPropStatus[monoControlIndex * 3 + 2] / 255.0f;
	}

	public void LogPropCollected(int monoControlIndex)
	{
		// Index -1 is ignored. Otherwise the prop is recorded, the game manager is notified and
		// the mod handlers are informed.
		if (monoControlIndex != -1)
		{
			mCollectedProps.Add(monoControlIndex);
			gMan.sMessage(monoControlIndex);
			modHandlers.OnPropCollected(monoControlIndex);
		}
	}

	public void PlayAnimation(int playerNo, int animationID, float speed, int repeat)
	{
		var player = gWork.player[playerNo];
		// Animation requests for a missing player or animation controller are dropped without
		// error.
		if (player != null && player.CharacterAnimController != null)
		{
			player.CharacterAnimController.PlayAnimation((DefineEnum.OUJI_MOT)animationID, speed, repeat);
		}
	}
}
