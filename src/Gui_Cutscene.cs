using UnityEngine;

/// <summary>
/// Plays a full-screen movie (data/movies/&lt;id&gt;) with its sound, then hides and reports the end;
/// a movie that can't be loaded ends at once.
/// </summary>
public class Gui_Cutscene : Gui
{
	public UITexture screen;

	public VoidEvent onMovieCompleted;

	private MovieTexture movie;
	private AudioSource sound;
	private bool playing = false;

	public bool isPlayingMovie
	{
		get { return playing; }
	}

	public void initCutscene(string movieID)
	{
		movie = myBundleManager.loadMovieFromAssetBundle("data/movies/" + movieID);
		screen.mainTexture = movie;
	}

	public void play()
	{
		NGUITools.SetActive(gameObject, true);
		playing = true;
		if (movie != null)
		{
			movie.Play();
			sound = Service_Sound.play(movie.audioClip, SoundType.EFFECT);
		}
	}

	public void Skip()
	{
		if (movie != null) movie.Stop();
		if (sound != null) sound.Stop();
	}

	protected override void localUpdate()
	{
		if (playing && (movie == null || !movie.isPlaying))
		{
			playing = false;
			NGUITools.SetActive(gameObject, false);
			if (onMovieCompleted != null) onMovieCompleted();
		}
	}
}
