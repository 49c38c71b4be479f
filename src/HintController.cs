/*
 * Shows this hint through HintSystemUI when the player enters the trigger, but only after the
 * player has once been more than 20 units right of hintPoint.
 */
using System.Collections;
using UnityEngine;

public class HintController : MonoBehaviour
{
    [SerializeField] private Transform playerPos;
    private bool isUnlocked;
    [SerializeField] private Transform hintPoint;
    [SerializeField] private string hint;

    void Awake()
    {
        isUnlocked = false;
    }
    private void Start()
    {
        Debug.Log(hintPoint.ToString());
        StartCoroutine(CheckUnlockRoutine());
    }
    IEnumerator CheckUnlockRoutine()
    {
        // Runs the distance check once per frame until it succeeds, then the coroutine ends;
        // nothing resets isUnlocked afterwards.
        while (!isUnlocked)
        {
            if (playerPos.position.x - hintPoint.position.x > 20f)
            {
                isUnlocked = true;
            }
            yield return null;
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Entries before unlocking are ignored and are not replayed once unlocked.
        if (isUnlocked && other.CompareTag("Player"))
        {
            HintSystemUI.Instance.ShowHint(hintPoint, hint);
        }
    }
}
