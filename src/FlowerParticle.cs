/*
 * Plays a particle burst at intervals using a countdown shared by all instances. Each instance's
 * coroutine decrements the static counter once a second, so several instances count down faster.
 * Whichever instance reaches zero resets the counter to 120 and plays its own particles.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class FlowerParticle : MonoBehaviour
{
    /// <summary>
    /// -10 marks the counter as not yet set; the first Start replaces it with 20 to 119.
    /// </summary>
    private static int particleOnNum = -10;
    public ParticleSystem myParticle;
    void Start()
    {
        if (particleOnNum == -10)
        {
            particleOnNum = Random.Range(20, 120);
        }
        StartCoroutine(PlayParticle());
    }

    IEnumerator PlayParticle()
    {
        while (true)
        {
            if(particleOnNum>0)
            {
                particleOnNum--;
                yield return new WaitForSeconds(1f);
            }
            else
            {
                particleOnNum = 120;
                myParticle.Play();
            }
        }
    }
}
