/*
 * Builds, streams and tears down the track of stages that makes up each level, and lists the stage
 * types that the level map shows. Paths to stage prefabs are chosen from progress saved in
 * PlayerPrefs, which is mainly an index into the last pregenerated group plus a saved challenge
 * marker, with random challenge stages mixed in. Prefabs are loaded through Resources, falling
 * back to platform-prefixed folders, and are cached by path. They are then instantiated end to end
 * along z, each with a tribune, and their ground planes are merged into one mesh. Callers build a
 * level with GenerateAndInstantiateLevel or GenerateAndInstantiateChallenge, replay it with
 * LoseCurrentLevel then ReloadLevel, or move on with SelectNextLevel, while ResetStage drops the
 * front stage and appends one copied from a preloaded slot. The stages list, generatePos,
 * earlierGeneratedStages and nextLevelType are shared by all of these, so the order of calls
 * changes what the next build produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gameplay;
using UnityEngine;

[RequireComponent(typeof(LocationDeactivator))]
public class Generator : MonoBehaviour
{
    /// <summary>
    /// Joined with "challenge_level" in GenerateLevel to make the key of the saved level number up
    /// to which a challenge has already been handed out after the last group.
    /// </summary>
    private const string CURRENT_LAST_STAGE_NUMBER_PREFIX = "_current_last_stage_number_";
    
    /// <summary>
    /// Keys of the values behind the properties below; they persist across sessions, so renaming a
    /// key makes its counter start again from its default.
    /// </summary>
    private const string LAST_STAGE_TYPE_NUMBER = "last_stage_type_number";
    private const string LAST_GENERATED_WITHOUT_BONUS_STAGE_TYPE_NUMBER = "last_generated_stage_type_number";
    private const string LAST_LEVEL_WITH_GAME_KEY = "last_game_key_level";
    private const string LAST_STAGE_NUMBER_WITH_KEY = "key_stage_number";
    private const string LAST_LEVEL_NUMBER_WITH_KEY = "key_level_number";
    private const string LAST_SPECIAL_EVENT_LEVEL_NUMBER = "last_special_event_number";
    private const string COMPLETED_SPECIAL_LEVELS_COUNT = "completed_special_level_count";
    
    /// <summary>
    /// Raised by DestroyStage just before a stage is destroyed and by ResetStage right after a new
    /// stage is initialised. Because it is static, handlers outlive any single generator and must
    /// unsubscribe themselves.
    /// </summary>
    public static event Action<Stage> OnStageReset;

    [SerializeField, Header("Settings"),]
    private int levelsCountInSpecialEvent;
    [SerializeField] private List<PregeneratedStages> specialEventPregeneratedStages;
    [SerializeField, Header("MAP"),]
    private int mapPreviousLevelsCount = 3;
    [SerializeField] private int mapNextLevelsCount = 4;
    
    /// <summary>
    /// Awake syncs each entry's stagesCount with its paths; StageTypeByPath searches these entries.
    /// </summary>
    [SerializeField] private List<StagesPathsByType> prefabPaths;

    [SerializeField] private List<StagesPathsByType> easyLevelsPaths;
    [SerializeField] private List<StagesPathsByType> mediumLevelsPaths;
    [SerializeField] private List<StagesPathsByType> hardLevelsPaths;
    [SerializeField] private List<StagesPathsByType> bonusStagesPaths;
    
    [SerializeField] private List<ChallengeStagesPathsByType> challengeStages;
    
    [SerializeField] private GameObject lastFieldTribunePrefab, fieldTribunePrefab;
        
    [SerializeField] private List<LastStageBytType> lastStagesBytType;

    [SerializeField, Header("TEST"),] private LevelType testLevelType;
    /// <summary>
    /// Index, in the last pregenerated group's levels, of the level used last; the default -1 means
    /// none yet, so GenerateLevel starts at index 0.
    /// </summary>
    private int LastCompletedStageType
    {
        get => PlayerPrefs.GetInt(LAST_STAGE_TYPE_NUMBER, -1);
        set => PlayerPrefs.SetInt(LAST_STAGE_TYPE_NUMBER, value);
    }
    
    /// <summary>
    /// Read by GetStageTypeForInfinityLevels; the default -1 makes its first count 0.
    /// </summary>
    private int LastGeneratedStageType
    {
        get => PlayerPrefs.GetInt(LAST_GENERATED_WITHOUT_BONUS_STAGE_TYPE_NUMBER, -1);
        set => PlayerPrefs.SetInt(LAST_GENERATED_WITHOUT_BONUS_STAGE_TYPE_NUMBER, value);
    }
    
    /// <summary>
    /// Level number of the last level that asked KeyController for a key; TryGenerateGameKey
    /// compares the next level against it.
    /// </summary>
    private int LastLevelWithCollectedGameKey
    {
        get => PlayerPrefs.GetInt(LAST_LEVEL_WITH_GAME_KEY, -1);
        set => PlayerPrefs.SetInt(LAST_LEVEL_WITH_GAME_KEY, value);
    }

    /// <summary>
    /// These counters default to 0 when their key was never saved.
    /// </summary>
    private int LastStageNumberWithKey
    {
        get => PlayerPrefs.GetInt(LAST_STAGE_NUMBER_WITH_KEY);
        set => PlayerPrefs.SetInt(LAST_STAGE_NUMBER_WITH_KEY, value);
    }

    private int LastLevelNumberWithKey
    {
        get => PlayerPrefs.GetInt(LAST_LEVEL_NUMBER_WITH_KEY);
        set => PlayerPrefs.SetInt(LAST_LEVEL_NUMBER_WITH_KEY, value);
    }
    
    private int LastCompletedLevelNumberInSpecialEvent
    {
        get => PlayerPrefs.GetInt(LAST_SPECIAL_EVENT_LEVEL_NUMBER);
        set => PlayerPrefs.SetInt(LAST_SPECIAL_EVENT_LEVEL_NUMBER, value);
    }
    
    private int CompletedSpecialLevelsCount
    {
        get => PlayerPrefs.GetInt(COMPLETED_SPECIAL_LEVELS_COUNT);
        set => PlayerPrefs.SetInt(COMPLETED_SPECIAL_LEVELS_COUNT, value);
    }
    
    [SerializeField] private List<Stage> TESTLEVELS;
    [SerializeField] private List<string> TESTPATHS;

    [SerializeField, Header("Pregenerated levels"),]
    private List<PregeneratedStages> pregeneratedStages;
    
    [SerializeField] private List<GenerationLevelInfo> generationLevelInfos;
    [SerializeField] private int minLevelNumberForKeys;
    [SerializeField] private int minGamesCountForKey;
    
    /// <summary>
    /// Maps each loaded prefab to the path it was requested by; filled by GetStagePrefab, where a
    /// repeated prefab is ignored.
    /// </summary>
    private Dictionary<Stage, string> stagePrefabsByExistedStages;

    private List<Stage> stages;
    /// <summary>
    /// z coordinate where the next stage begins; every placed stage adds its length, and nothing
    /// here resets it, so rebuilt levels continue further along z.
    /// </summary>
    private float generatePos;
    private CombineInstance[] combine;
    private GenerationLevelInfo lastGenerationLevelInfo;
    private int keyLevelNumber;
    private List<string> allPrefabPaths;
    private GameObject lastStageGameObject;
    private StageType newStageType;
    List<GameObject> tribunes;
    /// <summary>
    /// Slot window for ResetStage: index 0 holds the prefab and path the next streamed stage
    /// copies, and ResetStage shifts the later slots down by one.
    /// </summary>
    private List<string> nextGeneratedStagesPaths;
    private Stage[] nextGeneratedStagesPrefabs;
    private ResourceRequest[] requests;
    /// <summary>
    /// Chooses the branch in GenerateLevel; SetLevel, GenerateLevel and GetLevelNameInList change
    /// it.
    /// </summary>
    private LevelType nextLevelType;
    /// <summary>
    /// Starts at 1; GenerateAndInstantiateChallenge increments it, GetLevelNameInList may overwrite
    /// it, and ResetStage compares against it to mark the boss stage.
    /// </summary>
    private int nextLevelNumber;
    /// <summary>
    /// Cache keyed by the path as requested, without any platform prefix.
    /// </summary>
    private Dictionary<string, Stage> loadedPrefabs;
    /// <summary>
    /// Paths of the last level built by InstantiateLevel(paths); ReloadLevel rebuilds from it, and
    /// SetLevel and SelectNextLevel clear it.
    /// </summary>
    private List<string> earlierGeneratedStages;
    private LevelType lastLevelType;
    private int currentLevelNumber;
    private int loseLevelNumber;
    /// <summary>
    /// Created lazily by CreateGroundMesh the first time it runs.
    /// </summary>
    private MeshFilter groundMeshFilter;

    /// <summary>
    /// Number of the level built last, and its index counted from 0.
    /// </summary>
    public int CurrentLevelNumber => currentLevelNumber;
    /// <summary>
    /// Level 1 gives index 0; level 0, before any build, is also clamped to 0.
    /// </summary>
    public int CurrentLevelIndex => Mathf.Max(0, currentLevelNumber - 1);
    /// <summary>
    /// Zero-based like CurrentLevelIndex, while RebornLevelIndex gives the raw number:
    /// loseLevelNumber 4 gives 3 here and 4 there.
    /// </summary>
    public int LoseLevelIndex => Mathf.Max(0, loseLevelNumber - 1);
    /// <summary>
    /// The lost level that a reborn replays.
    /// </summary>
    public int RebornLevelIndex => loseLevelNumber;
    /// <summary>
    /// The only write here is SelectNextLevel setting it to false.
    /// </summary>
    public bool IsRebornedLevel { get; private set; }
    /// <summary>
    /// True while either list has entries; it does not look at saved progress.
    /// </summary>
    public bool HasNextLevel => pregeneratedStages.Count > 0 || challengeStages.Count > 0;

    /// <summary>
    /// Hands out the live list, so enumerating it while ResetStage or ResetGenerator changes it
    /// throws from the list enumerator.
    /// </summary>
    public IEnumerable<Stage> GetAllStages() => stages;

    /// <summary>
    /// Debug jump: the next level built is levelNumber. Returns it as the new level number.
    /// </summary>
    public int SetLevel(int levelNumber)
    {
        // Needs at least one pregenerated group; only the last group is used for progress.
        var lastGroup = pregeneratedStages[pregeneratedStages.Count - 1];
        // Example: a group starting at level 1 with 5 levels and levelNumber 3 gives clamp(2, 0,
        // 5) - 1 = 1, so GenerateLevel next reads index 2, which is level 3; levelNumber 10 clamps
        // to 5 and gives 4, the group's last index.
        LastCompletedStageType = Mathf.Clamp(levelNumber - lastGroup.stageNumber, 0, lastGroup.levels.Count) - 1;
        nextLevelType = LevelType.Pregenerated;
        // Clearing makes ReloadLevel return an empty list until the next build.
        earlierGeneratedStages.Clear();
        return levelNumber;
    }

    /// <summary>
    /// The current level was lost: its stages go, and a restart builds the same paths again.
    /// </summary>
    public void LoseCurrentLevel()
    {
        // earlierGeneratedStages is left as it is, so ReloadLevel can rebuild the same paths
        // afterwards.
        loseLevelNumber = currentLevelNumber;
        ResetGenerator();
    }

    /// <summary>
    /// The current level was won: its stages go, and the next build generates a new level.
    /// </summary>
    public void SelectNextLevel()
    {
        IsRebornedLevel = false;
        ResetGenerator();
        // Cleared after the reset so a later ReloadLevel has nothing to replay.
        earlierGeneratedStages.Clear();
    }

    /// <summary>
    /// Builds again the stages of the level built last; empty when none was built.
    /// </summary>
    public List<Stage> ReloadLevel(out LevelType levelType)
    {
        levelType = lastLevelType;
        // Snapshot taken before the reset; InstantiateLevel then stores its own copy of these same
        // paths, so a reload can be repeated.
        var paths = new List<string>(earlierGeneratedStages);
        ResetGenerator();
        if (paths.Count == 0)
        {
            return new List<Stage>();
        }

        InstantiateLevel(paths);
        // After the reset, stages holds only the stages just built, so this range is the whole
        // list.
        return stages.GetRange(stages.Count - paths.Count, paths.Count);
    }
    
    private void Awake()
    {
        // Both scene helpers are optional and skipped when not found.
        FindObjectOfType<Rescaler>()?.Rescale();
        FindObjectOfType<UserInterface.FindObjectOfPotraitScreenWithRatio>()?.FindObject();

        tribunes = new List<GameObject>();
        stages = new List<Stage>();
        nextGeneratedStagesPaths = new List<string>();
        nextGeneratedStagesPrefabs = new Stage[mapPreviousLevelsCount + mapNextLevelsCount + 1];
        requests = new ResourceRequest[nextGeneratedStagesPrefabs.Length];
        nextLevelType = LevelType.Pregenerated;
        nextLevelNumber = 1;

        allPrefabPaths = new List<string>();
        loadedPrefabs = new Dictionary<string, Stage>();
        earlierGeneratedStages = new List<string>();
        stagePrefabsByExistedStages = new Dictionary<Stage, string>();

        // One prefix per platform, tried in this order by GetStagePrefabAsync when the bare path
        // finds nothing.
        foreach (var platform in BuildPlatformTools.GetAllPlatforms())
        {
            allPrefabPaths.Add(string.Format(BuildPlatformTools.PREFAB_PATH, platform));
        }

        for (int i = 0; i < prefabPaths.Count; i++)
        {
            prefabPaths[i].stagesCount = prefabPaths[i].paths.Count;
        }
    }

    public List<StageType> GetStagesForMap(int completedLevel, out int nextLevelIndex)
    {
        List<StageType> stagesTypes = new List<StageType>();
        nextLevelIndex = 0;
        
        // Example: completedLevel 2 with mapPreviousLevelsCount 3 gives startLevel 0, so one None
        // is added for level 0 and the window starts at level 1.
        int startLevel = completedLevel - mapPreviousLevelsCount + 1;
        if (startLevel < 1)
        {
            for (int i = startLevel; i < 1; i++)
            {
                stagesTypes.Add(StageType.None);
            }
            startLevel = 1;
        }
        
        int lastLevel = completedLevel + mapNextLevelsCount;
        // Levels past the last pregenerated group are actually generated and instantiated here,
        // each as the level's own start builds it (SetLevel), which also advances the saved
        // counters. With a group of levels 1 to 5, the window's levels from 6 on.
        if (lastLevel > pregeneratedStages[pregeneratedStages.Count - 1].stageNumber)
        {
            // Example: a group at level 1 with 10 levels ends at level 10; with completedLevel 12,
            // 3 previous and 4 next levels, startLevel is 10 and i runs from max(10, 11) - 1 = 10
            // to 15, building levels 11 to 16.
            for (int i = Mathf.Max(startLevel, pregeneratedStages[pregeneratedStages.Count-1].stageNumber + pregeneratedStages[pregeneratedStages.Count - 1].levels.Count) - 1; i < lastLevel; i++)
            {
                SetLevel(i + 1);
                // Takes the first stage built, so GenerateAndInstantiateLevel must return at least
                // one stage for this level.
                Stage stage = GenerateAndInstantiateLevel(i + 1, out LevelType levelType)[0];
                StageType stageType;
                // A challenge shows its own stage type, a generated level gets a type from the
                // last GenerationLevelInfo, and a pregenerated result is looked up in the group.
                switch (levelType)
                {
                    case LevelType.Infinity:
                        stageType = GetStageTypeForInfinityLevels(generationLevelInfos[generationLevelInfos.Count-1], i + 1);
                        break;
                    case LevelType.Challenge:
                        stageType = stage.Type;
                        break;
                    case LevelType.Pregenerated:
                        // The group index is the level number minus the group's first level
                        // number.
                        stageType = pregeneratedStages[pregeneratedStages.Count - 1].levels[i + 1 - pregeneratedStages[pregeneratedStages.Count - 1].stageNumber].Type;
                        break;
                    default:
                        stageType = StageType.None;
                        break;
                }

                stagesTypes.Add(stageType);

                // The window runs level by level from completedLevel - mapPreviousLevelsCount + 1.
                if (i + 1 == completedLevel)
                {
                    nextLevelIndex = mapPreviousLevelsCount - 1;
                }
            }
        }
        
        // The group's levels come after the None padding and before the generated levels.
        int currentIndex = Mathf.Max(0, mapPreviousLevelsCount - completedLevel);
        if (pregeneratedStages.Count > 0)
        {
            for (int i = 0; i < pregeneratedStages.Count; i++)
            {
                for (int j = 0; j < pregeneratedStages[i].levels.Count; j++)
                {
                    // Level numbers grow with j, so once one passes the window the rest of this
                    // group is skipped too; later groups are still checked.
                    if (pregeneratedStages[i].stageNumber + j > lastLevel)
                    {
                        break;
                    }
                
                    if (pregeneratedStages[i].stageNumber + j < startLevel)
                    {
                        continue;
                    }
                
                    // Insert rather than Add pushes the generated entries already in the list to
                    // the right, keeping levels in order.
                    stagesTypes.Insert(currentIndex, pregeneratedStages[i].levels[j].Type);
                
                    if (pregeneratedStages[i].stageNumber + j == completedLevel)
                    {
                        nextLevelIndex = currentIndex;
                    }
                
                    currentIndex++;
                }
            }
        }
        
        return stagesTypes;
    }
    
    /// <summary>
    /// Advances nextLevelNumber and records it as the key level before choosing a path. It builds
    /// one named stage, falls through to a full generated level on "-", and returns null when no
    /// path could be found.
    /// </summary>
    public List<Stage> GenerateAndInstantiateChallenge()
    {
        nextLevelNumber++;
        LastLevelWithCollectedGameKey = nextLevelNumber;
        bool success;
        // The current stage count is passed as the stage number GetLevelNameInList tests.
        string stageName = GetLevelNameInList(nextLevelNumber, stages.Count, out success);
        if (success)
        {
            // "-" comes back when there are no challenge stages and few stages are built;
            // GetLevelNameInList has already set nextLevelNumber to that count plus 2.
            if (stageName != "-")
            {
                InstantiateLevel(new List<string>() { stageName });
                return  new List<Stage>() { stages[stages.Count - 1]};
            }
            else
            {
                return GenerateAndInstantiateLevel(nextLevelNumber, out LevelType levelType);
            }
        }

        // GetLevelNameInList failed and switched nextLevelType to Infinity.
        return null;
    }
    
    /// <summary>
    /// Runs GenerateLevel, records the level number and type for CurrentLevelNumber and
    /// ReloadLevel, and instantiates the chosen paths. It returns only the stages added by this
    /// call.
    /// </summary>
    public List<Stage> GenerateAndInstantiateLevel(int levelNumber, out LevelType levelType)
    {
        List<Stage> generatedLevel = new List<Stage>();

        // The saved index is passed as a snapshot, while GenerateLevel updates the saved property
        // itself as it goes.
        List<string> generatedStagesPaths = GenerateLevel(levelNumber, LastCompletedStageType, true, out levelType);
        currentLevelNumber = levelNumber;
        lastLevelType = levelType;
        
        // Incremented on every call, whatever kind of level is built.
        LastLevelNumberWithKey++;
        
        // GenerateLevel reports Infinity whenever it chose no challenge path, which includes
        // ordinary group paths.
        if (levelType == LevelType.Infinity)
        {
            LastLevelWithCollectedGameKey = levelNumber;
            KeyController.Instance.CheckToCreateKey(minGamesCountForKey);
        }
        
        // With no paths nothing is instantiated, an empty list comes back, and
        // earlierGeneratedStages keeps the previous level's paths.
        if (generatedStagesPaths.Count > 0)
        {
            InstantiateLevel(generatedStagesPaths);
            generatedLevel.AddRange(stages.GetRange(stages.Count - generatedStagesPaths.Count, generatedStagesPaths.Count));
        }

        return generatedLevel;
    }
    
    /// <summary>
    /// Picks stage paths according to nextLevelType and advances the saved group index.
    /// levelTypeOut is Challenge when a challenge path is in the result and Infinity otherwise.
    /// </summary>
    private List<string> GenerateLevel(int levelNumber, int lastCompletedStageType, bool canGenerateBonus, out LevelType levelTypeOut)
    {
        levelTypeOut = LevelType.Infinity;
        List<string> generatedStagesPaths = new List<string>();
        
        switch (nextLevelType)
        {
            case LevelType.Pregenerated:
                // First run: the default -1 becomes index 0.
                if (lastCompletedStageType < 0)
                {
                    LastCompletedStageType = 0;
                }
                else
                {
                    // Levels are still left in the group, so the saved index advances.
                    if (pregeneratedStages[pregeneratedStages.Count - 1].levels.Count >
                        lastCompletedStageType + 1)
                    {
                        LastCompletedStageType++;
                    }
                    else if (PlayerPrefs.GetInt(CURRENT_LAST_STAGE_NUMBER_PREFIX+"challenge_level") < lastCompletedStageType + 2) // если надо сгенерировать челендж
                    {
                        // Reached when the group is used up and the challenge marker is below
                        // lastCompletedStageType + 2. The marker becomes the group's last level
                        // number (a group at level 1 with 5 levels gives 5), and one random
                        // challenge is returned alone.
                        PlayerPrefs.SetInt(CURRENT_LAST_STAGE_NUMBER_PREFIX+"challenge_level", pregeneratedStages[pregeneratedStages.Count - 1].stageNumber + pregeneratedStages[pregeneratedStages.Count - 1].levels.Count - 1);
                        generatedStagesPaths.Add(challengeStages[UnityEngine.Random.Range(0, challengeStages.Count)].path);
                        levelTypeOut = LevelType.Challenge;
                        return generatedStagesPaths;
                    }
                }
                
                // Example: a group at level 1 with 5 levels and levelNumber 8 gives need = 2. When
                // need is 0 or less, the loop adds nothing and an empty list comes back typed
                // Infinity.
                int need = levelNumber - pregeneratedStages[pregeneratedStages.Count - 1].stageNumber -
                           pregeneratedStages[pregeneratedStages.Count - 1].levels.Count;
                for (int i = 0; i < need; i++)
                {
                    // Reads levels[LastCompletedStageType + 1], so the saved index must stay
                    // inside the group. The only call here passes canGenerateBonus as true, so a
                    // bonus level does not stop the loop from that call.
                    if (nextLevelType == LevelType.Infinity ||
                        pregeneratedStages[pregeneratedStages.Count - 1].levels[LastCompletedStageType + 1]
                            .Type == StageType.Bonus && !canGenerateBonus)
                    {
                        generatedStagesPaths.Add(challengeStages[UnityEngine.Random.Range(0, challengeStages.Count)].path);
                        levelTypeOut = LevelType.Challenge;
                        break;
                    }
                    else
                    {
                        // levelPaths runs parallel to levels, one path per level at the same
                        // index.
                        generatedStagesPaths
                            .Add(pregeneratedStages[pregeneratedStages.Count - 1].levelPaths[
                                LastCompletedStageType + 1]);
                    }

                    // Saved after each path, so a later call continues from the next level.
                    LastCompletedStageType++;
                }
                break;
            case LevelType.Infinity:
                int infinityRoll = UnityEngine.Random.Range(1, 10);
                if (infinityRoll > 9 || pregeneratedStages.Count <= 0)
                {
                    generatedStagesPaths = new List<string>();
                    generatedStagesPaths.Add(challengeStages[UnityEngine.Random.Range(0, challengeStages.Count)].path);
                    levelTypeOut = LevelType.Challenge;
                }
                else
                {
                    // Switches back to Pregenerated and returns the group path at the current
                    // saved index followed by a random challenge. The path is read before the
                    // index restarts at 0.
                    nextLevelType = LevelType.Pregenerated;
                    generatedStagesPaths = new List<string>();
                    generatedStagesPaths
                        .Add(pregeneratedStages[pregeneratedStages.Count - 1].levelPaths[LastCompletedStageType + 1]);
                    generatedStagesPaths.Add(challengeStages[UnityEngine.Random.Range(0, challengeStages.Count)].path);
                    levelTypeOut = LevelType.Challenge;
                    LastCompletedStageType = 0;
                }

                break;
            // Any other level type builds the same pair as the Infinity fallback: the next group
            // path, then a challenge, with the saved index reset to 0.
            default:
                generatedStagesPaths = new List<string>();
                generatedStagesPaths
                    .Add(pregeneratedStages[pregeneratedStages.Count - 1].levelPaths[LastCompletedStageType + 1]);
                generatedStagesPaths.Add(challengeStages[UnityEngine.Random.Range(0, challengeStages.Count)].path);
                levelTypeOut = LevelType.Challenge;
                LastCompletedStageType = 0;
                break;
        }

        return generatedStagesPaths;
    }
    
    /// <summary>
    /// Outside pregenerated play, a special-event level that is not a bonus advances both event
    /// counters. Otherwise, in Infinity mode, a key is offered when at least one level passed
    /// without one: with key level 5, level 7 qualifies (5 &lt; 6) but level 6 does not.
    /// </summary>
    private void TryGenerateGameKey(int levelNumber, bool isBonusLevel)
    {
        bool isSpecialLevel = levelNumber >= minLevelNumberForKeys && CompletedSpecialLevelsCount < levelsCountInSpecialEvent;
        LogUtils.LogCustoms(nextLevelType.ToString() + " LEVEL_TYPE", LogUtils.SimpleLogColor);
        if (isSpecialLevel && !isBonusLevel && nextLevelType != LevelType.Pregenerated)
        {
            LastCompletedLevelNumberInSpecialEvent++;
            CompletedSpecialLevelsCount++;
        }
        else if (nextLevelType == LevelType.Infinity && LastLevelWithCollectedGameKey < levelNumber - 1)
        {
            LastLevelWithCollectedGameKey = levelNumber;
            KeyController.Instance.CheckToCreateKey(minGamesCountForKey);
        }
    }

    /// <summary>
    /// Destroys every built stage, raising OnStageReset for each one, and empties the list.
    /// generatePos, tribunes and the ground mesh stay as they are until the next build.
    /// </summary>
    public void ResetGenerator()
    {
        foreach (var stage in stages)
        {
            DestroyStage(stage);
        }
        stages.Clear();
    }

    /// <summary>
    /// In pregenerated mode this gives the group's first level number minus levelNumber, otherwise
    /// nextLevelNumber minus levelNumber; positive means the level lies ahead.
    /// </summary>
    private int GetGenerateListNumber(int levelNumber)
    {
        if (nextLevelType == LevelType.Pregenerated)
        {
            return pregeneratedStages[pregeneratedStages.Count - 1].stageNumber - levelNumber;
        }
        return nextLevelNumber - levelNumber;
    }
    
    /// <summary>
    /// Streams the track forward by removing the oldest stage and, from stage 3 on, appending a
    /// copy of the prefab in slot 0 at generatePos.
    /// </summary>
    public void ResetStage(int stageNumber)
    {
        if (stages.Count > 0)
        {
            DestroyStage(stages[0]);
            stages.RemoveAt(0);
            
            // Rebuilt here so the ground also updates on the early return below.
            CreateGroundMesh();
        }
        
        // Stage numbers below 3 only remove a stage and add nothing.
        if (stageNumber < 3)
        {
            return;
        }
        
        // A bare Stage is built and only the prefab's children are copied, so components on the
        // prefab root other than the Stage fields set below do not carry over.
        GameObject stageGameObject = new GameObject("Stage");
        stageGameObject.transform.position = new Vector3(0, 0, generatePos);
        Stage stage = stageGameObject.AddComponent<Stage>();
        Stage prefab = nextGeneratedStagesPrefabs[0];
        stage.Type = prefab.Type;
        stage.StageIndex = stages.Count;

        foreach (Transform child in prefab.transform)
        {
            Vector3 localPos = child.localPosition;
            // Children are flattened to ground height whatever their height in the prefab.
            localPos.y = 0;
            GameObject childCopy = Instantiate(child.gameObject, localPos, Quaternion.identity);
            // With worldPositionStays false, the flattened position becomes local to the new
            // stage.
            childCopy.transform.SetParent(stageGameObject.transform, false);
        }

        GameObject tribune = Instantiate(fieldTribunePrefab);
        // The tribune sits at 95% of the stage width on x and 0.25 ahead of the stage start on z.
        tribune.transform.position = new Vector3(stage.width * 0.95f, 0f, generatePos + 0.25f);
        tribune.transform.SetParent(stageGameObject.transform);

        stages.Add(stage);
        generatePos += stage.length;

        // The stage matching nextLevelNumber becomes the boss stage, with a trigger at its far end
        // and a lowered tribune.
        if (stageNumber == nextLevelNumber)
        {
            BoxCollider collider = stage.gameObject.AddComponent<BoxCollider>();
            // Example: length 20 and width 10 put the trigger centre at z 20, y 1.5, with size 5 ×
            // 3 × 1.
            collider.center = Vector3.forward * stage.length + Vector3.up * 1.5f;
            collider.size = new Vector3(stage.width / 2, 3, 1);
            collider.isTrigger = true;
            stage.Type = StageType.Boss;
            tribune.transform.localPosition = new Vector3(tribune.transform.localPosition.x, -0.15f, tribune.transform.localPosition.z);
        }
        
        stage.Initial();
        
        OnStageReset?.Invoke(stage);
        
        // The used prefab is destroyed and dropped from the cache, so its path loads again if
        // needed. The shift needs at least two entries in nextGeneratedStagesPaths and three
        // request slots.
        Destroy(nextGeneratedStagesPrefabs[0].gameObject);
        loadedPrefabs.Remove(nextGeneratedStagesPaths[0]);
        nextGeneratedStagesPrefabs[0] = nextGeneratedStagesPrefabs[1];
        nextGeneratedStagesPaths[0] = nextGeneratedStagesPaths[1];
        requests[0] = requests[1];
        requests[1] = requests[2];

        // Walks backwards so RemoveAt does not skip the entry after a removed one.
        for (int i = tribunes.Count - 1; i >= 0; i--)
        {
            // Drops destroyed tribunes and those behind the new front stage.
            if (tribunes[i] == null || tribunes[i].transform.position.z < stages[0].transform.position.z)
            {
                if (tribunes[i] != null)
                {
                    Destroy(tribunes[i]);
                }
                
                tribunes.RemoveAt(i);
            }
        }
        
        CreateGroundMesh();
    }

    /// <summary>
    /// Returns the group path at the saved index while the group still has one. With no challenge
    /// stages it either fails and switches to Infinity, or returns "-" and moves nextLevelNumber.
    /// Otherwise it returns null with success still true.
    /// </summary>
    private string GetLevelNameInList(int levelNumber, int stageNumber, out bool success)
    {
        success = true;

        if (pregeneratedStages[pregeneratedStages.Count - 1].levels.Count > LastCompletedStageType)
        {
            LogUtils.LogCustoms("return prefab: "+ pregeneratedStages[pregeneratedStages.Count - 1].levels[LastCompletedStageType].name, LogUtils.SpecialLevelColor);
            return pregeneratedStages[pregeneratedStages.Count - 1].levelPaths[LastCompletedStageType];
        }
        
        if (challengeStages.Count == 0)
        {
            LogUtils.LogCustoms("Last level number is " + levelNumber.ToString(), LogUtils.SpecialLevelColor);

            // Fails once two or more stages are built, or for a level above 2 at a stage number
            // above 3.
            if (stages.Count >= 2 || (levelNumber > 2 && stageNumber > 3))
            {
                LogUtils.LogCustoms("Last level number is " + levelNumber + " and stage number is " + stageNumber + " stages.Count >= 2");
                nextLevelType = LevelType.Infinity;
                success = false;
                return "NoSuccess";
            }
            else
            {
                LogUtils.LogCustoms("Last level number is " + levelNumber + " and stage number is " + stageNumber + " stages.Count < 2");
                // Example: stage number 1 makes nextLevelNumber 3.
                nextLevelNumber = stageNumber + 2;
                return "-";
            }
        }
        
        return null;
    }

    /// <summary>
    /// Saves the level number and reports it and the current nextLevelType to LogData.
    /// </summary>
    private void SaveThisLastLevel(int levelNumber)
    {
        LastLevelNumberWithKey = levelNumber;
        LogData.Instance.Log(LogKey.LastCompletedLevelNumber, levelNumber);
        LogData.Instance.Log(LogKey.LastCompletedLevelType, nextLevelType);
    }
    
    /// <summary>
    /// Past toNumber every level is a boss. Every changeTypeLevelsCount levels, counted from
    /// fromNumber, the level gets a complexity drawn from a random weight set; all other levels are
    /// plain Regular.
    /// </summary>
    private StageType GetStageTypeForInfinityLevels(GenerationLevelInfo generationLevelInfo, int levelNumber)
    {
        StageComplexityType stageType = StageComplexityType.Easy;
        if (generationLevelInfo.generationLevelInfos.Count > 0)
        {
            // With no weight sets, the complexity stays Easy.
            stageType = generationLevelInfo.generationLevelInfos[UnityEngine.Random.Range(0, generationLevelInfo.generationLevelInfos.Count)].GetLevelTypeByWeight();
        }

        if (LastGeneratedStageType + 1 > generationLevelInfo.toNumber)
        {
            return StageType.Boss;
        }

        // Example: fromNumber 1, changeTypeLevelsCount 3, saved type 3 gives (4 - 1) % 3 = 0, a
        // complexity type; saved type 4 gives 1, Regular. changeTypeLevelsCount must not be 0,
        // since integer modulo by zero throws.
        if ((LastGeneratedStageType + 1 - generationLevelInfo.fromNumber) % generationLevelInfo.changeTypeLevelsCount ==
            0)
        {
            return stageType switch
            {
                StageComplexityType.Easy => StageType.EasyRegular,
                StageComplexityType.Medium => StageType.MediumRegular,
                StageComplexityType.Hard => StageType.HardRegular,
                _ => StageType.None
            };
        }

        return StageType.Regular;
    }
    
    /// <summary>
    /// Returns component T from the first child of the prefab's "MainStage" child, loading the
    /// prefab when it is not cached; a prefab without that child makes the lookup fail.
    /// </summary>
    private T GetStagePrefab<T>(List<string> paths, int index) where T : MonoBehaviour
    {
        if (!loadedPrefabs.TryGetValue(paths[index], out Stage stage))
        {
            GetStagePrefabAsync(paths[index], out stage);
            // Unused assets are released after a load outside the cache.
            Resources.UnloadUnusedAssets();
        }

        // TryAdd keeps the first path seen for a prefab and ignores repeats.
        if (stagePrefabsByExistedStages.TryAdd(stage, paths[index]))
        {
            Debug.Log("added " + paths[index]);
        }

        return stage.transform.Find("MainStage").GetChild(0).GetComponent<T>();
    }

    /// <summary>
    /// Single-path form of the overload above, with the same cache, bookkeeping and lookup.
    /// </summary>
    private T GetStagePrefab<T>(string path) where T : MonoBehaviour
    {
        if (!loadedPrefabs.TryGetValue(path, out Stage stage))
        {
            GetStagePrefabAsync(path, out stage);
            Resources.UnloadUnusedAssets();
        }
        
        if (stagePrefabsByExistedStages.TryAdd(stage, path))
        {
            Debug.Log("added " + path);
        }
        
        return stage.transform.Find("MainStage").GetChild(0).GetComponent<T>();
    }

    /// <summary>
    /// Loads a Stage prefab from Resources, trying the bare path first and then each platform
    /// prefix in order. It gives back the loaded prefab, or null after logging an error when no
    /// location has it.
    /// </summary>
    private ResourceRequest GetStagePrefabAsync(string path, out Stage loadedPrefab)
    {
        ResourceRequest resourceRequest = Resources.LoadAsync<Stage>(path);
        // Reading asset waits for the load to finish, so each attempt here completes before the
        // next is tried.
        if (!resourceRequest.asset)
        {
            foreach (var platformPath in allPrefabPaths)
            {
                resourceRequest = Resources.LoadAsync<Stage>(platformPath + path);
                if (resourceRequest.asset)
                {
                    break;
                }
            }
        }

        if (!resourceRequest.asset)
        {
            Debug.LogError("Not found this path: "+path);
        }
        else
        {
            // The prefab is cached under the requested path, not the prefixed one, once the
            // request reports completion.
            resourceRequest.completed += delegate(AsyncOperation operation)
            {
                Stage prefab = resourceRequest.asset as Stage;
                loadedPrefabs[path] = prefab;
            };
        }

        loadedPrefab = resourceRequest.asset as Stage;
        return resourceRequest;
    }
    
    private void UnloadUnusedAssets()
    {
        Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// Appends without checking for duplicates, then keeps stagesCount equal to the path count.
    /// </summary>
    private void AddPathInStagePaths(List<StagesPathsByType> stagesPaths, StageType type, string path)
    {
        StagesPathsByType stagesPathsByType = GetStagesPathsByType(stagesPaths, type);
        stagesPathsByType.paths.Add(path);
        stagesPathsByType.stagesCount = stagesPathsByType.paths.Count;
    }
    
    /// <summary>
    /// Returns the first entry of that type, adding a new empty one to the list when none exists.
    /// </summary>
    private StagesPathsByType GetStagesPathsByType(List<StagesPathsByType> stagesPaths, StageType type)
    {
        StagesPathsByType stagesPathsByType = stagesPaths.Find(val => val.type == type);
            
        if (stagesPathsByType == null)
        {
            stagesPathsByType = new StagesPathsByType { type = type };
            stagesPaths.Add(stagesPathsByType);
        }
        
        return stagesPathsByType;
    }
    
    /// <summary>
    /// Instantiates one stage per path under the generator, laid end to end from generatePos, and
    /// rebuilds the ground once at the end.
    /// </summary>
    private void InstantiateLevel(List<string> generatedStagesPaths)
    {
        earlierGeneratedStages = new List<string>(generatedStagesPaths);
        // The field tribune prefab is listed so ResetStage's cleanup considers it along with the
        // placed tribunes.
        tribunes.Add(lastFieldTribunePrefab);
        
        // The last-stage object is moved to where this level's first stage begins.
        if (lastStageGameObject != null)
        {
            lastStageGameObject.transform.position = new Vector3(0, 0, generatePos);
        }
        
        int stageIndex = 0;
        foreach (string path in generatedStagesPaths)
        {
            // The prefab itself is instantiated, so its Stage subclass and references stay.
            Stage stage = Instantiate(GetLoadedPrefab(path), new Vector3(0, 0, generatePos), Quaternion.identity, transform);
            GameObject stageGameObject = stage.gameObject;
            // StageIndex restarts at 0 for each call, so it counts within this level only.
            stage.StageIndex = stageIndex++;
            // The first GetLoadedPrefab call stored the prefab, so this second one is a cache hit.
            stage.Type = GetLoadedPrefab(path).Type;
            
            GameObject tribune = Instantiate(fieldTribunePrefab);
            tribune.transform.position = new Vector3(stage.width * 0.95f, 0f, generatePos + 0.25f);
            tribune.transform.SetParent(stageGameObject.transform);

            stages.Add(stage);
            // Example: starting at z 0 with lengths 20 and 30, the stages sit at 0 and 20, and the
            // next build starts at 50.
            generatePos += stage.length;
            tribunes.Add(tribune);
        }
        CreateGroundMesh();
    }

    /// <summary>
    /// Places already existing stage objects instead of instantiating prefabs;
    /// earlierGeneratedStages is not changed, and the path list is not read.
    /// </summary>
    private void InstantiateLevel(Stage[] generatedStages, List<string> generatedStagesPaths)
    {
        for (int i = 0; i < generatedStages.Length; i++)
        {
            Stage stage = generatedStages[i];
            if (i == 0)
            {
                // On the first stage, the third child of the speed zone's parent is hidden, so
                // that parent needs at least three children.
                stage.SpeedZoneRight.transform.parent.GetChild(2).gameObject
                    .SetActive(false);
            }
            
            // These tribunes are not added to the tribunes list; they are parented to their stage
            // and go with it.
            GameObject tribune = Instantiate(fieldTribunePrefab);
            tribune.transform.position = new Vector3(stage.width * 0.95f, 0f, generatePos + 0.25f);
            tribune.transform.SetParent(stage.gameObject.transform);
            
            stage.transform.SetParent(transform);
            stage.transform.position = new Vector3(0, 0, generatePos);
            stages.Add(stage);
            generatePos += stage.length;
        }
        CreateGroundMesh();
    }

    /// <summary>
    /// Returns the cached prefab, or loads it and stores the result right away instead of waiting
    /// for the completion callback, so repeated calls for the same path load only once.
    /// </summary>
    private Stage GetLoadedPrefab(string path)
    {
        if (!loadedPrefabs.TryGetValue(path, out Stage prefab))
        {
            GetStagePrefabAsync(path, out prefab);
            loadedPrefabs[path] = prefab;
        }
        return prefab;
    }

    /// <summary>
    /// Merges the ground planes of the built stages into one mesh under the generator.
    /// </summary>
    private void CreateGroundMesh()
    {
        // Each stage's plane mesh is baked with its localToWorldMatrix, so the vertices are in
        // world space. They line up only while the generator, parent of Ground, has an identity
        // transform.
        var instances = new List<CombineInstance>();
        foreach (var stage in stages)
        {
            // Destroyed stages and stages without a plane mesh are skipped.
            if (stage == null || stage.planeMesh == null || stage.planeMesh.sharedMesh == null)
                continue;
            instances.Add(new CombineInstance { mesh = stage.planeMesh.sharedMesh, transform = stage.planeMesh.transform.localToWorldMatrix });
        }
        combine = instances.ToArray();

        // The Ground object is created on first use and reused afterwards.
        if (groundMeshFilter == null)
        {
            var ground = new GameObject("Ground");
            ground.transform.SetParent(transform, false);
            groundMeshFilter = ground.AddComponent<MeshFilter>();
            ground.AddComponent<MeshRenderer>();
        }

        // A fresh mesh is built on every call and replaces the previous one on the filter.
        var mesh = new Mesh();
        mesh.CombineMeshes(combine);
        groundMeshFilter.mesh = mesh;
    }
    
    /// <summary>
    /// Raises OnStageReset before destroying, so handlers still see a live stage. Destroy takes
    /// effect at the end of the frame.
    /// </summary>
    private void DestroyStage(Stage stage)
    {
        if (OnStageReset != null)
        {
            OnStageReset(stage);
        }
        foreach (Transform child in stage.transform)
        {
            Destroy(child.gameObject);
        }
        Destroy(stage.gameObject);
    }

    /// <summary>
    /// Returns the type of the first entry whose paths contain this path, or None when no entry has
    /// it.
    /// </summary>
    private StageType StageTypeByPath(string path)
    {
        StagesPathsByType stagesPathsByType = prefabPaths.Find(value => value.paths.Contains(path));
        return stagesPathsByType != null ? stagesPathsByType.type : StageType.None;
    }

    public void FILLALLLEVELS_DEBUG()
    {
    }
    
    public void DELETE_UNUSED()
    {
    }
    
    public void FILLPREGENERATEDSTAGEFROMPATHS()
    {
    }
    
    public void FILL_FOR_SPECIAL_EVENT_LEVELS()
    {
    }

    public void FILLCHALENGEPATHS()
    {
    }

    public void FILLPREGENERATEDPATHS()
    {
    }

    /// <summary>
    /// Rebuilds TESTPATHS from TESTLEVELS, dropping the FoldersNaming.BASE_PREFABS prefix when a
    /// path starts with it.
    /// </summary>
    public void FILLTESTPATHS()
    {
        TESTPATHS = new List<string>();
        foreach (Stage stage in TESTLEVELS)
        {
            string path = stage.Path;
            if (path.StartsWith(FoldersNaming.BASE_PREFABS))
            {
                path = path.Substring(FoldersNaming.BASE_PREFABS.Length);
            }

            TESTPATHS.Add(path);
        }
    }

    /// <summary>
    /// fromNumber and toNumber bound the counted range, changeTypeLevelsCount sets how often a
    /// complexity type is used, and generationLevelInfos holds the weight sets drawn from.
    /// </summary>
    [Serializable]
    private class GenerationLevelInfo
    {
        public int fromNumber;
        public int toNumber;
        public int changeTypeLevelsCount;
        public List<StageType> stagesTypes;
        public List<GenerationStageInfo> generationLevelInfos;
    }
    
    [Serializable]
    private class GenerationStageInfo
    {
        public int easyStageWeight;
        public int mediumStageWeight;
        public int hardStageWeight;
        
        /// <summary>
        /// Example: weights 5, 3 and 2 draw from 0 to 9, where 0 to 4 is Easy, 5 to 7 Medium and 8
        /// to 9 Hard. All-zero weights draw 0 and give Hard.
        /// </summary>
        public StageComplexityType GetLevelTypeByWeight()
        {
            int chance = UnityEngine.Random.Range(0, easyStageWeight + mediumStageWeight + hardStageWeight);
            if (chance < easyStageWeight)
            {
                return StageComplexityType.Easy;
            }

            if (chance < easyStageWeight + mediumStageWeight)
            {
                return StageComplexityType.Medium;
            }
            
            return StageComplexityType.Hard;
        }
    }
    
    [Serializable]
    private class LastStageBytType
    {
        public StageType type;
        public bool isForSpecialEventStage;
        public GameObject lastGameObject;
    }
    
    /// <summary>
    /// stageNumber is the level number of levels[0]; levels and levelPaths must line up index by
    /// index.
    /// </summary>
    [Serializable]
    private class PregeneratedStages
    {
        public int stageNumber;
        public List<Stage> levels;
        public List<string> levelPaths;
    }
}
