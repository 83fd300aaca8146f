/*
 * Lets the player choose a score by pressing a star, dragging across the row and releasing, then
 * passes the score to RateManager and destroys the dialog. Input is ignored until waitTapDuration
 * has passed after Show, and dragging changes the score only between a press and a release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.Store.Rate
{
	public class RateDialog : MonoBehaviour
	{
		[SerializeField] private Sprite activeSprite;
		[SerializeField] private Sprite inactiveSprite;
		[SerializeField] private Color activeColor = Color.white;
		[SerializeField] private Color inactiveColor = Color.black;

		[Space]
		[SerializeField] private CanvasScaler canvas;
		[SerializeField] private Button background;
		[SerializeField] private Text titleLabel;
		[SerializeField] private List<RateStar> stars;
		[SerializeField] private float waitTapDuration = 0.5f;

		/// <summary>
		/// The currently selected rate
		/// </summary>
		public int RateScore { get; private set; }

		protected bool isAvailable = false;
		private bool isSelecting;
		private const int MinRateScore = 1;
		private const int MaxRateScore = 5;

		private void SetRateScore(int rate, bool animate = true)
		{
			// Clamped to 1 to 5. Star i is lit when i + 1 <= score, so a score of 3 lights stars
			// 0, 1 and 2 and dims the rest.
			RateScore = Mathf.Clamp(rate, MinRateScore, MaxRateScore);

			for (var i = 0; i < stars.Count; i++)
			{
				var star = stars[i];
				if (i + 1 <= RateScore)
				{
					star.Activate(activeSprite, activeColor, animate);
				}
				else
				{
					star.Deactivate(inactiveSprite, inactiveColor);
				}
			}
		}

		private void Awake()
		{
			// Starts with one lit star and no bounce animation.
			SetRateScore(MinRateScore, false);
			UpdateCanvasScaler();
			InputUtility.CreateEventSystem(-1);
		}

		/// <summary>
		/// Display the diallog to user
		/// </summary>
		/// <param name="title">The contents of rating</param>
		public virtual void Show(string title)
		{
			gameObject.SetActive(true);
			titleLabel.text = title;
			// Every input handler returns early until this delay has passed.
			this.DoAfterSeconds(waitTapDuration, () => {
				isAvailable = true;
			});
		}

		/// <summary>
		/// Hide and destroy the dialog
		/// </summary>
		public virtual void Hide()
		{
			isAvailable = false;
			// Destroys the dialog rather than hiding it, so RateManager's null check creates a new
			// dialog for the next Show.
			Destroy(gameObject);
		}

		private void UpdateCanvasScaler()
		{
			if (Screen.width < Screen.height)
			{
				// 縦長
				canvas.referenceResolution = new Vector2(900, 1600);
			}
			else
			{
				// 横長
				canvas.referenceResolution = new Vector2(1600, 900);
			}
		}

		#region UI Actions

		/// <summary>
		/// Postpones the rating and closes the dialog.
		/// </summary>
		public void PostponeToRate()
		{
			if (!isAvailable)
				return;

			RateManager.Instance.Postpone();
			Hide();
		}

		public void OnPointerEnterAtStar(int index)
		{
			if (!isAvailable)
			    return;

			if (isSelecting)
			{
				SetRateScore(index + 1);
			}
		}

		public void OnPointerDownAtStar(int index)
		{
			if (!isAvailable)
				return;

			isSelecting = true;
			// A press sets the score immediately and starts a drag, during which
			// OnPointerEnterAtStar keeps updating the score.
			SetRateScore(index + 1);
		}

		public void OnPointerUpAtStar(int index)
		{
			if (!isAvailable || !isSelecting)
				return;

			isSelecting = false;
			// Commits the current score, which was set by the last star pressed or entered.
			RateManager.Instance.Rate(RateScore);
			Hide();
		}

		public void OnPointerExitAtStar(int index)
		{
			
		}
		#endregion
	}
}
