/*
 * Shows a child object and then a diamond when the player controller reports a move of type
 * CurrentAniType. Start subscribes HandleMoveComplete to MoveComplete and OnDestroy removes it. A
 * matching move shows and animates the child, then schedules HideChildItem after MoveTime and
 * ShowDiamond after ShowDiamondTime. A -1 or any other type cancels those timers and hides the
 * child.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MoveItemParrotFour : MonoBehaviour
{
    public PlayerAniController playerControl;

    public int CurrentAniType = 4;//动作类型

    public GameObject ChildItem;
    public Animator ChildAni;
    public GameObject Diamond;
    
    public float MoveTime = 10f;
    public float ShowDiamondTime = 10f;

    /// <summary>
    /// True from the start of a matching move until it is hidden or cancelled, so a repeated
    /// matching event does not restart the timers.
    /// </summary>
    [SerializeField] private bool IsMove;

    private void Awake()
    {
        if (playerControl == null) playerControl = FindObjectOfType<PlayerAniController>();
    }

    void Start()
    {
        playerControl.MoveComplete += HandleMoveComplete;
    }

    //移动结束
    private void HandleMoveComplete(object sender, int e)
    {
        if (e == -1 && IsMove)
        {
            IsMove = false;
            CancelInvoke();
            if (ChildItem != null) ChildItem.SetActive(false);
            return;
        }
        
        if (e == CurrentAniType && !IsMove)
        {
            IsMove = true;
            if (ChildItem != null)
            {
                ChildItem.SetActive(true);
                ChildAni.SetTrigger("Play");
            }
            
            // Invoke finds these by name, so renaming either method silently stops the timers.
            Invoke("HideChildItem", MoveTime);
            Invoke("ShowDiamond", ShowDiamondTime);
        }
        else if (e != CurrentAniType)
        {
            // For a different action type, an active child is hidden and the timers are cleared;
            // otherwise only a pending move is cancelled.
            if (ChildItem != null && ChildItem.activeSelf)
            {
                CancelInvoke();
                HideChildItem();
                return;
            }

            if (IsMove)
            {
                IsMove = false;
                CancelInvoke();
            }
        }
    }

    private void ShowDiamond()
    {
        Diamond.SetActive(true);
        ChildItem.SetActive(false);
    }

    private void HideChildItem()
    {
        IsMove = false;
        if (ChildItem != null) ChildItem.SetActive(false);
        Diamond.SetActive(false);
    }

    private void OnDestroy()
    {
        playerControl.MoveComplete -= HandleMoveComplete;
    }
}
