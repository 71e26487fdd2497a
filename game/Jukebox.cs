using UnityEngine;

/**
 *	@brief This manages distinct Game Level background music
 *	It is primarily used in the TTW context where the audio source
 *	augments rather than replaces the strategic audio source
 */
[RequireComponent(typeof(ResourceMgr))]
public class Jukebox : MonoBehaviour
{
	AssetResource mCurrent;
	float mVolume = 1;

	static Jukebox cInst;
	AudioSource mSrc;

	public AudioSource alternateChannel;
	
	void OnEnable()
	{
		// The last enabled instance becomes the one Inst returns.
		cInst = this;
	}

    // Use this for initialization
    void Start()
    {
		DontDestroyOnLoad(this);

		mSrc = GetComponent<AudioSource>();
		mSrc.loop = true;

		DontDestroyOnLoad(mSrc);
    }

    // Update is called once per frame
    void Update()
    {
		// Restarts playback whenever a clip is assigned but stopped, so setting a clip alone is
		// enough to have it play.
		if (mSrc.clip && !mSrc.isPlaying) {
			mSrc.Play();
		}
    }

	public static Jukebox Inst { get { return cInst; } }
		
	public void Play(AudioClip clip)
	{
		// Calling with the clip already playing does nothing, so repeated requests do not restart
		// the track; a null clip always stops playback.
		if (clip == null || mSrc.clip != clip) {
			mSrc.Stop();
			mSrc.clip = clip;
			mSrc.priority = 0;
			mSrc.Play();
		}
	}

	/**
	 *	@brief This accommodates looping with an accompanying end clip that is focused
	 *	on returning in-game context to the storyline
	 *	@param delay The number of seconds to wait before executing look-async call
	 */
	public void PlayOnAlternateChannel(AudioClip clip, float delay)
	{
		if (clip == null || alternateChannel.clip != clip) {
			alternateChannel.Stop();
			alternateChannel.clip = clip;
			alternateChannel.priority = 0;
			
			// The delay is passed in samples at 44100 Hz; for example, a 2 s delay becomes 88200.
			alternateChannel.Play((ulong) (delay * 44100));
		}
	}

	public void SetVolume(float u)
	{
		mVolume = u;
		CyteraMgr.Inst.OnSetVolume(u);
		ComputeVolume();
	}

	public void ComputeVolume()
	{
		// The effective volume is the lower of the two settings; for example, 0.8 and 0.5 give
		// 0.5.
		AudioListener.volume = Mathf.Min(CyteraMgr.Inst.volume, mVolume);
	}
}
