/*
 * Plays a tap-and-hold animation built from child parts found by name. Activation restarts a
 * coroutine that runs repeatCount cycles: the circle grows while the first text is bright, then
 * the circle hides while the second text is bright, each phase lasting 1.5 seconds. After the
 * cycles it fades everything out over one second and deactivates itself. On level 0, with the
 * stage manager's tutorial flag set, activation is refused and the object deactivates instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapAndHoldOperationViewer : Dralavel.uGUIParts
{
    private Dralavel.ImageParts finger = default;

    private Dralavel.ImageParts tapArea = default;

    private Coroutine cor = default;

    [SerializeField]
    private int repeatCount = 100;

    private List<Dralavel.BaseTextParts> messageList = new List<Dralavel.BaseTextParts>();

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    private void Init()
    {
        finger = transform.Find("Finger").GetComponent<Dralavel.ImageParts>();
        tapArea = transform.Find("Circle").GetComponent<Dralavel.ImageParts>();
        // Order matters: index 0 is bright in the grow phase and index 1 in the hide phase.
        messageList.Add(transform.Find("TapAndHoldText").GetComponent<Dralavel.BaseTextParts>());
        messageList.Add(transform.Find("ReleaseText").GetComponent<Dralavel.BaseTextParts>());
    }

    protected override bool CanActivate()
    {
        if (Dralavel.SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel == 0)
        {
            if (((ThisStageManager)Dralavel.SingletonMonoBehaviour<Dralavel.StageManager>.Instance).IsUseTutorial)
            {
                Deactivate();
                return false;
            }
            else
            {
                return true;
            }
        }

        else
        {
            return true;
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        if (cor != null)
        {
            StopCoroutine(cor);
        }

        cor = StartCoroutine(PlayShowing());
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        if (cor != null)
        {
            StopCoroutine(cor);
        }
    }

    private IEnumerator PlayShowing()
    {
        if (!tapArea.IsActive)
        {
            tapArea.Activate();
        }

        // A full run faded the finger and the circle out, so they are shown opaque again.
        finger.ChangeColor(Color.white);
        tapArea.ChangeColor(Color.white);

        // This gives white with alpha 0, used as the fade-out target.
        Color brightColorAlphaZero = Color.white - new Color(0, 0, 0, 1f);
        for (int i = 0; i < repeatCount; ++i)
        {
            tapArea.ChangeScale(Vector3.zero);
            tapArea.Show();
            // The circle restarts from scale zero each cycle, so it grows to full size over the
            // same 1.5 seconds the phase waits.
            tapArea.ChangeScale(Vector3.one, 1.5f);

            finger.transform.localRotation = Quaternion.Euler(30, 0, 0);
            messageList[0].ChangeTextColor(Color.white);
            // Alpha 0.4 (1 minus 0.6) dims this text, so only one text stands out per phase.
            messageList[1].ChangeTextColor(Color.white - new Color(0, 0, 0, 0.6f));

            yield return new WaitForSeconds(1.5f);


            tapArea.Hide();
            finger.transform.localRotation = Quaternion.Euler(0, 0, 0);
            messageList[0].ChangeTextColor(Color.white - new Color(0, 0, 0, 0.6f));
            messageList[1].ChangeTextColor(Color.white);
            yield return new WaitForSeconds(1.5f);
        }

        finger.ChangeColor(brightColorAlphaZero, 1f);
        tapArea.ChangeColor(brightColorAlphaZero, 1f);

        messageList[0].ChangeTextColor(brightColorAlphaZero, 1f);
        messageList[1].ChangeTextColor(brightColorAlphaZero, 1f);
        // This waits as long as the fades before deactivating.
        yield return new WaitForSeconds(1f);

        Deactivate();
    }
}
