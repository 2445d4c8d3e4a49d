/*
 * Spawns chosenEffect at this object's position and rotation, destroys the copy after
 * loopTimeLimit seconds, then starts the cycle again.
 */
using UnityEngine;
using System.Collections;

public class loopScript : MonoBehaviour
{
    public GameObject chosenEffect;
    public float loopTimeLimit = 2.0f;

    // Use this for initialization
    void Start()
    {
        PlayEffect();
    }

    public void PlayEffect()
    {
        StartCoroutine("EffectLoop");
    }

    IEnumerator EffectLoop()
    {
        GameObject effectPlayer = Instantiate(
            chosenEffect,
            transform.position,
            transform.rotation);
        yield return new WaitForSeconds(loopTimeLimit);
        Destroy(effectPlayer);
        // Each cycle starts a new coroutine only after the previous copy has been destroyed.
        PlayEffect();
    }
}
