/*
 * Defines the item record that inventories and the shop copy: its identity, type, display data,
 * price and equipment bonuses, plus a link back to the database entry that a copy came from.
 */
using System;
using UnityEngine;

public enum ItemType { Equipment, Consumables, Etc }

// StatData의 장비 슬롯 (EquipedWeapon ~ EquipedEtc)
public enum EquipType { Weapon, Head, Chest, Leg, Foot, Etc }

/// <summary>
/// Serializable so that inspector lists can hold and edit items; originData is left out of
/// serialization.
/// </summary>
[Serializable]
public class Item
{
    public int id;
    public ItemType itemType;
    public string itemName;
    public Sprite itemImage;
    public string description;
    public int price;

    [Header("장비")]
    public EquipType equipType;
    public float bonusMaxHp;
    public float bonusAttack;
    public float bonusDefense;
    public float bonusHpPercent;
    public float bonusAtkPercent;
    public float bonusDefPercent;
    public float bonusCritRate;
    public float bonusCritDmg;

    // 복사본이 나온 ItemDatabase 원본 (참조로만 들고 있음)
    [NonSerialized] public Item originData;
}
