using UnityEngine;
using System.Collections;

public class GirlButtonAction : MonoBehaviour
{
	/// <summary>
	/// 女孩身上控制动画的状态.
	/// </summary>
	public Animator ChildAni;

	/// <summary>
	/// 关于GrilAction的Panel的父节点.
	/// </summary>
	public GameObject actionListObj;

	/// <summary>
	/// The camera object.
	/// </summary>
	public GameObject cameraObj;

	/// <summary>
	/// 选择左右手的panel
	/// </summary>
	public GameObject handSelect;

	/// <summary>
	/// 剪刀石头布石头剪子布的panel
	/// </summary>
	public GameObject fingerSelect;

	/// <summary>
	/// The body anim.
	/// </summary>
	public Animator dropItem;

	/// <summary>
	/// 女孩周围按钮的动画机
	/// </summary>
	public Animator buttonAnim;

	/// <summary>
	/// The player finger anim.
	/// </summary>
	public Animator playerFingerAnim;

	/// <summary>
	/// 女生舞蹈动作.
	/// </summary>
	public string[] girlDance;

	/// <summary>
	/// 女生亲吻动作.
	/// </summary>
	public string[] girlKiss;

	/// <summary>
	/// 女生猜手游戏.
	/// </summary>
	public string[] girlGuessHand;

	/// <summary>
	/// 女生剪刀石头布游戏.
	/// </summary>
	public string[] girlFingerGame;

	/// <summary>
	/// The no chip.
	/// </summary>
	public AudioClip noChip;

	/// <summary>
	/// The yes chip.
	/// </summary>
	public AudioClip yesChip;

	/// <summary>
	/// The laugh chip.
	/// </summary>
	public AudioClip laughChip;

	/// <summary>
	/// The cry chip.
	/// </summary>
	public AudioClip cryChip;

	/// <summary>
	/// The humph chip.
	/// </summary>
	public AudioClip humphChip;

	/// <summary>
	/// 显示.
	/// </summary>
	public void ShowActionList () {
		actionListObj.SetActive(true);
	}

	/// <summary>
	/// 隐藏.
	/// </summary>
	public void HideActionList () {
		actionListObj.SetActive(false);
	}

	/// <summary>
	/// 女生的舞蹈动画按钮点击.
	/// </summary>
	public void GirlDanceButtonClick () {
		HideActionList();

		// The index is saved so each click plays the next dance, across sessions too. A stored
		// value at or past the end wraps to 0. With 3 dances: stored 3 plays entry 0 and stores 1.
		int tipNum = PlayerPrefs.GetInt("GirlActionDanceTag", 0);
		if (tipNum >= girlDance.Length) {
			tipNum = 0;
		}

		ChildAni.SetTrigger(girlDance[tipNum]);
		// Stores the index after the one just played, so the saved value can equal Length. The
		// check above wraps it on the next click.
		PlayerPrefs.SetInt("GirlActionDanceTag", ++tipNum);
	}

	/// <summary>
	/// 女生的亲吻动画按钮点击.
	/// </summary>
	public void GirlKissButtonClick () {
		HideActionList();

		// Same rotating counter and wrap rule as the dance, under its own key.
		int tipNum = PlayerPrefs.GetInt("GirlActionKissTag", 0);
		if (tipNum >= girlKiss.Length) {
			tipNum = 0;
		}

		ChildAni.SetTrigger(girlKiss[tipNum]);
		PlayerPrefs.SetInt("GirlActionKissTag", ++tipNum);
	}

	/// <summary>
	/// 女生猜手游戏按钮的点击.
	/// </summary>
	public void GirlGuessHaneButtonClick () {
		HideActionList ();
		// Reset to 5 units up on every round, before the object is shown and triggered.
		dropItem.transform.localPosition = Vector3.up * 5;
		dropItem.gameObject.SetActive(true);
		dropItem.SetTrigger("Drop");
		StartCoroutine(GuessHand());
	}

	/// <summary>
	/// 猜拳的流程.
	/// </summary>
	/// <returns>The hand.</returns>
	private IEnumerator GuessHand () {
		// The buttons hide 2 s after the click and the hand panel appears 4 s after it.
		yield return new WaitForSeconds(2f);

		MoveInCamera();
		yield return new WaitForSeconds(2f);
		handSelect.SetActive(true);
	}

	/// <summary>
	/// 选择左右手.
	/// </summary>
	/// <param name="isLeft">If set to <c>true</c> is left.</param>
	public void SelectHand (int isLeft) {
		// isLeft is an int from the UI: 1 means left, any other value means right.
		handSelect.SetActive(false);
		StartCoroutine(GuessHandEnd(isLeft));
	}

	/// <summary>
	/// 猜手结束,按概率显示对与错.
	/// </summary>
	private IEnumerator GuessHandEnd (int isleft) {
		yield return new WaitForSeconds(1.05f);

		// The int Range excludes the maximum, so this draws 0 to 99, and below 70 gives a 70%
		// chance of a correct guess.
		if (Random.Range(0, 100) < 70) {
			Debug.Log("-------Yes-------");
			if (isleft == 1) {
				dropItem.SetTrigger("InLeft");
			}
			else {
				dropItem.SetTrigger("InRight");
			}

			dropItem.gameObject.SetActive(true);
			yield return new WaitForSeconds(2f);
			dropItem.gameObject.SetActive(false);
		}
		else {
			Debug.Log("-------No-------");
		}

		// Buttons return 2 s after the result. In total that is 5.05 s after a correct guess and
		// 3.05 s after a wrong one.
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(1f);
		MoveOutCamera();
	}

	/// <summary>
	/// Moves the in camera.
	/// </summary>
	private void MoveInCamera () {
		buttonAnim.SetTrigger("Hide");
	}

	/// <summary>
	/// Moves the out camera.
	/// </summary>
	private void MoveOutCamera () {
		buttonAnim.SetTrigger("Show");
	}

	/// <summary>
	/// 家钙剪刀石头布按钮点击.
	/// </summary>
	public void GirlFingerGameButtonClick () {
		HideActionList();
		fingerSelect.SetActive(true);
		MoveInCamera();
	}

	/// <summary>
	/// 选择手指.
	/// </summary>
	/// <param name="tag">Tag.</param>
	public void SelectFinger (string tag) {
		// A tag other than the three names keeps 0, the same as "Shitou".
		int select = 0;
		fingerSelect.SetActive(false);
		// 0 = Shitou, 1 = Bu, 2 = Jiandao. FingerGameStart and the "GuessFinger" animator integer
		// rely on these numbers.
		if (tag.CompareTo("Shitou") == 0) {
			select = 0;
			Debug.Log("shitou");
		}
		else if (tag.CompareTo("Bu") == 0) {
			select = 1;
			Debug.Log("Bu");
		}
		else if (tag.CompareTo("Jiandao") == 0) {
			select = 2;
			Debug.Log("Jiandao");
		}
		StartCoroutine(FingerGameStart(select));
	}

	/// <summary>
	/// 开始剪刀石头布游戏.
	/// </summary>
	/// <param name="_playerSelect">Player select.</param>
	private IEnumerator FingerGameStart (int _playerSelect) {
		// Range(0, 2) yields 0 or 1 and picks one of the two gestures the player did not choose,
		// so a round never ends in a draw.
		int randomTag = Random.Range(0, 2);
		int[] tags = new int[2];
		int j = 0;
		// Fills tags with the other two of 0..2 in ascending order. For example, a player choice
		// of 1 gives {0, 2}. _playerSelect must be 0..2, or three entries go into a two-slot
		// array.
		for (int i = 0; i < 3; i++) {
			if (i != _playerSelect) {
				tags[j] = i;
				j++;
			}
		}

		int girlTag = 0;
		bool isGirlWin = true;
		//石头
		if (tags[randomTag] == 0) {
			if (_playerSelect == 1) {
				isGirlWin = false;
			}
			else if (_playerSelect == 2) {
				isGirlWin = true;
			}
		}
		//布
		else if (tags[randomTag] == 1) {
			if (_playerSelect == 0) {
				isGirlWin = true;
			}
			else if (_playerSelect == 2) {
				isGirlWin = false;
			}
		}
		//剪刀
		else {
			if (_playerSelect == 0) {
				isGirlWin = false;
			}
			else if (_playerSelect == 1) {
				isGirlWin = true;
			}
		}

		// The player's hand appears 2.8 s after the choice, and the buttons return 1.5 s later.
		yield return new WaitForSeconds(2.8f);

		playerFingerAnim.gameObject.SetActive(true);
		playerFingerAnim.SetInteger("GuessFinger", _playerSelect);
		ChildAni.SetTrigger(girlFingerGame[tags[randomTag]]);
		yield return new WaitForSeconds(1.5f);
		MoveOutCamera();

		if (isGirlWin) {
			Debug.Log("girlwin");
		}
		else {
			Debug.Log("girlLose");

			girlTag = Random.Range(6, 9);
		}

		playerFingerAnim.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
	}
}
