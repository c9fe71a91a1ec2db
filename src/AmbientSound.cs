/*
 * Keeps up to four looping ambient audio channels on one GameObject and cross-fades between clips.
 * Each channel has one active AudioSource and at most one source fading out. play and stop move
 * sources between the two arrays. update must be called every frame: it ramps active sources
 * toward the profile's effects volume and fading ones toward zero, then destroys each fading
 * source once it is silent. All state is static, so the constructor must run first to create the
 * holder object that play adds AudioSource components to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AmbientSound : UnityEngine.Object
{
    public static AmbientSound instance;
    public static GameObject main;

    public AmbientSound()
    {
        main = new GameObject("Ambient Sources");

        // The holder is parented under the existing object named Sound Manager and passed to
        // DontDestroyOnLoad.
        GameObject holder = GameObject.Find("Sound Manager");
        main.transform.parent = holder.transform;
        UnityEngine.Object.DontDestroyOnLoad(main);
    }

    /// <summary>
    /// Indexed by channel 0 to 3. The matching slot in fadingAmbientSources holds that channel's
    /// previous source while it fades.
    /// </summary>
    public static AudioSource[] ambientSources = new AudioSource[4];
    public static AudioSource[] fadingAmbientSources = new AudioSource[4];
    /// <summary>
    /// Target volume for active channels, recomputed on every update call.
    /// </summary>
    public static float maxVol = 1.0f;

    /// <summary>
    /// Keeps only one fade per channel: an older source still fading is destroyed at once so the
    /// current one can take its slot. An empty channel is left as is.
    /// </summary>
    public static void fadeOut(int channel)
    {
        if (ambientSources[channel] != null)
        {
            if (fadingAmbientSources[channel] != null)
                UnityEngine.Object.DestroyObject(fadingAmbientSources[channel]);

            fadingAmbientSources[channel] = ambientSources[channel];
            ambientSources[channel] = null;
        }
    }
    
    /// <summary>
    /// Returns true when every name matches the clip name of some active channel, in any order. It
    /// checks the assigned clip, not whether it is playing. An empty list gives true.
    /// </summary>
    public static bool areClipsPlaying(List<string> ambientTracks)
    {
        foreach (string trackName in ambientTracks)
        {
            bool found = false;

            if (ambientSources != null)
            {
                foreach (AudioSource source in ambientSources)
                {
                    if (source != null && source.clip != null && trackName == source.clip.name)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                    return false;
            }
            else
                return false;
        }

        return true;
    }

    public static void play(AudioClip clip, int channel)
    {
        if (clip == null)
            return;

        // A channel holding the same clip name is left running untouched. An occupied channel that
        // is not playing, such as a paused one, keeps its source and volume and just gets the new
        // clip below.
        if (ambientSources[channel] != null)
        {
            if (clip.name == ambientSources[channel].clip.name)
                return;
            else if (ambientSources[channel].isPlaying)
            {
                // A playing channel cross-fades: the old source moves to the fading slot, and a
                // fresh source starts at volume 0, which update raises toward maxVol.
                fadeOut(channel);

                AudioSource newSource = (AudioSource)main.AddComponent(typeof(AudioSource));
                ambientSources[channel] = newSource;
                ambientSources[channel].volume = 0.0f;
            }
        }
        else
        {
            // An empty channel starts at full maxVol with no fade-in.
            AudioSource newSource = (AudioSource)main.AddComponent(typeof(AudioSource));
            ambientSources[channel] = newSource;
            ambientSources[channel].volume = maxVol;
        }

        ambientSources[channel].clip = clip;
        ambientSources[channel].loop = true;
        ambientSources[channel].Play();
    }

    public static void play(AudioClip clip)
    {
        // Takes the first channel with no active source; a channel whose only source is still
        // fading counts as free.
        for (int i = 0; i < 4; i++)
        {
            if (ambientSources[i] == null)
            {
                play(clip, i);
                return;
            }
        }

        // With all four channels busy, channel 0 is reused, so it cross-fades out, or does nothing
        // if it already has this clip.
        Debug.LogWarning("no unused ambient sound channel available. Replacing channel 0");
        play(clip, 0);
    }

    public static void update(float deltaTime)
    {
        // Example: volumeMax 0.8 and volumeEffects 0.5 give maxVol 0.4; mute forces 0.
        if (myProfileManager.currentProfile != null)
            maxVol = myProfileManager.currentProfile.volumeMute ? 0.0f : myProfileManager.currentProfile.volumeMax * myProfileManager.currentProfile.volumeEffects;
        else
            maxVol = Constants.SYSTEM_VOLUME_MAX * Constants.SYSTEM_VOLUME_EFFECTS;

        for (int i = 0; i < 4; i++)
        {
            // Each call passes approachValue a step of deltaTime * 0.5 toward maxVol, so a volume
            // set by setAmbientVolume is pulled back here on the next update.
            if (ambientSources[i] != null)
                ambientSources[i].volume = GCTools.approachValue(ambientSources[i].volume, 1.0f * maxVol, deltaTime * 0.5f);

            if (fadingAmbientSources[i] != null)
            {
                fadingAmbientSources[i].volume = GCTools.approachValue(fadingAmbientSources[i].volume, 0.0f, deltaTime * 0.5f);

                // The source is removed only once its volume is exactly 0.
                if (fadingAmbientSources[i].volume == 0)
                {
                    UnityEngine.Object.DestroyObject(fadingAmbientSources[i]);
                    fadingAmbientSources[i] = null;
                }
            }
        }
    }

    public static void stopAll()
    {
        for (int i = 0; i < 4; i++)
            stop(i);
    }

    /// <summary>
    /// Unlike stopAll, destroys active sources at once with no fade. Sources already fading keep
    /// going until update removes them.
    /// </summary>
    public static void cutAll()
    {
        for (int i = 0; i < 4; i++)
        {
            UnityEngine.Object.DestroyObject(ambientSources[i]);
            ambientSources[i] = null;
        }
    }

    public static void stop(int channel)
    {
        fadeOut(channel);
    }

    public static void stop(string id)
    {
        AudioClip clip = SoundsManager.requestAudioClip(id);

        // An id with no clip does nothing, and only the first channel whose clip name matches is
        // faded.
        if (clip != null)
        {
            for (int i = 0; i < 4; i++)
            {
                if (ambientSources[i] != null && ambientSources[i].clip.name == clip.name)
                {
                    fadeOut(i);
                    break;
                }
            }
        }
    }

    public static void setAmbientVolume(int channel, float volume)
    {
        if (ambientSources[channel] != null)
            ambientSources[channel].volume = volume;
    }

    /// <summary>
    /// Pause and resume act on active channels only; fading sources keep being handled by update.
    /// </summary>
    internal static void pauseTracks()
    {
        for (int i = 0; i < 4; i++)
        {
            if (ambientSources[i] != null)
                ambientSources[i].Pause();
        }
    }

    internal static void resumeTracks()
    {
        for (int i = 0; i < 4; i++)
        {
            if (ambientSources[i] != null)
                ambientSources[i].Play();
        }
    }
}
