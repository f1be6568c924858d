/*
 * Controls extra actions for a character and a first-time drag tutorial. Start finds the dance and
 * fight buttons by scene path, and InitData shows or hides them and their ad badges from
 * PlayerPrefs flags. The buttons unlock in a chain: playing Dance1 reveals Dance2, and playing
 * Dance2 reveals Fight. The first press of Fight starts the tutorial instead: StartDrag, EndDrag
 * and ActionEnd step GuideStep through GuideTips, while Update walks the character back to
 * StandsPos with the NavMeshAgent and keeps the hand hint over Targets[GuideStep].
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class PandaControl : MonoBehaviour
{
    public PlayerAniController PlayerControl;
    public UnityEngine.AI.NavMeshAgent PlayerNav;
    public Animator PlayerAni;

    /// <summary>
    /// These are found by hierarchy path in Start, so any value set in the inspector is replaced.
    /// </summary>
    public GameObject ButtonDance1, ButtonDance2, ButtonFight;
    private GameObject BGCircle;
    public GameObject AdsDance1, AdsDance2;

    public GameObject MainPanel, TouchGuide, TipBoder;
    public UILabel TipLabel;
    public Camera UICamera;
    public Transform[] Targets;
    public string[] GuideTips;
    public Animator FightButtonAni;
    public Transform StandsPos;
    /// <summary>
    /// True only while the drag tutorial runs; Update does nothing otherwise.
    /// </summary>
    public bool IsGuide;
    /// <summary>
    /// Indexes both Targets and GuideTips. ActionEnd ends the tutorial once GuideStep reaches
    /// GuideTips.Length, so Targets needs at least as many entries.
    /// </summary>
    public int GuideStep;

    public bool CanDrag;
    public AudioClip DragLeftHandClip, DragRightHandClip, DragLeftFeetClip, DragRightFeetClip, Music1Clip, Music2Clip, FightClip;

    void Start()
    {
        ButtonDance1 = GameObject.Find("UIReplace/UI Root/Panel_Main/ButtonAction6");
        ButtonDance2 = GameObject.Find("UIReplace/UI Root/Panel_Main/ButtonAction7");
        ButtonFight = GameObject.Find("UIReplace/UI Root/Panel_Main/ButtonAction8");
        // These paths must match the UI hierarchy exactly, because a missing object makes the
        // chained calls throw.
        FightButtonAni = ButtonFight.transform.Find("ButtonFight").GetComponent<Animator>();
        BGCircle = ButtonFight.transform.Find("BGCircle").gameObject;

        AdsDance1 = ButtonDance1.transform.Find("Sprite").gameObject;
        AdsDance2 = ButtonDance2.transform.Find("Sprite").gameObject;

        InitData();
    }

    public void ClickButtonFight()
    {
        // Presses are ignored while an animator state tagged EnterGame is playing.
        if (PlayerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
        {
            return;
        }
        // Until the tutorial completes and saves "GuideDrag" as 1, a Fight press starts the
        // tutorial instead of fighting.
        if (PlayerPrefs.GetInt("GuideDrag", 0) == 0)
        {
            // The tutorial UI is looked up here, only when the tutorial starts.
            Transform rootTran = GameObject.Find("UIReplace/UI Root").transform;
            UICamera = rootTran.Find("Camera").GetComponent<Camera>();
            MainPanel = rootTran.Find("Panel_Main").gameObject;
            TouchGuide = rootTran.Find("Panel_Guide/Hand").gameObject;
            TipBoder = rootTran.Find("Panel_Guide/GuideTipsBoder").gameObject;
            TipLabel = TipBoder.transform.Find("Label").GetComponent<UILabel>();

            MainPanel.SetActive(false);
            PlayerAni.SetBool("Drag", true);
            // ActionEnd sets isMove back to false and the repeat state back to Idle when the
            // tutorial ends.
            PlayerControl.isMove = true;
            PlayerControl.repeatSet.currentState = RepeatStateMachine.AnimalsStates.Stop;
            TouchGuide.SetActive(true);
            TipBoder.SetActive(true);
            TipLabel.text = GuideTips[0];

            IsGuide = true;
            CanDrag = true;

            PlayerControl.AudioSet.Stop();
            ResetStand();
        }
        else
        {
            Fight();
        }
    }

    void InitData(bool IsInit = true)
    {
        // Passing IsInit as false always hides the Dance1 ad badge, and ActionDance1 does this
        // after the first dance.
        if (PlayerPrefs.GetInt("Dance1", 0) == 0 && Advertisement.IsReady("rewardedVideo") && IsInit)
        {
            AdsDance1.SetActive(true);
        }
        else
        {
            AdsDance1.SetActive(false);
        }

        // Dance2's button stays hidden until "ShowDance2" is set. Its ad badge shows only while
        // Dance2 is locked and a rewarded video is ready.
        if (PlayerPrefs.GetInt("ShowDance2", 0) == 0)
        {
            ButtonDance2.SetActive(false);
        }
        else
        {
            ButtonDance2.SetActive(true);
            if (PlayerPrefs.GetInt("Dance2", 0) == 0 && Advertisement.IsReady("rewardedVideo"))
            {
                AdsDance2.SetActive(true);
            }
            else
            {
                AdsDance2.SetActive(false);
            }
        }

        // The Fight button follows "ShowFight" here without the highlight that InitButtonFight
        // adds.
        if (PlayerPrefs.GetInt("ShowFight", 0) == 0 && ButtonFight.activeSelf)
        {
            ButtonFight.SetActive(false);
        }
        else if(!ButtonFight.activeSelf && PlayerPrefs.GetInt("ShowFight", 0) == 1)
        {
            ButtonFight.SetActive(true);
        }
    }

    void InitButtonFight()
    {
        if (PlayerPrefs.GetInt("ShowFight", 0) == 0 && ButtonFight.activeSelf)
        {
            ButtonFight.SetActive(false);
        }
        else if (!ButtonFight.activeSelf && PlayerPrefs.GetInt("ShowFight", 0) == 1)
        {
            ButtonFight.SetActive(true);
            FightButtonAni.enabled = true;
            BGCircle.SetActive(true);
            // The highlight circle is hidden after 3 seconds.
            Invoke("HideBG", 3);
        }
    }
    void HideBG()
    {
        BGCircle.SetActive(false);
    }

    public void Dance1()
    {
        if (PlayerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
        {
            return;
        }
        if (PlayerAni.GetCurrentAnimatorStateInfo(0).IsTag("Music1"))
        {
            return;
        }
        // A locked dance asks for a rewarded video only when one is ready and its badge is
        // showing. Otherwise it plays without being unlocked.
        if (PlayerPrefs.GetInt("Dance1", 0) == 0)
        {
            if (Advertisement.IsReady("rewardedVideo") && AdsDance1.activeSelf)//播放dance1动作
            {
                var options = new ShowOptions { resultCallback = result =>
                    {
                        // This runs for any ad result, so a skipped video also unlocks the dance.
                        AdsDance1.SetActive(false);
                        PlayerPrefs.SetInt("Dance1", 1);
                        ActionDance1();
                    }
                };
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                ActionDance1();
            }
        }
        else
        {
            ActionDance1();
        }
    }

    void ActionDance1()
    {
        ResetStand();
        PlayerControl.StartOtherAction(20);
        PlayerControl.PlayAudio(Music1Clip, false, false);
        PlayerAni.SetTrigger("OtherAction1");
        // The first Dance1 sets "ShowDance2" and refreshes the buttons, which reveals Dance2 and
        // hides the Dance1 ad badge.
        if (PlayerPrefs.GetInt("ShowDance2", 0) == 0)
        {
            PlayerPrefs.SetInt("ShowDance2", 1);
            InitData(false);
        }
    }

    public void Dance2()
    {
        if (PlayerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
        {
            return;
        }
        if (PlayerAni.GetCurrentAnimatorStateInfo(0).IsTag("Music2"))
        {
            return;
        }
        if (PlayerPrefs.GetInt("Dance2", 0) == 0)
        {
            if (Advertisement.IsReady("rewardedVideo") && AdsDance2.activeSelf)//播放dance2动作
            {
                var options = new ShowOptions { resultCallback = result =>
                {
                    AdsDance2.SetActive(false);
                    PlayerPrefs.SetInt("Dance2", 1);
                    ActionDance2();
                }
                };
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                ActionDance2();
            }
        }
        else
        {
            ActionDance2();
        }
    }

    void ActionDance2()
    {
        ResetStand();
        PlayerControl.StartOtherAction(20);
        PlayerControl.PlayAudio(Music2Clip, false, false);
        PlayerControl.playerAni.SetTrigger("OtherAction2");
        // The first Dance2 sets "ShowFight" and reveals the Fight button with its highlight.
        if (PlayerPrefs.GetInt("ShowFight") == 0)
        {
            PlayerPrefs.SetInt("ShowFight", 1);
            InitButtonFight();
        }
    }

    public void Fight()
    {
        // A press is ignored during an animator state tagged Fight, so the action does not
        // restart.
        if (PlayerAni.GetCurrentAnimatorStateInfo(0).IsTag("Fight"))
        {
            return;
        }
        ResetStand();
        PlayerControl.StartOtherAction(20);
        PlayerControl.PlayAudio(FightClip, false, false);
        PlayerControl.playerAni.SetTrigger("OtherAction3");
    }

    Vector3 SetVec;
    public bool MoveToStand = false;

    void Update()
    {
        if (!IsGuide)
        {
            return;
        }
        // After EndDrag the agent walks the character to StandsPos. The stand's height is replaced
        // by the character's, so only the horizontal distance counts, and arrival means within 0.1
        // units.
        if (MoveToStand)
        {
            SetVec = StandsPos.position;
            SetVec.y = PlayerControl.transform.position.y;
            if (Vector3.Distance(PlayerControl.transform.position, SetVec) <= 0.1f)
            {
                MoveToStand = false;
                // On arrival the agent is turned off and the current step's reaction plays: 0 left
                // hand, 1 right hand, 2 left foot with its sound 0.5 seconds late, 3 right foot.
                PlayerNav.enabled = false;
                ResetStand();
                PlayerAni.SetBool("Run", false);
                if (GuideStep == 0)
                {
                    PlayerControl.PlayAudio(DragLeftHandClip, false, false);
                    PlayerAni.SetTrigger("DragLeftHand");
                }
                else if (GuideStep == 1)
                {
                    PlayerControl.PlayAudio(DragRightHandClip, false, false);
                    PlayerAni.SetTrigger("DragRightHand");
                }
                else if (GuideStep == 2)
                {
                    Invoke("DelayLeftFeetSound", 0.5f);
                    PlayerAni.SetTrigger("DragLeftFeet");
                }
                else if (GuideStep == 3)
                {
                    PlayerControl.PlayAudio(DragRightFeetClip, false, false);
                    PlayerAni.SetTrigger("DragRightFeet");
                }
            }
            return;
        }
        // Projects the current target from the main camera to screen space and back through the UI
        // camera, so the hand hint sits over it on screen. The z value is zeroed before the UI
        // camera conversion.
        Vector3 setVec = Camera.main.WorldToScreenPoint(Targets[GuideStep].position);
        setVec.z = 0;
        Vector3 guidePos = this.UICamera.ScreenToWorldPoint(setVec);
        TouchGuide.transform.position = guidePos;
    }

    void DelayLeftFeetSound()
    {
        PlayerControl.PlayAudio(DragLeftFeetClip, false, false);
    }

    public void StartDrag()
    {
        // Clears the Drag animator flag and hides the hint and tip as soon as a drag begins.
        PlayerAni.SetBool("Drag", false);
        TouchGuide.SetActive(false);
        TipBoder.SetActive(false);
    }

    public void EndDrag()
    {
        PlayerNav.enabled = true;
        PlayerNav.SetDestination(StandsPos.position);
        MoveToStand = true;
        PlayerAni.SetBool("Run", true);
        // Further drags are blocked until ActionEnd allows them again.
        CanDrag = false;
    }

    public void ActionEnd()
    {
        CanDrag = true;
        // Moves to the next step. With three tips, for example, the call that raises GuideStep to
        // 3 ends the tutorial and saves "GuideDrag" as 1.
        GuideStep++;
        if (GuideStep >= GuideTips.Length)
        {
            ResetStand();
            IsGuide = false;
            PlayerControl.isMove = false;
            PlayerAni.SetTrigger("EnterIdle");
            MainPanel.SetActive(true);
            PlayerPrefs.SetInt("GuideDrag", 1);
            PlayerControl.repeatSet.currentState = RepeatStateMachine.AnimalsStates.Idle;
        }
        else
        {
            TouchGuide.SetActive(true);
            TipBoder.SetActive(true);
            TipLabel.text = GuideTips[GuideStep];
        }
    }

    void ResetStand()
    {
        // Snaps this object to the stand's local position and rotation, relative to its parent.
        this.transform.localPosition = StandsPos.localPosition;
        this.transform.localRotation = StandsPos.localRotation;
    }
}
