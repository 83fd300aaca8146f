using UnityEngine;

/// <summary>
/// Keeps this object turned the way the main camera looks, while isBillboard is on.
/// </summary>
public class Billboard : MonoBehaviour
{
    public bool isBillboard;

    public void StartBillboard()
    {
        isBillboard = true;
    }

    void LateUpdate()
    {
        if (isBillboard)
        {
            transform.rotation = Camera.main.transform.rotation;
        }
    }
}
