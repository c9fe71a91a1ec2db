/*
 * Plays sounds by giving each request its own AudioSource on one shared persistent object and
 * tracking every such source in a static list. Volume and mute come from the current profile, or
 * from Constants when there is no profile. SoundsManager constructs it once audio data is ready
 * and then calls update each frame, which destroys tracked sources that have stopped. The stop,
 * pause and resume methods act only on sources in that list.
 */
using System.Collections.Generic;
using UnityEngine;



public class Service_Sound : Object {
	public static Service_Sound instance;
	
	public static GameObject gameObjectRef;
	/// <summary>
	/// A GameObject named Sound Manager must already exist; the new Sound Sources object is
	/// parented under it and survives scene loads.
	/// </summary>
	public Service_Sound() {
		
		gameObjectRef = new GameObject("Sound Sources");
		GameObject soundManager = GameObject.Find("Sound Manager");
		gameObjectRef.transform.parent = soundManager.transform;
		
		DontDestroyOnLoad(gameObjectRef);
	}
	
	
	
	
	// Store the list of audio sources
	public static List<AudioSource> audioSourceList = new List<AudioSource>();
	// plays a clip on a type of source
	public static AudioSource play(AudioClip clip, SoundType type, bool loop) {
		// A null clip yields null, so callers must check the result.
		if (clip == null) {
			Debug.LogError("No clip! Service_Sound::play()");
			return null;
		}
		bool mute;
		if (myProfileManager.currentProfile != null) mute = myProfileManager.currentProfile.volumeMute;
		else mute = Constants.SYSTEM_VOLUME_MUTE;
		
		AudioSource audio;
		// A fresh component is added on every call, so the same clip played twice runs on two
		// separate sources.
		audio = (AudioSource)gameObjectRef.AddComponent(typeof(AudioSource)); //Add a new audio source to the game object
		audio.playOnAwake = false;
		audio.mute = mute;
		audioSourceList.Add(audio);
		
		audio.clip = clip;
		audio.loop = loop;
		// Only EFFECT uses the effects level; every other type uses the voices level. For example,
		// max 0.8 × voices 0.5 gives a volume of 0.4.
		if (type == SoundType.EFFECT) {
			if (myProfileManager.currentProfile != null) audio.volume = myProfileManager.currentProfile.volumeMax * myProfileManager.currentProfile.volumeEffects;
			else audio.volume = Constants.SYSTEM_VOLUME_MAX * Constants.SYSTEM_VOLUME_EFFECTS;
		}
		else {
			if (myProfileManager.currentProfile != null) audio.volume = myProfileManager.currentProfile.volumeMax * myProfileManager.currentProfile.volumeVoices;
			else audio.volume = Constants.SYSTEM_VOLUME_MAX * Constants.SYSTEM_VOLUME_VOICES;
		}
		
		audio.Play();
		
		return audio;
	}
	public static AudioSource play(AudioClip clip, SoundType type) {
		return play(clip,type,false);
	}
	public static AudioSource play(string id, SoundType type) {
		if (string.IsNullOrEmpty(id)) { return null; }
		AudioClip clip = SoundsManager.requestAudioClip(id);
		return play(clip,type);
	}
	
	
	
	// stops a clip from playing
	public static void stop(AudioClip clip) {
		foreach(AudioSource a in audioSourceList) {
			// Compares clip references, while the id overload below compares clip names.
			if (a.clip == clip) {
				a.Stop();
			}
		}
		
	}
	public static void stop(string id) {
		AudioClip clip = SoundsManager.requestAudioClip(id);
		
		if (clip != null) {
			foreach(AudioSource a in audioSourceList) {
				if (a.clip.name == clip.name) {
					a.Stop();
				}
			}
		}
	}
	public static void stop(AudioSource SourceToStop)
	{
		foreach(AudioSource a in audioSourceList) {
			if (a == SourceToStop) {
				a.Stop();
			}
		}	
	}

	// stops ALL sounds from playing
	public static void stopAll() {
		foreach(AudioSource a in audioSourceList) {
			a.Stop();
		}
	}
	
	
	// frame updater
	public static void update(float deltaTime) { 
		
		// Skipping while paused matters because a paused source reports isPlaying false and would
		// otherwise be destroyed.
		if (Game.current != null && Game.current.gameIsPaused) {
			return;	
		}

		// delete sources that are done playing
		foreach (AudioSource a in new List<AudioSource>(audioSourceList)) { // makes a copy since we may remove affect the array we're iterating through
			if (!a.isPlaying) {
				audioSourceList.Remove(a);
				Object.DestroyObject(a);
			}
		}

	}
	
	/// <summary>
	/// Looks only at the clip names of tracked sources, not their playing state. A finished source
	/// still counts until the next update sweep removes it.
	/// </summary>
	public static bool isPlaying(AudioClip clipToCheckFor) {
		if (clipToCheckFor != null) {
			foreach (AudioSource a in audioSourceList) {
				if (a.clip.name == clipToCheckFor.name) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	public static AudioSource clipToSource(AudioClip clip, SoundType type) {
		return clipToSource(clip,type,false,gameObjectRef);
	}
	public static AudioSource clipToSource(AudioClip clip, SoundType type, GameObject objectToAttach) {
		return clipToSource(clip,type,false,objectToAttach);
	}
	/// <summary>
	/// The source is neither played nor added to the tracked list, so update, stop and stopAll
	/// never reach it and the caller owns it. It always gets the effects volume, whatever the type.
	/// </summary>
	public static AudioSource clipToSource(AudioClip clip, SoundType type, bool loop, GameObject objectToAttach) {
		if (clip == null) { return null; }

		bool mute;
		if (myProfileManager.currentProfile != null) mute = myProfileManager.currentProfile.volumeMute;
		else mute = Constants.SYSTEM_VOLUME_MUTE;
		AudioSource audio;
		audio = (AudioSource)objectToAttach.AddComponent(typeof(AudioSource));
		audio.playOnAwake = false;
		audio.mute = mute;

		audio.clip = clip;
		audio.loop = loop;
		
		if (myProfileManager.currentProfile != null) audio.volume = myProfileManager.currentProfile.volumeMax * myProfileManager.currentProfile.volumeEffects;
		else audio.volume = Constants.SYSTEM_VOLUME_MAX * Constants.SYSTEM_VOLUME_EFFECTS;
		return audio;
	}
	
	internal static void pauseTracks() {
		foreach (AudioSource a in new List<AudioSource>(audioSourceList)) { // makes a copy since we may remove affect the array we're iterating through
			if (a != null) {
				a.Pause();
			}
		}
	}
	
	internal static void resumeTracks() {
		foreach (AudioSource a in new List<AudioSource>(audioSourceList)) { // makes a copy since we may remove affect the array we're iterating through
			// The null check skips sources destroyed since the copy of the list was taken.
			if (a != null) {
				a.Play();
			}
		}
	}
}
