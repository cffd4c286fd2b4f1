/*
 * Per-mech state fields with no logic. MechMaterialHandler reads Damage every frame for the
 * burning glow. CurrentAttackType starts at None.
 */
using UnityEngine;

public class MechStats : MonoBehaviour
{
    public enum AttackType
    {
        None,
        Grounded,
        Jumping,
        SlamPause
    }
    
    public bool ControlEnabled;
    public bool TransformComplete;
    public bool IsPunching;
    public bool IsStumbling;
    public bool IsTaunting;
    public AttackType CurrentAttackType = AttackType.None;
    public float BurnedAmount;
    public Vector3 StumbleForce;
    public float Damage;
    public float StumbleForceDecay;
}
