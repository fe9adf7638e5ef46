// Stand-in for NGUI 2.x UIWidget (see README): holds colour, alpha and material; nothing is drawn.
using UnityEngine;

/// <summary>
/// Base of every widget. Alpha is the alpha of the colour.
/// </summary>
public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Material mMat;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public virtual Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}
}
