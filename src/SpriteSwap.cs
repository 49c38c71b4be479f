/*
 * Toggles every SpriteRenderer on this object and its children between the sprite it had at Awake
 * and one taken from newSprites, each time Space is pressed or Swap is called.
 */
using UnityEngine;

public class SpriteSwap : MonoBehaviour
{
    public Sprite[] newSprites;
    private SpriteRenderer[] childSpriteRenderers;
    private Sprite[] defaultSprites;
    private bool showingDefaults = false;

    void Awake()
    {
        // The children start on their default sprites, so the first Space applies newSprites.
        showingDefaults = true;
        // The array is filled once here, so renderers added later are never swapped;
        // defaultSprites shares its indexing.
        childSpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        defaultSprites = new Sprite[childSpriteRenderers.Length];
        for (int i = 0; i < childSpriteRenderers.Length; i++)
        {
            if (childSpriteRenderers[i] != null)
            {
                defaultSprites[i] = childSpriteRenderers[i].sprite;
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Swap();
        }
    }

    public void Swap()
    {
        if (!showingDefaults)
        {
            // Restore Default Sprites
            for (int i = 0; i < childSpriteRenderers.Length; i++)
            {
                if (childSpriteRenderers[i] != null && defaultSprites.Length > 0)
                {
                    childSpriteRenderers[i].sprite = defaultSprites[i];
                }
            }
            showingDefaults = true;
        }
        else if (showingDefaults)
        {
            // Assign New Sprites
            for (int i = 0; i < childSpriteRenderers.Length; i++)
            {
                // An empty newSprites leaves every renderer unchanged but still flips the state
                // flag.
                if (childSpriteRenderers[i] != null && newSprites.Length > 0)
                {
                    // newSprites wraps by index: with 3 renderers and 2 new sprites, the renderers
                    // get sprites 0, 1, 0.
                    childSpriteRenderers[i].sprite = newSprites[i % newSprites.Length];
                }
            }
            showingDefaults = false;
        }
    }
}
