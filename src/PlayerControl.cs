using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the player (tagged Player) from the Horizontal axis, jumps while grounded, drops through
/// one-way platforms, and counts the keys picked up. Nothing reacts while GameInputLock is locked.
///
/// The key count lives in SaveManager's current slot, so it is saved with the next checkpoint and
/// comes back when the slot is continued.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerControl : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float jumpSpeed = 10f;

    /// <summary>How long a one-way platform's collider stays off while the player drops through.</summary>
    [SerializeField] private float dropThroughTime = 0.5f;

    private Rigidbody2D body;
    private int keys;

    /// <summary>Solid colliders the player is touching right now.</summary>
    private readonly List<Collider2D> contacts = new List<Collider2D>();

    /// <summary>True while the player touches a solid (not trigger) collider.</summary>
    public bool IsGrounded => contacts.Count > 0;

    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        // A continued slot brings back the keys picked up before its last save.
        SlotData data = SaveManager.Instance.CurrentSlotData;
        if (data != null) keys = data.keys;
    }

    void Update()
    {
        if (GameInputLock.IsLocked)
        {
            body.linearVelocity = new Vector2(0f, body.linearVelocity.y);
            return;
        }

        float move = Input.GetAxisRaw("Horizontal");
        body.linearVelocity = new Vector2(move * moveSpeed, body.linearVelocity.y);
        if (move != 0f)
        {
            // The sign of localScale.x is the way the player faces.
            Vector3 scale = transform.localScale;
            scale.x = Mathf.Sign(move) * Mathf.Abs(scale.x);
            transform.localScale = scale;
        }

        if (IsGrounded && (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton0)))
            body.linearVelocity = new Vector2(body.linearVelocity.x, jumpSpeed);

        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            Collider2D platform = contacts.Find(c => c.GetComponent<PlatformEffector2D>() != null);
            if (platform != null) StartCoroutine(DropThrough(platform));
        }
    }

    IEnumerator DropThrough(Collider2D platform)
    {
        contacts.Remove(platform);
        platform.enabled = false;
        yield return new WaitForSeconds(dropThroughTime);
        platform.enabled = true;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!collision.collider.isTrigger && !contacts.Contains(collision.collider))
            contacts.Add(collision.collider);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        contacts.Remove(collision.collider);
    }

    /// <summary>The number of keys the player holds.</summary>
    public int CheckKeys()
    {
        return keys;
    }

    /// <summary>Adds one key, kept in the current slot when one is loaded.</summary>
    public void UpdateKeys()
    {
        keys++;
        SlotData data = SaveManager.Instance.CurrentSlotData;
        if (data != null) data.keys = keys;
    }
}
