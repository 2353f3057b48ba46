/*
 * Turns pointer drags on this panel into a per-frame look delta, exposed as Rotate. The delta is
 * scaled by maxSens and the sensitivity setting, and includes any extra movement that other code
 * adds through AddDrag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
	public class UIRotate : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField]
		private float maxSens = 1.0f;

		private RectTransform rectTransform;

		private Vector3 prev;
		private Vector2 drag;
		private Vector2 rotate;
		private Vector2 addDrag;

		private SettingVar sensVar;
        private float sensVal;

		public Vector2 Rotate { get { return rotate; } }

		public void AddDrag(Vector2 val)
		{
			addDrag += val;
		}

		protected override void OnSpawn()
		{
			rectTransform = transform as RectTransform;
			sensVar = Settings.Inst.Sensitivity;

			// Keeps the cached value in step with the setting without reading the setting every
			// frame.
			sensVar.OnChanged += () =>
			{
				UpdateSens();
			};

			UpdateSens();
        }

        void UpdateSens()
		{
			sensVal = sensVar.Float;
        }

		public void OnBeginDrag(PointerEventData eventData)
		{
			prev = Utils.GetDragWorldPos(rectTransform, eventData);
			drag = Vector2.zero;
		}
		public void OnDrag(PointerEventData eventData)
		{
			Vector3 current = Utils.GetDragWorldPos(rectTransform, eventData);

			drag = new Vector2(current.x - prev.x, current.y - prev.y);

			prev = current;
			
		}
		public void OnEndDrag(PointerEventData eventData)
		{
			drag = Vector2.zero;
		}

		/// <summary>
		/// Both inputs are zeroed after use, so Rotate holds only the movement since the previous
		/// frame and drops to zero when dragging stops. Example: drag (0.2, -0.1), addDrag (0.05,
		/// 0), maxSens 1 and sensitivity 0.5 give (0.125, -0.05). A sensitivity above 1 counts as
		/// 1.
		/// </summary>
		public void Update()
		{
            rotate = (drag + addDrag) * maxSens * Mathf.Clamp01(sensVal);
            addDrag = Vector2.zero;
			drag = Vector2.zero;
		}
	}
}
