/*
 * Tints the restore-purchase icon by whether the no-ads product is owned. If the restore button
 * object is inactive at start, this image becomes fully transparent.
 */
using HyperCasual.Store.Purchase;
using Dralavel;
using UnityEngine;

public class RestoreIAPButton : ImageParts
{
    [SerializeField]
    private ImageParts icon = null;

    [SerializeField]
    private Color activeColor;

    [SerializeField]
    private Color deactiveColor;

    [SerializeField]
    private GameObject restoreButton = null;

    void Start()
    {
        bool isActive = PurchaseManager.Instance.HasProduct("trafficrun-noads");
        UpdateState(isActive);

        // activeSelf reads only the object's own flag, not whether its parents are active.
        if (!restoreButton.activeSelf)
            ChangeColor(new Color(0f, 0f, 0f, 0f));
    }

    private void UpdateState(bool isActive)
    {
        if (isActive)
            icon.ChangeColor(activeColor);
        else
            icon.ChangeColor(deactiveColor);
    }
}
