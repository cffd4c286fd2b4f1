using UnityEngine;

/// <summary>
/// A bolt of lightning from where it is made to a target that it follows while it fades out.
/// </summary>
public class DynamicLightningLine : LightningPointToPoint
{
    private Transform _target;

    public void Init(Transform target)
    {
        _target = target;
        Init(transform.position, target.position);
    }

    protected override void Update()
    {
        if (_target != null)
        {
            Line.SetPosition(1, _target.position);
        }

        base.Update();
    }
}
