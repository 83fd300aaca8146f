/*
 * Runs the price button for a random unlock. The price comes from a use count kept in encrypted
 * PlayerPrefs: 100 per use, capped at 600, or a fixed 1800 for the special group. UpdateState
 * makes the button clickable and starts a repeating pulse-and-glow appeal when money suffices;
 * otherwise it disables clicks and shows a guard image. OnPaid raises and saves the count and
 * recomputes the price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HyperCasual;
using Dralavel;

public class UnlockRandomButton : ButtonParts {
    [SerializeField] TextParts priceText = default;
    [SerializeField] KagayakiEffect kagayakiEffect = default;
    [SerializeField] ImageParts guardImage = default;

    [SerializeField] int price = 100;  
    public int CurrentPrice { get; private set; }

    int useCount;
    const string key = "CountOfRandomUnlock";
    int basePrice = 100;
    readonly int specialPrice = 1800;

    Coroutine appealCor;

	protected override void Awake() {
		base.Awake();
        // Defaults to 1 on first run, so the first price is 100.
        useCount = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(key, 1);
        // Example: a count of 4 gives 400; a count of 7 gives 700, capped to 600.
        CurrentPrice = Mathf.Min(basePrice * useCount, 600);
    }

	protected override void OnActivate() {
		base.OnActivate();
        
        priceText.UpdateText(CurrentPrice + string.Empty);

        UpdateState();
    }

    public void UpdateState() {

        if (CanUse()) {
            // Since it can be used
            Stop();
            appealCor = StartCoroutine(Appeal());
            UpdateRaycastTarget(true);
            guardImage.Hide();
        }
        else {
            // Money is not enough so stop appeal
            Stop();
            ChangeScale(Vector3.one);
            UpdateRaycastTarget(false);
            guardImage.Show();
        }
    }

    bool CanUse() {
        return MoneyManager.Instance.IsEnoughMoney(CurrentPrice);
    }

    public bool CanUseOnView() {
        return MoneyManager.Instance.IsEnoughMoneyOnView(CurrentPrice);
    }

    public void UpdatePrice(GroupType groupType) {
        if (groupType == GroupType.Special) {
            // The special group uses a fixed 1800 whatever the use count.
            CurrentPrice = specialPrice;
        }
        else {
            CurrentPrice = Mathf.Min(basePrice * useCount, 600);
        }

        priceText.UpdateText(CurrentPrice + string.Empty);

        UpdateState();
    }

    public void OnPaid() {
        useCount++;
        // Saved before the price is recomputed; the label changes only on the next UpdatePrice or
        // OnActivate.
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(key, useCount);
        CurrentPrice = Mathf.Min(basePrice * useCount, 600);
    }

    public void Stop() {
        if (appealCor != null) {
            StopCoroutine(appealCor);
        }
    }

    IEnumerator Appeal() {
        // After 1.5 seconds, pulses the scale from 1 toward 1.15 and shows the glow every 3
        // seconds while the button stays active.
        yield return new WaitForSeconds(1.5f);

        while (IsActive) {
            ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f);
            kagayakiEffect.ShowKagayaki(new Vector2(400f, 120f), 1f, 1.2f);
            yield return new WaitForSeconds(3f);
        }
    }
}
