/*
 * Data that PuzzleTerminal.WinToast passes to the collectible UI: name, text, sprite and sound
 * settings.
 */
using UnityEngine;
using UnityEngine.TextCore;

public class Collectible : MonoBehaviour
{
    public string itemName;
    public string description;
    public Sprite displaySprite;

    public AudioClip pickupSound;
    public float pickupVolume;
    public float pickupPitch;
}
