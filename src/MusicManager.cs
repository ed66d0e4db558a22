using UnityEngine;

public class MusicManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so getInstance returns null before the object wakes
	/// or after it is destroyed.
	/// </summary>
	protected static MusicManager instance;
	protected static string MusicName=string.Empty;
	protected float volume;
	void Start()
	{
		DontDestroyOnLoad( gameObject );
	}

	void Awake()
	{
		instance = this;
	}

	public static void prepare()
	{
		// Looked up by name; a new "Music" object gets a MusicManager, whose Start keeps it alive
		// across scene loads.
		GameObject music_manager = GameObject.Find("Music");
		if(music_manager==null) {
			music_manager = new GameObject("Music");
			music_manager.AddComponent<MusicManager>();
		}
	}

	public static MusicManager getInstance()
	{	
		return instance;
	}
	
	void OnDestroy()
	{
		instance = null;
	}

	// Update is called once per frame
	void Update () {
	
	}


	public void mute(bool muted=false)
	{
		if(audio!=null) {
			if(muted) {
				// Muting stores the current volume so that mute(false) can restore it; a volume
				// that is already 0 is not stored over it.
				if(audio.volume != 0)
					volume = audio.volume;
				audio.volume = 0;
			}
			else
				audio.volume = volume;
		}
	}

	public void play(string name,bool loop=false,float volume=1.0f)
	{
		if(string.IsNullOrEmpty(name))
			return;

		// The same track is not reloaded while it is still playing.
		if(MusicName==name && audio.isPlaying)
			return;

		ResourceHelper.LoadMp3(name,"music/"+name+".mp3",(objname,obj)=>{
			if(obj!=null) {
				MusicName = name;
				if(audio==null)
					gameObject.AddComponent<AudioSource>();
				
				// The requested volume is kept even when Config.music is off, so unmuting later
				// restores it.
				this.volume = volume;
				if(!Config.music)
					volume = 0;
				
				audio.clip = obj as AudioClip;
				audio.loop = loop;
				audio.volume = volume;				
				audio.Play();
			}
		});
	}

	// Until the first track has loaded there is no AudioSource yet.
	public void setVolume(float volume=1)
	{
		if(audio!=null)
			audio.volume = volume;
	}

	public float getVolume()
	{
		return audio!=null ? audio.volume : volume;
	}
	
	public void stop()
	{
		if(audio!=null)
			audio.Stop();
	}
}
