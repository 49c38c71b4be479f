/*
 * Shows a pickup popup with title, description and sprite, plays its sound, and hides it three
 * seconds later; one instance persists across scenes. While enabled, a coroutine swings the
 * image's x scale between -1 and 1 to fake a spin.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CollectibleUIManager : MonoBehaviour
{
    [SerializeField] private float turnSpeed = 2f; 
    public static CollectibleUIManager Instance;

    [SerializeField] private GameObject panel;
    [SerializeField] private TMP_Text topText;
    [SerializeField] private TMP_Text bottomText;
    [SerializeField] private Image itemImage;

    private RectTransform rectTransform;

    Coroutine animationCollectible;

    void Awake()
    {
        // Cached first: a duplicate still runs OnEnable, whose coroutine reads it.
        rectTransform = itemImage.GetComponent<RectTransform>(); 
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        panel.SetActive(false);
    }

    void OnEnable()
    {
        animationCollectible = StartCoroutine(AnimateItem());
    }

    void OnDisable()
    {
        if (animationCollectible != null)
        {
            StopCoroutine(animationCollectible);
        }
    }
    public void ShowCollectible(string title, string description, Sprite sprite, AudioClip pickupSound, float volume, float pitch)
    {
        topText.text = title;
        bottomText.text = description;
        itemImage.sprite = sprite;
        panel.SetActive(true);

        SFXManager.Instance.PlaySFX(pickupSound, volume, pitch);

        // Cancelling first restarts the timer, so a quick second pickup gets its full three
        // seconds.
        CancelInvoke(nameof(Hide));
        Invoke(nameof(Hide), 3f); 
    }

    private void Hide()
    {
        panel.SetActive(false);
    }

    IEnumerator AnimateItem()
    {
        Vector3 currentScale = rectTransform.localScale;

        while (true)
        {

            // Sweeps 0 to 1 and back every 2/turnSpeed seconds, which is one second at the default
            // of 2.
            float pingPong = Mathf.PingPong(Time.time * turnSpeed, 1f);


            // At 0.5 the width is zero, and past it the image mirrors.
            float scaleX = Mathf.Lerp(-1f, 1f, pingPong);


            // Y and z keep the values they had when the coroutine started.
            currentScale.x = scaleX; 
            rectTransform.localScale = currentScale;

            yield return null;
        }
    }
}
