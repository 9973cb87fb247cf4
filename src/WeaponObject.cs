/*
 * Holds a weapon model's card type, weapon type and firing point.
 */
using UnityEngine;

public class WeaponObject : MonoBehaviour {
    public Card.CardType Type = Card.CardType.Weapon;
    public Weapon.WeaponType WeaponType;
    public Transform FirePoint;
}
