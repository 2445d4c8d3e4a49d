/*
 * Plays menu or level music on this object's AudioSource and sets the volume from the Game's music
 * level, 0 to 2, on each call. Game music is quieter than menu music at the same level.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	public AudioClip m_MenuMusic;
	public AudioClip[] m_GameMusics;
	public Game m_Game;
	int m_PlayedMusic = -1;

	// Use this for initialization
	void Start () {
		m_Game = FindObjectOfType<Game> ();
		OnMenu ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnMenu() {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (m_Game.m_MusicVolume == 0) {
            audioSource.volume = 0.0f;
		}
		if (m_Game.m_MusicVolume == 1) {
            audioSource.volume = 0.075f;
		}
		if (m_Game.m_MusicVolume == 2) {
            audioSource.volume = 0.2f;
		}

		// An m_PlayedMusic of -1 means menu music is current, so the menu clip is loaded only when
		// leaving game music.
		if (m_PlayedMusic != -1) {
            audioSource.Stop();
            audioSource.clip = m_MenuMusic;
            audioSource.Play();
			m_PlayedMusic = -1;
		}
	}
	public void OnPlayGame(int level) {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (m_Game.m_MusicVolume == 0) {
            audioSource.volume = 0.0f;
		}
		if (m_Game.m_MusicVolume == 1) {
            audioSource.volume = 0.05f;
		}
		if (m_Game.m_MusicVolume == 2) {
            audioSource.volume = 0.15f;
		}

		// The track is the level's absolute value modulo the track count; for example, level 7
		// with 3 tracks plays track 1. The same track keeps playing unless it is past 140 seconds.
		int gameMusic = Mathf.Abs (level) % m_GameMusics.Length;
        if (gameMusic == m_PlayedMusic && audioSource.time < 140.0f) {
            return;
        }
        audioSource.Stop();
        audioSource.clip = m_GameMusics[gameMusic];
        audioSource.Play();
		m_PlayedMusic = gameMusic;
	}
}
