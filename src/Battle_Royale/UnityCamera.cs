/*
 * Wraps a camera, setting per-layer spherical culling distances on spawn and easing the field of
 * view toward a target each frame. The instant setters also move the target, so Update does not
 * pull the view back.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UnityCamera : BaseObj
    {
        [SerializeField]
        private Camera cam;

        [SerializeField] 
        private float[] layerDistances;

        public float FieldOfView { get { return cam.fieldOfView; } }

        public Camera Cam { get { return cam; } }

        float defaultFov;

        float fovToSmooth;
        float smoothingSpeed;

        protected override void OnSpawn()
        {
            transform.SetPositionAndRotation(Vector3.zero,Quaternion.identity);
            cam.layerCullSpherical = true;
            cam.layerCullDistances = layerDistances;
            // The field of view at spawn becomes the default that ResetFov and ResetFovSmoothly
            // return to.
            defaultFov = cam.fieldOfView;
            fovToSmooth = defaultFov;
            smoothingSpeed = 1;
        }

        protected override void OnDespawn() { ResetFov(); }

        public void ResetFov() { cam.fieldOfView = fovToSmooth = defaultFov; }

        public void SetFov(float value) { cam.fieldOfView = fovToSmooth = value; }

        public void ResetFovSmoothly(float speed) {
            fovToSmooth = defaultFov;
            smoothingSpeed = speed;
        }

        public void SetFovSmoothly(float value, float speed) {
            fovToSmooth = value;
            smoothingSpeed = speed;
        }
        void Update() {
            // Lerps by speed times frame time: with speed 1 and 0.1 s frames, each frame covers a
            // tenth of the remaining gap.
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fovToSmooth, smoothingSpeed * Time.deltaTime);
        }
    }
}
