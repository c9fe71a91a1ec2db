/*
 * Reads the audio XML at start, then polls each frame until the bundle manager reports the audio
 * bundles done. At that point it builds an id-to-file table from the XML and creates the sound
 * services. After that, each frame it follows Main's position and drives the music, ambient and
 * effect updaters. Clip requests resolve ids through the table and load from asset bundles,
 * returning null until loading has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundsManager : MonoBehaviour {
	public static SoundsManager instance;
	
	public SoundsManager gameObjectRef;

	public Dictionary<string, AudioClip> storedAudio = new Dictionary<string, AudioClip>();
	
	// stored for links on open asset bundles
	public Dictionary<string, AudioInfo> AudioList = new Dictionary<string, AudioInfo>();
	
	public class AudioInfo
	{	
		private string m_file = string.Empty;
		private string m_bundle = string.Empty;
		
		public AudioInfo(string file, string bundle)
		{
			m_file = file;
			m_bundle = bundle;
		}
		
		public string File
		{
			get { return m_file;}
		}
		
		public string Bundle
		{
			get { return m_bundle;}
		}
	}
	
	private GCXmlNode rootNode;
	
	void Start() {
		gameObjectRef = this;
		instance = this;
			
		XmlFile audioXml = new XmlFile("data/xml/audio");
		rootNode = audioXml.root;
		
	}
	
	public static AudioClip requestAudioClip(string id) {
		if (instance != null && instance.audioLoaded) {
			if (instance.AudioList.ContainsKey(id)) {
				AudioInfo clipInfo = instance.AudioList[id];
			
				// A bundle root gets a trailing slash, so "sfx" becomes "sfx/"; the file path is
				// always prefixed with data/.
				if (!string.IsNullOrEmpty(clipInfo.Bundle)) { // if bundle parameter was filled!
					string bundleRoot = clipInfo.Bundle;
					if (!bundleRoot.EndsWith("/")) {
						bundleRoot += "/";
					}
					
					return myBundleManager.loadAudioFromAssetBundle("data/" + clipInfo.File, bundleRoot);
				}
				
				return myBundleManager.loadAudioFromAssetBundle("data/" + clipInfo.File);
			}		
			else {
				Debug.Log("can't find clip:" + id);
				return null;
			}
		}
		else {
			Debug.Log("Cannot return clip '" + id + "'. Audio is not done loading yet.");
		}
		return null;		
	}
	
	public static bool clipExists(string id) {
		if (instance != null && instance.audioLoaded) {
			return instance.AudioList.ContainsKey(id);
		}
		
		return false;
	}
	
	private bool audioLoaded = false;
	
	private void Update() {
		if (!audioLoaded) {
			// The services are created only once, because audioLoaded is set right afterwards. Ids
			// must be unique, since Dictionary.Add throws on a repeat.
			if (myBundleManager.IsDoneLoading("audio/")) {
				// load audio list here
				if (rootNode != null) {
					foreach (GCXmlNode node in rootNode.children) {
						if (!string.IsNullOrEmpty(node.getAttribute("id"))) {
							AudioList.Add(node.getAttribute("id"), new AudioInfo(node.getAttribute("file"),node.getAttribute("bundle",string.Empty)));
						}
					}
				}
				else {
					Debug.Log("SoundsManager::Start() ... no audio nodes!!!");	
				}
				
				new Service_Sound();
				new AmbientSound();
				new MusicSound();
			
				audioLoaded = true;
			}
		}
		else {
		
			// Keeps this object at Main's position whenever the two differ.
			if (Main.instance != null && Main.instance.transform.position != gameObjectRef.transform.position) {
				gameObjectRef.transform.position = Main.instance.transform.position;
			}
			
			MusicSound.update(Time.deltaTime);
			AmbientSound.update(Time.deltaTime);
			Service_Sound.update(Time.deltaTime);
		}
	}

	
	/// <summary>
	/// Renames the clip to its id before storing it, so name comparisons elsewhere see the id; a
	/// repeated id makes Add throw.
	/// </summary>
	private void loadAudio(string file, string id) {
		
		AudioClip clip = myBundleManager.loadAudioFromAssetBundle(file);	
		
		if (clip != null) {
			clip.name = id;
			storedAudio.Add(id, clip);
		}
	}
	
}
