/*
 * Deactivates its own object after lifeSpan seconds of running and resets the timer, so a pooled
 * or reused effect runs its full span each time it is shown.
 */
using UnityEngine;

public class ParticleSystemController : MonoBehaviour
{
    [SerializeField]
    private float lifeSpan = 5f;
    private float lifeSpanTimer;

    void Start()
    {
        lifeSpanTimer = lifeSpan;
    }

    void Update()
    {
        if (isActiveAndEnabled)
        {
            if (lifeSpanTimer <= 0)
            {
                gameObject.SetActive(false);
                lifeSpanTimer = lifeSpan;
            }
            else
            {
                lifeSpanTimer -= Time.deltaTime;
            }
        }
    }
}
