/*
 * Unity component holding a SKU string and consumable flag.
 */
using UnityEngine;

public class StoreSKU : MonoBehaviour
{
	public string SKU;
	/// <summary>
	/// Defaults to true unless changed, e.g. in the Inspector.
	/// </summary>
	public bool isConsumable = true;
}
