/*
 * Holds three float levels that anyone can read but only this class sets, on an object that must
 * have an AudioSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceListener : MonoBehaviour {
    public float Low { get; private set; }
    public float Mid { get; private set; }
    public float High { get; private set; }
}
