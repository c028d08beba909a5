using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds by name. The entry named "música" is the music: it plays from the start,
/// looped, at musicVolume; every other entry plays at sfxVolume when WEvent asks.
/// </summary>
public class MelvovexAudio : MonoBehaviour {
	public const string musicName = "música";

	[System.Serializable]
	public class MelvovexAudioSound {
		public string namet;
		public AudioClip clip;
	}

	[System.Serializable]
	public class MelvovexAudioInstance {
		public AudioSource source;
	}

	[System.Serializable]
	public class MelvovexAudioSoundEntry {
		public MelvovexAudioSound template;
		[HideInInspector]
		public List<MelvovexAudioInstance> instances = new List<MelvovexAudioInstance>();
	}

	public static MelvovexAudio instance;
	public static float musicVolume = 1f;
	public static float sfxVolume = 1f;

	public List<MelvovexAudioSoundEntry> sounds;

	void Awake() {
		instance = this;
		MelvovexAudioInstance music = NewInstance(Find(musicName));
		music.source.loop = true;
		music.source.volume = musicVolume;
		music.source.Play();
	}

	void Update() {
		Find(musicName).instances[0].source.volume = musicVolume;
	}

	MelvovexAudioSoundEntry Find(string _name) {
		for (int i = 0; i < sounds.Count; i++) {
			if(sounds[i].template.namet == _name) return sounds[i];
		}
		return null;
	}

	MelvovexAudioInstance NewInstance(MelvovexAudioSoundEntry _entry) {
		MelvovexAudioInstance inst = new MelvovexAudioInstance();
		inst.source = gameObject.AddComponent<AudioSource>();
		inst.source.clip = _entry.template.clip;
		_entry.instances.Add(inst);
		return inst;
	}

	/// <summary>
	/// Plays the named entry after _delay seconds at sfxVolume times _volume; a name with no entry
	/// plays nothing.
	/// </summary>
	public static void WEvent(string _name, float _delay, float _volume, float _pitch) {
		MelvovexAudioSoundEntry entry = instance.Find(_name);
		if(entry != null) instance.StartCoroutine(instance.Play(entry, _delay, _volume, _pitch));
	}

	IEnumerator Play(MelvovexAudioSoundEntry _entry, float _delay, float _volume, float _pitch) {
		if(_delay > 0f) yield return new WaitForSeconds(_delay);
		MelvovexAudioInstance inst = _entry.instances.Count > 0 ? _entry.instances[0] : NewInstance(_entry);
		inst.source.volume = sfxVolume * _volume;
		inst.source.pitch = _pitch;
		inst.source.Play();
	}
}
