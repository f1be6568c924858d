/*
 * Drives an animated character from pointer input, UI buttons and drag calls. Update sorts each
 * release into a tap, which is raycast against named body colliders, or a swipe, and both go to
 * ClickPartsAni, which sets Animator parameters, plays a touch clip and raises events. UI action
 * buttons pass through AnimalAniSet, which may show an ad first, using the static counters in
 * PlayerPrefsKey, before ActionAnimation starts a big action. Most entry points also set repeatSet
 * back to PlayAction, and isMove and isCanClick shared with the drag methods decide whether input
 * is read at all.
 */
using UnityEngine;
using System;

public class PlayerAniController : MonoBehaviour 
{
	#region Custom Events

	public delegate void EventHandler(object sender, int code);

	#endregion

	#region Enums
	
	public enum PlayerType : int 
	{
		Tyrannosaurus,
		Panda,
		Clown,
		Mouse,
		ParrotCouple,
		Cat,
		Dog,
		SweetGirl
	}

	public enum SceneType : int
	{
		OutDoor,
		KitchenRoom,
		LivingRoom,
		BedRoom
	}

	#endregion
	
	public PlayerType CurrentPlayerType = PlayerType.Tyrannosaurus; 
	public SceneType CurrentScene = SceneType.OutDoor;

	public AudioClip[] BigActions;
	public AudioClip[] TouchActions;
	public AudioSource AudioSet;
	public SkinnedMeshRenderer BlendShapes;
	public Transform PlayerPos;
	/// <summary>
	/// Captured in Awake with startPosition so ResetPlayerStartPos can restore the spawn pose in
	/// local space.
	/// </summary>
	Quaternion startRatate;
	Vector3 startPosition = Vector3.zero;

	[HideInInspector] public Animator playerAni;
	
    public event EventHandler MoveComplete;//判断是否移动完毕的事件
    public event EventHandler MovePrologue; //判断开场移动结束的事件 	
   	public event EventHandler ParticleSet; //特效管理的事件 	
    public event EventHandler TouchCall;//触摸显示事件
   	public event EventHandler ListenCall;//说话聆听响应事件
   	public event EventHandler MoveCall;//播放固定动画事件

	/// <summary>
	/// Cleared when a press or release lands on UI, or by the drag methods, so the next release is
	/// read as neither a tap nor a swipe until a new press sets it again.
	/// </summary>
	bool isCanClick = true;
	/// <summary>
	/// Pixel threshold for a swipe, replaced in Start by a value scaled to the screen width.
	/// </summary>
	float MoveDistance = 80f;
	float TouchDistance = 20f;
	Vector3 TouchBegin;
	float TouchBeginTime;

	[Header("Click Head")]
	public Transform HeadPos;
	public Vector3 EffectOffset;
	public GameObject ClickHeadEffect;
	public int ClickHeadNumber;
	public float BeforeTime;

	int ActionNumber = 1;

	[HideInInspector] public bool isMove;

	public RepeatStateMachine repeatSet;

	/// <summary>
	/// Both components are fetched here rather than in Start so OnEnable and EnterScreen can use
	/// them from the first frame.
	/// </summary>
	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		playerAni = gameObject.GetComponent<Animator>();
		repeatSet = gameObject.GetComponent<RepeatStateMachine>();
		repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

		startPosition = transform.localPosition;
		startRatate = transform.localRotation;
	}
	
	void Start () 
	{
		// The threshold shrinks as the screen widens: at 1920 pixels it is 38400 / 1920 = 20
		// pixels, at 960 it is 40.
		MoveDistance = 38400.0f/Screen.width; //10的时候需要移动的距离
		TouchDistance = 19200.0f/Screen.width;

		playerAni.enabled = true;
		EnterScreen();
	}

	void OnEnable()
	{
		playerAni.enabled = true;
	}

	void OnDisable()
	{
		playerAni.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While a drag is in progress all pointer handling is skipped.
		if(isMove == true)
		{
			return;
		}
		#region 点击和移动容错控制
		// A press or release over a UICamera-hit object disables click handling for the gesture;
		// the UGUI check below only skips the frame.
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
		{
			if(PlayerPrefsKey.IsMouseOverUI)
			{
				isCanClick = false;
				return;
			}
		}
		if(PlayerPrefsKey.IsMouseOveUGUI)//如果挡住了3D的模型
		{
			return;
		}
		#endregion

		#region 触摸动作
		if(Input.GetMouseButtonDown(0) && Camera.main)
		{
			TouchBegin = Input.mousePosition;
			TouchBeginTime = Time.time;
			isCanClick = true;
		}

		#endregion

		if(Input.GetMouseButtonUp(0)) //对自身动作进行限制
		{
			float currentMove = Input.mousePosition.x - TouchBegin.x;
			float currentMoveY = Input.mousePosition.y - TouchBegin.y;
			// A tap needs a release within 0.2 s of the press and movement of at most MoveDistance
			// on both axes; anything else falls to the swipe branch.
			if(Time.time - TouchBeginTime <= 0.2f && isCanClick && (Math.Abs(currentMove) <= MoveDistance) && (Math.Abs(currentMoveY) <= MoveDistance))
			{
				Ray touchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit touchHit;
				// Only colliders on the PlayerAni layer within 800 units count; the collider name
				// picks the touch type, and unknown names do nothing.
				if(Physics.Raycast(touchRay, out touchHit, 800,  1<<LayerMask.NameToLayer("PlayerAni")) )
				{
					if(touchHit.collider.name == "Head")
					{
						ClickPartsAni(1);
					}
					else if(touchHit.collider.name == "Belly")
					{
						ClickPartsAni(2);
					}
					else if(touchHit.collider.name == "LeftFeet")
					{
						ClickPartsAni(3);
					}
					else if(touchHit.collider.name == "RightFeet")
					{
						ClickPartsAni(4);
					}
					else if(touchHit.collider.name == "Leg")
					{
						ClickPartsAni(8);
					}
				}
			}
			else
			{
				// Horizontal movement is tested first, so a diagonal swipe past the threshold on
				// both axes turns left or right rather than giving type 7.
				if(isCanClick == true)
				{
					if(currentMove < -MoveDistance) //看左边
					{
						ClickPartsAni(5);
					}
					else if(currentMove > MoveDistance) //看右边
					{
						ClickPartsAni(6);
					}
					else if(Math.Abs(currentMoveY) > MoveDistance)
					{
						ClickPartsAni(7);
					}
				}
			}
		}
	}

	#region 点击UI按钮触发动画
	public void ClickAniButton(string name)
	{
		AnimalAniSet(name);
	}

	/// <summary>
	/// The name must parse as an integer, which becomes ActionNumber even when the intro state
	/// below makes the call return without playing anything or counting a press.
	/// </summary>
	void AnimalAniSet(string name)
	{
		int Index = Int32.Parse(name);
		ActionNumber = Index;
		if(playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
		{
			return;
		}
		if(ClickHeadEffect != null && ClickHeadEffect.activeSelf == true)
		{
			ClickHeadEffect.SetActive(false);
		}

        // Once the threshold reaches 20, ads are skipped and, because of the early return, the
        // press counter stops changing.
        if (PlayerPrefsKey.GameSceneAdsShowNumMax >= 20)
        {
            ActionAnimation();
            return;
        }

		// With the defaults, the third press hits the threshold: counter 2 meets max 2, an ad is
		// shown, the counter resets to 0 and then becomes 1 at the end, and the max rises to 3. It
		// grows by one up to 6, then by two to 8, 10 and so on to 20, when ads stop.
		if(PlayerPrefsKey.GameSceneAdsShowNum >= PlayerPrefsKey.GameSceneAdsShowNumMax)
		{
			if(GoogleMobileAd.IsInterstitialReady == true)
			{
				// The action is deferred until the interstitial closes; AdsCall unsubscribes
				// itself so one close plays one action.
				GoogleMobileAd.OnInterstitialClosed += AdsCall;
				GoogleMobileAd.ShowInterstitialAd();

				PlayerPrefsKey.GameSceneAdsShowNum = 0;
				if(PlayerPrefsKey.GameSceneAdsShowNumMax <= 5)
				{
					PlayerPrefsKey.GameSceneAdsShowNumMax += 1;
				}
				else
				{
					PlayerPrefsKey.GameSceneAdsShowNumMax += 2;
				}
			}
			else if(Singleton<MobileAdsManager>.Instance.isVideoAdReady2() == true)
			{
				UnityEngine.Advertisements.Advertisement.Show("video", new UnityEngine.Advertisements.ShowOptions {
					resultCallback =

					result => {
						// The action plays whatever the video result is.
						ActionAnimation();
						return;
					}
				}
				                                              );

				PlayerPrefsKey.GameSceneAdsShowNum = 0;
				if(PlayerPrefsKey.GameSceneAdsShowNumMax <= 5)
				{
					PlayerPrefsKey.GameSceneAdsShowNumMax += 1;
				}
				else
				{
					PlayerPrefsKey.GameSceneAdsShowNumMax += 2;
				}
			}
			else 
			{
				// With no ad ready the counter is not reset, so the next press tries again.
				ActionAnimation();
			}
		}
		else
		{
			ActionAnimation();
		}
		PlayerPrefsKey.GameSceneAdsShowNum += 1;
	}

	/// <summary>
	/// Runs once per interstitial shown, queues the next interstitial load and then plays the
	/// action the ad delayed.
	/// </summary>
	void AdsCall()
	{
		GoogleMobileAd.OnInterstitialClosed -= AdsCall;
		GoogleMobileAd.LoadInterstitialAd();
		ActionAnimation();
	}

	/// <summary>
	/// Starts the big action in ActionNumber. For Clown, Mouse, Cat and Dog, actions 20 and 21 only
	/// raise MoveComplete, and any other action is dropped while the Animator is in a transition.
	/// </summary>
	void ActionAnimation()
	{
		repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

		if(!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction") && !playerAni.IsInTransition(0))
		{
			playerAni.SetTrigger("EnterAction");
		}
		
		if((this.CurrentPlayerType == PlayerType.Clown || this.CurrentPlayerType == PlayerType.Mouse || this.CurrentPlayerType == PlayerType.Cat) || this.CurrentPlayerType == PlayerType.Dog)
		{
			if(ActionNumber == 20 || ActionNumber == 21)
			{
				if(this.MoveComplete != null)
				{ 
					this.MoveComplete(this,ActionNumber);
				}
				return;
			}
			else
			{
				if(!playerAni.IsInTransition(0))
				{
					playerAni.SetTrigger("EnterAction");
				}
				else if(playerAni.IsInTransition(0))
				{
					return;
				}
			}
		}

		// GetCurrentAniType returns 0 for unmapped states, so an action restarts only when it
		// differs from the one already playing.
		if(ActionNumber != GetCurrentAniType()) //不相等才能触发点击动画
		{
			if(CurrentPlayerType == PlayerType.Panda)
				ResetPlayerIdlePos();

			playerAni.SetInteger("ActionType",ActionNumber);
			// Clips are indexed from action 1: action 3 plays BigActions[2], and actions past the
			// array play no sound.
			if((ActionNumber-1) < BigActions.Length)
			{
				PlayAudio(BigActions[ActionNumber-1], true);
			}
		
			if(this.MoveComplete != null)
			{ 
				this.MoveComplete(this,ActionNumber);
			}
			if(this.ParticleSet != null)
			{
				this.ParticleSet(this,0);
			}

			if(IsInvoking("ResetPlayerAfterSleep"))
				CancelInvoke("ResetPlayerAfterSleep");
			Invoke("ResetPlayerAfterSleep", 0.15f);
			
		}
		ExitSleep();
	}

	void ResetPlayerAfterSleep()
	{
	}
	#endregion

	#region 开场控制动画
	
	/// <summary>
	/// Called from Start to play the intro: MoveComplete gets -1, the character returns to its
	/// spawn pose and the EnterGame trigger fires, whose tagged state blocks button and touch
	/// actions while it runs.
	/// </summary>
	public void EnterScreen()
	{
		if(this.MoveComplete != null)
		{ 
			this.MoveComplete(this,-1);
		}
		ExitSleep();
		ResetPlayerStartPos();
		playerAni.SetTrigger("EnterGame");
		if(this.MovePrologue != null)
		{
			this.MovePrologue(this, 0);
		}
		if(this.ParticleSet != null)
		{
			this.ParticleSet(this,0);
		}
		if(CurrentScene != SceneType.KitchenRoom)
		{
			// Needs at least seven TouchActions clips outside the kitchen scene.
			PlayAudio(TouchActions[6], true);
		}
		repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
	}

	#endregion

	#region 复位角色 / 睡觉
	public void ResetPlayerStartPos()
	{
		transform.localPosition = startPosition;
		transform.localRotation = startRatate;
	}

	/// <summary>
	/// Copies the world position but the local rotation of PlayerPos.
	/// </summary>
	public void ResetPlayerIdlePos()
	{
		transform.position = PlayerPos.position;
		transform.localRotation = PlayerPos.localRotation;
	}

	/// <summary>
	/// Only Tyrannosaurus has a sleep blend shape, index 7, so for other characters this and
	/// ExitSleep do nothing; the weight is written only when it differs.
	/// </summary>
	public void EnterSleep()
	{
		int blendIndex = -1;
		if(CurrentPlayerType == PlayerType.Tyrannosaurus)
			blendIndex = 7;

		if(blendIndex >= 0 && BlendShapes.GetBlendShapeWeight(blendIndex) != 100)
			BlendShapes.SetBlendShapeWeight(blendIndex, 100);
	}

	public void ExitSleep()
	{
		int blendIndex = -1;
		if(CurrentPlayerType == PlayerType.Tyrannosaurus)
			blendIndex = 7;
		
		if(blendIndex >= 0 && BlendShapes.GetBlendShapeWeight(blendIndex) != 0)
			BlendShapes.SetBlendShapeWeight(blendIndex, 0);
	}

	#endregion
	
	#region 点击触发不同动作
	/// <summary>
	/// Handles one touch type: 1 to 4 and 8 are body parts, 5 and 6 left and right swipes, 7 a
	/// vertical swipe. Nothing happens during a BigAction or EnterGame state.
	/// </summary>
	public void ClickPartsAni(int type)
	{
		if(playerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction") || playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
		{
			return;
		}
		playerAni.SetInteger("TouchType", type);
		repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
		ResetPlayerIdlePos();
		// Other characters re-trigger only when not already in a PartsAni state; Cat and Dog
		// re-trigger on every touch.
		if(CurrentPlayerType != PlayerType.Cat && CurrentPlayerType != PlayerType.Dog)
		{
			if(!playerAni.GetCurrentAnimatorStateInfo(0).IsTag("PartsAni"))
			{
				playerAni.SetTrigger("EnterTouch");
			}
		}
		else
		{
			playerAni.SetTrigger("EnterTouch");
		}

		// Sound plays only when the touch differs from the current part state. Type 7 takes the
		// last clip and the others take index type-1, so a leg touch needs at least eight clips.
		if(type != GetCurrentPartsType()) //不相等才能触发点击动画
		{
			if(type == 7)
			{
				PlayAudio(TouchActions[TouchActions.Length-1], true);
			}
			else 
			{
				PlayAudio(TouchActions[type-1], true);
			}
		}
		if(this.ParticleSet != null)
		{
			this.ParticleSet(this,0);
		}
		if(this.MoveComplete != null)
		{
			// Touch codes are shifted by five for MoveComplete, so head 1 becomes 6 and leg 8
			// becomes 13.
			this.MoveComplete(this,type + 5);
		}
		if(this.TouchCall != null)
		{
			this.TouchCall(this,type);
		}
		if(CurrentPlayerType == PlayerType.Cat || CurrentPlayerType == PlayerType.Dog) 
		{
			// Head taps within 2 s of the previous one count up from 0. With taps at 1 s intervals
			// the sixth reaches 5, and ClickHeadDelay, fired 0.5 s after the last tap, then
			// triggers the effect.
			if (type == 1) {
					if (BeforeTime == 0) {
						ClickHeadNumber = 0;
					} else if (Time.time - BeforeTime <= 2f) {
						ClickHeadNumber += 1;
					} else {
						ClickHeadNumber = 0;
					}
				
				if (IsInvoking ("ClickHeadDelay"))
						CancelInvoke ("ClickHeadDelay");
				Invoke ("ClickHeadDelay", 0.5f);
				BeforeTime = Time.time;
				} 
			else {
				// A touch on another part cancels the pending check but leaves the count as it is.
				if (IsInvoking ("ClickHeadDelay"))
						CancelInvoke ("ClickHeadDelay");
				}
		}
	}

	/// <summary>
	/// Needs a PlayerSoundControl on the same object.
	/// </summary>
	void ClickHeadDelay()
	{
		if(ClickHeadNumber >= 5 && ClickHeadEffect != null) //除了动作之外额外加一个星星效果触发
		{
			ClickHeadEffect.transform.position = HeadPos.position + EffectOffset;

				ClickHeadEffect.SetActive(true);

			playerAni.SetTrigger("HeadFall");
			repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;

			GetComponent<PlayerSoundControl>().HeadStarSound();
		}
	}
	#endregion
	
	#region 说话时间判断
	/// <summary>
	/// Speaking is refused while any clip plays and allowed only in Idle or Talk tagged states.
	/// </summary>
	public bool IsCanSpeak()
	{
		if(AudioSet.isPlaying)
		{
			return false;
		}
		if(playerAni.GetCurrentAnimatorStateInfo(0).IsTag("Idle") || playerAni.GetCurrentAnimatorStateInfo(0).IsTag("Talk"))
		{
			return true;
		}
		return false;
	}
	
	public void SetSpeakState(bool IsTalk)
	{
		playerAni.SetBool("Speak", IsTalk);
		if(IsTalk == true && this.ParticleSet != null)
		{
			this.ParticleSet(this,0);
		}
		if(this.ListenCall != null) //0 听 1 不听 2 说话 3不说话
		{
			if(IsTalk == true)
			{
				this.ListenCall(this, 2);
			}
			else
			{
				this.ListenCall(this, 3);
			}
		}
	}
	
	public void SetListenState(bool IsListen)
	{
		playerAni.SetBool("Listen", IsListen);
		if(IsListen == true && this.ParticleSet != null)
		{
			this.ParticleSet(this,0);
		}
		if(this.ListenCall != null) //0 听 1 不听 2 说话 3不说话
		{
			if(IsListen == true)
			{
				this.ListenCall(this, 0);
			}
			else
			{
				this.ListenCall(this, 1);
			}
		}
	}
	#endregion
	
	#region 播放动作声音
	/// <summary>
	/// OneShot layers the clip over current audio regardless of Repeat. Otherwise Repeat restarts
	/// the clip every time, while Repeat false skips the call when the same clip is already
	/// playing. A null clip does nothing.
	/// </summary>
	public void PlayAudio(AudioClip clip, bool Repeat = true, bool OneShot = false)
	{
		if(clip == null) return;

		bool canPlay = false;

		if(!OneShot)
		{
			if(!Repeat)
			{
				if(!AudioSet.isPlaying || AudioSet.clip != clip)
				{
					canPlay = true;
				}
			}
			else
			{
				canPlay = true;
			}
		}
		else
		{
			AudioSet.PlayOneShot(clip);
			return;
		}

		if(!canPlay) return;

		AudioSet.clip = clip;
		AudioSet.Play();
	}
	#endregion

	#region 获取当前动画类型
	/// <summary>
	/// Maps the layer 0 state name to an action number: the three action3 variants all give 3, and
	/// unmapped states give 0.
	/// </summary>
	int GetCurrentAniType()
	{
		AnimatorStateInfo currentState = playerAni.GetCurrentAnimatorStateInfo(0);
		if(currentState.IsName("action1"))
		{
			return 1;
		}
		else if(currentState.IsName("action2"))
		{
			return 2;
		}
		else if(currentState.IsName("action3") || currentState.IsName("action3_1") || currentState.IsName("action3_2"))
		{
			return 3;
		}
		else if(currentState.IsName("action4"))
		{
			return 4;
		}
		else if(currentState.IsName("action5"))
		{
			return 5;
		}
		else if(currentState.IsName("action20"))
		{
			return 20;
		}
		else
		{
			return 0;
		}
	}

	int GetCurrentPartsType()
	{
		AnimatorStateInfo currentState = playerAni.GetCurrentAnimatorStateInfo(0);
		if(currentState.IsName("touchHead"))
		{
			return 1;
		}
		else if(currentState.IsName("touchBelly"))
		{
			return 2;
		}
		else if(currentState.IsName("touchFeet1"))
		{
			return 3;
		}
		else if(currentState.IsName("touchFeet2"))
		{
			return 4;
		}
		else if(currentState.IsName("turnLeft"))
		{
			return 5;
		}
		else if(currentState.IsName("turnRight"))
		{
			return 6;
		}
		else if(currentState.IsName("touchLeg"))
		{
			return 8;
		}
		else
		{
			return 0;
		}
	}
	#endregion

	#region 触发特效动作
	/// <summary>
	/// Also resets repeatSet and passes number to both MoveComplete and ParticleSet.
	/// </summary>
	public void StartOtherAction(int number)
	{
		repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
		if(this.MoveComplete != null)
		{
			this.MoveComplete(this,number);
		}
		if(this.ParticleSet != null)
		{
			this.ParticleSet(this,number);
		}
	}
	#endregion

	/// <summary>
	/// Stops repeatSet and makes Update ignore input until EndDrag; both methods raise code 20.
	/// </summary>
	public void StartDrag()
	{
		repeatSet.currentState = RepeatStateMachine.AnimalsStates.Stop;
		isMove = true;
		isCanClick = false;
		StartOtherAction(20);
	}

	public void EndDrag()
	{
		isMove = false;
		// Clearing isCanClick keeps the release that ends a drag from being read as a tap or
		// swipe.
		isCanClick = false;
		repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
		StartOtherAction(20);
	}
}
