/*
 * Destroys its GameObject delay seconds after Start; Reset restarts that countdown.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{

    public float delay;

    void Start()
    {
        Invoke("DestroyThis", delay);
    }

    void DestroyThis()
    {
        var particles = GetComponent<ParticleSystem>();
        if (particles)
        {
            particles.Stop();
            // Emission stops first and the object lingers half the system's duration, e.g.
            // duration 2 gives 1 more second.
            Destroy(gameObject, particles.duration * 0.5f);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Reset()
    {
        // Clears the pending call so only one timer runs.
        CancelInvoke();
        Invoke("DestroyThis", delay);
    }
}
