/*
 * A side road that gives its pillar children the environment's TreeMat on wake. On activation it
 * replaces the base spawn timing and speed with its own random values, then places map-object
 * ground at the floor's end.
 */
using System;
using Dralavel;
using UnityEngine;

#region Summary
/// <summary>
/// 고가도로 설명
/// </summary>
#endregion
public class Highway : SideRoad
{
    [SerializeField] private Transform pillerParent;

    #region Unity Event
    /// <summary>
    /// 오브젝트 생성 초기화
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        UpdateState();
    }
    #endregion

    #region Method
    /// <summary>
    /// 트리로 소품 바꾸기 
    /// </summary>
    private void UpdateState()
    {
        foreach (Transform pillerTrans in pillerParent)
        {
            Material pillerMat = pillerTrans.GetComponent<Renderer>().sharedMaterial;
            pillerMat = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
            pillerTrans.GetComponent<Renderer>().sharedMaterial = pillerMat;
        }
    }

    public override void Activate(BaseFloor floor, Func<float> spawnInterval)
    {
        // The caller's spawnInterval is not used; the base gets a lambda that draws 1.4 to 3.8
        // seconds.
        base.Activate(floor, () => { return UnityEngine.Random.Range(1.4f, 3.8f); });

        // Overwrites the speed rate the base just rolled with a value from 2 to 2.5.
        UpdateSpeedRate(UnityEngine.Random.Range(2F, 2.5F));

        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(floor, floor.EndPos, SideType.MapObjGround, false);
    }
    #endregion
}
