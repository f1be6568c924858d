/*
 * Drives the player Animator and the stick Animator from PlayerAniController events: move actions
 * 1 to 5, touch types 1 to 7, and listen or speak codes 0 to 3. Awake finds the controller if none
 * is assigned. OnEnable snaps the object to PlayerPos. Start subscribes the handlers and OnDestroy
 * unsubscribes them.
 */
using UnityEngine;

public class ParrotPlayer : MonoBehaviour
{
    public PlayerAniController playerControl;
    public Animator PlayerAni;
    public Animator StickAni; //手持道具动画 带小棍子
    
    private void Awake()
    {
        if (playerControl == null) playerControl = FindObjectOfType<PlayerAniController>();
    }

    private void OnEnable()
    {
        transform.position = playerControl.PlayerPos.position;
        // The position comes from PlayerPos, but the local rotation is reset to identity rather
        // than copied.
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    void Start()
    {
        playerControl.MoveComplete += HandleMoveComplete;
        playerControl.TouchCall += HandleTouchComplete;
        playerControl.ListenCall += HandleListen;
    }

    public void EnterSceneEnd()
    {
        
    }

    private void OnDestroy()
    {
        if (playerControl != null)
        {
            playerControl.MoveComplete -= HandleMoveComplete;
            playerControl.TouchCall -= HandleTouchComplete;
            playerControl.ListenCall -= HandleListen;
        }
    }

    //移动结束
    private void HandleMoveComplete(object sender, int e)
    {
        if (e == -1) return;
        // Any value outside 1 to 5, including -1, leaves both Animators unchanged.
        if (e >= 1 && e <= 5)
        {
            //在播放非动作动画的情况下，判断不在过渡状态
            if (!PlayerAni.GetCurrentAnimatorStateInfo(0).IsTag("BigAction"))
            {
                // EnterAction fires only when neither the current state nor a transition target is
                // tagged BigAction. For example, an e of 3 during an action only updates
                // ActionType.
                if (!PlayerAni.IsInTransition(0) || !PlayerAni.GetNextAnimatorStateInfo(0).IsTag("BigAction"))
                {
                    PlayerAni.SetTrigger("EnterAction");
                }
            }
            
            PlayerAni.SetInteger("ActionType", e);
            //设置棍子播放状态
            if (e == 1)
            {
                // The stick has its own clips only for actions 1 and 5. Other actions send it to
                // idle unless it is already in an Idle-tagged state, which avoids re-triggering.
                StickAni.SetTrigger("action_1");
            }else if (e == 5)
            {
                StickAni.SetTrigger("action_5");
            }
            else if (!StickAni.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
            {
                StickAni.SetTrigger("idle");
            }
        }
    }

    //触摸结束
    private void HandleTouchComplete(object sender, int e)
    {
        if (e >= 1 && e <= 7)
        {
            PlayerAni.SetInteger("TouchType", e);
            PlayerAni.SetTrigger("EnterTouch");
        }
    }

    //听上课语音
    private void HandleListen(object sender, int e)
    {
        // Codes 0 and 1 turn Listen on and off, codes 2 and 3 do the same for Speak, and other
        // values are ignored.
        if(e == 0) PlayerAni.SetBool("Listen", true);
        else if(e == 1) PlayerAni.SetBool("Listen", false);
        else if(e == 2) PlayerAni.SetBool("Speak", true);
        else if(e == 3) PlayerAni.SetBool("Speak", false);
    }

    private void HandleMove(object sender, int e)
    {
        // Only code 1 has an effect: it copies both the position and the world rotation of
        // PlayerPos.
        if (e == -1)
        {
            
        }else if (e == 0)
        {
        }else if (e == 1)
        {
            gameObject.transform.position = playerControl.PlayerPos.position;
            gameObject.transform.rotation = playerControl.PlayerPos.rotation;
        }
    }
}
