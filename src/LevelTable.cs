/*
 * Designer asset holding the ordered floor rows of a level. Each row gives a floor type, slope,
 * step, horizontal angle, an optional gimmick and three free columns whose meaning depends on the
 * floor that reads them.
 */
using System.Collections.Generic;
using UdonObject;
using UnityEngine;

[CreateAssetMenu(menuName = "traffic-run/Create LevelTable", fileName = "LevelTable")]
public class LevelTable : ScriptableObject
{
    [System.Serializable]
    public class Floor
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Floor(LineType type,int _slope)
        {
            // Only type and slope come from the arguments; every other column starts at zero and
            // the gimmick at null.
            lineType = type;
            slopeAngle = _slope;
            step = 0;
            horizontalAngle = 0;
            freeParam1 = freeParam2 = 0;
            freeParam3 = 0;
            myGimmick = null;
        }
        /// <summary>
        /// フロアの種類{ノーマル、ラングラン、ゴール}
        /// </summary>
        [SerializeField]
        public LineType lineType;

        /// <summary>
        /// 傾斜角度{int}
        /// </summary>
        [SerializeField]
        public int slopeAngle;

        /// <summary>
        /// 段差{int}
        /// </summary>
        [SerializeField]
        public int step;

        /// <summary>
        /// 横角度{int}
        /// </summary>
        [SerializeField]
        public int horizontalAngle;

        /// <summary>
        /// ギミック{ギミック}
        /// </summary>
        [SerializeField]
        public BaseGimmick myGimmick;

        /// <summary>
        /// 自由列1
        /// </summary>
        [SerializeField]
        public int freeParam1;

        /// <summary>
        /// 自由列2
        /// </summary>
        [SerializeField]
        public int freeParam2;

        /// <summary>
        /// 自由列3
        /// </summary>
        [SerializeField]
        public float freeParam3;

    }

    /// <summary>
    /// The header labels follow the Floor field order. Roundabout, for one, reads free columns 1
    /// and 2 as angles and column 3 as a speed rate.
    /// </summary>
    [Header("種類 | 傾斜角度 | 段差 | 横角度 | ギミック | 自由枠1 | 自由枠2 | 自由枠3 |")]
    [SerializeField]
    [OneLine.OneLine]
    public List<Floor> floorList;

    /// <summary>
    /// テーブルコピー
    /// </summary>
    public void Copy(LevelTable org)
    {
        // Assigns the reference, so both tables then share one list and edits through either show
        // in both.
        floorList = org.floorList;
    }

    /// <summary>
    /// 最大フロア数
    /// </summary>
    public int MaxFloorCount { get => floorList.Count; }
}
