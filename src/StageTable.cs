/*
 * Stores a stage type, an enemy table and a list of id and level-table pairs. Levels can be looked
 * up by id, or cyclically by level number with the first entry always skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "traffic-run/Create StageTable", fileName = "StageTable")]
public class StageTable : ScriptableObject
{
    [SerializeField] public StageType stageType;
    [SerializeField] public EnemyTable enemyTable;
    
    [Serializable]
    public class StageInfo
    {
        public int id;
        public LevelTable levelTable;
    }
    [SerializeField] [OneLine.OneLine] public List<StageInfo> levelList;

    public int MaxLevel
    {
        get { return levelList.Count; }
    }

    public LevelTable GetLevelTable(int currentLevel)
    {
        //랜드마크 랜덤은 스페셜 스테이지(타임어택 등은 가지 않는다)
        int count = MaxLevel - 1;
        
        // For example, with 5 entries the count is 4, so level 6 gives 6 % 4 = 2, which is entry
        // 3. At least two entries are needed, or the count is 0.
        int idx = currentLevel % count;

        return levelList[idx + 1].levelTable;
    }

    public LevelTable GetTargetLevelTable(int levelNumber)
    {
        // Returns the first entry with a matching id, or null when none matches.
        StageInfo findValue = levelList.FirstOrDefault(n => n.id == levelNumber);
        
        if (findValue == null)
        {
            return null;
        }
        
        return findValue.levelTable;
    }
}
