/*
 * Controls a car skin model. It keeps a looping scale pulse running while the skin is active and
 * forwards activate, deactivate and reactivate to inspector-assigned UnityEvents. BecomeReplica
 * collects every descendant MeshRenderer, moves it to the "UI Obj" layer and turns off its
 * shadows. That collected list is what BecomeShadow and BecomeNormal later walk, so BecomeReplica
 * must run first. BecomeShadow saves each material colour and paints it black, and BecomeNormal
 * writes the saved colours back in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Dralavel;

public class CarSkin : MapObject
{
    private enum MatType
    {
        Single,
        Multi,
    }

    [SerializeField] private float traceTrailWidth = 0.1f;
    public float TraceTrailWidth{
        get{ return traceTrailWidth;}
    }

    [SerializeField] private float distanceOfTire = 0.4f;
    public float DistanceOfTire{
        get{ return distanceOfTire;}
    }

    [SerializeField] private bool isShowTailLump = true;
    public bool IsShowTailLump{
        get{ return isShowTailLump;}
    }

    [SerializeField] private Vector3 tailLumpPos;
    public Vector3 TailLumpPos{
        get{return tailLumpPos;}
    }

    [SerializeField] private Gradient themaColor;
    public Gradient ThemaColor{
        get{ return themaColor;}
    }

    [SerializeField] private MatType matType;
    /// <summary>
    /// Inspector-assigned hooks, fired after the idling coroutine has been started or stopped by
    /// the matching method below.
    /// </summary>
    [SerializeField] private UnityEvent onActivateAction, onDeactivateAction, onReactivateAction; 
    private Coroutine idlingCor;
    private List<Renderer> rendererTransList;
    private List<Color> partsColorList;

    public override void Deactivate()
    {
        OnDeactivate();
    }
    /// <summary>
    /// Stops any running idle pulse before starting a new one, so repeated calls never leave two
    /// Idling loops running at once.
    /// </summary>
    public virtual void Reactivate(){
        if(idlingCor != null) StopCoroutine(idlingCor);
        idlingCor = StartCoroutine(Idling());

        onReactivateAction.Invoke();
    }
    protected override void OnActivate(){
        if(idlingCor != null) StopCoroutine(idlingCor);
        idlingCor = StartCoroutine(Idling());

        onActivateAction.Invoke();
    }
    protected override void OnDeactivate(){
        if(idlingCor != null)StopCoroutine(idlingCor);

        onDeactivateAction.Invoke();
    }
    /// <summary>
    /// Every 0.25 s it starts a 0.3 s scale change from Vector3.one toward a height 0.04 taller, so
    /// a new change begins before the previous one has finished.
    /// </summary>
    protected virtual IEnumerator Idling(){
        Vector3 initScale = Vector3.one;

        var idlingAmount_wait = new WaitForSeconds(0.25f);

        while(true){
            ChangeScale(initScale, initScale + Vector3.up * 0.04f, 0.3f);
            yield return idlingAmount_wait;
        }
    }

    /// <summary>
    /// Clears and rebuilds the renderer list on every call. BecomeShadow and BecomeNormal both
    /// index into this list.
    /// </summary>
    public virtual void BecomeReplica(){
        rendererTransList = new List<Renderer>();
        GetChildren(gameObject, ref rendererTransList);
        for(int count = rendererTransList.Count, i = 0; i < count; i++){
            rendererTransList[i].gameObject.layer = LayerMask.NameToLayer("UI Obj");
            rendererTransList[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }
    /// <summary>
    /// Walks the hierarchy depth first and keeps only MeshRenderers.
    /// GetComponentInChildren&lt;Transform&gt; returns obj's own transform, so obj's own renderer
    /// is never added, only those of its descendants.
    /// </summary>
    private void GetChildren(GameObject obj, ref List<Renderer> allChildren){
        Transform parent = obj.GetComponentInChildren<Transform>();
        if(parent.childCount == 0)return;
        foreach(Transform t in parent){
            var rend =  t.GetComponent<MeshRenderer>();
            if(rend != null){
                allChildren.Add(rend);
            }
            GetChildren(t.gameObject, ref allChildren);
        }
    }
    /// <summary>
    /// Colours are stored in one flat list, in renderer order and then material order. Single
    /// stores one colour per renderer, while Multi stores one per material slot.
    /// </summary>
    public virtual void BecomeShadow(){
        partsColorList = new List<Color>();
        for(int count = rendererTransList.Count, i = 0; i < count; i++){
            switch (matType) {
                case MatType.Single:
                    partsColorList.Add(rendererTransList[i].material.color);
                    rendererTransList[i].material.color = Color.black;
                    break;
                case MatType.Multi:
                    Material[] allMats = rendererTransList[i].materials;
                    for(int j = 0; j < allMats.Length; j++){
                        partsColorList.Add(allMats[j].color);
                        allMats[j].color = Color.black;
                    }
                    rendererTransList[i].materials = allMats;
                    break;
            }
        }
    }
    public virtual void BecomeNormal(){
        // Returns without changes if BecomeShadow has not saved any colours yet.
        if(partsColorList == null || partsColorList.Count == 0) return;
        int rendCount = rendererTransList.Count;
        int colorIndex = 0;
        for(int i = 0; i < rendCount; i++){
            switch (matType) {
                case MatType.Single:
                    // In Single mode there is exactly one saved colour per renderer, so the
                    // renderer index i is also the colour index.
                    rendererTransList[i].material.color = partsColorList[i];
                    break;
                case MatType.Multi:
                    Material[] allMats = rendererTransList[i].materials;
                    for(int j = 0; j < allMats.Length; j++){
                        allMats[j].color = partsColorList[colorIndex];
                        colorIndex++;
                        // Clamps the index to the last saved colour. For example, with 3 saved
                        // colours a fourth material slot receives colour index 2 again.
                        if(partsColorList.Count <= colorIndex){
                            colorIndex = partsColorList.Count - 1;
                        }
                    }
                    rendererTransList[i].materials = allMats;
                    break;
            }
        }
    }
}
