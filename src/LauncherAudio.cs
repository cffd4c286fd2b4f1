/*
 * Checks LauncherStats each frame and plays the release, reset or upgrade sound for each flag that
 * is set. It clears each flag so the sound plays once. Release and reset share one AudioSource, so
 * if both are set in the same frame the reset clip cuts off the release clip.
 */
using UnityEngine;

public class LauncherAudio : MonoBehaviour
{
    public AudioClip releaseClip;
    public AudioClip resetClip;

    public AudioSource barrelUpgrade;

    private AudioSource audioSource;
    private LauncherStats launcherStats;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        launcherStats = GetComponent<LauncherStats>();
    }

    void Update()
    {
        if (launcherStats.Release)
        {
            audioSource.clip = releaseClip;
            audioSource.Play();
            launcherStats.Release = false;
        }
        if (launcherStats.Reset)
        {
            audioSource.clip = resetClip;
            audioSource.Play();
            launcherStats.Reset = false;
        }
        if (launcherStats.Upgraded)
        {
            barrelUpgrade.Play();
            launcherStats.Upgraded = false;
        }
    }
}
