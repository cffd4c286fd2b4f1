/*
 * Each frame casts a ray up to 100 units along the object's up axis against LaserableLayers,
 * stretching the line renderer and end effect to the hit point or to full length, and calling
 * Lasered on any IObjectInteraction it hits every frame.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour
{
    public LayerMask LaserableLayers;

    public LineRenderer LaserRenderer;
    public Transform LaserEndEffect;

    private void Update()
    {
        LaserRenderer.SetPosition(0, transform.position);

        // The origin sits one unit along up, so colliders nearer than that are skipped.
        var ray = new Ray(transform.position + transform.up, transform.up);
        if (Physics.Raycast(ray, out RaycastHit hit, 100f, LaserableLayers))
        {
            LaserRenderer.SetPosition(1, hit.point);
            LaserEndEffect.SetPositionAndRotation(hit.point, Quaternion.LookRotation(-ray.direction));
            hit.transform.GetComponent<IObjectInteraction>()?.Lasered();
        }
        else
        {
            LaserEndEffect.SetPositionAndRotation(ray.origin + ray.direction * 100f, Quaternion.LookRotation(-ray.direction));
            LaserRenderer.SetPosition(1, ray.origin + ray.direction * 100f);
        }
    }
}
