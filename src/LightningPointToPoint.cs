using UnityEngine;

/// <summary>
/// A bolt of lightning between two points, drawn by the object's LineRenderer, that fades out and goes.
/// </summary>
public class LightningPointToPoint : MonoBehaviour
{
    public float Lifetime = 0.5f;

    protected LineRenderer Line;

    private float _age;

    public void Init(Vector3 from, Vector3 to)
    {
        Line = GetComponent<LineRenderer>();
        Line.positionCount = 2;
        Line.SetPosition(0, from);
        Line.SetPosition(1, to);
    }

    protected virtual void Update()
    {
        _age += Time.deltaTime;
        Line.widthMultiplier = Mathf.Clamp01(1f - _age / Lifetime);

        if (_age >= Lifetime)
        {
            Destroy(gameObject);
        }
    }
}
