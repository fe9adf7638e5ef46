// Stand-in for NGUI 2.x UIAtlas (see README): a material and a list of named sprite rectangles.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	/// <summary>
	/// One entry of the atlas: its name and its rectangle on the texture.
	/// </summary>
	[System.Serializable]
	public class Sprite
	{
		public string name = "";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();

	/// <summary>
	/// The sprite of that name, or null.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;

		for (int i = 0; i < spriteList.Count; ++i)
		{
			Sprite s = spriteList[i];
			if (s != null && s.name == name) return s;
		}
		return null;
	}
}
