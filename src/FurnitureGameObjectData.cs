/*
 * An item that is applied by instantiating the prefab resource named furniture_gameobj.
 */
using UnityEngine;

public class FurnitureGameObjectData : FurnitureData
{
	public string furniture_gameobj;
}
