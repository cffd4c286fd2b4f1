// Stand-in for Unity's Post Processing Stack v2: a volume, its profile and the effects' settings, as state only;
// nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>A setting with whether it overrides the profile below it.</summary>
    [System.Serializable]
    public class ParameterOverride<T>
    {
        public T value;
        public bool overrideState;

        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }
    }

    [System.Serializable]
    public sealed class BoolParameter : ParameterOverride<bool>
    {
    }

    public abstract class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter { overrideState = true, value = true };
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                if (setting is T found)
                {
                    outSetting = found;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        [System.NonSerialized] private PostProcessProfile _profile;

        /// <summary>This volume's own copy of the shared profile, made when first asked for, as the engine does.</summary>
        public PostProcessProfile profile
        {
            get
            {
                if (_profile == null && sharedProfile != null)
                {
                    _profile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    _profile.name = sharedProfile.name;
                    foreach (PostProcessEffectSettings setting in sharedProfile.settings)
                    {
                        var copy = (PostProcessEffectSettings)ScriptableObject.CreateInstance(setting.GetType());
                        copy.enabled = new BoolParameter { overrideState = setting.enabled.overrideState, value = setting.enabled.value };
                        _profile.settings.Add(copy);
                    }
                }
                return _profile;
            }
        }
    }
}
