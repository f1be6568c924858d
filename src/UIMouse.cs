/*
 * Sets up a scene for one of several characters chosen by "MouseType": it loads the matching
 * background sprite and runs that character's special action. Each type's action needs a rewarded
 * video, tracked in "MouseAction"+type, until one has been watched.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UIMouse : MonoBehaviour
{
    public SpriteRenderer BGSp;
    private PlayerAniController PlayerControl;
    private int PlayerType;
    public GameObject AdsAction;

    void Start()
    {
        PlayerType = PlayerPrefs.GetInt("MouseType", 0);
        if (BGSp == null)
        {
            // Falls back to the object tagged "BG" when no renderer was assigned.
            BGSp = GameObject.FindGameObjectWithTag("BG").GetComponent<SpriteRenderer>();
        }
        // Type 2, for example, loads the sprite at "BG/bg2" from Resources.
        BGSp.sprite = Resources.Load("BG/bg" + PlayerType.ToString(), typeof(Sprite)) as Sprite;
        PlayerControl = GameObject.FindObjectOfType<PlayerAniController>();

        // The ad badge shows only while this type's action is locked and a rewarded video is
        // ready.
        if (Advertisement.IsReady("rewardedVideo") && PlayerPrefs.GetInt("MouseAction" + PlayerType.ToString(), 0) == 0)
        {
            AdsAction.SetActive(true);
        }
        else
        {
            AdsAction.SetActive(false);
        }
    }

    public void ClickActionButton()
    {
        if (PlayerControl.playerAni.GetCurrentAnimatorStateInfo(0).IsTag("EnterGame"))
        {
            return;
        }
        if (PlayerPrefs.GetInt("MouseAction" + PlayerType.ToString(), 0) == 0)
        {
            // Without a ready ad or a visible badge, the action plays without being unlocked. Any
            // ad result, skipped included, unlocks it.
            if (Advertisement.IsReady("rewardedVideo") && AdsAction.activeSelf)
            {
                var options = new ShowOptions { resultCallback = result =>
                    {
                        AdsAction.SetActive(false);
                        PlayerPrefs.SetInt("MouseAction" + PlayerType.ToString(), 1);
                        StartAction();
                    }
                };
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                StartAction();
            }
        }
        else
        {
            StartAction();
        }
    }

    void StartAction()
    {
        // Types 0 to 6 map to StartOtherAction 21 to 27 and triggers "OtherAction_1" to
        // "OtherAction_7". Type 3, for example, uses 24 and "OtherAction_4", and any other type
        // does nothing.
        if (PlayerType == 0)
        {
            PlayerControl.StartOtherAction(21);
            PlayerControl.playerAni.SetTrigger("OtherAction_1");
        }
        else if (PlayerType == 1)
        {
            PlayerControl.StartOtherAction(22);
            PlayerControl.playerAni.SetTrigger("OtherAction_2");
        }
        else if (PlayerType == 2)
        {
            PlayerControl.StartOtherAction(23);
            PlayerControl.playerAni.SetTrigger("OtherAction_3");
        }
        else if (PlayerType == 3)
        {
            PlayerControl.StartOtherAction(24);
            PlayerControl.playerAni.SetTrigger("OtherAction_4");
        }
        else if (PlayerType == 4)
        {
            PlayerControl.StartOtherAction(25);
            PlayerControl.playerAni.SetTrigger("OtherAction_5");
        }
        else if (PlayerType == 5)
        {
            PlayerControl.StartOtherAction(26);
            PlayerControl.playerAni.SetTrigger("OtherAction_6");
        }
        else if (PlayerType == 6)
        {
            PlayerControl.StartOtherAction(27);
            PlayerControl.playerAni.SetTrigger("OtherAction_7");
        }
    }
}
