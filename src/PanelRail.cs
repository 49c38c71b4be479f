/*
 * Slides this object left at speed units per second. While x is at least -55 the light pulses;
 * past -55 the light fades and Scene1_Inside loads after fadeDuration seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;

public class PanelRail : MonoBehaviour
{
    public float speed = 5f;
    public float fadeDuration = 5f;

    private Animator[] animators;
    public Light2D lightSource;

    private float fadeTimer = 0f;
    private bool panelsAnimated = false;

    void Start()
    {
        panelsAnimated = false; 
        animators = GetComponentsInChildren<Animator>();
    }
    void Update()
    {
        transform.Translate(Vector3.left * speed * Time.deltaTime);
        // Moving left, x passes -42 first, firing the panel triggers once, and then drops below
        // -55, where the fade branch takes over.
        if (transform.position.x >= -55)
        {
            // PingPong sweeps intensity 0 to 2 and back over 4 seconds.
            lightSource.intensity = Mathf.PingPong(Time.time * 1f, 2f);

            if (transform.position.x <= -42f && !panelsAnimated)
            {
                panelsAnimated = true;
                AnimatePanels();
            }
        }
        else
        {
            fadeTimer += Time.deltaTime;
            // Intensity falls by 1/fadeDuration per second, so it drops by at most 1 over the
            // whole fade.
            lightSource.intensity = Mathf.MoveTowards(lightSource.intensity, 0f, (1f / fadeDuration) * Time.deltaTime);

            // fadeTimer only counts time spent past -55, so with fadeDuration 5 the load comes
            // about 5 seconds after crossing.
            if (fadeTimer >= fadeDuration)
            {
                SceneManager.LoadScene("Scene1_Inside");
            }
        }
    }

    void AnimatePanels()
    {
        foreach (Animator animator in animators)
        {
            animator.SetTrigger("EndPanels");
        }
    }
}
