/*
 * Plays background music on four static channels. Each channel has an active source and may also
 * hold an older source that is fading to silence before being destroyed. play and playTracks move
 * every current source to the fading slot and create new sources, while fadeIn, fadeOut and
 * crossFade only set a channel's fade state. update is called each frame by outside code; it moves
 * volumes toward their targets at 0.5 per second and destroys sources that have gone silent. The
 * constructor must run first, since every source is added to the object it creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicSound : Object {	
	/// <summary>
	/// NOTHING leaves a channel's volume wherever it is.
	/// </summary>
	public enum FadingState
	{
		FADING_OUT = 0,
		FADING_IN_TO_MAX = 1,
		NOTHING = 2
	}

	public static MusicSound instance;
	public static GameObject main;
	/// <summary>
	/// Indexed by channel 0 to 3; every loop in this class hard-codes 4.
	/// </summary>
	public static AudioSource[] musicSources = new AudioSource[4];
	public static AudioSource[] fadingSources = new AudioSource[4];
	public static FadingState[] channelFadeStates = new FadingState[] {FadingState.NOTHING, FadingState.NOTHING, FadingState.NOTHING, FadingState.NOTHING};


	public static List<AudioClip> trackList = null;
	public static List<string> TrackNames = null;
	public static float maxVol = 1.0f;

	public MusicSound()
	{
		// Sets the static host for all sources under "Sound Manager", which must exist, and keeps
		// it alive across scene loads.
		main = new GameObject("Music Sources");
		GameObject soundManager = GameObject.Find("Sound Manager");
		main.transform.parent = soundManager.transform;
		Object.DontDestroyOnLoad(main);
	}

	public static void fadeOut(int channel) 
	{
		if(musicSources[channel] != null) {
			channelFadeStates[channel] = FadingState.FADING_OUT;
		}
	}
	public static void fadeOutToDestroy(int channel) 
	{
		if(musicSources[channel] != null) {
			// Makes room for the new fade by destroying at once any source still fading on this
			// channel; the current source then fades out in update and is destroyed when silent.
			if(fadingSources[channel] != null) {
				Object.DestroyObject(fadingSources[channel]);
			}
			fadingSources[channel] = musicSources[channel];
			musicSources[channel] = null;
			channelFadeStates[channel] = FadingState.NOTHING;
		}
	}
	public static void fadeIn(int channel) 
	{
		if(musicSources[channel] != null) {
			channelFadeStates[channel] = FadingState.FADING_IN_TO_MAX;
		}
	}
	public static void crossFade(int channel) 
	{
		if(musicSources[channel] == null) {
			return;
		}
		// don't change current song if volume of desired song is already up within reason
		// prevents pausulate from changing songs
		if(musicSources[channel].volume > 0.0f) {
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			fadeOut(i);
		}
		
		// Comes after the loop so the target channel's fade-out state is replaced by fade-in.
		fadeIn(channel);
	}
	
	public static void play(AudioClip clip, int channel)
	{
		if(clip != null) {
			if(musicSources[channel] != null) {
				// The same clip name already on this channel means no restart.
				if(clip.name == musicSources[channel].clip.name) {
					return;
				}
				trackList = null;
				for (int i = 0; i < 4; i++)
				{
					fadeOutToDestroy(i);
				}
				musicSources[channel] = (AudioSource)main.AddComponent(typeof(AudioSource));
				// Replacing a playing channel starts the new source silent so it fades in, whereas
				// an empty channel starts at full volume at once.
				musicSources[channel].volume = 0;
			} else {
				trackList = null;
				for (int i = 0; i < 4; i++)
				{
					fadeOutToDestroy(i);
				}
				musicSources[channel] = (AudioSource)main.AddComponent(typeof(AudioSource));
				musicSources[channel].volume = maxVol;
			}
			channelFadeStates[channel] = FadingState.FADING_IN_TO_MAX;
			musicSources[channel].clip = clip;
			musicSources[channel].loop = true;
			musicSources[channel].Play();
		}
	}
	
	public static void playTracks(List<AudioClip> allTracks, List<string> trackNames)
	{
		// Lists of more than four clips are ignored, and a list matching the current one by
		// position and name (with nulls matching nulls) returns early.
		if(allTracks != null && allTracks.Count > 4) {
			return;
		}
		if(trackList != null && trackList.Count == allTracks.Count) {
			int matchingTracks = 0;
			for(int j = 0; j < trackList.Count; j++) {
				if(allTracks[j] == null) {
					if(trackList[j] == null) {
						matchingTracks++;
					}
					continue;
				}
				if(trackList[j] == null) {
					continue;
				}
				if(trackList[j].name == allTracks[j].name) {
					matchingTracks++;
				}
			}
			// don't print these messages over and over again
			if(trackList.Count == matchingTracks) {
				return;
			}
		}
		
		trackList = new List<AudioClip>(allTracks);
		for (int i = 0; i < 4; i++)
		{
			fadeOutToDestroy(i);
		}

		// Non-null clips fill channels from 0 without gaps, so [a, null, b] puts a on 0 and b on
		// 1; all start silent, and only channel 0 fades in.
		int channel = 0;
		foreach(AudioClip clip in trackList)
		{
			if(clip != null) {
				musicSources[channel] = (AudioSource)main.AddComponent(typeof(AudioSource));
				musicSources[channel].volume = 0;
				musicSources[channel].clip = clip;
				musicSources[channel].loop = true;
				musicSources[channel].Play();
				channel++;
			}
		}
		TrackNames = trackNames;
		fadeIn(0);
		
	}
	
	/// <summary>
	/// Checks the names recorded by playTracks, not the live sources; an empty query returns true
	/// whenever any names are recorded.
	/// </summary>
	public static bool areTracksPlaying(List<string> tracks)
	{
		if(TrackNames == null) {
			return false;
		}
		if(TrackNames.Count == 0) {
			return false;
		}
		foreach(string track in tracks) {
			if(!TrackNames.Contains(track)) {
				return false;
			}
		}
		return true;
	}

	public static void update(float deltaTime) 
	{
		if(myProfileManager.currentProfile != null) {
			if(!myProfileManager.currentProfile.volumeMute) {
				// Recomputed before the pause check so volume settings stay current; mute gives 0,
				// and with no profile the system constants are used.
				maxVol = myProfileManager.currentProfile.volumeMax * myProfileManager.currentProfile.volumeMusic;
			} else {
				maxVol = 0.0f;	
			}
		} else {
			maxVol =Constants.SYSTEM_VOLUME_MAX * Constants.SYSTEM_VOLUME_MUSIC;
		}
		if(Game.current != null && Game.current.gameIsPaused) 
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			
			if(musicSources[i] != null) {
				if(channelFadeStates[i] == FadingState.FADING_IN_TO_MAX) { // fading to max
					// At 0.5 per second, going from silence to a maxVol of 1 takes two seconds.
					musicSources[i].volume = GCTools.approachValue(musicSources[i].volume, 1.0f * maxVol, deltaTime * 0.5f); //fade speed is volume change per second
				} else if(channelFadeStates[i] == FadingState.FADING_OUT) { // fading out
					musicSources[i].volume = GCTools.approachValue(musicSources[i].volume, 0.0f, deltaTime * 0.5f); //fade speed is volume change per second
				}
				
			}
			if(fadingSources[i] != null) { // fading out, need this in here to allow the node fadeout check after crossfade
				fadingSources[i].volume = GCTools.approachValue(fadingSources[i].volume, 0.0f, deltaTime * 0.5f);
				// A source is destroyed only when it reaches exactly 0, which approachValue is
				// relied on to hit.
				if(fadingSources[i].volume == 0.0f) {
					Object.DestroyObject(fadingSources[i]);
					fadingSources[i] = null;
				} 
			}
			
		}
	}
	public static void stopAll() 
	{
		for (int i = 0; i < 4; i++)
		{
			// Each channel moves to its fading slot, so music fades out instead of cutting off.
			MusicSound.stop(i);
		}
		if(TrackNames != null) {
			TrackNames.Clear();
		}
		if(trackList != null) {
			trackList.Clear();
		}
	}
	
	public static void cutAll()
	{
		for (int i = 0; i < 4; i++)
		{
			// Destroys active sources at once with no fade; sources already fading are left to
			// update.
			Object.DestroyObject(musicSources[i]);
			musicSources[i] = null;
			if(TrackNames != null) {
				TrackNames.Clear();
			}
			if(trackList != null) {
				trackList.Clear();
			}
			
		}
	}
	public static void stop(int channel) 
	{
		MusicSound.fadeOutToDestroy(channel);
	}
	
	public static void setVolume(int channel, float volume)
	{
		if(musicSources[channel] != null) {
			musicSources[channel].volume = volume;
		}
	}

	/// <summary>
	/// True if any active channel that isn't fading out has volume above zero.
	/// </summary>
	internal static bool isPlaying() {
		for (int i = 0; i < 4; i++)
		{
			if(musicSources[i] != null) {
				if(channelFadeStates[i] != FadingState.FADING_OUT) {
					if(musicSources[i].volume > 0.0f) {
						return true;
					}
				}
			}
		}
		return false;
	}
}
