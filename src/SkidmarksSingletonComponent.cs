/*
 * Collects skidmark stamps each frame in a fixed pool of 256 reused records. LateUpdate hands the
 * pool to a TireCamera and restarts the fill index. The array is shared by reference, so the
 * camera reads these same records and zeroes their intensity after drawing. The component also
 * maps normalized positions into a 256-by-256 array of interactive surface flags.
 */
using UnityEngine;

public class SkidmarksSingletonComponent : MonoSingleton<SkidmarksSingletonComponent>
{
    public TireCamera TireCamera;
    private SkidmarkData[] _skidmarkArray;
    private int _skidmarkIndex;
    private Texture2D _blackTexture;
    private bool[] _interactiveSurface;

    private void Start()
    {
        _skidmarkArray = new SkidmarkData[256];
        for (int i = 0; i < _skidmarkArray.Length; i++)
        {
            _skidmarkArray[i] = new SkidmarkData(0, 0, 0, 0, 1, null);
        }
    }

    private void LateUpdate()
    {
        WriteAllToCamera();
        if (Input.GetKeyDown(KeyCode.F5))
        {
            TireCamera.ClearCurrentTexture();
        }
    }

    public RenderTexture GetCurrentGroundRenderTexture()
    {
        return TireCamera.CurrentRenderTexture;
    }

    public void SetInteractiveSurface(bool[] surfaceArray)
    {
        _interactiveSurface = surfaceArray;
    }

    public bool GetInteractiveSurface(Vector2 position)
    {
        int index = FindIndexWithXY(position.x, position.y, 256, 256);
        return _interactiveSurface[index];
    }

    /// <summary>
    /// Row-major index for a normalized 0..1 position. For example, x 0.5 and y 0.25 on a
    /// 256-by-256 grid give 128 + 64 * 256 = 16512.
    /// </summary>
    private int FindIndexWithXY(float x, float y, int width, int height)
    {
        float columnGap = width * x;
        float rowGap = Mathf.FloorToInt(height * y) * width;
        return Mathf.FloorToInt(columnGap + rowGap);
    }

    private void WriteAllToCamera()
    {
        TireCamera.SetSkidArray(_skidmarkArray);
        _skidmarkIndex = 0;
    }

    public Color GetPixelAtUv(Vector2 uv)
    {
        return TireCamera.GetPixelAtUv(uv);
    }

    public void AddSkidmark(float posX, float posY, float intensity, float rotation, float scale, Material markMaterial)
    {
        // Stamps beyond 256 in one frame are dropped until the next LateUpdate resets the index.
        if (_skidmarkIndex < _skidmarkArray.Length)
        {
            _skidmarkArray[_skidmarkIndex].posX = posX;
            _skidmarkArray[_skidmarkIndex].posY = posY;
            _skidmarkArray[_skidmarkIndex].intensity = intensity;
            _skidmarkArray[_skidmarkIndex].rotation = rotation;
            _skidmarkArray[_skidmarkIndex].markMaterial = markMaterial;
            _skidmarkArray[_skidmarkIndex].scale = scale;
            _skidmarkIndex += 1;
        }
    }

    public void WriteLineToRenderTexture(Vector2 pos1, Vector2 pos2, float intensity, float rotation, float scale, int count, Material markMaterial)
    { 
        for (int i = 0; i < count; i++)
        {
            // The ratio i/count never reaches 1, so pos2 itself is not stamped. A count of 4 gives
            // ratios 0, 0.25, 0.5 and 0.75.
            float ratio = (float)i/(float)count;
            float newX = Mathf.Lerp(pos1.x, pos2.x, ratio);
            float newY = Mathf.Lerp(pos1.y, pos2.y, ratio);
            AddSkidmark(newX, newY, intensity, rotation, scale, markMaterial);
        }
    }
}
