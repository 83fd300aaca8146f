/*
 * On wake, after the base setup, every direct child of pillerParent gets the environment manager's
 * TreeMat as the shared material of its Renderer, so each child must have a Renderer.
 */
using Dralavel;
using UnityEngine;

#region Summary
/// <summary>
/// 하이 로타리 설명
/// </summary>
#endregion
public class HighRoundabout : SideRoundabout
{
    [SerializeField] private Transform pillerParent;

    #region Unity Event
    /// <summary>
    /// 오브젝트 생성 초기화
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Runs only once, so children added to pillerParent later keep their own material.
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
    #endregion
}
