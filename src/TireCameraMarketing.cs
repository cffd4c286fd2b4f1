/*
 * Owns an orthographic camera that accumulates skid marks in its own render texture, which it
 * binds to a renderer material's "_Skidmarks" texture. Marks queued by AddSkidmark or
 * WriteLineToRenderTexture during the frame fill a fixed pool of 256 entries; LateUpdate publishes
 * the pool to SkidmarkData and rewinds the write index, and OnPostRender draws each queued mark as
 * a mesh and zeroes its intensity. The camera never clears, so marks persist until
 * ClearCurrentTexture requests a clear blit.
 */
using UnityEngine;

public class TireCameraMarketing : MonoBehaviour
{
    public Material FadeSkidmarkMaterial;
    public Material ClearSkidmarkMaterial;

    public Renderer RendererToSetRenderTextureOn;
    public int RendererMaterialIndex;

    public Mesh mesh;
    public SkidmarkData[] SkidmarkData;
    public Texture2D fadeTexture;

    SkidmarkData[] _skidmarkArray;
    private int _skidmarkIndex;

    private SceneSingletonComponent _sceneSingleton;

    private Camera _thisCamera;
    private float _orthoSize;

    private bool _fadeTires;
    private bool _clearTires;

    private RenderTexture _groundRenderTexture;

    // Start is called before the first frame update
    void Start()
    {
        // Entries start at intensity 0, so the draw loop stops at once until marks are queued;
        // marks beyond 256 in one frame are dropped.
        _skidmarkArray = new SkidmarkData[256];
        for (int i = 0; i < _skidmarkArray.Length; i++)
        {
            _skidmarkArray[i] = new SkidmarkData(0, 0, 0, 0, 1, null);
        }

        _thisCamera = GetComponent<Camera>();
        _thisCamera.aspect = 1f;
        _thisCamera.clearFlags = CameraClearFlags.Nothing;
        _orthoSize = _thisCamera.orthographicSize;

        // Copies the assigned target texture's settings into a private texture with point
        // filtering.
        _groundRenderTexture = new RenderTexture(_thisCamera.targetTexture)
        {
            filterMode = FilterMode.Point
        };
        _thisCamera.targetTexture = _groundRenderTexture;

        // Making the texture active first points the clear blit at it.
        RenderTexture.active = _groundRenderTexture;
        Graphics.Blit(fadeTexture, ClearSkidmarkMaterial);

        RendererToSetRenderTextureOn.materials[RendererMaterialIndex].SetTexture("_Skidmarks", _groundRenderTexture);
    }

    public void AddSkidmark(float posX, float posY, float intensity, float rotation, float scale, Material markMaterial)
    {
        if (_skidmarkIndex < _skidmarkArray.Length)
        {
            _skidmarkArray[_skidmarkIndex].posX = posX;
            _skidmarkArray[_skidmarkIndex].posY = posY;
            _skidmarkArray[_skidmarkIndex].intensity = intensity;
            _skidmarkArray[_skidmarkIndex].rotation = rotation;
            _skidmarkArray[_skidmarkIndex].markMaterial = markMaterial;
            _skidmarkArray[_skidmarkIndex].scale = scale;
            _skidmarkIndex++;
        }
    }

    public void WriteLineToRenderTexture(Vector2 pos1, Vector2 pos2, float intensity, float rotation, float scale, int count, Material markMaterial)
    {
        for (int i = 0; i < count; i++)
        {
            // Stamps sit at i/count, so pos2 itself is excluded: count 3 from x 0 to 0.3 gives 0,
            // 0.1 and 0.2.
            var time = (float)i / count;
            var xLerp = Mathf.Lerp(pos1.x, pos2.x, time);
            var yLerp = Mathf.Lerp(pos1.y, pos2.y, time);

            AddSkidmark(xLerp, yLerp, intensity, rotation, scale, markMaterial);
        }
    }

    public void ClearCurrentTexture()
    {
        _clearTires = true;
    }

    void SetSkidArray(SkidmarkData[] skidmarkInput)
    {
        this.SkidmarkData = skidmarkInput;
    }

    void LateUpdate()
    {
        WriteAllToCamera();
    }

    void WriteAllToCamera()
    {
        SetSkidArray(_skidmarkArray);
        _skidmarkIndex = 0;
    }

    public void OnPostRender()
    {
        // Clear or update tire tracks
        if (_fadeTires)
        {
            Graphics.Blit(fadeTexture, FadeSkidmarkMaterial);
            _fadeTires = false;
        }
        if (_clearTires)
        {
            Graphics.Blit(fadeTexture, ClearSkidmarkMaterial);
            _clearTires = false;
        }

        // Update skid material
        foreach (SkidmarkData skidmark in SkidmarkData)
        {
            // Entries are shared references, so the zeroing below marks them drawn; the first
            // unfilled entry ends the list.
            if (skidmark.intensity == 0)
                break;

            skidmark.markMaterial.SetPass(0);
            // Maps a 0..1 texture coordinate to ±orthoSize; with orthoSize 10, posX 0.75 becomes
            // 5.
            var xValue = (skidmark.posX * 2 - 1);
            var yValue = (skidmark.posY * 2 - 1);

            var matrix4x4 = Matrix4x4.TRS(new Vector3(xValue * _orthoSize, yValue * _orthoSize, 1), Quaternion.Euler(0, 180, skidmark.rotation),
                new Vector3(skidmark.scale, skidmark.scale, skidmark.scale));

            Graphics.DrawMeshNow(mesh, matrix4x4);

            skidmark.intensity = 0;
        }
    }
}
