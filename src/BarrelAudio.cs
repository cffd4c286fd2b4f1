/*
 * Plays a random clip from audioClip when an impact is hard enough, scaling volume with impact
 * speed and jittering pitch around the starting pitch; a timer advanced in Update throttles how
 * often sounds can start.
 */
using UnityEngine;

public class BarrelAudio : MonoBehaviour {

	AudioSource audioSource;
	public AudioClip[] audioClip;

	private float timer;
	public float minAudioTriggerTime = 0.1f;
	public float minRelVelocity = 3f;
	public float volumeVelocityRatio = 10f;
	public float minVolume = 0.2f;
	public float randomPitchRange = 0.2f;
	float startPitch = 1f;

	// Use this for initialization
	void Start ()
    {
		audioSource = GetComponent<AudioSource>();
        timer = minAudioTriggerTime;

		startPitch = audioSource.pitch;
	}
	
	// Update is called once per frame
	void Update ()
    {
		timer += Time.deltaTime;
    }

	void OnCollisionEnter(Collision collision)
	{
		var relVelocity = collision.relativeVelocity.magnitude;

		if (timer >= minAudioTriggerTime && relVelocity >= minRelVelocity)
		{
			audioSource.pitch = startPitch + Random.Range(-randomPitchRange, randomPitchRange);
			// Example: impact 5, ratio 10 and minVolume 0.2 give 0.7; impact 9 gives 1.1, which is
			// clamped to 1.
			audioSource.volume = Mathf.Clamp01( (relVelocity / volumeVelocityRatio) + minVolume);
			audioSource.clip = audioClip[Random.Range(0, audioClip.Length)];
			audioSource.Play();

			timer = 0.0f;
		}
	}
}
