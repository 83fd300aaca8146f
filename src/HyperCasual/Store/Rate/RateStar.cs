/*
 * Draws one rating star and forwards its pointer events, tagged with the star's inspector index,
 * to UnityEvents configured in the inspector. Callers switch its sprite and color through Activate
 * and Deactivate, and a star that turns active plays a short scale bounce.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace HyperCasual.Store.Rate
{
	/// <summary>
	///　The animation of total rate score when selcted
	/// </summary>
	public class RateStar : MonoBehaviour,
		IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler, IPointerExitHandler
	{
		[SerializeField] private Image sprite;

		[SerializeField] private int index;
#pragma warning disable
		/// <summary>
		/// Hides the inherited transform property with a copy cached in Awake.
		/// </summary>
		private Transform transform;
#pragma warning restore
		
		private bool isActive;

		[SerializeField]
		private RateStarEvent onPointerDown = new RateStarEvent();

		[SerializeField]
		private RateStarEvent onPointerEnter = new RateStarEvent();

		[SerializeField]
		private RateStarEvent onPointerExit = new RateStarEvent();

		[SerializeField]
		private RateStarEvent onPointerUp = new RateStarEvent();

		[Serializable]
		public class RateStarEvent : UnityEvent<int>
		{
		}

		private void Awake()
		{
			transform = base.transform;
		}

		/// <summary>
		/// Shows the star as active, with a short bounce when animated.
		/// </summary>
		/// <param name="sprite"></param>
		/// <param name="color"></param>
		/// <param name="animate"></param>
		public void Activate(Sprite sprite, Color color, bool animate = true)
		{
			SetSprite(sprite, color);
			// Only a star going from inactive to active bounces; an already active star, or a call
			// with animate set to false, just updates the sprite.
			if (isActive || !animate)
			{
				isActive = true;
				return;
			}

			this.DoOnEveryUpdate(0.5f, t =>
			{
				var d = t / 0.5f;
				// The scale eases from about 1.1 back to 1 over 0.5 seconds: at t = 0 it is 1.1,
				// and at t = 0.25 (d = 0.5) it is 1.025.
				transform.localScale = Vector3.one * (1f + 0.100000024f * (1f - d) * (1f - d));
			}, () =>
			{
				// Ends at exactly scale one.
				transform.localScale = Vector3.one;
			});

			isActive = true;
		}

		public void Deactivate(Sprite sprite, Color color)
		{
			SetSprite(sprite, color);
			isActive = false;
		}

		private void SetSprite(Sprite sprite, Color color)
		{
			this.sprite.sprite = sprite;
			this.sprite.color = color;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// Each handler passes this star's configured index, not a position read from the
			// hierarchy.
			onPointerDown.Invoke(index);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			onPointerEnter.Invoke(index);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			onPointerExit.Invoke(index);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			onPointerUp.Invoke(index);
		}
	}
}
