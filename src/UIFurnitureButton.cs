/*
 * Makes a group of sibling buttons act as tabs: a click plays a sound, fires the button's
 * ReactionCollection and leaves that button as the only highlighted one. Start gathers every
 * UIFurnitureButton under the shared parent, itself included, and resets them all to the plain
 * sprite with their Animator off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIFurnitureButton : MonoBehaviour
{
	public ReactionCollection replacefurniture;

	private UIFurnitureButton[] uifurniturebutton;

	public AudioSource AudioSet;

	public AudioClip ClickSound;

	private void Start()
	{
		this.uifurniturebutton = base.transform.parent.GetComponentsInChildren<UIFurnitureButton>();
		for (int i = 0; i < this.uifurniturebutton.Length; i++)
		{
			UIFurnitureButton button = this.uifurniturebutton[i];
			button.GetComponent<UIButton>().normalSprite = "ButtonDown";
			Animator animator = button.GetComponent<Animator>();
			if (animator != null)
			{
				animator.enabled = false;
			}
		}
	}

	public void ButtonClick()
	{
		this.AudioSet.clip = this.ClickSound;
		this.AudioSet.Play();
		// replacefurniture is optional; without it a click only updates the highlight.
		if (this.replacefurniture)
		{
			this.replacefurniture.React();
		}
		for (int i = 0; i < this.uifurniturebutton.Length; i++)
		{
			UIFurnitureButton button = this.uifurniturebutton[i];
			if (button == this)
			{
				button.GetComponent<UIButton>().normalSprite = "ButtonDownSelect";
				Animator animator = button.GetComponent<Animator>();
				if (animator != null)
				{
					animator.enabled = true;
				}
			}
			else
			{
				button.GetComponent<UIButton>().normalSprite = "ButtonDown";
				Animator animator = button.GetComponent<Animator>();
				if (animator != null)
				{
					animator.enabled = false;
				}
			}
		}
	}
}
