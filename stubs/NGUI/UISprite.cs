// Stand-in for NGUI 2.x UISprite (see README): holds its atlas and sprite name.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	/// <summary>
	/// A sprite draws with its atlas's material.
	/// </summary>
	public override Material material
	{
		get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
	}

	/// <summary>
	/// The atlas entry of the current sprite name, or null when there is none.
	/// </summary>
	public UIAtlas.Sprite GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}
}
