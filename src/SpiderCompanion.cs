using UnityEngine;

/// <summary>
/// The spider companion (tagged Spider, with a collider so it can bump things such as the tree).
/// Hidden until the spider jar unlocks it; the unlock is static, so it lasts across scene loads
/// until the main menu calls <see cref="ResetUnlockState"/>. While shown it follows the player,
/// and the send key sends it ahead the way the player faces, up to sendRange, after which it comes
/// back by itself.
/// </summary>
public class SpiderCompanion : MonoBehaviour
{
    /// <summary>The spider of the loaded scene.</summary>
    public static SpiderCompanion Instance { get; private set; }

    private static bool unlocked;

    [Header("Follow")]
    [SerializeField] private Vector3 followOffset = new Vector3(-1f, 0.5f, 0f);
    [SerializeField] private float followSpeed = 5f;

    [Header("Send")]
    [SerializeField] private float sendSpeed = 8f;
    [SerializeField] private float sendRange = 6f;
    public KeyCode sendKey = KeyCode.Q;
    public KeyCode sendButton = KeyCode.JoystickButton2;

    private Transform player;
    private bool isSent;
    private float sendDirection;
    private Vector3 sendStart;

    /// <summary>Locks the spider again; the main menu calls this each time it loads.</summary>
    public static void ResetUnlockState()
    {
        unlocked = false;
    }

    void Awake()
    {
        Instance = this;
        // A level's spider stays hidden until the jar has unlocked it.
        if (!unlocked) gameObject.SetActive(false);
    }

    void Update()
    {
        if (Player() == null) return;

        if (!isSent && !GameInputLock.IsLocked && (Input.GetKeyDown(sendKey) || Input.GetKeyDown(sendButton)))
        {
            isSent = true;
            sendDirection = Mathf.Sign(player.localScale.x);
            sendStart = transform.position;
        }

        if (isSent)
        {
            transform.position += Vector3.right * (sendDirection * sendSpeed * Time.deltaTime);
            // Past its range it stops being sent and eases back to the player below.
            if (Mathf.Abs(transform.position.x - sendStart.x) < sendRange) return;
            isSent = false;
        }

        transform.position = Vector3.Lerp(transform.position, player.position + followOffset, followSpeed * Time.deltaTime);
    }

    /// <summary>Marks the spider unlocked; with autoSpawn it shows beside the player now, else from the next scene on.</summary>
    public void Unlock(bool autoSpawn)
    {
        unlocked = true;
        if (!autoSpawn) return;
        gameObject.SetActive(true);
        Recall();
    }

    /// <summary>Brings the spider back before the scene changes.</summary>
    public void PrepareForSceneChange()
    {
        Recall();
    }

    /// <summary>Stops the spider and puts it beside the player. TreePuzzle finds it by reflection.</summary>
    private void Recall()
    {
        isSent = false;
        if (Player() != null) transform.position = player.position + followOffset;
    }

    private Transform Player()
    {
        if (player == null)
        {
            PlayerControl control = FindFirstObjectByType<PlayerControl>();
            if (control != null) player = control.transform;
        }
        return player;
    }
}
