using System.Collections.Generic;
using Dralavel;
using UnityEngine;

#region Summary
/// <summary>
/// 사이드 별 도로 설명
/// </summary>
#endregion
public class SideAsteriskRoad : BaseSide
{
    [SerializeField] private List<SideSingleRoad> roadList;
    [SerializeField] private Renderer cover;

    protected bool isCrash;

    #region Method
    /// <summary>
    /// 주인공 도로 색상 변경(게임 시작 시 변경) 
    /// </summary>
    private void UpdateSideRoadColor()
    {
        // Only the cover renderer takes the player road material.
        cover.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }

    /// <summary>
    /// 사이드 별 도로 활성화 함수
    /// </summary>
    public override void Activate(BaseFloor floor, System.Func<float> spawnInterval)
    {
        isCrash = false;

        for (int i = 0; i < roadList.Count; i++)
        {
            // Each branch spawns every 2.5 seconds, whatever interval the caller passes.
            roadList[i].Activate(floor, () => { return 2.5F; });
            roadList[i].UpdateIsRightStraight(Random.value < 0.5F);

            // The branch's Y rotation, truncated to an int, orients the box used to clear
            // obstacles that overlap that branch.
            roadList[i].RemoveObstacle((int)roadList[i].transform.eulerAngles.y);
        }
        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(floor, floor.EndPos, SideType.MapObjGround, false);
    }

    /// <summary>
    /// 사이드 별 도로 비활성화 함수
    /// </summary>
    protected override void OnDeactivate()
    {
        for (int i = 0; i < roadList.Count; i++)
            roadList[i].Deactivate();
    }

    public override void OnCrash()
    {
        // Forwards the crash to every branch only once until the next activation.
        if (isCrash) return;
        isCrash = true;

        for (int i = 0; i < roadList.Count; i++)
            roadList[i].OnCrash();
    }
    #endregion
}
