using UnityEngine;

public class SkidmarkRTDebugger : MonoBehaviour
{
    public MeshRenderer NormalRenderer;
    public MeshRenderer MarkableRenderer;
    public int MaterialIndex;

    public bool Switchable;

    // Start is called before the first frame update
    void Start()
    {
        // Reading materials gives this renderer its own material copies, so the texture affects
        // only this renderer.
        MarkableRenderer.materials[MaterialIndex].SetTexture("_MainTex", MonoSingleton<SkidmarksSingletonComponent>.Instance.GetCurrentGroundRenderTexture());
    }

    // Update is called once per frame
    void Update()
    {
        if (Switchable && Input.GetKeyUp(KeyCode.P))
        {
            // Both renderers flip together, so they alternate only if they start in opposite
            // enabled states.
            NormalRenderer.enabled = !NormalRenderer.enabled;
            MarkableRenderer.enabled = !MarkableRenderer.enabled;
        }
    }
}
