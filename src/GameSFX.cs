/*
 * Plays the game's sound effects. Looping and state cues share this object's single AudioSource,
 * so each one stops whatever was playing and swaps the clip. Short cues for power-ups and menu
 * choices use PlayClipAtPoint and overlap freely at this object's position. The looping timer cues
 * skip their restart when their clip is already loaded, so Clear is needed before they can start
 * again.
 */
using UnityEngine;

public class GameSFX : MonoBehaviour {
	public AudioClip m_TimeEnding;
	public AudioClip m_GameOver;
	public AudioClip m_LevelCompleted;
	public AudioClip m_TimeScore;
	public AudioClip m_BallScore;
	public AudioClip m_BestScore;
	public AudioClip m_GoodPowerUp;
	public AudioClip m_BadPowerUp;
	public AudioClip m_MenuSelX;
	public AudioClip m_MenuChoose;
	public AudioClip m_MenuLocked;
	public AudioClip m_GrayShaked;
	public AudioClip[] m_PowerUps;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Stops the shared source and loads a different clip so that the already-loaded checks in
	/// OnTimeEnd and OnTimeScore no longer match.
	/// </summary>
	public void Clear() {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.Stop ();
		audioSource.clip = m_MenuSelX;
	}

	public void OnTimeEnd() {
        AudioSource audioSource = GetComponent<AudioSource>();
        // On repeated calls this returns early so the loop keeps playing instead of restarting. It
        // also returns when the clip is loaded but stopped, until another method swaps the clip.
        if (audioSource.clip == m_TimeEnding) {
			return;
		}
        audioSource.Stop();
        audioSource.loop = true;
        audioSource.clip = m_TimeEnding;
        audioSource.Play();
	}

	public void OnGameOver() {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.Stop();
        audioSource.loop = false;
        audioSource.clip = m_GameOver;
        audioSource.Play();
	}

	public void OnLevelCompleted() {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.Stop();
        audioSource.loop = false;
        audioSource.clip = m_LevelCompleted;
        audioSource.Play();
	}

	public void OnTimeScore() {
        AudioSource audioSource = GetComponent<AudioSource>();
        // Uses the same already-loaded guard as OnTimeEnd, for the looping time-score cue.
        if (audioSource.clip == m_TimeScore) {
			return;
		}
        audioSource.Stop();
        audioSource.loop = true;
        audioSource.clip = m_TimeScore;
        audioSource.Play();
	}

	public void OnBallScore() {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.Stop();
        audioSource.loop = false;
        audioSource.clip = m_BallScore;
        audioSource.Play();
	}

	public void OnBestScore() {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.Stop();
        audioSource.loop = false;
        audioSource.clip = m_BestScore;
        audioSource.Play();
	}

	public void OnGoodPowerUp() {
        AudioSource.PlayClipAtPoint(m_GoodPowerUp, transform.position, 0.5f);
	}

	public void OnBadPowerUp() {
        AudioSource.PlayClipAtPoint(m_BadPowerUp, transform.position, 0.5f);
	}

	public void OnMenuSel() {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.Stop();
        audioSource.loop = false;
        audioSource.clip = m_MenuSelX;
        audioSource.Play();
	}
	public void OnMenuChoose() {
        AudioSource.PlayClipAtPoint(m_MenuChoose, transform.position, 1.0f);
	}
	public void OnMenuLocked() {
        AudioSource.PlayClipAtPoint(m_MenuLocked, transform.position, 1.0f);
	}

	public void OnGrayShaked() {
        AudioSource.PlayClipAtPoint(m_GrayShaked, transform.position, 1.0f);
	}

	/// <summary>
	/// pu_id must index m_PowerUps; a null or destroyed slot is skipped by Unity's object-to-bool
	/// check.
	/// </summary>
	public void PlayPowerUp(int pu_id) {
		if (m_PowerUps[pu_id]) {
            AudioSource.PlayClipAtPoint(m_PowerUps[pu_id], transform.position, 0.6f);
		}
	}
}
