/*
 * Shows the selected car skin on a spinning pedestal. Every model swap destroys the previous
 * instance, creates the prefab for the current color under the model object, resets its local
 * transform and calls BecomeReplica on its CarSkin. Show starts a constant spin and a repeating
 * vertical scale bounce, and Hide stops both. A new color plays a two-second spin-up with the
 * guard window active, then swaps the model and passes the color id to a callback.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

public class ShowRoom : MapObject
{
    [SerializeField]
    Transform pedestalTrans;

    [SerializeField]
    MapObject model;

    [SerializeField]
    BaseEffect praiseEffect;

    Transform modelTrans;

    /// <summary>
    /// The skin on display and the index of the color shown from its skins array. ChangeColor
    /// compares against colorId and looks up prefabs in currentInfo.
    /// </summary>
    SkinInfo currentInfo;
    int colorId;

    [SerializeField]
    ImageParts guardWindow;

    Coroutine rollCor;
    Coroutine playCor;
    [SerializeField]
    AnimationCurve newColorCurve;

    public void Prepare(SkinInfo currentSkin)
    {
        UpdateModel(currentSkin);
    }

    public override void Show()
    {
        rollCor = StartCoroutine(Roll());
        playCor = StartCoroutine(Idling());

    }

    public override void Hide()
    {
        if(rollCor != null)
        {
            StopCoroutine(rollCor);
        }
        if(playCor != null)
        {
            StopCoroutine(playCor);
        }
    }

    IEnumerator Roll()
    {
        var addVec = Vector3.up;
        var trans = transform;
        while(true)
        {
            // Turns the whole showroom at 20 degrees per second around its local up axis. The
            // speed does not depend on frame rate.
            trans.Rotate(addVec * Time.deltaTime * 20f);
            yield return null;
        }
    }

    IEnumerator Idling()
    {
        var scale = Vector3.one;
        // One wait object is reused every loop. A new 0.3 s scale change starts every 0.25 s, each
        // one stretching y by 0.05.
        WaitForSeconds wait = new WaitForSeconds(0.25f);
        while(true)
        {
            model.ChangeScale(scale, scale + Vector3.up * 0.05f, 0.3f);
            yield return wait;
        }
    }

    public void UpdateModel(SkinInfo info)
    {
        currentInfo = info;
        // A newly selected skin always starts at color 0, the first entry in skins.
        colorId = 0;
        if (modelTrans != null)
        {
            Destroy(modelTrans.gameObject);
        }
        modelTrans = Instantiate(info.skins[colorId]).transform;
        modelTrans.SetParent(model.transform);
        // The local values are set after parenting, so the prefab's own placement is replaced: 0.1
        // up, identity rotation and unit scale.
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;
        modelTrans.GetComponent<CarSkin>().BecomeReplica();
        model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
    }

    public void ShowNewSkin(SkinInfo info)
    {
        currentInfo = info;
        colorId = 0;
        if (modelTrans != null)
        {
            Destroy(modelTrans.gameObject);
        }
        modelTrans = Instantiate(info.skins[colorId]).transform;
        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;
        modelTrans.GetComponent<CarSkin>().BecomeReplica();
        // Unlike UpdateModel's small hop, a newly shown skin gets a 1 to 1.5 scale change and the
        // praise effect.
        model.ChangeScale(Vector3.one, Vector3.one * 1.5f, 0.5f);
        praiseEffect.Play();
    }

    public void ChangeColor(int colorId)
    {
        // Picking the color already shown only replays the hop and creates no new instance.
        if(this.colorId == colorId)
        {
            model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
            return;
        }
        this.colorId = colorId;
        if (modelTrans != null)
        {
            Destroy(modelTrans.gameObject);
        }
        modelTrans = Instantiate(currentInfo.skins[colorId]).transform;
        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;
        modelTrans.GetComponent<CarSkin>().BecomeReplica();
        model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
    }

    public void ChangeNewColor(int colorId, System.Action<int> onFinish)
    {
        if(this.colorId == colorId)
        {
            model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
            return;
        }
        // colorId is stored before the delay, so a repeat call with the same id during the spin
        // only hops.
        this.colorId = colorId;

        guardWindow.Activate();
        // The swap, the praise effect and onFinish all wait until the spin ends. Inside the
        // lambda, colorId is the captured parameter, not the field.
        StartCoroutine(NewColorAction(2f, () =>
        {
            guardWindow.Deactivate();
            if (modelTrans != null)
            {
                Destroy(modelTrans.gameObject);
            }
            modelTrans = Instantiate(currentInfo.skins[colorId]).transform;
            modelTrans.SetParent(model.transform);
            modelTrans.transform.localPosition = Vector3.up * 0.1f;
            modelTrans.transform.localRotation = Quaternion.identity;
            modelTrans.transform.localScale = Vector3.one;
            modelTrans.GetComponent<CarSkin>().BecomeReplica();
            praiseEffect.Play();
            onFinish(colorId);
        }));
    }

    IEnumerator NewColorAction(float duration, System.Action onFinish)
    {
        var trans = transform;
        var rot = Vector3.up;
        var pastTime = 0f;
        var moveRatio = 0f;
        int startRotSpeed = 20;
        int maxRotSpeed = 3000;
        while (moveRatio < 1f)
        {
            pastTime += Time.deltaTime;
            // moveRatio rises from 0 to 1 over duration, and the loop ends on the frame it reaches
            // 1. The speed is interpolated from 20 to 3000 degrees per second. If the eased value
            // is 0.5, the speed is 1510.
            moveRatio = Mathf.Clamp01(pastTime / duration);
            var easedMoveRatio = rotationCurve.Evaluate(moveRatio);
            trans.Rotate(rot * Time.deltaTime * Mathf.Lerp(startRotSpeed, maxRotSpeed, easedMoveRatio));
            yield return null;
        }
        // onFinish runs once, after the spin-up, and the showroom keeps whatever rotation it has
        // reached.
        onFinish?.Invoke();
    }

}
