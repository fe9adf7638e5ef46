using UnityEngine;

/// <summary>
/// Pad audio clone. In case we need to duplicate the audio being played on the TV, this class will do so.
/// Since it is an audio source, it holds memory until the application ends.
/// </summary>
public class PadAudioClone : MonoBehaviour
{
	/// <summary>
	/// The audio source on the TV that it is playing music.
	/// </summary>
	public AudioSource tvSource;
    public AudioSource padSource = null;
	// Use this for initialization
	void Start()
	{
		UpdateAudioSource();
	}
	
	// Whenever the sound on tv needs to be changed...
	void UpdateAudioSource()
	{
	}
	
    // Update is called once per frame
    void Update()
    {
    }
	
	/// <summary>
	/// Raises the destroy event. 
	/// Tries to stop the current playing sound, if any.
	/// Just to avoid resource consumption...
	/// </summary>
	void OnDestroy()
	{
		// The pad copy is stopped on destroy so it does not keep playing alone.
		if(padSource!=null && padSource.clip !=null && padSource.isPlaying){
			padSource.Stop();
		}
	}
	
	/// <summary>
	/// Updates the data on the clone.
	/// </summary>
	void UpdateData()
	{
		//if audio source is playing, stop it first...
		if(padSource!=null && padSource.clip !=null && padSource.isPlaying){
			// The pad copy stops only when the TV clip is gone or different; the same clip keeps
			// playing.
			if(tvSource==null){
				padSource.Stop();
			}else if(tvSource.clip==null){
				padSource.Stop();
			}else if(tvSource.clip != padSource.clip){
				padSource.Stop();
			}
		}
		
		// Throws if either source is null.
		padSource.clip = tvSource.clip;
		
		if(padSource.clip == null){
			return;
		}
		
		padSource.mute              = tvSource.mute;
		padSource.bypassEffects     = tvSource.bypassEffects;
		padSource.bypassListenerEffects = tvSource.bypassListenerEffects;
		padSource.bypassReverbZones = tvSource.bypassReverbZones;
		padSource.playOnAwake       = tvSource.playOnAwake;
		padSource.loop              = tvSource.loop;
		padSource.priority          = tvSource.priority;
		padSource.volume            = tvSource.volume;
		padSource.pitch             = tvSource.pitch;
		padSource.dopplerLevel      = tvSource.dopplerLevel;
		padSource.rolloffMode       = tvSource.rolloffMode;
		padSource.minDistance       = tvSource.minDistance;
		padSource.panLevel          = tvSource.panLevel;
		padSource.spread            = tvSource.spread;
		padSource.maxDistance       = tvSource.maxDistance;
		padSource.pan               = tvSource.pan;
		padSource.ignoreListenerPause    = tvSource.ignoreListenerPause;
		padSource.ignoreListenerVolume   = tvSource.ignoreListenerVolume;
		// Copying the sample position keeps both screens in sync.
		padSource.timeSamples = tvSource.timeSamples;

	}
	
	/// <summary>
	/// Updates the values on the current component.
	/// </summary>
	void UpdateValues()
	{
		// A clip change needs a full copy; otherwise only volume and pitch are followed.
		if(padSource.clip != tvSource.clip){
			UpdateData();
		}else{
			padSource.volume            = tvSource.volume;
			padSource.pitch             = tvSource.pitch;
		}
	}
	
	
}
