/*
 * Drives a third-person orbit camera built as a rig holding a Pivot, raised by pivotHeight, which
 * holds a CamSlot pulled back by slotOffset. UpdateCam follows the target, adds yaw and clamped
 * pitch from the UI rotate input, slerps the rig and pivot toward them, then ProtectFromCollision
 * pulls CamSlot in front of any geometry between pivot and camera. SetTarget snaps the angles to
 * the new target's facing. After the target is cleared, the rig stays at the last recorded point.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class CameraOrbit : BaseObj
    {
        [SerializeField]
        private float pivotHeight = 4f;
        [SerializeField]
        private float slotOffset = 7f;
        [SerializeField]
        private float startVertical = -20f;
        [SerializeField]
        private float startHorizontal = 0;
        /// <summary>
        /// Pitch limits in degrees, with x as the minimum and y as the maximum.
        /// </summary>
        [SerializeField]
        private Vector2 rangeVertical = new Vector2(-70, 30);
        [SerializeField]
        private float smoothTurning = 10f;
        /// <summary>
        /// SmoothDamp time for pulling the camera in when blocked; returnTime is the slower easing
        /// back out.
        /// </summary>
        [SerializeField]
        private float clipMoveTime = 0.05f;
        [SerializeField]
        private float returnTime = 0.2f;
        /// <summary>
        /// Radius of both the overlap test and the sphere cast.
        /// </summary>
        [SerializeField]
        private float sphereCast = 0.1f;
        /// <summary>
        /// The nearest the camera slot may come to the pivot.
        /// </summary>
        [SerializeField]
        private float closestDistance = 0.5f;
        [SerializeField]
        private LayerMask ignoreLayers;

        private bool inited;
        public Transform target;
        /// <summary>
        /// Where the rig stays while there is no target.
        /// </summary>
        private Vector3 staticPoint;
        private Transform pivot;
        private Transform camSlot;
        private float horizontal;
        private float vertical;
        private Quaternion transformRot;
        private Quaternion pivotRot;
        private float slotDistance;
        private float slotMoveVelocity;

        /// <summary>
        /// Preallocated buffers of 32 for the NonAlloc physics queries; results past 32 are
        /// dropped.
        /// </summary>
        private Collider[] overlaps;
        private RaycastHit[] hits;
        private Ray ray = new Ray();

        public Transform Target
        {
            get { return target; }
        }
        public Transform Pivot
        {
            get { return pivot; }
        }
        public Transform CamSlot
        {
            get { return camSlot; }
        }

        public float PivotHeight
        {
            get { return pivotHeight; }
        }
        public float SlotOffset
        {
            get { return slotOffset; }
        }
        public void SetSlotOffset(float offset) => slotOffset = offset;
        public float SlotDistance
        {
            get { return slotDistance; }
        }

        public float Horizontal
        {
            get { return horizontal; }
        }
        public float Vertical
        {
            get { return vertical; }
        }

        public bool Protecting { get; private set; }

        /// <summary>
        /// The inited guard builds the rig only once, even if the object is spawned again.
        /// </summary>
        protected override void OnSpawn()
        {
            if (inited) return;

            transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);

            pivot = new GameObject("Pivot").transform;
            pivot.SetParent(transform, false);

            camSlot = new GameObject("CamSlot").transform;
            camSlot.SetParent(pivot, false);

            overlaps = new Collider[32];
            hits = new RaycastHit[32];
            inited = true;
        }
        /// <summary>
        /// If there was a previous target, the rig is first rebuilt at that target and its position
        /// stored as staticPoint, so clearing the target leaves the camera there. A new target is
        /// snapped to without smoothing. For example, a target with yaw 90 and pitch 0 gives
        /// horizontal 90 and vertical -20, so the pivot tilts 20° about X.
        /// </summary>
        public void SetTarget(Transform _target)
        {
            if (target != null)
            {
                staticPoint = target.position;
                transform.position = staticPoint;
                pivot.localPosition = Vector3.up * pivotHeight;
                camSlot.localPosition = -Vector3.forward * slotOffset;
                slotDistance = slotOffset;
                transformRot = Quaternion.Euler(0f, horizontal, 0f);
                pivotRot = Quaternion.Euler(-vertical, 0f, 0f);
                transform.localRotation = transformRot;
                pivot.localRotation = pivotRot;
            }

            target = _target;
            if (target == null) return;
            transform.position = target.position;
            pivot.localPosition = Vector3.up * pivotHeight;
            camSlot.localPosition = -Vector3.forward * slotOffset;
            slotDistance = slotOffset;

            horizontal = target.rotation.eulerAngles.y + startHorizontal;
            vertical = -target.rotation.eulerAngles.x + startVertical;

            transformRot = Quaternion.Euler(0, horizontal, 0);
            pivotRot = Quaternion.Euler(-vertical, 0, 0);
            transform.localRotation = transformRot;
            pivot.localRotation = pivotRot;
        }
        /// <summary>
        /// A public method rather than a Unity callback, so the rig moves only when this is called.
        /// </summary>
        public void UpdateCam()
        {
            transform.position = target == null ? staticPoint : target.position;

            pivot.localPosition = Vector3.up * pivotHeight;
            camSlot.localPosition = -Vector3.forward * slotOffset;

            horizontal += Boot.UIRoot.Rotate.Rotate.x;
            // Yaw accumulates without bounds, while pitch stays inside rangeVertical.
            vertical = Mathf.Clamp(vertical + Boot.UIRoot.Rotate.Rotate.y, rangeVertical.x, rangeVertical.y);

            transformRot = Quaternion.Euler(0f, horizontal, 0f);
            pivotRot = Quaternion.Euler(-vertical, 0f, 0f);

            // Slerping at smoothTurning times deltaTime makes the rig lag behind the input.
            transform.localRotation = Quaternion.Slerp(transform.localRotation, transformRot, smoothTurning * Time.deltaTime);
            pivot.localRotation = Quaternion.Slerp(pivot.localRotation, pivotRot, smoothTurning * Time.deltaTime);

            ProtectFromCollision();
        }

        /// <summary>
        /// The ray runs backward from just in front of the pivot toward the full offset mx. When
        /// that starting sphere already overlaps something, a sphere cast would miss colliders it
        /// starts inside, so a thin ray from further forward is used instead.
        /// </summary>
        private void ProtectFromCollision()
        {
            float mx = camSlot.localPosition.magnitude;
            float mn = mx;

            ray.origin = pivot.position + pivot.forward * sphereCast;
            ray.direction = -pivot.forward;

            var cols = Physics.OverlapSphereNonAlloc(ray.origin, sphereCast, overlaps, ~ignoreLayers, QueryTriggerInteraction.Ignore) > 0;

            int cnt;

            if (cols)
            {
                ray.origin += pivot.forward * sphereCast;
                cnt = Physics.RaycastNonAlloc(ray, hits, mx - sphereCast, ~ignoreLayers, QueryTriggerInteraction.Ignore);
            }
            else
                cnt = Physics.SphereCastNonAlloc(ray, sphereCast, hits, mx + sphereCast, ~ignoreLayers, QueryTriggerInteraction.Ignore);

            Protecting = cnt > 0;

            if(Protecting)
            {
                // NonAlloc results are unordered; sorting puts the nearest hit first.
                Utils.SortHitsByDistance(hits, cnt);
                // Gives the hit's distance behind the pivot; for example, a wall 3 m back gives 3.
                mn = -pivot.InverseTransformPoint(hits[0].point).z;
            }

            if (Protecting) Debug.DrawRay(ray.origin, -pivot.forward * (mn + sphereCast), Color.red);

            // Moving in uses clipMoveTime and moving out uses returnTime. With no hit, the target
            // distance stays mx, so the camera eases back to full offset, and the clamp keeps it
            // between closestDistance and mx.
            slotDistance = Mathf.SmoothDamp(slotDistance, mn, ref slotMoveVelocity, slotDistance > mn ? clipMoveTime : returnTime);
            slotDistance = Mathf.Clamp(slotDistance, closestDistance, mx);
            camSlot.localPosition = -Vector3.forward * slotDistance;
        }
    }
}
