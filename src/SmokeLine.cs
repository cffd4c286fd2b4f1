/*
 * Draws a rising smoke trail behind a tracked object with a LineRenderer. Init must run first: it
 * takes the parent as the tracked object and unparents this object so the trail stays in world
 * space. Each Update lifts all points by SmokeBuoyancy, appends a point behind the object once it
 * has moved far enough, and fades the gradient's first colour key. When the object is gone or
 * inactive, the material cutoff rises instead. The object destroys itself once that key's time
 * passes 0.949.
 */
using UnityEngine;

public class SmokeLine : MonoBehaviour
{
    public int DesiredPointCount = 50;
    public float SqrDistanceBetweenPoints;
    public Gradient SmokeGradient;
    public float SmokeDissipateSpeed = 0.01f;
    public Vector3 SmokeBuoyancy = new Vector3(0, 0.09f, 0);
    
    private int _smokeTilingOffsetId = Shader.PropertyToID("_Offset");
    private int _smokeCutoffId = Shader.PropertyToID("_Cutoff");
    private float _smokeCutoff = 0.1f;
    private Color _smokeThick = new Color(0.2f, 0.2f, 0.2f);    
    private Color _smokeGone = Color.white;
    
    private Transform _trackedObject;
    private bool _trackedObjectIsDead;
    private Vector3 _lastFramePosition;
    private LineRenderer _lineRenderer;
    private GradientColorKey[] _colorKeys;
    private bool _smoking;

    public void Init()
    {
        _lineRenderer = GetComponent<LineRenderer>();
        _colorKeys = SmokeGradient.colorKeys;
        _lineRenderer.enabled = true;
        _smoking = true;
        _lastFramePosition = transform.position;
        _lineRenderer.SetPosition(0, _lastFramePosition - transform.forward * 3);
        _lineRenderer.SetPosition(1, _lastFramePosition);

        _trackedObject = transform.parent;
        transform.parent = null;
        
        _lineRenderer.material.SetFloat(_smokeTilingOffsetId, Random.Range(0f, 1f));
    }
    
    private void Update()
    {
        if (!_smoking) return;
        // Gradient.colorKeys returns a copy, so the edited array is written back and the gradient
        // reassigned each frame for the changes to show.
        SmokeGradient.colorKeys = _colorKeys;
        _lineRenderer.colorGradient = SmokeGradient;
        
        for (int i = 0; i < _lineRenderer.positionCount; i++)
        {
            _lineRenderer.SetPosition(i, _lineRenderer.GetPosition(i) + SmokeBuoyancy * Time.deltaTime);
        }

        if (!_trackedObjectIsDead && _trackedObject != null && _trackedObject.gameObject.activeSelf)
        {
            Vector3 smokePosition = _trackedObject.position - _trackedObject.forward;
            // Compares squared distances to avoid a square root. A SqrDistanceBetweenPoints of
            // 0.25 adds a point every 0.5 units.
            if (Vector3.SqrMagnitude(smokePosition - _lastFramePosition) > SqrDistanceBetweenPoints)
            {
                _lineRenderer.positionCount++;
                _lineRenderer.SetPosition(_lineRenderer.positionCount-1, smokePosition);
                _lastFramePosition = smokePosition;
            }
        }
        else
        {
            _smokeCutoff += Time.deltaTime * 0.25f;
            _lineRenderer.material.SetFloat(_smokeCutoffId, _smokeCutoff);
            // Once this flag is set, the trail never resumes tracking, even if the object becomes
            // active again.
            _trackedObjectIsDead = true;
        }

        if (_lineRenderer.positionCount < DesiredPointCount)
        {
            // Moves the key from dark grey toward white as points accumulate. At 25 of 50 points
            // it is halfway.
            _colorKeys[0].color = Color.Lerp(_smokeThick, _smokeGone, (float)_lineRenderer.positionCount / (float)DesiredPointCount);
        }
        else
        {
            // Once the trail is full, the key slides along the gradient. At the default 0.01 per
            // second, it takes about 95 s to move from time 0 past 0.949.
            _colorKeys[0].time += Time.deltaTime*SmokeDissipateSpeed;
        }

        if (_colorKeys[0].time > 0.949f)
        {
            Destroy(gameObject);
        }
    }
}
