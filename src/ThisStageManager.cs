/*
 * Chooses and builds each level's layout. Before play, UpdateUseStageTable selects table A or B,
 * and UpdateUseTutorial decides whether level 0 uses the tutorial layout. CreateStage picks a
 * LevelTable for the current level and hands it to StageCreater, generating a random layout when
 * the chosen table has none. CreateNextFloor advances the build one floor at a time, and
 * UpdateCurrentProgress turns the player's floor into a 0–1 rate for LevelManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Dralavel;

[RequireComponent(typeof(StageCreater))]
public class ThisStageManager : StageManager
{
    //必ず1回以上使われるステージ構成
    [SerializeField]
    private StageTable stageTableA;

    //時々使われるステージ構成
    [SerializeField]
    private StageTable stageTableB;

    [SerializeField]
    private LevelTable tutorialStageTable;

    //ステージを構築するコンポーネント
    private StageCreater stageCreater;

    //現在のステージ構成
    private LevelTable currentTable;

    //現在ステージ構成
    private StageTable currentStageTable;

    //今回は、どのstageTableを使用するか
    private int stageType;

    //チュートリアルを使うのか
    private bool useTutorial;

    public EnemyTable CurrentEnemyTable
            => currentStageTable.enemyTable;

    public bool IsUseTutorial
        => useTutorial;

    //ゲーム開始時にチュートリアルを使うかどうかを更新
    public void UpdateUseTutorial(bool use)
    {
        useTutorial = use;
    }

    //ゲーム開始時に使うStageテーブルを更新
    public void UpdateUseStageTable(int _stageType)
    {
        stageType = _stageType;
        // Any value other than 0 selects table B.
        if (stageType == 0)
        {
            currentStageTable = stageTableA;
        }
        else
        {
            currentStageTable = stageTableB;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        stageCreater = GetComponent<StageCreater>();

        // A table chosen by UpdateUseStageTable before Awake is kept; otherwise table A is the
        // default.
        if (currentStageTable == null)
        {
            //ゲーム開始時にnullだったらstageTableAを使う
            currentStageTable = stageTableA;
            stageType = 0;
        }
    }

    private LevelTable GetLevelStage(int levelNumber)
    {
        // Out-of-range level numbers fall back to the first or last entry, so level 500 in a
        // 100-entry list reads entry 99.
        levelNumber = Mathf.Clamp(levelNumber, 0, currentStageTable.MaxLevel - 1);
        return currentStageTable.levelList[levelNumber].levelTable;
    }

    //新しいステージを作成する
    public override void CreateStage()
    {
        int currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
        int debugLimitLevel = 142;

        // Levels above 142 skip the tutorial and the selected table and always read table A
        // through GetLevelTable.
        if (debugLimitLevel < currentLevel)
        {
            //仮ステージを作る
            currentTable = stageTableA.GetLevelTable(currentLevel);
            stageCreater.CreateStage(currentTable);
            return;
        }

        //新しいステージを作成する
        //チュートリアルのチェック
        if (currentLevel == 0 && useTutorial)
        {
            //tutorialStageを使う
            currentTable = tutorialStageTable;
        }
        else
        {
            // A null result means the selected table has no layout for this level, so one is
            // generated.
            currentTable = currentStageTable.GetTargetLevelTable(currentLevel);
            if (currentTable == null)
            {
                //無限ステージの実装
                currentTable = CreateInfiniteStage(currentLevel);
            }
        }

        stageCreater.CreateStage(currentTable);
    }

    //無限ステージの実装
    private LevelTable CreateInfiniteStage(int currentLevel)
    {
        //フロアの長さ
        int floorLength = 30;

        // Levels up to 60 get 30 floors, levels 61 to 80 get 20, and levels above 80 get 25.
        if (60 < currentLevel)
        {
            //難しくしすぎると狙える道が減って煽られるのでこれが最大値
            floorLength = 20;
        }
        if (80 < currentLevel)
        {
            floorLength = 25;
        }

        LevelTable table = ScriptableObject.CreateInstance<LevelTable>();
        table.floorList = new List<LevelTable.Floor>();

        //乱雑にフロアを設置する
        //疲れてきたので重み付きを使用
        for (int i = 0; i < floorLength; i++)
        {
            int lineId;

            if (80 < currentLevel)
            {
                lineId = GetRandomIndexWithWeight(new int[] { 16, 10, 7, 15 });
            }
            else if (60 < currentLevel)
            {
                lineId = GetRandomIndexWithWeight(new int[] { 10, 10, 5, 10 });
            }
            else
            {
                // Weights are in the order Building, Signal, Train, Road. Up to level 60 they
                // total 50, so Road comes up 40% of the time and Train 14%.
                lineId = GetRandomIndexWithWeight(new int[] { 13, 10, 7, 20 });
            }

            switch (lineId)
            {
                case 0:
                    table.floorList.Add(new LevelTable.Floor(LineType.Building, 0));
                    break;
                case 1:
                    table.floorList.Add(new LevelTable.Floor(LineType.Signal, 0));
                    break;
                case 2:
                    table.floorList.Add(new LevelTable.Floor(LineType.Train, 0));
                    break;
                // Index 3, and any other value such as -1, adds a Road floor.
                default:
                    table.floorList.Add(new LevelTable.Floor(LineType.Road, 0));
                    break;
            }
        }

        return table;
    }

    private int GetRandomIndexWithWeight(params int[] weightArray)
    {
        int weightTotal = 0;
        for (int i = 0; i < weightArray.Length; i++)
        {
            weightTotal += weightArray[i];
        }

        // Rolls from 1 to the total inclusive and walks the weights, subtracting each one it
        // passes. With weights 13, 10, 7, 20 and a roll of 30, the roll becomes 17, then 7, and
        // index 2 is returned.
        int randomWeightTotal = Random.Range(1, weightTotal + 1);
        int randomIndex = -1;
        for (int i = 0; i < weightArray.Length; i++)
        {
            if (weightArray[i] >= randomWeightTotal)
            {
                randomIndex = i;
                break;
            }
            randomWeightTotal -= weightArray[i];
        }

        // Stays -1 only when no weight covers the roll, as when all weights are zero.
        return randomIndex;
    }

    //次のフロアを作成する
    public override void CreateNextFloor()
    {
        if (stageCreater.IsCreatedAllFloor)
        {
            // Once StageCreater reports every floor built, further calls do nothing.
            return;
        }

        stageCreater.CreateNextFloor();
    }

    //プログレスバーの更新
    public override void UpdateCurrentProgress(int floorId)
    {
        // Progress counts the player's floor plus one out of the table's floor count. With 30
        // floors, floor 14 gives 15/30 = 0.5, floor 29 or beyond gives 1, and a floor count of 0
        // also gives 1.
        int maxFloorCount = currentTable.MaxFloorCount;

        //ゴールの次のプレイヤーのフロアの位置に直す
        int checkFloor = Mathf.Clamp(floorId, 0, maxFloorCount) + 1;

        //0が始まり。1が終わり
        ProgressRate = Mathf.Clamp01((float)(checkFloor) / maxFloorCount);

        //進捗率の更新
        SingletonMonoBehaviour<LevelManager>.Instance.UpdateProgress(ProgressRate);
    }

    public float ProgressRate
    {
        get;
        private set;
    }
}
