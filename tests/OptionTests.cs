/*
 * Checks the furniture option flow: a tab button fires a ReactionCollection holding one
 * ReplacFurnitureReaction, which dresses two character parts and opens UIFurnitureInfo for
 * browsing, buying and selecting options. Scene builds every object the panel and slot read. Worn
 * reads back the material in render slot 1, and Price reads the buy label. PlayerPrefs keys formed
 * from each option's save name record bought and selected state, and a delayed reaction fired
 * through Interactable is timed as well.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = ReplacFurnitureReaction.FurnitureType;

public class OptionTests : World
{
	UIFurnitureInfo info;
	ReplacFurnitureReaction slot;
	ReactionCollection collection;
	UIFurnitureButton[] tabs;
	GameObject[] parents;

	static FurnitureData Option(string save, int price, bool selected = false, bool prefab = false)
	{
		FurnitureData data;
		// With prefab set, builds a game-object option under Hats/, otherwise a material option
		// under Skins/; save supplies the name, the save name and the path.
		if (prefab) data = ScriptableObject.CreateInstance<FurnitureGameObjectData>().With(d => d.furniture_gameobj = "Hats/" + save);
		else data = ScriptableObject.CreateInstance<FurnitureMetialData>().With(d => d.furniture_material = "Skins/" + save);
		data.furniture_name = save;
		data.furniture_save_name = save;
		data.furniture_price = price;
		data.furniture_is_slelect = selected;
		return data;
	}

	/// <summary>A character of two parts, one option slot fired by a tab, and the option panel.</summary>
	void Scene(Kind kind, bool outdoor, params FurnitureData[] options)
	{
		Open("DressScene", () =>
		{
			parents = new[] { Obj("Body"), Obj("Legs") };
			foreach (GameObject part in parents) part.AddComponent<SkinnedMeshRenderer>().materials = new Material[3];
			info = Add<UIFurnitureInfo>("Info");
			foreach (string field in new[] { "_game_obj", "panelfurniture", "label_current", "buttonbuy", "buttonselect", "buttonlock", "panelgoldnotenough", "panelgoldnotunlock" })
				typeof(UIFurnitureInfo).GetField(field).SetValue(info, Obj(field, info.gameObject, false));
			// The buy button gets a Label child, which Price reads, and a SpriteBg child.
			Add<UILabel>("Label", info.buttonbuy);
			Obj("SpriteBg", info.buttonbuy);
			info.label_name = Add<UILabel>("Name");
			info.AudioSet = Add<AudioSource>("Speaker");
			slot = ScriptableObject.CreateInstance<ReplacFurnitureReaction>();
			slot.currentFurnitureType = kind;
			slot.is_outdoor = outdoor;
			// RenderIndex 1 targets the second of the three material slots, which Worn reads.
			slot.RenderIndex = 1;
			slot.replacefurnitureparent = parents;
			slot.furnituredatas = options;
			GameObject bar = Obj("Tabs");
			collection = Add<ReactionCollection>("Collection");
			collection.reactions = new Reaction[] { slot };
			tabs = new[] { "Skin", "Hair" }.Select(name =>
			{
				UIFurnitureButton tab = Add<UIFurnitureButton>(name, bar);
				tab.gameObject.AddComponent<UIButton>();
				tab.gameObject.AddComponent<Animator>();
				tab.AudioSet = info.AudioSet;
				tab.ClickSound = AudioClip.OfLength("click", 0.2f);
				return tab;
			}).ToArray();
			// Only the first tab fires the slot; the second tab has no collection.
			tabs[0].replacefurniture = collection;
		});
		Host.Frame();
	}

	string Worn(int part = 0) { return parents[part].GetComponent<SkinnedMeshRenderer>().materials[1]?.name; }

	string Price() { return info.buttonbuy.transform.Find("Label").GetComponent<UILabel>().text; }

	[Fact]
	public void ATabLightsItselfAndOpensTheSlotOnItsSelectedOption()
	{
		Scene(Kind.Skin, false, Option("Skin0", 0), Option("Skin1", 30, true), Option("Skin2", 100));
		// Free options and the selected one count as bought on start: Skin0 is free, Skin1 is
		// selected, and Skin2 costs 100 and is neither.
		Assert.Equal(new[] { 1, 1, 0 }, new[] { "Skin0IsBuy", "Skin1IsBuy", "Skin2IsBuy" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal("Skins/Skin1", Worn(0));
		Assert.Equal("Skins/Skin1", Worn(1));
		Assert.All(tabs, t => Assert.Equal("ButtonDown", t.GetComponent<UIButton>().normalSprite));

		tabs[0].ButtonClick();
		Assert.Same(tabs[0].ClickSound, tabs[0].AudioSet.clip);
		Assert.Equal(new[] { "ButtonDownSelect", "ButtonDown" }, tabs.Select(t => t.GetComponent<UIButton>().normalSprite));
		Assert.Equal(new[] { true, false }, tabs.Select(t => t.GetComponent<Animator>().enabled));
		Assert.True(info.panelfurniture.activeSelf && info.label_current.activeSelf && info.buttonselect.activeSelf);
		Assert.Equal("Skin1", info.label_name.text);
	}

	[Fact]
	public void LaterInitsKeepTheSavedChoice()
	{
		Scene(Kind.Skin, false, Option("Skin0", 20, true), Option("Skin1", 30));
		slot.SelectCurrentTag(1);
		// After index 1 was chosen, the next init wears the saved choice and clears the data's own
		// selected flag.
		Scene(Kind.Skin, false, Option("Skin0", 20, true), Option("Skin1", 30));
		Assert.Equal("Skins/Skin1", Worn());
		Assert.False(slot.furnituredatas[0].furniture_is_slelect);
	}

	[Fact]
	public void BrowsingWrapsPreviewsAndBuysOrAsksForGold()
	{
		Scene(Kind.Skin, false, Option("Skin0", 0, true), Option("Skin1", 30), Option("Skin2", 100));
		tabs[0].ButtonClick();
		// Left from the first option wraps to the last, Skin2, and previews it before any
		// purchase.
		info.ButtonLeft();
		Assert.Equal("Skins/Skin2", Worn());
		Assert.Equal("100", Price());
		// With 50 coins, SpriteBg shows for the 100 price and hides for 30; buying Skin1 for 30
		// leaves 20.
		Assert.True(info.buttonbuy.transform.Find("SpriteBg").gameObject.activeSelf);
		info.ButtonBuy();
		Assert.True(info.panelgoldnotenough.activeSelf);
		info.ButtonRight();
		Assert.Equal("Skins/Skin0", Worn());
		info.ButtonRight();
		Assert.Equal("30", Price());
		Assert.False(info.buttonbuy.transform.Find("SpriteBg").gameObject.activeSelf);
		info.ButtonBuy();
		Assert.Equal(20, PlayerPrefsKey.GetGameCoins());
		Assert.Equal(1, PlayerPrefs.GetInt("Skin1IsBuy"));
		Assert.Equal("Skins/Skin1", PlayerPrefs.GetString("PlayerSkin"));
		Assert.False(info.panelfurniture.activeSelf);
		Assert.Equal("Skins/Skin1", Worn());

		tabs[0].ButtonClick();
		info.ButtonRight();
		info.ButtonRight();
		info.ButtonOk();
		Assert.Equal((1, 0), (PlayerPrefs.GetInt("Skin0IsSelect"), PlayerPrefs.GetInt("Skin1IsSelect")));
		Assert.Equal("Skins/Skin0", PlayerPrefs.GetString("PlayerSkin"));
		tabs[0].ButtonClick();
		info.ButtonLeft();
		Assert.Equal("Skins/Skin2", Worn());
		// Hide puts back the saved Skin0 over the Skin2 preview.
		UIFurnitureInfo.Hide();
		Assert.Equal("Skins/Skin0", Worn());
		Assert.False(info._game_obj.activeSelf);
	}

	[Fact]
	public void OutdoorSlotsBrowseTheFirstHalfAndFaceGoesOnTheFirstPart()
	{
		Scene(Kind.Face, true, Option("Face0", 0, true), Option("Face1", 0), Option("Face2", 0), Option("Face3", 0));
		tabs[0].ButtonClick();
		// An outdoor slot browses only the first half of four options, so right from Face1 wraps
		// to Face0. Face goes only on the first part, so the second part's slot stays null.
		info.ButtonRight();
		Assert.Equal("Skins/Face1", Worn(0));
		Assert.Null(Worn(1));
		info.ButtonRight();
		Assert.Equal("Skins/Face0", Worn(0));
		info.ButtonLeft();
		info.ButtonOk();
		Assert.Equal("Skins/Face1", PlayerPrefs.GetString("PlayerFace"));
	}

	[Fact]
	public void AFootOnMeshesIsCopiedToTheSecondPartAndAHatReplacesTheChildren()
	{
		Scene(Kind.Foot, false, Option("Foot0", 0, true));
		foreach (GameObject part in parents)
		{
			// With MeshRenderers in place, the foot material is written to both parts.
			Object.DestroyImmediate(part.GetComponent<SkinnedMeshRenderer>());
			part.AddComponent<MeshRenderer>();
		}
		slot.ShowSelecttagObj();
		Assert.Equal(new[] { "Skins/Foot0", "Skins/Foot0" }, parents.Select(p => p.GetComponent<MeshRenderer>().material.name));

		Scene(Kind.Hair, false, Option("Hat0", 0, true, true), Option("Hat1", 0, false, true));
		GameObject old = Obj("OldHat", parents[0]);
		tabs[0].ButtonClick();
		info.ButtonRight();
		info.ButtonOk();
		Host.Frame();
		// Choosing a hat destroys the existing child and instantiates Hats/Hat1 as the first
		// part's only child.
		Assert.False(old);
		Assert.Equal("Hats/Hat1(Clone)", parents[0].transform.Cast<Transform>().Single().name);
		Assert.Equal("Hats/Hat1", PlayerPrefs.GetString("PlayerHair"));
	}

	class Delayed : DelayedReaction
	{
		public int fired;
		/// <summary>
		/// Counts ImmediateReaction calls so the delay can be timed.
		/// </summary>
		protected override void ImmediateReaction() { fired++; }
	}

	[Fact]
	public void ADelayedReactionWaitsItsDelayAndInteractableFiresTheSameWay()
	{
		Delayed delayed = ScriptableObject.CreateInstance<Delayed>();
		delayed.delay = 1f;
		Interactable door = null;
		Open("Room", () =>
		{
			door = Add<Interactable>("Door");
			door.defaultReactionCollection = door.gameObject.AddComponent<ReactionCollection>();
			door.defaultReactionCollection.reactions = new Reaction[] { delayed };
		});
		Host.Frame();
		door.Interact();
		Host.Run(0.9f);
		// Nothing has fired at 0.9 s, and by 1.1 s the reaction has fired once.
		Assert.Equal(0, delayed.fired);
		Host.Run(0.2f);
		Assert.Equal(1, delayed.fired);
	}
}

static class Extensions
{
	/// <summary>
	/// Runs the setter on the target and returns that same target, so creation and configuration
	/// fit into one expression.
	/// </summary>
	public static T With<T>(this T target, System.Action<T> set) { set(target); return target; }
}
