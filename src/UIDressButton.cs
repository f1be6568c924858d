/*
 * On enable, each button gets the "ButtonDown" sprite and its same-index animator, if any, is
 * disabled.
 */
using UnityEngine;

public class UIDressButton : MonoBehaviour {
	public UIButton[] Buttons;
	public Animator[] ButtonsAni;

	void OnEnable()
	{
		for (int i = 0; i < Buttons.Length; i++) {
			Buttons [i].normalSprite = "ButtonDown";
			if (ButtonsAni [i] != null) {
				ButtonsAni [i].enabled = false;
			}
		}
	}
}
