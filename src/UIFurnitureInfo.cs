/*
 * Drives the panel for browsing, buying and choosing the items of one ReplacFurnitureReaction at a
 * time. ShowFurnitureInfo binds a slot and picks the starting index, and ButtonLeft and
 * ButtonRight move current_tag with wrap-around. ReplaceFurniture sets the lock, buy and select
 * controls and previews the item on the character. ButtonOk and ButtonBuy commit through
 * SelectCurrentTag and then close; closing reapplies the slot's saved choice, so a preview that
 * was not committed is rolled back. Awake stores the component in the static instance that Show
 * and Hide go through.
 */
using UnityEngine;

public class UIFurnitureInfo : MonoBehaviour
{
	public static UIFurnitureInfo instance;

	public GameObject _game_obj;

	public GameObject panelfurniture;

	public UILabel label_name;

	public GameObject label_current;

	public GameObject buttonbuy;

	public GameObject buttonselect;

	public GameObject buttonlock;

	public GameObject scenebuttonpanel;

	public GameObject panelgoldnotenough;

	public GameObject panelgoldnotunlock;

	public AudioSource AudioSet;

	public AudioClip ClickSound;

	/// <summary>
	/// The slot being browsed, and the index into its furnituredatas that is being previewed;
	/// replacefurniture is null while no slot is open.
	/// </summary>
	private ReplacFurnitureReaction replacefurniture;

	private int current_tag;

	private void Awake()
	{
		UIFurnitureInfo.instance = this;
	}

	public static void Show()
	{
		UIFurnitureInfo.instance._Show();
	}

	public void _Show()
	{
		if (this._game_obj != null)
		{
			this._game_obj.SetActive(true);
		}
	}

	public static void Hide()
	{
		UIFurnitureInfo.instance._Hide();
	}

	public void _Hide()
	{
		if (this._game_obj != null)
		{
			this._game_obj.SetActive(false);
		}
		this.HideFurnitureInfo();
	}

	public void Buttonback()
	{
		UIFurnitureInfo.Hide();
	}

	public void ShowFurnitureInfo(ReplacFurnitureReaction _replacefurniture)
	{
		if (this.panelfurniture != null)
		{
			this.panelfurniture.SetActive(true);
		}
		// Switching straight to another slot first restores the previous slot's saved look.
		if (this.replacefurniture)
		{
			this.replacefurniture.ShowSelecttagObj();
			this.replacefurniture = null;
		}
		this.replacefurniture = _replacefurniture;
		this.current_tag = 0;
		int count = 0;
		// Outdoor slots browse only the first half, so 7 items give indices 0 to 2; the start is
		// the last selected item in that range, or 0 if none is selected.
		if (this.replacefurniture.is_outdoor)
		{
			count = this.replacefurniture.furnituredatas.Length / 2;
		}
		else
		{
			count = this.replacefurniture.furnituredatas.Length;
		}
		for (int i = 0; i < count; i++)
		{
			if (this.replacefurniture.furnituredatas[i].furniture_is_slelect)
			{
				this.current_tag = i;
			}
		}
		this.ReplaceFurniture();
	}

	public void HideFurnitureInfo()
	{
		if (this.panelfurniture != null)
		{
			this.panelfurniture.SetActive(false);
		}
		if (this.replacefurniture)
		{
			this.replacefurniture.ShowSelecttagObj();
			this.replacefurniture = null;
		}
		if (this.buttonbuy && this.buttonbuy.activeSelf)
		{
			this.buttonbuy.SetActive(false);
		}
		if (this.buttonselect && this.buttonselect.activeSelf)
		{
			this.buttonselect.SetActive(false);
		}
	}

	public void ButtonLeft()
	{
		this.PlayAudio(this.ClickSound);
		this.current_tag--;
		// Stepping left from 0 wraps to the last browsable index, for example 2 for an outdoor
		// slot of 6 items.
		if (this.replacefurniture.is_outdoor)
		{
			if (this.current_tag < 0)
			{
				this.current_tag = this.replacefurniture.furnituredatas.Length / 2 - 1;
			}
		}
		else if (this.current_tag < 0)
		{
			this.current_tag = this.replacefurniture.furnituredatas.Length - 1;
		}
		this.ReplaceFurniture();
	}

	public void ButtonRight()
	{
		this.PlayAudio(this.ClickSound);
		this.current_tag++;
		if (this.replacefurniture.is_outdoor)
		{
			if (this.current_tag > this.replacefurniture.furnituredatas.Length / 2 - 1)
			{
				this.current_tag = 0;
			}
		}
		else if (this.current_tag > this.replacefurniture.furnituredatas.Length - 1)
		{
			this.current_tag = 0;
		}
		this.ReplaceFurniture();
	}

	private void ReplaceFurniture()
	{
		// An empty list shows nothing; this also covers the -1 that ButtonLeft leaves behind when
		// the list is empty.
		if (this.replacefurniture.furnituredatas.Length <= 0)
		{
			return;
		}
		if (this.replacefurniture.furnituredatas[this.current_tag].GetFurnitreIsUnlock())
		{
			if (this.buttonlock)
			{
				this.buttonlock.SetActive(false);
			}
			if (this.replacefurniture.furnituredatas[this.current_tag].GetFurnitreIsBuy())
			{
				if (this.buttonbuy && this.buttonbuy.activeSelf)
				{
					this.buttonbuy.SetActive(false);
				}
				if (this.buttonselect && !this.buttonselect.activeSelf)
				{
					this.buttonselect.SetActive(true);
				}
				// label_current marks the item that is the slot's saved choice.
				if (this.replacefurniture.furnituredatas[this.current_tag].GetFurnitreIsSelect())
				{
					this.label_current.SetActive(true);
				}
				else
				{
					this.label_current.SetActive(false);
				}
			}
			else
			{
				if (this.buttonbuy)
				{
					this.buttonbuy.SetActive(true);
					this.buttonbuy.transform.Find("Label").GetComponent<UILabel>().text = this.replacefurniture.furnituredatas[this.current_tag].furniture_price.ToString();
					// SpriteBg is shown when the price is higher than PlayerPrefsKey.GetGameCoins
					// returns, for example a price of 100 with 80 coins.
					if (this.replacefurniture.furnituredatas[this.current_tag].furniture_price <= PlayerPrefsKey.GetGameCoins())
					{
						this.buttonbuy.transform.Find("SpriteBg").gameObject.SetActive(false);
					}
					else
					{
						this.buttonbuy.transform.Find("SpriteBg").gameObject.SetActive(true);
					}
				}
				if (this.buttonselect)
				{
					this.buttonselect.SetActive(false);
				}
				this.label_current.SetActive(false);
			}
		}
		else
		{
			// A locked item shows its unlock level next to the buy control.
			if (this.buttonlock)
			{
				this.buttonlock.SetActive(true);
				this.buttonlock.transform.Find("LabelNum").GetComponent<UILabel>().text = this.replacefurniture.furnituredatas[this.current_tag].furniture_unlocklevel.ToString();
			}
			if (this.buttonbuy)
			{
				this.buttonbuy.SetActive(true);
				this.buttonbuy.transform.Find("Label").GetComponent<UILabel>().text = this.replacefurniture.furnituredatas[this.current_tag].furniture_price.ToString();
				if (this.replacefurniture.furnituredatas[this.current_tag].furniture_price <= PlayerPrefsKey.GetGameCoins())
				{
					this.buttonbuy.transform.Find("SpriteBg").gameObject.SetActive(false);
				}
				else
				{
					this.buttonbuy.transform.Find("SpriteBg").gameObject.SetActive(true);
				}
			}
			if (this.buttonselect)
			{
				this.buttonselect.SetActive(false);
			}
			this.label_current.SetActive(false);
		}
		// The preview runs whatever the lock or bought state, so items can be seen before they are
		// owned.
		if (this.replacefurniture != null)
		{
			this.replacefurniture.ShowCurrentTagObj(this.current_tag);
		}
		if (this.label_name != null)
		{
			this.label_name.text = this.replacefurniture.furnituredatas[this.current_tag].GetFurnitureName();
		}
	}

	public void ButtonOk()
	{
		this.PlayAudio(this.ClickSound);
		// Only unlocked items are committed; closing then reapplies the saved selection, which is
		// now this item.
		if (this.replacefurniture != null && this.replacefurniture.furnituredatas[this.current_tag].GetFurnitreIsUnlock())
		{
			this.replacefurniture.SelectCurrentTag(this.current_tag);
			this.HideFurnitureInfo();
		}
	}

	public void ButtonBuy()
	{
		this.PlayAudio(this.ClickSound);
		if (this.replacefurniture != null && this.replacefurniture.furnituredatas[this.current_tag].GetFurnitreIsUnlock())
		{
			// The item is marked bought before the price is deducted, then it is selected and the
			// panel closes.
			if (this.replacefurniture.furnituredatas[this.current_tag].furniture_price <= PlayerPrefsKey.GetGameCoins())
			{
				this.replacefurniture.furnituredatas[this.current_tag].SetFurntureIsBuy();
				PlayerPrefsKey.AddGameCoins(-this.replacefurniture.furnituredatas[this.current_tag].furniture_price);
				this.replacefurniture.SelectCurrentTag(this.current_tag);
				this.HideFurnitureInfo();
			}
			else
			{
				this.panelgoldnotenough.SetActive(true);
			}
		}
		else
		{
			// A locked item opens the not-unlocked panel whatever the coin count.
			this.panelgoldnotunlock.SetActive(true);
		}
	}

	public void ButtonCloseNotEnoughGold()
	{
		this.panelgoldnotenough.SetActive(false);
	}

	public void ButtonCloseNotUnlock()
	{
		this.panelgoldnotunlock.SetActive(false);
	}

	public void PlayAudio(AudioClip clip)
	{
		this.AudioSet.clip = clip;
		this.AudioSet.Play();
	}
}
