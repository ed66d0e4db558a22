using UnityEngine;

/// <summary>
/// Plays sound effects on the owner's AudioSource. The clips are raw files like the music,
/// "music/&lt;name&gt;.mp3". Nothing plays while Config.sound is off.
/// </summary>
public class SoundManager {
	protected static SoundManager instance;

	public static SoundManager getInstance() {
		if (instance == null)
			instance = new SoundManager();
		return instance;
	}

	/// <summary>
	/// Without restart, a sound that the owner is already playing is left running. stream and
	/// threeD choose how the clip loads.
	/// </summary>
	public void play(GameObject owner, string name, bool loop = false, bool stream = false, bool restart = false, float volume = 1f, bool threeD = false) {
		if (!Config.sound)
			return;
		AudioSource source = owner.GetComponent<AudioSource>();
		if (!restart && source != null && source.clip != null && source.isPlaying && source.clip.name == name)
			return;

		ResourceHelper.LoadMp3(name, "music/" + name + ".mp3", delegate(string objname, Object obj) {
			// The owner may be gone by the time the clip arrives.
			if (obj == null || owner == null)
				return;
			source = owner.GetComponent<AudioSource>();
			if (source == null)
				source = owner.AddComponent<AudioSource>();
			source.clip = obj as AudioClip;
			source.loop = loop;
			source.volume = volume;
			source.Play();
		}, threeD, stream);
	}
}
