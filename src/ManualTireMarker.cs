/*
 * While MarkStrength is positive, casts a short ray down from the tire and stamps skid marks at
 * the hit's texture coordinate through TireCamera: one mark at the start of a streak, then a
 * joined line from the previous point.
 */
using UnityEngine;

public class ManualTireMarker : MonoBehaviour
{
    public float MarkStrength;
    public Material[] SkidmarkMaterials;
    public TireCameraMarketing TireCamera;

    private bool _skiddedLastFrame;
    private Vector2 _lastSkidPoint;

    private void Update()
    {
        // Only write skids down if we are told to.
        if (MarkStrength <= 0f)
        {
            _skiddedLastFrame = false;
            return;
        }

        // Cast a ray to check for a surface beneath the tire.
        var ray = new Ray(transform.position, Vector3.down);
        if (Physics.Raycast(ray, out RaycastHit hit, 1f))
        {
            // Getting the skid texture position is super easy thanks to textureCoord
            var posX = hit.textureCoord.x;
            var posY = hit.textureCoord.y;

            Debug.DrawLine(ray.origin, hit.point, Color.red);

            var intensity = MarkStrength * 0.02f;
            var rotation = Quaternion.LookRotation(transform.forward, Vector3.up);

            // Example: MarkStrength 25 gives intensity 0.5; with 5 materials, round(4 × 0.5) = 2,
            // and strengths above 50 stay on the last material.
            var materialIndex = Mathf.Clamp(Mathf.RoundToInt((SkidmarkMaterials.Length - 1) * intensity), 0, SkidmarkMaterials.Length - 1);
            if (_skiddedLastFrame)
            {
                TireCamera.WriteLineToRenderTexture(_lastSkidPoint, hit.textureCoord, intensity, rotation.eulerAngles.y, 1f, 3, SkidmarkMaterials[materialIndex]);
            }
            else
            {
                TireCamera.AddSkidmark(posX, posY, intensity, rotation.eulerAngles.y, 1f, SkidmarkMaterials[materialIndex]);
            }

            _skiddedLastFrame = true;
            _lastSkidPoint = hit.textureCoord;
        }
        else
        {
            // Resetting on a miss keeps the next hit from drawing a line across the gap.
            _skiddedLastFrame = false;
        }
    }
}
