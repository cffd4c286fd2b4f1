/*
 * Plays the attached Animation once Delay seconds after Start by using a one-shot Invoke.
 */
using UnityEngine;

public class DelayedAnimationStart : MonoBehaviour
{
    public float Delay;
    private Animation _animation;
    
    private void Start()
    {
        _animation = GetComponent<Animation>();
        Invoke(nameof(StartAnimation), Delay);
    }

    private void StartAnimation()
    {
        _animation.Play();
    }
}
