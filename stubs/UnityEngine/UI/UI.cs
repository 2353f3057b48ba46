// Stand-in for Unity's UI (UnityEngine.UI): Canvas, Text, Image, Toggle, Slider (dragged), InputField holding their state.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Canvas has no members in this stub, unlike Unity's, which carries render mode, sorting and
	/// scaling settings.
	/// </summary>
	public sealed class Canvas : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = new Color(1f, 1f, 1f, 1f);

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Toggle : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField] bool m_IsOn;

		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

		public bool isOn
		{
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}

		/// <summary>
		/// Any click flips the value here, whereas Unity's Toggle reacts only to the left button
		/// and only while active and interactable.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { isOn = !isOn; }
	}

	public class Slider : MonoBehaviour, IDragHandler
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		[SerializeField] float m_Value;

		public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

		public float value
		{
			get { return m_Value; }
			set
			{
				value = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}

		// A drag sets the value where the pointer is along the slider's width (its RectTransform).
		public void OnDrag(PointerEventData eventData)
		{
			var r = ((RectTransform)transform).rect;
			value = Mathf.Lerp(minValue, maxValue, (eventData.position.x - transform.position.x - r.x) / r.width);
		}
	}

	public class InputField : MonoBehaviour
	{
		[SerializeField] string m_Text = "";

		public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();

		public string text
		{
			get { return m_Text; }
			set { value = value ?? ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); }
		}
	}
}
