using UnityEngine;

/// <summary>
/// Handles gate opening logic based on the player's key count.
/// </summary>
public class GateOpen : MonoBehaviour
{
    // Animator for Open Gate animation
    private Animator gateAnim;

    // Number of keys required for the Player to be able to open gate
    [SerializeField] private int requiredKeys;

    // What sound should occur when a gate opens and when the player has insufficient keys
    [Range(0f, 1f)]
    [SerializeField] private float openVolume = 0.8f;

    /// <summary>
    /// Open and locked sounds have their own volume and pitch, so each can be tuned separately.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField] private float openPitch = 1f;

    [Range(0f, 1f)]
    [SerializeField] private float lockedVolume = 0.8f;

    [Range(0f, 1f)]
    [SerializeField] private float lockedPitch = 1f;

    [SerializeField] private AudioClip openSound;
    [SerializeField] private AudioClip lockedSound;

    // Main Collider
    private Collider2D gateCollider;

    /// <summary>
    /// Optional; a null banner only skips the messages.
    /// </summary>
    public TutorialBanner banner;

    // Start is called before the first frame update
    void Awake()
    {
        // Acquires the Animator component on the Gate Object. If you don't have one, why not? :(
        gateAnim = GetComponent<Animator>();
    }
    /// <summary>
    /// Assumes the gate has a Collider2D; without one the opening branch throws.
    /// </summary>
    void Start()
    {
        // Acquire main gate collider for disabling once gate has opened
        gateCollider = this.gameObject.GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Opening happens on a solid collision, which is why the collider must stop blocking once the
    /// gate opens.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        // Runs on every collision, not only the player's.
        Debug.Log("Collision detected with: " + other.gameObject.name);

        if (other.gameObject.CompareTag("Player"))
        {
            Debug.Log("Checking keys");
            // Acquire the number of keys from the Player, and compare it to the number required to open the gate.
            if (other.gameObject.GetComponent<PlayerControl>().CheckKeys() >= requiredKeys)
            {
                // Check if the animator component exists
                if (gateAnim != null)
                {
                    // If the "isOpen" value is true for the animator (meaning the gate is open already), then disable the collider on the gate and return. We do this extra dumb check incase the
                    // player goes out of the room and comes back, preventing further animations and noises. Maybe there is a better way to do this with trigger colliders, but I don't know.
                    if (gateAnim.GetBool("isOpen"))
                    {
                        // The gate is already open, so the collider is turned off entirely and the
                        // sound and animation do not replay.
                        gateCollider.enabled = false;
                        return;
                    }

                    // The reverse check of the one listed above.
                    if (!gateAnim.GetBool("isOpen"))
                    {
                        // Assumes an SFXManager instance exists.
                        SFXManager.Instance.PlaySFX(openSound, openVolume, openPitch);
                        // Set isOpen to true
                        gateAnim.SetBool("isOpen", true);

                        /* NOTE: I normally would use setTrigger for this, but I set the trigger with the animator
                        to go back to Empty Stateonce it is finished. Keep in mind this is branching off of the AnyState in Animator. */
                        gateAnim.SetTrigger("PlayAnim");
                        // With enough keys but no Animator, nothing happens and no banner shows.
                        banner?.Show("Nicely done, kid! Let's get outta this place!");

                        // Turn the main collider into a trigger
                        gateCollider.isTrigger = true;
                    }
                }
                
            }
            else
            {
                // If you do not have enough keys to open the gate, this will occur
                SFXManager.Instance.PlaySFX(lockedSound, lockedVolume, lockedPitch);
                // The locked sound and banner replay on every bump while the player lacks keys.
                Debug.Log("Not enough keys to open the gate.");
                banner?.Show("Looks like it is locked... Maybe there's a key somewhere?");
                
            }
        }
    }
}
