/*
 * Replaces a destroyed mech with a ragdoll in the same pose. It spawns the Ragdoll prefab at the
 * mech's transform, gives the ragdoll's skinned mesh the mech's material with the burning glow set
 * to zero, copies the rig pose and then runs the base destroy.
 */
using UnityEngine;

public class MechDestroyable : Destroyable
{
    private static readonly int BurningGlow = Shader.PropertyToID("_BurningGlow");
    
    public GameObject Ragdoll;
    public Transform MechRigRoot;
    public SkinnedMeshRenderer MeshRenderer;

    public override void SpawnEffectAndDestroySelf(bool shouldKillPlayer = true)
    {
        GameObject ragdoll = Instantiate(Ragdoll, transform.position, transform.rotation);
        SkinnedMeshRenderer mesh = ragdoll.GetComponentInChildren<SkinnedMeshRenderer>();

        mesh.material = MeshRenderer.sharedMaterial;
        mesh.material.SetFloat(BurningGlow, 0);
        // The root is matched in world space. The recursion then copies each child in local space
        // and pairs bones by child index, so the ragdoll and MechRigRoot hierarchies need the same
        // child order and counts.
        ConfigureRagdollPosition(MechRigRoot, ragdoll.transform, false);

        base.SpawnEffectAndDestroySelf(shouldKillPlayer);
    }

    private void ConfigureRagdollPosition(Transform reference, Transform ragdollPart, bool localTransform)
    {
        if (localTransform)
        {
            ragdollPart.localPosition = reference.localPosition;
            ragdollPart.localRotation = reference.localRotation;
        }
        else
        {
            ragdollPart.position = reference.position;
            ragdollPart.rotation = reference.rotation;
        }

        for (int i = 0; i < ragdollPart.childCount; i++)
        {
            Transform geoPart = reference.GetChild(i);
            Transform ragdollChild = ragdollPart.GetChild(i);

            if (geoPart != null && ragdollChild != null)
            {
                ConfigureRagdollPosition(geoPart, ragdollChild, true);
            }
        }
    }
}
