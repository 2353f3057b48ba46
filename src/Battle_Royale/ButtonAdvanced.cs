/*
 * Unity's EventSystem calls the pointer handlers. Presses and clicks on an inactive or disabled
 * button are ignored. IsDown clears on any release and when the button is disabled, so it cannot
 * stay held after the button goes away.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
	// Button that reports press and click, and tells whether it is held.
	public class ButtonAdvanced : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		/// <summary>
		/// Each event starts with an empty handler, so raising it needs no null check even when
		/// nobody subscribed.
		/// </summary>
		public event Action<ButtonAdvanced> OnDown = b => { };
		public event Action<ButtonAdvanced> OnClick = b => { };

		public bool IsDown { get; private set; }

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!isActiveAndEnabled) return;
			IsDown = true;
			OnDown(this);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			IsDown = false;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!isActiveAndEnabled) return;
			OnClick(this);
		}

		private void OnDisable()
		{
			IsDown = false;
		}
	}
}
