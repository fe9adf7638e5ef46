// Stand-in for NGUI 2.x UILabel (see README): holds its text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	/// <summary>
	/// The shown text; null is kept as an empty string.
	/// </summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
