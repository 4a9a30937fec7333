/*
 * Counts down a lifetime while the present's collider is enabled, showing the remaining seconds on
 * its text. The present deactivates itself when the count runs out. Whenever the collider is off
 * the timer is held at full, so each enabled period starts a fresh countdown.
 */
using TMPro;
using UnityEngine;

public class PresentProperties : MonoBehaviour
{
    public Transform leftHandGrabPoint;
    public Transform rightHandGrabPoint;
    public Collider presentCollider;

    [SerializeField]
    private TextMeshProUGUI lifeTimeText;

    [SerializeField]
    private float presentLifeTime =  3;
    private float timer;

    private void OnEnable()
    {
        timer = presentLifeTime;
    }

    private void OnDisable()
    {
        timer = presentLifeTime;
        lifeTimeText.enabled = false;
        presentCollider.enabled = false;
    }

    void Update()
    {
        // Text is shown only while the collider is enabled.
        lifeTimeText.enabled = presentCollider.enabled;
        if (presentCollider.enabled)
        {
            if(timer <= 0)
            {
                gameObject.SetActive(false);
                presentCollider.enabled = false;
                timer = presentLifeTime;
            }
            else
            {
                timer -= Time.deltaTime;
            }
            // Custom format with two decimals and no forced leading digit: 1.5 shows as 1.50, 0.25
            // as .25.
            lifeTimeText.text = string.Format("{0:.00}", timer);
        }
        else
        {
            timer = presentLifeTime;
        }
    }
}
