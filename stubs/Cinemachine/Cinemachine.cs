// Stand-in for Cinemachine 2.x: the brain on the camera, virtual cameras (a plain one posed by its transform and
// the mixing camera that blends its child cameras by weight), extensions called with the camera state at each
// stage of a camera's pipeline, and the target group's list of targets. Nothing is framed or composed: a virtual
// camera's raw state is its transform's pose; the brain, each LateUpdate, updates the live virtual camera and puts
// the camera on its corrected state.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public static class CinemachineCore
    {
        public enum Stage
        {
            Body,
            Aim,
            Noise,
            Finalize
        }
    }

    public struct CameraState
    {
        public Vector3 RawPosition;
        public Quaternion RawOrientation;
        public Vector3 PositionCorrection;
        public Quaternion OrientationCorrection;

        internal static CameraState At(Vector3 position, Quaternion orientation)
        {
            return new CameraState
            {
                RawPosition = position,
                RawOrientation = orientation,
                PositionCorrection = Vector3.zero,
                OrientationCorrection = Quaternion.identity
            };
        }

        public Vector3 FinalPosition
        {
            get { return RawPosition + PositionCorrection; }
        }

        public Quaternion FinalOrientation
        {
            get { return RawOrientation * OrientationCorrection; }
        }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        [System.NonSerialized] private List<CinemachineExtension> _extensions = new List<CinemachineExtension>();

        internal CameraState State;

        internal void AddExtension(CinemachineExtension extension)
        {
            if (!_extensions.Contains(extension)) _extensions.Add(extension);
        }

        internal void RemoveExtension(CinemachineExtension extension)
        {
            _extensions.Remove(extension);
        }

        /// <summary>Works out State for this frame.</summary>
        internal abstract void UpdateCameraState(float deltaTime);

        protected void InvokePostPipelineStageCallback(CinemachineCore.Stage stage, float deltaTime)
        {
            foreach (CinemachineExtension extension in _extensions.ToArray())
            {
                if (extension != null && extension.enabled) extension.InvokePostPipelineStageCallback(this, stage, ref State, deltaTime);
            }
        }
    }

    /// <summary>A virtual camera with nothing in its body or aim: its state is its transform's pose.</summary>
    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        internal override void UpdateCameraState(float deltaTime)
        {
            State = CameraState.At(transform.position, transform.rotation);
            InvokePostPipelineStageCallback(CinemachineCore.Stage.Body, deltaTime);
            InvokePostPipelineStageCallback(CinemachineCore.Stage.Aim, deltaTime);
            InvokePostPipelineStageCallback(CinemachineCore.Stage.Noise, deltaTime);
            InvokePostPipelineStageCallback(CinemachineCore.Stage.Finalize, deltaTime);
        }
    }

    /// <summary>Blends the final states of its active child cameras, the first by m_Weight0 and so on.</summary>
    public class CinemachineMixingCamera : CinemachineVirtualCameraBase
    {
        public float m_Weight0 = 0.5f;
        public float m_Weight1 = 0.5f;
        public float m_Weight2 = 0.5f;
        public float m_Weight3 = 0.5f;

        internal override void UpdateCameraState(float deltaTime)
        {
            float[] weights = { m_Weight0, m_Weight1, m_Weight2, m_Weight3 };
            State = CameraState.At(transform.position, transform.rotation);
            float total = 0f;
            int index = 0;
            foreach (Transform child in transform)
            {
                CinemachineVirtualCameraBase vcam = child.GetComponent<CinemachineVirtualCameraBase>();
                if (vcam == null || !vcam.enabled || !vcam.gameObject.activeInHierarchy || index >= weights.Length) continue;
                float weight = weights[index++];
                if (weight <= 0f) continue;
                vcam.UpdateCameraState(deltaTime);
                total += weight;
                float blend = weight / total;
                State = CameraState.At(
                    Vector3.Lerp(State.FinalPosition, vcam.State.FinalPosition, blend),
                    Quaternion.Slerp(State.FinalOrientation, vcam.State.FinalOrientation, blend));
            }
            InvokePostPipelineStageCallback(CinemachineCore.Stage.Finalize, deltaTime);
        }
    }

    public abstract class CinemachineExtension : MonoBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera { get; private set; }

        protected virtual void Awake()
        {
            VirtualCamera = GetComponent<CinemachineVirtualCameraBase>();
            if (VirtualCamera != null) VirtualCamera.AddExtension(this);
        }

        protected virtual void OnDestroy()
        {
            if (VirtualCamera != null) VirtualCamera.RemoveExtension(this);
        }

        internal void InvokePostPipelineStageCallback(
            CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            PostPipelineStageCallback(vcam, stage, ref state, deltaTime);
        }

        protected abstract void PostPipelineStageCallback(
            CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime);
    }

    /// <summary>The list of targets a group camera would frame.</summary>
    public class CinemachineTargetGroup : MonoBehaviour
    {
        [System.Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];
    }

    /// <summary>
    /// On the camera: each LateUpdate the live virtual camera (the first active one that is no other camera's
    /// child) works out its state, and the camera takes its corrected pose.
    /// </summary>
    public class CinemachineBrain : MonoBehaviour
    {
        private void LateUpdate()
        {
            CinemachineVirtualCameraBase live = Object.FindObjectsOfType<CinemachineVirtualCameraBase>()
                .FirstOrDefault(v => v.enabled && (v.transform.parent == null || v.transform.parent.GetComponentInParent<CinemachineVirtualCameraBase>() == null));
            if (live == null) return;
            live.UpdateCameraState(Time.deltaTime);
            transform.position = live.State.FinalPosition;
            transform.rotation = live.State.FinalOrientation;
        }
    }
}
