/*
 * Serializable named group of items filed under one category.
 */
using UnityEngine;
using System;

[System.Serializable]
public class itemType
{
	public string name;
	public itemCategory cat;
	public Item[] items;
}
