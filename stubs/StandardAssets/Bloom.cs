// Stand-in for the Bloom image effect of Unity 4's Standard Assets (see README): only its settings,
// which AxisSorting copies from one camera to another. Nothing is drawn.
using UnityEngine;

public class Bloom : MonoBehaviour
{
	public enum BloomQuality { }
	public enum TweakMode { }
	public enum BloomScreenBlendMode { }
	public enum HDRBloomMode { }

	public Shader screenBlendShader;
	public Shader blurAndFlaresShader;
	public Shader brightPassFilterShader;
	public Shader lensFlareShader;

	public BloomQuality quality;
	public TweakMode tweakMode;
	public BloomScreenBlendMode screenBlendMode;
	public HDRBloomMode hdr;

	public float bloomIntensity;
	public float bloomThreshhold;
	public int bloomBlurIterations;
	public float sepBlurSpread;
}
