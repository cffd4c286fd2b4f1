/*
 * Renders queued skidmark stamps into a per-scene render texture with an orthographic camera that
 * never clears, so marks accumulate. Start copies the camera's target texture once for each active
 * scene and subscribes to arena-load and new-match events. An arena load switches the camera
 * target to the current scene's texture and schedules one fade blit. A new match clears every
 * texture. After each render, each stamp with positive intensity is drawn as a mesh and its
 * intensity is zeroed, so a record is drawn once until it is refilled.
 */
using UnityEngine;

public class TireCamera : MonoBehaviour
{
    public Material FadeSkidmarkMaterial;
    public Material ClearSkidmarkMaterial;
    public Mesh mesh;
    public SkidmarkData[] SkidmarkData;
    public Texture2D fadeTexture;

    public RenderTexture CurrentRenderTexture => _sceneMarksRTs[MonoSingleton<SceneSingletonComponent>.Instance.CurrentSceneIndex];

    private SceneSingletonComponent _sceneSingleton;
    private RenderTexture[] _sceneMarksRTs;
    private Camera _thisCamera;
    private float _orthoSize;
    private bool _fadeTires;
    
    private void Start()
    {
        _sceneSingleton = MonoSingleton<SceneSingletonComponent>.Instance;
        int sceneCount = _sceneSingleton.ActiveScenes.Length;
        
        _thisCamera = GetComponent<Camera>();
        // A square aspect lets x and y share the same orthographic size when stamp positions are
        // mapped.
        _thisCamera.aspect = 1;
        _thisCamera.clearFlags = CameraClearFlags.Nothing;
        _thisCamera.depthTextureMode = DepthTextureMode.None;
        _orthoSize = _thisCamera.orthographicSize;

        Singleton<EventManager>.Instance.Subscribe<ArenaLoadCompleteEvent>(LoadedNewScene);
        Singleton<EventManager>.Instance.Subscribe<StartNewMatchEvent>(ClearAllTextures);

        _sceneMarksRTs = new RenderTexture[sceneCount];
        for (int i = 0; i < _sceneMarksRTs.Length; i++)
        {
            // Each copy takes the target texture's settings, with point filtering.
            _sceneMarksRTs[i] = new RenderTexture(_thisCamera.targetTexture)
            {
                filterMode = FilterMode.Point
            };
        }
    }

    private void ClearAllTextures(StartNewMatchEvent eventDelegate)
    {
        foreach (RenderTexture renderTexture in _sceneMarksRTs)
        {
            // The blit has no destination argument, so each texture is made active before it.
            RenderTexture.active = renderTexture;
            Graphics.Blit(fadeTexture, ClearSkidmarkMaterial);
        }
    }
    
    public void ClearCurrentTexture()
    {
        RenderTexture.active = _thisCamera.targetTexture;
        Graphics.Blit(fadeTexture, ClearSkidmarkMaterial);
    }

    private void LoadedNewScene(ArenaLoadCompleteEvent eventDelegate)
    {
        _thisCamera.targetTexture = _sceneMarksRTs[_sceneSingleton.CurrentSceneIndex];
        _fadeTires = true;
    }

    public void SetSkidArray(SkidmarkData[] skidmarkInput)
    {
        SkidmarkData = skidmarkInput;
    }

    public void OnPostRender()
    {
        if (_fadeTires)
        {
            Graphics.Blit(fadeTexture, FadeSkidmarkMaterial);
            _fadeTires = false;
        }

        foreach (SkidmarkData skidmark in SkidmarkData)
        {
            if (skidmark.intensity > 0)
            {
                skidmark.markMaterial.SetPass(0);
                // Maps 0..1 to -1..1 and then to the camera's half-height. With an orthographic
                // size of 10, posX 0.75 lands at x 5.
                float x = skidmark.posX * 2 - 1;
                float y = skidmark.posY * 2 - 1;
                Matrix4x4 matrix = Matrix4x4.TRS(new Vector3(x * _orthoSize, y * _orthoSize, 1), 
                    Quaternion.Euler(0, 180, skidmark.rotation), new Vector3(skidmark.scale, skidmark.scale, skidmark.scale));
                Graphics.DrawMeshNow(mesh, matrix);
                // Zeroing marks the record as drawn, so it is skipped until AddSkidmark refills
                // it.
                skidmark.intensity = 0;
            }
        }
    }
    
    public Color GetPixelAtUv(Vector2 uv)
    {
        return Color.black;
    }
}
