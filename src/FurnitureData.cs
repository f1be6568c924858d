/*
 * Describes one buyable customisation item and keeps its bought and selected flags in PlayerPrefs.
 * Each flag is stored as 1 or 0 under a key built from SaveName(), furniture_save_name and a
 * suffix. The getters reread the flag on every call and refresh the cached field. Init must run
 * before the item is used, because it records the slot type and settles the saved state.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class FurnitureData : ScriptableObject
{
	public string furniture_name = string.Empty;

	public string furniture_save_name = string.Empty;

	public int furniture_price = 100;

	private bool furniture_is_unlock;

	private bool furniture_is_buy;

	/// <summary>
	/// Suffixes appended to the item's key to form its three PlayerPrefs entries.
	/// </summary>
	private string s_isfirst = "IsFirst";

	private string s_isselect = "IsSelect";

	private string s_isbuy = "IsBuy";

	public bool furniture_is_mark;

	public bool furniture_is_slelect;

	public int furniture_unlocklevel;

	public ReplacFurnitureReaction.FurnitureType type;

	public void Init(ReplacFurnitureReaction.FurnitureType _type)
	{
		this.type = _type;
		this.SpecificInit();
	}

	public void SpecificInit()
	{
		// The first run seeds the saved select flag from the asset's default and counts a
		// preselected item as bought; later runs read the saved flag back instead.
		if (PlayerPrefs.GetInt(this.SaveName() + this.furniture_save_name + this.s_isfirst, 0) == 0)
		{
			PlayerPrefs.SetInt(this.SaveName() + this.furniture_save_name + this.s_isfirst, 1);
			this.SetFurnitreIsSelect(this.furniture_is_slelect);
			if (this.furniture_is_slelect)
			{
				this.SetFurntureIsBuy();
			}
		}
		else
		{
			this.furniture_is_slelect = this.GetFurnitreIsSelect();
		}
		// Free items, priced at 0 or below, are marked bought on every Init.
		if (this.furniture_price <= 0)
		{
			this.SetFurntureIsBuy();
		}
		// GetFurnitreIsUnlock reports false until Init has run.
		this.furniture_is_unlock = true;
	}

	public string GetFurnitureName()
	{
		return this.furniture_name;
	}

	public bool GetFurnitreIsUnlock()
	{
		return this.furniture_is_unlock;
	}

	public bool GetFurnitreIsSelect()
	{
		if (PlayerPrefs.GetInt(this.SaveName() + this.furniture_save_name + this.s_isselect, 0) == 1)
		{
			this.furniture_is_slelect = true;
		}
		else
		{
			this.furniture_is_slelect = false;
		}
		return this.furniture_is_slelect;
	}

	public void SetFurnitreIsSelect(bool _is_select)
	{
		if (_is_select)
		{
			PlayerPrefs.SetInt(this.SaveName() + this.furniture_save_name + this.s_isselect, 1);
		}
		else
		{
			PlayerPrefs.SetInt(this.SaveName() + this.furniture_save_name + this.s_isselect, 0);
		}
		this.furniture_is_slelect = _is_select;
	}

	/// <summary>
	/// Stores the chosen resource name under the player key for this item's slot type, such as
	/// PlayerHair for Hair.
	/// </summary>
	public void SetFurnitreState(string fur_name)
	{
		switch (this.type)
		{
		case ReplacFurnitureReaction.FurnitureType.Hair:
			PlayerPrefs.SetString("PlayerHair", fur_name);
			break;
		case ReplacFurnitureReaction.FurnitureType.Face:
			PlayerPrefs.SetString("PlayerFace", fur_name);
			break;
		case ReplacFurnitureReaction.FurnitureType.Tie:
			PlayerPrefs.SetString("PlayerTie", fur_name);
			break;
		case ReplacFurnitureReaction.FurnitureType.Skin:
			PlayerPrefs.SetString("PlayerSkin", fur_name);
			break;
		case ReplacFurnitureReaction.FurnitureType.Foot:
			PlayerPrefs.SetString("PlayerFeet", fur_name);
			break;
		}
	}

	public int GetFurnitrePrice()
	{
		return this.furniture_price;
	}

	public bool GetFurnitreIsBuy()
	{
		if (PlayerPrefs.GetInt(this.SaveName() + this.furniture_save_name + this.s_isbuy, 0) == 1)
		{
			this.furniture_is_buy = true;
		}
		else
		{
			this.furniture_is_buy = false;
		}
		return this.furniture_is_buy;
	}

	public void SetFurntureIsBuy()
	{
		PlayerPrefs.SetInt(this.SaveName() + this.furniture_save_name + this.s_isbuy, 1);
		this.furniture_is_buy = true;
	}

	private string SaveName()
	{
		return string.Empty;
	}
}
