using UnityEngine;

/// <summary>
/// 女孩身上的打节骨动画.
/// </summary>
public class GirlDynamicBone : MonoBehaviour
{

	/// <summary>
	/// 控制女孩动作的脚本.
	/// </summary>
	public PlayerAniController playerControl;

	/// <summary>
	/// 女孩身上的所用骨骼.
	/// </summary>
	public DynamicBone[] bones;

	/// <summary>
	/// 是否已经开始.
	/// </summary>
	[SerializeField]
	private bool IsMove;

	/// <summary>
	/// 当前女孩的动画.
	/// </summary>
	public int CurrentAniType = 4;

	/// <summary>
	/// 持续时间.
	/// </summary>
	public float MoveTime = 10f;
	
	private void Awake () {
		if (playerControl == null) {
			playerControl = FindObjectOfType<PlayerAniController>();
		}

		// Replaces any bones set in the inspector with the DynamicBone components on the
		// controller's own object.
		bones = playerControl.GetComponents<DynamicBone>();
	}

	/// <summary>
	/// 监听动画切换的事件.
	/// </summary>
	void Start ()
	{
		playerControl.MoveComplete += this.HandleMoveComplete;
	}

	/// <summary>
	/// 对应动画切换的完成，打开对应的骨骼动画.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	void HandleMoveComplete (object sender, int e)
	{
		// Only animation type CurrentAniType (default 4) turns the bones off, for MoveTime seconds
		// (default 10).
		if (e == CurrentAniType) {
			// While the bones are off, repeat events are ignored, so they neither stack Invokes
			// nor extend the window.
			if (!IsMove) {
				IsMove = true;
				foreach (DynamicBone item in bones) {
					item.enabled = false;
				}
				Invoke("ShowBones", MoveTime);
			}
		}
	}

	/// <summary>
	/// 激活骨骼设置.
	/// </summary>
	private void ShowBones () {
		foreach (DynamicBone item in bones) {
			item.enabled = true;
		}
		
		IsMove = false;
	}
	
}
