/*
 * Keeps per-stage play and clear records for one named game mode, stores them through a key-value
 * store repository, and reports stage events to analytics and totals to the user data manager.
 * Each record is a ScoreSet saved under its stage number. Records share one store per block of 100
 * stage ids, and a separate metadata store holds the last played, last cleared and highest cleared
 * ids. StartStage, Fail and Success each read the record, update it, save it in one write, then
 * update the metadata. The isStartStageCalled flag makes a StartStage followed by Fail or Success
 * count as one play, while Fail or Success without a prior StartStage counts its own play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HyperCasual.Analytics;
using HyperCasual.Storages;
using HyperCasual.User;

namespace HyperCasual.StageSystem {
    public class StageScoreManager {
        public const string DefaultKey = "Normal";
        static StageScoreManager instance;

        /// <summary>
        /// Fetched once in the constructor under name + ".MetaData". The repository caches stores
        /// by name, so every manager with the same name holds this same object.
        /// </summary>
        KeyValueStore metaDataStore;
        /// <summary>
        /// Called as (stored best, new score) and returns true when the new score should replace
        /// the best.
        /// </summary>
        Func<long,long,bool> isBetterScore;

        IKeyValueStoreRepository kvsRepository;
        string name;

        /// <summary>
        /// Uses a plain higher-is-better comparison and the shared repository.
        /// </summary>
        public StageScoreManager(string name) : this(name,(pre,next) => pre < next , KeyValueStore.Repo)
        {

        }

        /// <summary>
        /// Both cooperation flags start on. Only the metadata store is fetched here, and score
        /// stores are fetched on demand by GetStore.
        /// </summary>
        public StageScoreManager(string name,Func<long,long,bool> isBetterScore, IKeyValueStoreRepository keyValueStoreRepository)
        {
            this.name = name;
            this.isBetterScore = isBetterScore;
            this.kvsRepository = keyValueStoreRepository;
            this.CoorperateWithUserDataManager = true;
            this.CoorperateWithAnalyticsManager = true;

            metaDataStore = kvsRepository.Get(name+".MetaData");
        }


        const string LastPlayStageIDKey = "LastPlayStageID";
        const string LastClearStageIDKey = "LastClearStageID";
        const string MaxClearStageIDKey = "MaxClearStageID";


        const string DataSuffix = ".Data";

        /// <summary>
        /// Caches score stores by the ToKVSKey result, so each 100-stage block goes to the
        /// repository once per manager.
        /// </summary>
        Dictionary<string,KeyValueStore> scoreStores = new Dictionary<string, KeyValueStore>();

        /// <summary>
        /// Created on first access. A manager built separately with the name "Normal" is a
        /// different object, but it gets the same cached KeyValueStore objects, so both read and
        /// write the same data.
        /// </summary>
        public static StageScoreManager Default {
            get {
                if(instance == null) {
                    instance = new StageScoreManager(DefaultKey);
                }
                return instance;
            }
        }

        public string Name {
            get {
                return name;
            }
        }

        public bool CoorperateWithUserDataManager { get;set; }

        public bool CoorperateWithAnalyticsManager { get;set; }

        /// <summary>
        /// Reads 0 when never set, because GetInt falls back to its default. Each setter goes
        /// through Set, which saves right away unless it runs inside SetMultiKeysScope.
        /// </summary>
        public int LastPlayStageID {
            get {
                return this.metaDataStore.GetInt(LastPlayStageIDKey);
            }
            set {
                this.metaDataStore.Set(LastPlayStageIDKey,value);
            }
        }
        public int LastClearStageID {
            get {
                return this.metaDataStore.GetInt(LastClearStageIDKey);
            }
            set {
                this.metaDataStore.Set(LastClearStageIDKey,value);
            }
        }

        public int MaxClearStageID {
            get {
                return this.metaDataStore.GetInt(MaxClearStageIDKey);
            }
            set {
                this.metaDataStore.Set(MaxClearStageIDKey,value);
            }
        }

        /// <summary>
        /// Integer division groups ids into blocks of 100. For example, 257 in "Normal" gives
        /// "Normal.Til200" and 0–99 gives "Normal.Til0". Ids -1 to -99 also map to Til0, because C#
        /// division truncates toward zero.
        /// </summary>
        protected virtual string ToKVSKey(int stageId)
        {
            return $"{name}.Til"+(stageId/100)*100;
        }

        /// <summary>
        /// The repository key puts the name in front of ToKVSKey's result, so stage 257 in "Normal"
        /// reads the store "Normal.Normal.Til200".
        /// </summary>
        KeyValueStore GetStore(int stageId)
        {
            var key = ToKVSKey(stageId);

            if(scoreStores.ContainsKey(key))
            {
                return scoreStores[key];
            }

            var newStore = kvsRepository.Get($"{name}.{key}");

            scoreStores[key] = newStore;

            return newStore;
        }

        /// <summary>
        /// Pads to at least six digits, so 42 becomes "Normal:000042" and longer ids print in full.
        /// </summary>
        string GetStageName(int stageId)
        {
            return $"{name}:{stageId:000000}";
        }

        public void StartStage(int stageId)
        {
                var scoreStore = GetStore(stageId);
                var key = (stageId).ToString();

                ScoreSet scoreSet = null;
                // An existing record gains a play. A new one starts at 1. Setting the flag keeps
                // the following Fail or Success from counting the same play again.
                if(scoreStore.HasKey(key)) {
                    scoreSet = scoreStore.Get<ScoreSet>(key);
                    scoreSet.playCount++;
                    scoreSet.isStartStageCalled = true;
                }else {
                    scoreSet = new ScoreSet();
                    scoreSet.playCount = 1;
                    scoreSet.isStartStageCalled = true;
                }

                // The scope holds back autosave so the record is written in a single save.
                scoreStore.SetMultiKeysScope(() => {
                    scoreStore.Set(key, scoreSet);
                });

                metaDataStore.SetMultiKeysScope(() => {
                    LastPlayStageID = stageId;
                });

                if(CoorperateWithAnalyticsManager)
                {
                    // Fires only when this StartStage created the record or found playCount 0. A
                    // stage first recorded by Fail or Success reaches 2 here, so it never sends
                    // the first-start event.
                    if(scoreSet.playCount == 1) {
                        AnalyticsManager.Instance.SendEvent(DefaultEventKeys.FirstStartStageKey,GetStageName(stageId));
                    }
                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.StartStageKey,GetStageName(stageId));
                }
        }
        public void Fail(int stageId)
        {
            
                var scoreStore = GetStore(stageId);
                var key = (stageId).ToString();
                ScoreSet scoreSet = null;
                if(scoreStore.HasKey(key)) {
                    scoreSet = scoreStore.Get<ScoreSet>(key);
                    
                    // The play is counted here only without a pending StartStage. For example,
                    // StartStage then Fail leaves playCount at 1, while Fail alone on an existing
                    // record adds 1.
                    if(!scoreSet.isStartStageCalled)
                    {
                       scoreSet.playCount++;
                    }
                    scoreSet.isStartStageCalled = false;
                }else {
                    // A first record made by Fail has bestScore 0 and no clears.
                    scoreSet = new ScoreSet();
                    scoreSet.clearCount = 0;
                    scoreSet.playCount = 1;
                    scoreSet.isStartStageCalled = false;
                }

                scoreStore.SetMultiKeysScope(() => {
                    scoreStore.Set(key, scoreSet);
                });

                metaDataStore.SetMultiKeysScope(() => {
                    LastPlayStageID = stageId;
                });

                
                // count stays 0 when user-data cooperation is off, so Play10Times can be sent only
                // with it on, and only when the returned total is exactly 10.
                int count = 0;
                if(CoorperateWithUserDataManager)
                {
                    count = SettingsObject<UserDataManager>.Instance.IncrementGamePlayCount(1);
                }
                if(CoorperateWithAnalyticsManager)
                {
                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.EndStageKey,GetStageName(stageId),false);
                    if(count == 10)
                     AnalyticsManager.Instance.SendEvent(DefaultEventKeys.Play10TimesKey);
                }
        }
        /// <summary>
        /// Records a clear and returns true only when the score beats the stored best under
        /// isBetterScore, or is the first clear of a started or failed stage; a first clear always
        /// stores the score as best, and returns false when nothing was recorded before.
        /// </summary>
        public bool Success(int stageId,long score,int continueCount)
        {
            var scoreStore = GetStore(stageId);
                var key = (stageId).ToString();
                ScoreSet scoreSet = null;

                bool isBestScore = false;

                if(scoreStore.HasKey(key)) {
                    scoreSet = scoreStore.Get<ScoreSet>(key);
                    scoreSet.clearCount++;
                    scoreSet.lastScore = score;
                    scoreSet.totalScore += score;
                    scoreSet.totalContinueCount += continueCount;
                    scoreSet.lastContinueCount = continueCount;
                    // The same pending-StartStage rule as in Fail decides whether this clear adds
                    // a play.
                    if(!scoreSet.isStartStageCalled)
                    {
                        scoreSet.playCount++;
                    }
                    scoreSet.isStartStageCalled = false;

                    // isBetterScore gets (stored best, new score); the default is
                    // higher-is-better, e.g. best 120 and score 150 gives true. A record left by
                    // StartStage or Fail holds no best yet, so its first clear sets one.
                    if(scoreSet.clearCount == 1 || isBetterScore(scoreSet.bestScore,score))
                    {
                        scoreSet.bestScore = score;
                        isBestScore = true;
                    }
                }else {
                    scoreSet = new ScoreSet();
                    scoreSet.clearCount = 1;
                    scoreSet.playCount = 1;
                    scoreSet.lastScore = score;
                    scoreSet.totalScore = score;
                    scoreSet.bestScore = score;
                    scoreSet.lastContinueCount = continueCount;
                    scoreSet.totalContinueCount = continueCount;
                    scoreSet.isStartStageCalled = false;
                }

                scoreStore.SetMultiKeysScope(() => {
                    scoreStore.Set(key, scoreSet);
                });

                // Both ids are written in one save. MaxClearStageID only grows, so clearing stage
                // 3 after stage 7 leaves Max at 7 and Last at 3.
                metaDataStore.SetMultiKeysScope(() => {
                    LastPlayStageID = stageId;
                    LastClearStageID = stageId;
                    if(MaxClearStageID < stageId)
                    {
                        MaxClearStageID = stageId;
                    }
                });

                int count = 0;
                if(CoorperateWithUserDataManager)
                {
                    count = SettingsObject<UserDataManager>.Instance.IncrementGamePlayCount(1);
                    SettingsObject<UserDataManager>.Instance.IncrementContinueCount(continueCount);
                    // AddScore takes an int, so the long score is cast.
                    SettingsObject<UserDataManager>.Instance.AddScore((int)score);
                }

                if(CoorperateWithAnalyticsManager)
                {
                    if(scoreSet.clearCount == 1)
                    {
                        // On the first clear, playCount - clearCount counts the plays that did not
                        // clear. For example, StartStage, Fail, StartStage, Success gives 2 - 1 =
                        // 1.
                        AnalyticsManager.Instance.SendEvent(DefaultEventKeys.FirstClearStageKey,GetStageName(stageId),scoreSet.playCount - scoreSet.clearCount);
                    }

                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.EndStageKey,GetStageName(stageId),true);
                    
                    // Sent on every clear with the score and the continues used.
                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.PostStageScoreKey,GetStageName(stageId),score,continueCount);
                    if(count == 10)
                        AnalyticsManager.Instance.SendEvent(DefaultEventKeys.Play10TimesKey);
                }

                return isBestScore;
        }

        /// <summary>
        /// True once StartStage, Fail or Success has run for the stage. Data from SaveStageData
        /// uses a different key and does not count.
        /// </summary>
        public bool HasScoreSet(int stageId)
        {
            var scoreStore = GetStore(stageId);
            return scoreStore.HasKey(stageId.ToString());
        }

        /// <summary>
        /// Each call deserializes a new ScoreSet, so changing the returned object does not change
        /// the stored record. Returns null when no record exists.
        /// </summary>
        public ScoreSet GetScoreSet(int stageId)
        {
            var scoreStore = GetStore(stageId);
            if(scoreStore.HasKey((stageId).ToString())) {
                return scoreStore.Get<ScoreSet>((stageId).ToString());
            }

            return null;
        }

        /// <summary>
        /// defaultValue is used only when no record exists. A record left only by StartStage or
        /// Fail returns its bestScore of 0.
        /// </summary>
        public long GetBestScore(int stageId,long defaultValue = 0)
        {
            var set = GetScoreSet(stageId);
            if(set == null)
            {
                return defaultValue;
            }
            return set.bestScore;
        }
        

        /// <summary>
        /// Stored beside the score record in the same block store under "&lt;id&gt;.Data", for
        /// example "257.Data". Because the value is typed as object, KeyValueStore.Set takes its
        /// JSON path.
        /// </summary>
        public void SaveStageData(int stageId,object data)
        {
            var scoreStore = GetStore(stageId);
           
            scoreStore.Set((stageId)+DataSuffix, data);
        }
        
        /// <summary>
        /// Returns default(T) when nothing is saved or the text fails to parse.
        /// </summary>
        public T LoadStageData<T>(int stageId)
        {
            var scoreStore = GetStore(stageId);
           
            return scoreStore.Get<T>((stageId)+DataSuffix);
        }
        /// <summary>
        /// Does nothing when no data is stored for the stage.
        /// </summary>
        public void DeleteStageData(int stageId)
        {
            var scoreStore = GetStore(stageId);
            scoreStore.Remove((stageId)+DataSuffix);
        }
    }


    /// <summary>
    /// Factories for preset managers. Each call builds a new instance, but calls that use the same
    /// name share the repository's cached stores.
    /// </summary>
    public class StageScoreManagers {
        public static StageScoreManager CreateLowerIsBetter(string name = StageScoreManager.DefaultKey) {
            // Lower is better: a stored best of 45 and a new score of 40 gives true.
            return new StageScoreManager(name,(pre,next) => pre > next , KeyValueStore.Repo);
        }

        /// <summary>
        /// The names "Hard" and "Easy" give separate metadata and score stores, with
        /// higher-is-better scoring and both cooperation flags on.
        /// </summary>
        public static StageScoreManager CreateForHardMode() {
            return new StageScoreManager("Hard");
        }

        public static StageScoreManager CreateForEasyMode() {
            return new StageScoreManager("Easy");
        }

        /// <summary>
        /// Records are still saved, but nothing is sent to analytics or the user data manager.
        /// </summary>
        public static StageScoreManager CreateForNoCoorperation(string name = StageScoreManager.DefaultKey) {
            var manager = new StageScoreManager(name);
            manager.CoorperateWithUserDataManager = false;
            manager.CoorperateWithAnalyticsManager = false;

            return manager;
        }
    }

    /// <summary>
    /// Public fields so that JsonUtility writes and reads them in KeyValueStore.
    /// </summary>
    [System.Serializable]
    public class ScoreSet {
        public int playCount;

        public int clearCount;

        public long lastScore;
        public int lastContinueCount;

        public long totalScore;
        public int totalContinueCount;

        public long bestScore;

        /// <summary>
        /// Saved with the record, so a StartStage that has no Fail or Success yet is still pending
        /// after the store reloads.
        /// </summary>
        public bool isStartStageCalled;

        /// <summary>
        /// For example, a total of 300 over 2 clears gives 150. With no clears, both values are 0
        /// and the double division gives NaN.
        /// </summary>
        public double AverageScore {
            get {
                return (double)totalScore / clearCount;
            }
        }
    }




}
