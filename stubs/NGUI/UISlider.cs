// Stand-in for NGUI 2.x UISlider (see README): holds its value.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;

	/// <summary>
	/// The value, 0 to 1.
	/// </summary>
	public float sliderValue
	{
		get { return rawValue; }
		set { rawValue = Mathf.Clamp01(value); }
	}
}
