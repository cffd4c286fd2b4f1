/*
 * Once at Start, sets this object's forward direction as the global shader vector LightDirection;
 * later rotation is not picked up.
 */
using UnityEngine;

public class ExtraLightingData : MonoBehaviour
{
    private static readonly int LightDirection = Shader.PropertyToID("LightDirection");

    private void Start()
    {
        Shader.SetGlobalVector(LightDirection, transform.forward);
    }
}
