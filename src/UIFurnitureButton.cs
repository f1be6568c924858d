using UnityEngine;

/// <summary>
/// Option tab button. Buttons under the same parent act as one group in which only the clicked one
/// shows as selected.
/// </summary>
[ExecuteInEditMode]
public class UIFurnitureButton : MonoBehaviour
{
	public ReactionCollection replacefurniture;

	private UIFurnitureButton[] uifurniturebutton;

	public AudioSource AudioSet;

	public AudioClip ClickSound;

	private void Start()
	{
		// Collects siblings, including this button, from the shared parent; buttons added later
		// are not in the list.
		this.uifurniturebutton = base.transform.parent.GetComponentsInChildren<UIFurnitureButton>();
		UIFurnitureButton[] array = this.uifurniturebutton;
		for (int i = 0; i < array.Length; i++)
		{
			UIFurnitureButton uIFurnitureButton = array[i];
			// Every button starts unselected with its animation off, so no tab appears active
			// until one is clicked.
			uIFurnitureButton.GetComponent<UIButton>().normalSprite = "ButtonDown";
			Animator component = uIFurnitureButton.GetComponent<Animator>();
			if (component != null)
			{
				component.enabled = false;
			}
		}
	}

	public void ButtonClick()
	{
		this.AudioSet.clip = this.ClickSound;
		this.AudioSet.Play();
		// The tab may have no reaction assigned; the sound and highlight still apply.
		if (this.replacefurniture)
		{
			this.replacefurniture.React();
		}
		UIFurnitureButton[] array = this.uifurniturebutton;
		for (int i = 0; i < array.Length; i++)
		{
			UIFurnitureButton uIFurnitureButton = array[i];
			if (uIFurnitureButton == this)
			{
				uIFurnitureButton.GetComponent<UIButton>().normalSprite = "ButtonDownSelect";
				Animator component = uIFurnitureButton.GetComponent<Animator>();
				if (component != null)
				{
					component.enabled = true;
				}
			}
			else
			{
				uIFurnitureButton.GetComponent<UIButton>().normalSprite = "ButtonDown";
				Animator component2 = uIFurnitureButton.GetComponent<Animator>();
				if (component2 != null)
				{
					component2.enabled = false;
				}
			}
		}
	}
}
