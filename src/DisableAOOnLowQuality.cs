/*
 * At quality levels 0 and 1, turns ambient occlusion off in this object's post-process volume
 * profile by overriding its enabled setting.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class DisableAoOnLowQuality : MonoBehaviour
{
    private PostProcessVolume _postVolume;

    private void Start()
    {
        if (QualitySettings.GetQualityLevel() <= 1)
        {
            _postVolume = GetComponent<PostProcessVolume>();
            _postVolume.profile.TryGetSettings(out AmbientOcclusion ao);
            ao.enabled.Override(false);
        }
    }
}
