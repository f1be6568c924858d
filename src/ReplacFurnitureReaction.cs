/*
 * A reaction that manages one customisation slot: a list of item assets, the scene objects they
 * apply to, and the info panel that browses them. SpecificInit finds the UIFurnitureInfo,
 * initialises each item with the slot type and applies the saved choice. Reacting opens the panel
 * on this slot. The panel previews items through ShowCurrentTagObj and commits a choice through
 * SelectCurrentTag.
 */
using System;
using UnityEngine;

public class ReplacFurnitureReaction : Reaction
{
	public enum FurnitureType
	{
		Hair,
		Face,
		Tie,
		Skin,
		Foot
	}

	private UIFurnitureInfo uifurnitureinfo;

	public GameObject[] replacefurnitureparent;

	/// <summary>
	/// The material slot of a SkinnedMeshRenderer that gets replaced.
	/// </summary>
	public int RenderIndex;

	public FurnitureType currentFurnitureType;

	/// <summary>
	/// When set, UIFurnitureInfo browses only the first half of furnituredatas.
	/// </summary>
	public bool is_outdoor;

	[HideInInspector]
	public FurnitureData[] furnituredatas = new FurnitureData[0];

	public string AddHat = string.Empty;

	public string AddGlasses = string.Empty;

	protected override void SpecificInit()
	{
		if (this.currentFurnitureType == FurnitureType.Hair && this.replacefurnitureparent[0] == null)
		{
		}
		this.uifurnitureinfo = UnityEngine.Object.FindObjectOfType<UIFurnitureInfo>();
		for (int i = 0; i < this.furnituredatas.Length; i++)
		{
			this.furnituredatas[i].Init(this.currentFurnitureType);
		}
		this.ShowSelecttagObj();
	}

	protected override void ImmediateReaction()
	{
		if (this.uifurnitureinfo != null)
		{
			this.uifurnitureinfo.ShowFurnitureInfo(this);
		}
	}

	/// <summary>
	/// Applies every item flagged as selected, in order, so if several are flagged the last one is
	/// what shows.
	/// </summary>
	public void ShowSelecttagObj()
	{
		for (int i = 0; i < this.furnituredatas.Length; i++)
		{
			if (this.furnituredatas[i].furniture_is_slelect)
			{
				this.ShowCurrentTagObj(i);
			}
		}
	}

	public void ShowCurrentTagObj(int _current_tag)
	{
		// For material items, Skin swaps slot RenderIndex on every target's SkinnedMeshRenderer.
		// Face and Foot touch only the first target, or the MeshRenderers of the first two targets
		// when the first has no skinned renderer. Hair and Tie material items change nothing here.
		FurnitureMetialData furnitureMetialData = this.furnituredatas[_current_tag] as FurnitureMetialData;
		if (furnitureMetialData != null)
		{
			for (int i = 0; i < this.replacefurnitureparent.Length; i++)
			{
				if (this.currentFurnitureType == FurnitureType.Skin)
				{
					SkinnedMeshRenderer skinnedRenderer = this.replacefurnitureparent[i].GetComponent<SkinnedMeshRenderer>();
					// materials returns a copy of the array, so the edited array must be assigned
					// back for the change to take effect.
					Material[] materials = skinnedRenderer.materials;
					materials[this.RenderIndex] = (Resources.Load(furnitureMetialData.furniture_material, typeof(Material)) as Material);
					skinnedRenderer.materials = materials;
				}
				else if (this.currentFurnitureType == FurnitureType.Face || this.currentFurnitureType == FurnitureType.Foot)
				{
					SkinnedMeshRenderer skinnedRenderer = this.replacefurnitureparent[0].GetComponent<SkinnedMeshRenderer>();
					if (skinnedRenderer == null)
					{
						MeshRenderer meshRenderer = this.replacefurnitureparent[0].GetComponent<MeshRenderer>();
						Material material = (Resources.Load(furnitureMetialData.furniture_material, typeof(Material)) as Material);
						meshRenderer.material = material;
						if (this.replacefurnitureparent.Length > 1)
						{
							MeshRenderer secondRenderer = this.replacefurnitureparent[1].GetComponent<MeshRenderer>();
							secondRenderer.material = material;
						}
					}
					else
					{
						Material[] materials = skinnedRenderer.materials;
						materials[this.RenderIndex] = (Resources.Load(furnitureMetialData.furniture_material, typeof(Material)) as Material);
						skinnedRenderer.materials = materials;
					}
				}
			}
		}
		FurnitureGameObjectData furnitureGameObjectData = this.furnituredatas[_current_tag] as FurnitureGameObjectData;
		if (furnitureGameObjectData != null)
		{
			// GetComponentsInChildren lists the parent itself first, so skipping index 0 destroys
			// every descendant but keeps the parent.
			Transform[] componentsInChildren = this.replacefurnitureparent[0].GetComponentsInChildren<Transform>();
			int index = 0;
			foreach (Transform transform in componentsInChildren)
			{
				if (index >= 1)
				{
					UnityEngine.Object.Destroy(transform.gameObject);
				}
				index++;
			}
			// The new prefab is parented under the first target with zero local offset, unit scale
			// and no rotation.
			GameObject gameObject = (UnityEngine.Object.Instantiate(Resources.Load(furnitureGameObjectData.furniture_gameobj, typeof(GameObject))) as GameObject);
			gameObject.SetActive(true);
			gameObject.transform.parent = this.replacefurnitureparent[0].transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}

	/// <summary>
	/// For an index in range, the item's resource name is saved under the slot's player key and
	/// only that item stays selected; an index out of range clears every item.
	/// </summary>
	public void SelectCurrentTag(int _current_tag)
	{
		for (int i = 0; i < this.furnituredatas.Length; i++)
		{
			if (i == _current_tag)
			{
				FurnitureGameObjectData furnitureGameObjectData = this.furnituredatas[i] as FurnitureGameObjectData;
				if (furnitureGameObjectData != null)
				{
					this.furnituredatas[i].SetFurnitreState(furnitureGameObjectData.furniture_gameobj);
				}
				else
				{
					FurnitureMetialData furnitureMetialData = this.furnituredatas[i] as FurnitureMetialData;
					if (furnitureMetialData != null)
					{
						this.furnituredatas[i].SetFurnitreState(furnitureMetialData.furniture_material);
					}
				}
				this.furnituredatas[i].SetFurnitreIsSelect(true);
			}
			else
			{
				this.furnituredatas[i].SetFurnitreIsSelect(false);
			}
		}
	}

	public string GetFurntureTypeName()
	{
		string typeName = string.Empty;
		if (this.currentFurnitureType == FurnitureType.Skin)
		{
			typeName = "Dress_Skin";
		}
		return typeName;
	}

	public string GetFurntureSceneName()
	{
		return string.Empty;
	}
}
