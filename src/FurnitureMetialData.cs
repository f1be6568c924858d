/*
 * An item that is applied by swapping in the material resource named furniture_material.
 */
using UnityEngine;

public class FurnitureMetialData : FurnitureData
{
	public string furniture_material;
}
