/*
 * Fires the "Start" trigger on each listed animator in list order, waiting 1.75 seconds between
 * them so their animations begin staggered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HippoTiming : MonoBehaviour
{
    public List<Animator> HippoAnimators;

    private void Start()
    {
        StartCoroutine(DelayedStart());
    }

    private IEnumerator DelayedStart()
    {
        foreach (var animator in HippoAnimators)
        {
            animator.SetTrigger("Start");
            yield return new WaitForSeconds(1.75f);
        }
    }
}
