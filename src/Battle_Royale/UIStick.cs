/*
 * On-screen joystick. A drag shows the contour and knob at the touch point, and each drag event
 * moves the knob toward the pointer, limited to the contour's radius, storing the offset as a
 * vector of length at most 1. Update copies that into Input each frame and adds ±1 for each held
 * WASD key, so keyboard and touch values add up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
    public class UIStick : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private Image contour;
        [SerializeField] private Image circle;

        RectTransform rectTransform;
        float radius;

        Vector3 start;
        Vector3 pos;
        Vector3 vec;
        Vector3 dir;
        float len;
        float val;
        Vector3 tar;
        Vector3 set;

        Vector2 drag;
        Vector2 input;

        public Vector2 Input { get { return input; } }

        protected override void OnSpawn()
        {
            rectTransform = transform as RectTransform;
            contour.gameObject.SetActive(false);
            circle.gameObject.SetActive(false);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            contour.gameObject.SetActive(true);
            circle.gameObject.SetActive(true);

            start = Utils.GetDragWorldPos(rectTransform, eventData);

            contour.transform.position = start;
            circle.transform.position = start;
            // The radius is half the contour's width and is read again at each drag start.
            radius = (contour.transform as RectTransform).rect.width / 2f;

            drag = Vector2.zero;
        }

        public void OnDrag(PointerEventData eventData)
        {
            pos = Utils.GetDragWorldPos(rectTransform, eventData);
            vec = pos - start;
            dir = vec.normalized;
            len = vec.magnitude;
            // Example: with radius 50 and the pointer 100 units right of start, len is 100, val 1,
            // tar (1,0,0) and the knob sits at start+50. With the pointer 25 right, val is 0.5 and
            // the knob sits at start+25.
            val = Mathf.Clamp01(len / radius);
            tar = dir * val;
            set = start + tar * radius;

            drag = new Vector2(tar.x, tar.y);
            circle.transform.position = set;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            contour.gameObject.SetActive(false);
            circle.gameObject.SetActive(false);
            // Resetting drag makes Input fall back to the keyboard alone once the finger lifts.
            drag = Vector2.zero;
        }

        public void Update()
        {
            // Input is not normalised and can exceed 1 per axis, e.g. a full right drag plus D
            // gives x = 2.
            input = drag;

            if (UnityEngine.Input.GetKey(KeyCode.W))
            {
                input = new Vector2(input.x, input.y + 1);
            }
            if (UnityEngine.Input.GetKey(KeyCode.S))
            {
                input = new Vector2(input.x, input.y - 1);
            }
            if (UnityEngine.Input.GetKey(KeyCode.A))
            {
                input = new Vector2(input.x - 1, input.y);
            }
            if (UnityEngine.Input.GetKey(KeyCode.D))
            {
                input = new Vector2(input.x + 1, input.y);
            }
        }
    }
}
