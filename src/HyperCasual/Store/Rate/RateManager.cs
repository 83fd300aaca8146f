using System;
using UnityEngine;
using HyperCasual.Analytics;

namespace HyperCasual.Store.Rate
{
	/// <summary>
	/// A manager for rate in your game.
	/// </summary>
	/// <remarks>
	/// <see cref="https://support.google.com/googleplay/developer/answer/4446882?hl=ja"/>
	/// <see cref="https://analytics.google.com/analytics/academy/course/11/lesson/7/chapter/38"/>
	/// </remarks>
	public class RateManager : SettingsObject<RateManager>, IInitializable
	{
		[SerializeField] private GameObject rateDialogPrefab;
		[NonSerialized]
		private RateDialog dialog;

		[Header("iOS")]
		[SerializeField]
		private int appStoreId;

		private const string DefaultEmailAdress = "hc+demo@studio.example";
		private const int DefaultAppStoreId = 0;

		#region RateData

		[NonSerialized]
		private RateData data;
		private const string RateDataKey = nameof(RateData);
		private enum RateState
		{
			Unrated,
			Rated,
			Refusal,
		}

		[Serializable]
		private class RateData
		{
			public RateState State;
			public int RateScore;
			public int CountToShow;

			public RateData()
			{
				// Defaults to DateTime.MinValue, so the first interval check always passes.
				changedStateDateTime = DateTime.MinValue.ToString();
			}

			[SerializeField]
			private string changedStateDateTime;
			public DateTime ChangedStateDateTime
			{
				// Stored with the current culture's DateTime format and parsed back under the same
				// culture.
				get { return DateTime.Parse(changedStateDateTime); }
				set { changedStateDateTime = value.ToString(); }
			}

			public bool IsAfterFromRateAction(UnityTimeSpan interval)
			{
				// Measured in local time since the last Rate or Postpone.
				return DateTime.Now - ChangedStateDateTime >= interval.ToTimeSpan();
			}
		}

		#endregion
		#region Inspector Fields

		[Space][SerializeField]
		private string titleLabelText = "Like our game?";

		[SerializeField]
		private UnityTimeSpan intervalOnPostponed = UnityTimeSpan.CreateFromTotalHours(12);
		[SerializeField]
		private UnityTimeSpan intervalOnRefused = UnityTimeSpan.OneYear;
		[SerializeField]
		private string rateLabelText = "Rate now";
		[SerializeField]
		private string refuseLabelText = "No, thanks";
		[SerializeField]
		private string postponeLabelText = "Remind me later";

		[Header("Android")]
		[SerializeField]
		private string emailAdress = DefaultEmailAdress;

		#endregion

		public void Init()
		{
			// Data is loaded only here; data stays null until Init runs, and the other members
			// read it.
			if (base.IsInitialized)
			{
				return;
			}
			base.IsInitialized = true;

			LoadData();
		}

		public int CountToShow
		{
			get {
				return data.CountToShow;
			}
		}

		public int RateScore
		{
			get {
				return data.RateScore;
			}
		}

		/// <summary>
		/// Show the dialog to rate.
		/// </summary>
		/// <returns>True if the Dialog will be display, otherwise false.</returns>
		public bool ShowRateDialog()
		{

			// Unrated waits intervalOnPostponed and Refusal waits intervalOnRefused, both measured
			// from the last state change. Rated never shows the dialog again.
			switch (data.State)
			{
				case RateState.Unrated:
					if (!data.IsAfterFromRateAction(intervalOnPostponed))
						return false;
					break;
				case RateState.Refusal:
					if (!data.IsAfterFromRateAction(intervalOnRefused))
						return false;
					break;
				case RateState.Rated:
					return false;
			}

			// RateDialog.Hide destroys its GameObject, so the Unity null check in GetDialog then
			// instantiates a fresh dialog.
			dialog = GetDialog();
			dialog.Show(titleLabelText);
			return true;
		}

		/// <summary>
		/// Activate and return the RateDialog
		/// </summary>
		/// <returns>RateDialog</returns>
		private RateDialog GetDialog()
		{
			// if dialog is null, instantiate a new one
			if (dialog == null)
			{
				var instance = Instantiate(rateDialogPrefab);
				dialog = instance.GetComponent<RateDialog>();
			}
			return dialog;
		}

		/// <summary>
		/// Open the review page of the app in the store.
		/// </summary>
		/// <see cref="https://developer.android.com/distribute/marketing-tools/linking-to-google-play.html#ReferrerTracking"/>
		public void OpenReviewPage()
		{
			Application.OpenURL(string.Format("market://details?id={0}", Application.identifier));
		}

		/// <summary>
		/// Open the input page in the mailer.
		/// </summary>
		/// <remarks>
		/// <see cref="https://support.google.com/googleplay/android-developer/answer/2473030?hl=ja#content"/>
		/// </remarks>
		/// <param name="subject">The default subject for the message.</param>
		/// <param name="body">The default body for the message.</param>
		public void OpenMailer(string subject, string body)
		{
			Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", emailAdress, Uri.EscapeDataString(subject), Uri.EscapeDataString(body)));
		}

		/// <summary>
		/// Called by the user's rating; opens the mailer when the score is below 4, otherwise the review page.
		/// </summary>
		/// <param name="score">The score of your rate. A type of int</param>
		public void Rate(int score)
		{
			SetState(RateState.Rated, score);

			// Scores 1–3 open the feedback mail; 4–5 open the store review page.
			if (score < 4)
			{
				var subject = $"{Application.productName}({Application.version}) Feedback";
				OpenMailer(subject, $"Please tell us what you didn't like: ");
			}
			else
			{
				OpenReviewPage();
			}
		}

		/// <summary>
		/// Called on "No, thanks" / "Remind me later"
		/// </summary>
		public void Postpone()
		{
			// Postpone records Unrated with score 0, restarting the postpone interval.
			SetState(RateState.Unrated);
		}

		private void SetState(RateState state, int score = 0)
		{
			data.State = state;
			data.RateScore = score;
			// Counts every Rate or Postpone, not how many times the dialog was shown.
			data.CountToShow++;
			data.ChangedStateDateTime = DateTime.Now;

			// Postpone passes score 0, so it sends no analytics event.
			if (score > 0)
			{
				AnalyticsManager.Instance.SendEvent(DefaultEventKeys.PostRateScoreKey, score);
			}

			SaveData();
		}

		private void _RequestReview() {
		}

		/// <summary>
		/// Process of checking the necessisity.
		/// </summary>
		/// <returns></returns>
		public bool IsValid()
		{
			// Validation fails while either setting still holds its default value.
			if (appStoreId == DefaultAppStoreId)
			{
				Debug.LogError("You must set a vaild App ID in AppStore.");
				return false;
			}

			if(emailAdress == DefaultEmailAdress)
			{
				Debug.LogError("You must set a vaild Email Adress.");
				return false;
			}

			return true;
		}

		private void LoadData()
		{
			data = IOUtility.PlayerPrefs.LoadEncryptedObject<RateData>(RateDataKey);
			// When nothing is stored under the key, fresh data is used.
			if (data == null)
			{
				data = new RateData();
			}
		}

		private void SaveData()
		{
			IOUtility.PlayerPrefs.SaveEncryptedObject(RateDataKey, data);
		}

		[ContextMenu("Reset UserData")]
		public void ResetData()
		{
			IOUtility.PlayerPrefs.DeleteEncryptedKey(RateDataKey);
			// The in-memory data is reset too, so the next check behaves as for a new user.
			data = new RateData();
		}

		bool IInitializable.IsInitialized
		{
			get { return base.IsInitialized; }
		}

		private bool IsInitialized()
		{
			return base.IsInitialized;
		}
	}
}
