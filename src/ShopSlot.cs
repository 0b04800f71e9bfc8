/*
 * Holds one shop slot's label and its buy and ammo buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSlot : MonoBehaviour {

	public Text nameText;
	public Button buyButton;
	public Button buyAmmoButton;
}
