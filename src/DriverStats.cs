/*
 * Per-driver flags for flailing and punching, plus a burn amount.
 */
using UnityEngine;

public class DriverStats : MonoBehaviour
{
    public bool IsFlailing;
    public bool IsPunching;
    public float BurnedAmount;
}
