/*
 * Plays ball collision sounds as one-shot clips through PlayClipAtPoint, so overlapping hits never
 * cut each other off.
 */
using UnityEngine;

public class HitBallSFX : MonoBehaviour {
	public AudioClip m_BlockSFX;
	public AudioClip m_PowerBlockSFX;
	public AudioClip m_ShieldSFX;
	public AudioClip m_PowerUpSFX;
	public AudioClip m_BallLostSFX;
	public AudioClip m_ExplodeSFX;
	public AudioClip m_BallLostVoice;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnShieldHit() {
        AudioSource.PlayClipAtPoint(m_ShieldSFX, transform.position, 1.0f);
    }
	
	public void OnBlockHit () {
        // Plays at the midpoint between this object and world point (0,0,-6); for example, a ball
        // at (0,0,10) sounds at (0,0,2).
        AudioSource.PlayClipAtPoint(m_BlockSFX, (transform.position - Vector3.forward * 6.0f) * 0.5f, 1.0f);
	}

	public void OnPowerUpHit () {
        AudioSource.PlayClipAtPoint(m_PowerUpSFX, (transform.position - Vector3.forward * 6.0f) * 0.5f, 1.0f);
    }

	public void OnPowerBlockHit() {
        AudioSource.PlayClipAtPoint(m_PowerBlockSFX, (transform.position - Vector3.forward * 6.0f) * 0.5f, 1.0f);
	}

	public void OnBallLost(bool last) {
        AudioSource.PlayClipAtPoint(m_BallLostSFX, transform.position, 1.0f);
		// When last is true, the voice clip also plays on top of the loss sound at half volume.
		if (last) {
            AudioSource.PlayClipAtPoint(m_BallLostVoice, transform.position, 0.5f);
		}
	}

	public void OnExplode() {
        AudioSource.PlayClipAtPoint(m_ExplodeSFX, (transform.position - Vector3.forward * 6.0f) * 0.5f, 1.0f);
	}
}
