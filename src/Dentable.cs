/*
 * Deforms a car mesh when it is hit and shatters its windows. Start copies the mesh vertices and
 * compares every vertex pair to find vertices that share a position, so seams can move together.
 * SphereImpact and Impact share a 0.1 s throttle. Each scales the incoming velocity into a dent
 * strength, pushes every affected vertex along that direction and caps each vertex's total
 * displacement at MaxDentDistance. Each then writes the vertices back and recomputes normals.
 * Strong hits call BreakGlass, which picks one window from the hit direction and flags it in a
 * shader colour channel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dentable : MonoBehaviour
{
    public MeshFilter DentableMesh;
    public float MaxDentDistance;

    public float ImpactPowerMultiplier;

    public float MagnitudeForShatter = 1;
    public float SphereMagnitudeForShatter = 0.01f;

    public bool WindshieldBroken;
    public ParticleSystem WindshieldParticles;
    public bool RearBroken;
    public ParticleSystem RearParticles;
    public bool DriverBroken;
    public ParticleSystem DriverParticles;
    public bool PassengerBroken;
    public ParticleSystem PassengerParticles;

    /// <summary>
    /// Working copy of the vertices in mesh-local space, edited in place and written back after
    /// each impact.
    /// </summary>
    private Vector3[] _verts;
    /// <summary>
    /// Running displacement per vertex, used to cap each vertex at MaxDentDistance across all hits.
    /// </summary>
    private float[] _amountAlreadyDeformed;
    /// <summary>
    /// For each vertex, the indices at the same position within 0.0001 per axis, or null when it
    /// has no partner.
    /// </summary>
    private List<int>[] _sharedVerts;
    private static readonly int BrokenGlass = Shader.PropertyToID("_BrokenGlass");
    private float _timeNextDentCanHappen;
    private CarMaterialHandler _materialHandler;

    private void Start()
    {
        _materialHandler = GetComponent<CarMaterialHandler>();
        
        // Vertices are read once from sharedMesh. Impacts write through mesh, which Unity
        // duplicates for this filter on first access.
        _verts = DentableMesh.sharedMesh.vertices;
        _amountAlreadyDeformed = new float[_verts.Length];
        _sharedVerts = new List<int>[_verts.Length];

        // Compares every pair, so setup work grows with the square of the vertex count: a
        // 2,000-vertex mesh needs about four million comparisons.
        for (int i = 0; i < _verts.Length; i++)
        {
            for (int j = 0; j < _verts.Length; j++)
            {
                if (i != j && CheapOverlapCompare(_verts[i], _verts[j], 0.0001f))
                {
                    if (_sharedVerts[i] == null) _sharedVerts[i] = new List<int>();
                    _sharedVerts[i].Add(i);
                    _sharedVerts[i].Add(j);
                }
            }
        }
    }

    /// <summary>
    /// Axis-by-axis test with no square root. It returns true only if each coordinate differs by at
    /// most maxDist, so the match region is a small cube rather than a sphere.
    /// </summary>
    private bool CheapOverlapCompare(Vector3 pos1, Vector3 pos2, float maxDist)
    {
        if (Mathf.Abs(pos1.x - pos2.x) > maxDist) return false;
        if (Mathf.Abs(pos1.y - pos2.y) > maxDist) return false;
        if (Mathf.Abs(pos1.z - pos2.z) > maxDist) return false;

        return true;
    }

    public void SphereImpact(Vector3 point, Vector3 velocity, float radius, float hitMultiplier)
    {
        // Hits within 0.1 s of the previous dent are ignored. The timer is shared with Impact.
        if (_timeNextDentCanHappen > Time.time) return;
        _timeNextDentCanHappen = Time.time + 0.1f;

        // Offset from the hit point to the mesh centre. BreakGlass uses its direction to choose a
        // window.
        Vector3 impactPoint = DentableMesh.transform.position - point;
        // The dot of the centre offset with the velocity direction is clamped to 0..1, so a hit
        // moving away from the centre gives zero strength. Example: with the centre 0.5 units
        // along a velocity of 10 and both multipliers at 1, the strength is 5.
        Vector3 clampedLocalVelocity = velocity * hitMultiplier * Mathf.Clamp01(Vector3.Dot(impactPoint, velocity.normalized)) * ImpactPowerMultiplier;
        float currentMag = clampedLocalVelocity.magnitude;
        
        if (currentMag > SphereMagnitudeForShatter) BreakGlass(impactPoint, 0.200f);
        
        for (int i = 0; i < _verts.Length; i++)
        {
            if (Vector3.Distance(DentableMesh.transform.TransformPoint(_verts[i]), point) < radius)
            {
                // Caps the strength before the vertex moves: a strength of 5 with MaxDentDistance
                // 0.3 becomes 0.3.
                if (currentMag > MaxDentDistance)
                {
                    clampedLocalVelocity = clampedLocalVelocity.normalized * MaxDentDistance;
                    currentMag = MaxDentDistance;
                }
                    
                
                float dent = currentMag;
                // Limits the vertex's running total. With 0.25 already applied and a cap of 0.3,
                // this dent shrinks to 0.05, and a vertex already at the cap moves 0.
                if (_amountAlreadyDeformed[i] + dent > MaxDentDistance)
                {
                    dent = Mathf.Clamp(MaxDentDistance - _amountAlreadyDeformed[i], 0f, MaxDentDistance);
                }

                _amountAlreadyDeformed[i] += dent;
                
                // InverseTransformDirection turns the world dent direction into local space
                // without applying the transform's scale.
                _verts[i] += DentableMesh.transform.InverseTransformDirection(clampedLocalVelocity.normalized * dent);
                // Moves all coincident vertices to their common average so the seam does not
                // split.
                SealSeams(i);
            }
        }

        // Writing back once after the loop uploads the mesh and rebuilds normals only once per
        // impact.
        DentableMesh.mesh.vertices = _verts;
        DentableMesh.mesh.RecalculateNormals();
    }

    public void Impact(Collision collision, BoxCollider otherCollider, Vector3 otherVelocity, float hitMultiplier)
    {
        if (_timeNextDentCanHappen > Time.time) return;
        _timeNextDentCanHappen = Time.time + 0.1f;
        
        Vector3 halfSize = otherCollider.size / 2f;
        Vector3 avgContactPoint = CollisionUtility.AverageContactPoint(collision.contacts);
        Vector3 impactPoint = DentableMesh.transform.position - avgContactPoint;
        // Unlike SphereImpact, the dot is made absolute, so offsets along either direction of the
        // velocity count.
        Vector3 clampedLocalVelocity = otherVelocity * hitMultiplier * Mathf.Clamp01(Mathf.Abs(Vector3.Dot(impactPoint, otherVelocity.normalized))) * ImpactPowerMultiplier;
        
        // Debug lines that last 10 seconds: red along the dent direction, green straight up from
        // the contact point.
        Debug.DrawLine(avgContactPoint, avgContactPoint+clampedLocalVelocity.normalized, Color.red, 10);
        Debug.DrawLine(avgContactPoint, avgContactPoint+Vector3.up, Color.green, 10);
        
        float currentMag = clampedLocalVelocity.magnitude;
        if (currentMag > MagnitudeForShatter) BreakGlass(impactPoint, 0.707f);
        
        for (int i = 0; i < _verts.Length; i++)
        {
            Vector3 vert = DentableMesh.transform.TransformPoint(_verts[i]);
            Vector3 diff = otherCollider.transform.InverseTransformPoint(vert);
            // A vertex is dented only if it lies inside the box's world bounds and its position in
            // the box's local space is strictly inside the half extents on every axis.
            if (otherCollider.bounds.Contains(vert) && diff.x < halfSize.x && diff.x > -halfSize.x && 
                diff.y < halfSize.y && diff.y > -halfSize.y && diff.z < halfSize.z && diff.z > -halfSize.z)
            {
                if (currentMag > MaxDentDistance)
                {
                    clampedLocalVelocity = clampedLocalVelocity.normalized * MaxDentDistance;
                    currentMag = MaxDentDistance;
                }
                    
                
                float dent = currentMag;
                if (_amountAlreadyDeformed[i] + dent > MaxDentDistance)
                {
                    dent = Mathf.Clamp(MaxDentDistance - _amountAlreadyDeformed[i], 0f, MaxDentDistance);
                }

                _amountAlreadyDeformed[i] += dent;
                
                // InverseTransformVector also applies the inverse of the transform's scale to the
                // dent offset.
                _verts[i] += DentableMesh.transform.InverseTransformVector(clampedLocalVelocity.normalized * dent);
                SealSeams(i);
            }
        }

        DentableMesh.mesh.vertices = _verts;
        DentableMesh.mesh.RecalculateNormals();
    }

    /// <summary>
    /// Breaks at most one window per call, checked in the order windshield, passenger, driver,
    /// rear. Sensitivity is a dot threshold: 0.707 needs the direction within about 45 degrees of
    /// an axis, and 0.2 within about 78 degrees. Each window sets one channel of the instanced
    /// material's _BrokenGlass colour to 1: r for the windshield, a passenger, b driver, g rear.
    /// </summary>
    private void BreakGlass(Vector3 centerToHitPoint, float sensitivity)
    {
        // Once all four flags are set there is nothing left to break.
        if (WindshieldBroken && PassengerBroken && DriverBroken && RearBroken) return;

        Vector3 dir = centerToHitPoint.normalized;
        float dotForward = Vector3.Dot(dir, transform.forward);
        float dotRight = Vector3.Dot(dir, transform.right);

        if (!WindshieldBroken && dotForward < -sensitivity)
        {
            WindshieldBroken = true;
            Color brokenGlass = _materialHandler.instancedCarMaterial.GetColor(BrokenGlass);
            brokenGlass.r = 1;
            _materialHandler.instancedCarMaterial.SetColor(BrokenGlass, brokenGlass);
            WindshieldParticles.Play();
        } 
        else if (!PassengerBroken && dotRight < -sensitivity)
        {
            PassengerBroken = true;
            Color brokenGlass = _materialHandler.instancedCarMaterial.GetColor(BrokenGlass);
            brokenGlass.a = 1;
            _materialHandler.instancedCarMaterial.SetColor(BrokenGlass, brokenGlass);
            PassengerParticles.Play();
        }
        else if (!DriverBroken && dotRight > sensitivity)
        {
            DriverBroken = true;
            Color brokenGlass = _materialHandler.instancedCarMaterial.GetColor(BrokenGlass);
            brokenGlass.b = 1;
            _materialHandler.instancedCarMaterial.SetColor(BrokenGlass, brokenGlass);
            DriverParticles.Play();
        }
        else if (!RearBroken && dotForward > sensitivity)
        {
            RearBroken = true;
            Color brokenGlass = _materialHandler.instancedCarMaterial.GetColor(BrokenGlass);
            brokenGlass.g = 1;
            _materialHandler.instancedCarMaterial.SetColor(BrokenGlass, brokenGlass);
            RearParticles.Play();
        }
    }

    private void SealSeams(int index)
    {
        // Vertices with no coincident partner need no sealing.
        if (_sharedVerts[index] == null) return;
        Vector3 averagePoint = Vector3.zero;
        foreach (int sharedIndex in _sharedVerts[index])
        {
            averagePoint += _verts[sharedIndex];
        }
        averagePoint /= _sharedVerts[index].Count;
        foreach (int sharedIndex in _sharedVerts[index])
        {
            _verts[sharedIndex] = averagePoint;
        }
    }
    
    /// <summary>
    /// Signed distance scaled by the normal's length: positive on the side the normal points to,
    /// negative behind it, zero on the plane.
    /// </summary>
    public static float PointSideOfPlane (Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        Vector3 d = new Vector3(point.x - planePoint.x, point.y - planePoint.y, point.z - planePoint.z);

        return Vector3.Dot(planeNormal, d);
    }
}
