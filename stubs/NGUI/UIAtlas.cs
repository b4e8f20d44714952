// Stand-in for NGUI's UIAtlas (2.x API): a named list of sprites, no texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "";
	}

	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	public List<Sprite> spriteList
	{
		get { return sprites; }
	}
}
