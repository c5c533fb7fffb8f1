/*
 * Builds the runtime state of one quest stage by joining generated quest data with a map's saved
 * layout. The Stage constructor matches enemies to their parameters and steps, makes one treasure
 * box per generated entry, groups map objects by id, and pairs each door with its generated door
 * record. Placement objects are sorted into typed subclasses by the script name found in
 * GlobalDataManager's object data. When several map objects share one generated spawn id, one of
 * them is picked at random as the main object. IsAllEnemyDestroyed later compares the stage's
 * enemies against a list of destroyed enemy ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class InGameManager : Singleton<InGameManager> {


    #region Data class

    /// <summary>
    /// Base record for every stage object. It carries the QuestData that holds hp, maxHp and team
    /// for the object.
    /// </summary>
    [Serializable]
    public class Data {

        #region Fields

        /// <summary>
        /// The initializer gives questData a non-null default, so subclasses built with a
        /// parameterless constructor still have one to read.
        /// </summary>
        public StageObject.QuestData questData = new StageObject.QuestData();

        #endregion

    }

    #endregion

    #region Enemy class

    [Serializable]
    public class Enemy : Data {

        #region Constructors

        /// <summary>
        /// Leaves every field at its initializer. As a result deadTime and startTime stay 0 here,
        /// not the -1 the full constructor sets.
        /// </summary>
        public Enemy() {}

        /// <summary>
        /// Passes on the same param and data references but drops the source's step, so the copy
        /// gets a default step. questData is rebuilt from the parameters, so the copy starts at
        /// full HP whatever the source's current hp was.
        /// </summary>
        public Enemy(Enemy enemy) : this(enemy.param, enemy.data) {}

        public Enemy(QuestGenerateModel.Stage.EnemyParam param, QuestGenerateModel.Stage.Enemy data) : this(
            param, data, null) {}

        public Enemy(QuestGenerateModel.Stage.EnemyParam param, QuestGenerateModel.Stage.Enemy data,
            QuestGenerateModel.Stage.EnemyParamStep step)
        {
            this.param = param;
            this.data = data;
            // A null step is replaced before GetParam runs, so the parameter lookup always sees a
            // step object.
            this.step = step ?? new QuestGenerateModel.Stage.EnemyParamStep();

            // Runs after param, data and step are assigned, because GetParam receives this whole
            // enemy. Moving it above those assignments would compute HP from the field defaults
            // instead.
            EnemyExtension.EnemyParam allParam = EnemyExtension.GetParam(this);

            // hp and maxHp both start at the computed HP, so a new enemy is at full health. teamID
            // is fixed to 1.
            this.questData = new StageObject.QuestData {
                hp = (XorInt) allParam.hp,
                maxHp = (XorInt) allParam.hp,
                teamID = 1
            };
            this.deadTime = -1f;
            this.startTime = -1f;
            // data must be non-null by this point. The spawn point is copied from the generated
            // enemy's spawnId.
            this.spawnPointId = data.spawnId;
            this.isItemDroped = false;
            this.isOnceDead = false;
            this.isHpRateDamageHit = false;
        }

        #endregion

        #region Fields

        /// <summary>
        /// When set, IsAlive reads hp from this shared record instead of this enemy's own
        /// questData.
        /// </summary>
        public Data shareData;
        public QuestGenerateModel.Stage.EnemyParam param = new QuestGenerateModel.Stage.EnemyParam();
        public QuestGenerateModel.Stage.Enemy data = new QuestGenerateModel.Stage.Enemy();
        public QuestGenerateModel.Stage.EnemyParamStep step = new QuestGenerateModel.Stage.EnemyParamStep();
        public bool isPopComplete;
        public bool isNeedPop;
        public float deadTime;
        public float startTime;
        public int spawnPointId;
        public bool isItemDroped;
        public bool isOnceDead;
        public bool isDeathRecorded;
        public bool isHpRateDamageHit;

        #endregion

        #region Properties

        /// <summary>
        /// True while the relevant hp is above zero. For example, shareData null and questData.hp 0
        /// gives false, while a shareData hp of 5 gives true whatever the own hp is.
        /// </summary>
        public bool IsAlive {
            get { return this.shareData == null ? (int) this.questData.hp > 0 : (int) this.shareData.questData.hp > 0; }
        }

        public int instanceId { get; set; }

        #endregion

    }

    #endregion

    #region TreasureBox class

    [Serializable]
    public class TreasureBox : Data {

        #region Constructors

        public TreasureBox() {}

        /// <summary>
        /// A treasure box gets a fresh QuestData with hp and maxHp both 1, and starts neither
        /// opened nor popped.
        /// </summary>
        public TreasureBox(QuestGenerateModel.Stage.TreasureBox data)
        {
            this.data = data;
            this.isOpened = false;
            this.isPopComplete = false;
            this.questData = new StageObject.QuestData();
            this.questData.hp = this.questData.maxHp = (XorInt) 1;
        }

        #endregion

        #region Fields

        public bool isPopComplete;
        public bool isOpened;
        public bool isAppear;
        public QuestGenerateModel.Stage.TreasureBox data = new QuestGenerateModel.Stage.TreasureBox();

        #endregion

    }

    #endregion

    #region PlacementObject class

    [Serializable]
    public class PlacementObject : Data {

        #region Constructors

        /// <summary>
        /// generateData may be null when the map object has no matching generated entry. isMain
        /// marks the one object chosen to stand for a generated spawn id.
        /// </summary>
        public PlacementObject(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data,
            bool isMain) {

            this.mapData = map;
            this.generateData = data;
            this.isMain = isMain;
        }

        #endregion

        #region Fields

        public bool isMain;
        public bool isPopIgnoreHp;
        public global::PlacementObject.SaveData mapData = new global::PlacementObject.SaveData();
        public QuestGenerateModel.Stage.PlacementObject generateData = new QuestGenerateModel.Stage.PlacementObject();

        #endregion

    }

    #endregion

    #region Door class

    [Serializable]
    public class Door : Data {

        #region Constructors

        /// <summary>
        /// mapData must be non-null, because the initial open state is read from its isDefaultOpen.
        /// data may be null when no generated door matched.
        /// </summary>
        public Door(global::Door.SaveData mapData, QuestGenerateModel.Stage.Door data) {

            this.generateData = data;
            this.mapData = mapData;
            this.isOpen = mapData.isDefaultOpen;
        }

        #endregion

        #region Fields

        public bool isOpen;
        public global::Door.SaveData mapData = new global::Door.SaveData();
        public QuestGenerateModel.Stage.Door generateData = new QuestGenerateModel.Stage.Door();
        /// <summary>
        /// Both counters start at 0 and are never changed in this constructor.
        /// </summary>
        public int openCount;
        public int closeCount;

        #endregion

    }

    #endregion

    #region Switch class

    [Serializable]
    public class Switch : PlacementObject {

        #region Constructors

        public Switch(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data, bool isMain)
            : base(map, data, isMain) {

            // The generated data is null for map objects with no generated entry. In that case
            // limitTime keeps its default 0; otherwise it takes the generated atk value.
            if (data != null) {
                this.limitTime = data.atk;
            }
        }

        #endregion

        #region Fields

        public SwitchBase.ColorType colorType;
        public bool isValid;
        public bool isUnlock;
        public float limitTime;
        /// <summary>
        /// restCount and lastPushingUserId both start at -1 rather than the int default 0.
        /// </summary>
        public int restCount = -1;
        public int state;
        public int lastPushingUserId = -1;

        #endregion

    }

    #endregion

    #region PuzzleSwitch class

    [Serializable]
    public class PuzzleSwitch : PlacementObject {

        #region Constructors

        public PuzzleSwitch(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data,
            bool isMain)
            : base(map, data, isMain) {

            // Same rule as Switch: limitTime comes from atk only when generated data exists, else
            // it stays 0.
            if (data != null) {
                this.limitTime = data.atk;
            }
        }

        #endregion

        #region Fields

        public PuzzleSwitchBase.SymbolType symbolType;
        public float limitTime;

        #endregion

    }

    #endregion

    #region FlowerSpRecoveryData class

    [Serializable]
    public class FlowerSpRecoveryData : PlacementObject {

        #region Constructors

        public FlowerSpRecoveryData(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data,
            bool isMain) : base(map, data, isMain) {}

        #endregion

        #region Fields

        public int stateId;

        #endregion

    }

    #endregion

    #region MonitoringCameraObjectData class

    [Serializable]
    public class MonitoringCameraObjectData : PlacementObject {

        #region Constructors

        public MonitoringCameraObjectData(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data,
            bool isMain) : base(map, data, isMain) {}

        #endregion

        #region Fields

        public int stateId = 3;

        #endregion

    }

    #endregion

    #region QuickSandData class

    [Serializable]
    public class QuickSandData : PlacementObject {

        #region Constructors

        public QuickSandData(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data,
            bool isMain) : base(map, data, isMain) {}

        #endregion

        #region Fields

        public int stateId = 3;

        #endregion

    }

    #endregion

    #region MoveObjectData class

    [Serializable]
    public class MoveObjectData : PlacementObject {

        #region Constructors

        public MoveObjectData(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data,
            bool isMain) : base(map, data, isMain) {}

        #endregion

        #region Fields

        public bool isMove;
        public Vector3 currentPosition;

        #endregion

    }

    #endregion

    #region RecoverCapsuleData class

    [Serializable]
    public class RecoverCapsuleData : PlacementObject {

        #region Constructors

        public RecoverCapsuleData(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data,
            bool isMain) : base(map, data, isMain) {}

        #endregion

        #region Fields

        public int stateId;

        #endregion

    }

    #endregion

    #region AttackableObjRouletteData class

    [Serializable]
    public class AttackableObjRouletteData : PlacementObject {

        #region Constructors

        public AttackableObjRouletteData(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data,
            bool isMain) : base(map, data, isMain) {}

        #endregion

        #region Fields

        public bool isFormat;
        /// <summary>
        /// credit starts at 6 and itemTypes holds six entries, all 0 until set elsewhere.
        /// </summary>
        public int credit = 6;
        public int[] itemTypes = new int[6];

        #endregion

    }

    #endregion

    #region RotatingObjectData class

    [Serializable]
    public class RotatingObjectData : PlacementObject {

        #region Constructors

        public RotatingObjectData(global::PlacementObject.SaveData map, QuestGenerateModel.Stage.PlacementObject data,
            bool isMain) : base(map, data, isMain) {}

        #endregion

        #region Fields

        public bool isRotate;
        public Vector3 currentRotation = Vector3.zero;

        #endregion

    }

    #endregion

    #region Stage class

    [Serializable]
    public class Stage {

        #region Constructors

        /// <summary>
        /// Order of work: enemies, treasure boxes, placement objects grouped and routed, then
        /// doors. map must be non-null, since its Objects and Doors are read directly.
        /// </summary>
        public Stage(QuestGenerateModel.Stage s, StageData map)
        {
            this.IsSkipBossAppearCamera = false;
            this.data = s;

            // ToDictionary throws ArgumentException if two enemy params share an smonId, or two
            // steps share a step value.
            var enemyParamMap = this.data.stageEnemyParams.ToDictionary(ps => (int) ps.smonId);
            var enemyParamStepMap = this.data.enemyParamSteps.ToDictionary(step => (int) step.step);

            this.map = map;

            // enemy
            foreach (QuestGenerateModel.Stage.Enemy eo in this.data.stageEnemies) {
                QuestGenerateModel.Stage.EnemyParam ep;
                // An enemy whose smonId has no parameter entry is skipped entirely and never
                // enters the enemies list.
                enemyParamMap.TryGetValue(eo.smonId, out ep);
                if (ep == null) {
                    continue;
                }
                QuestGenerateModel.Stage.EnemyParamStep epStep;
                // A missing step leaves epStep null, and the Enemy constructor then supplies a
                // default step.
                enemyParamStepMap.TryGetValue(eo.step, out epStep);
                this.enemies.Add(new Enemy(ep, eo, epStep));
            }

            // treasure box
            foreach (QuestGenerateModel.Stage.TreasureBox to in this.data.stageTreasures) {
                this.treasureBoxs.Add(new TreasureBox(to));
            }

            // placementObject
            var saveObjectsMap = new Dictionary<int, List<global::PlacementObject.SaveData>>();
            // saveObjectsMap groups map objects by objectId, keeping map order inside each group.
            // objectMap indexes generated objects by spawnId.
            var objectMap = new Dictionary<int, QuestGenerateModel.Stage.PlacementObject>();
            foreach (global::PlacementObject.SaveData place in map.Objects) {
                if (!saveObjectsMap.ContainsKey(place.objectId)) {
                    saveObjectsMap.Add(place.objectId, new List<global::PlacementObject.SaveData>());
                }

                saveObjectsMap[place.objectId].Add(place);
            }

            // make objectMap
            foreach (QuestGenerateModel.Stage.PlacementObject so in this.data.stageObjects) {
                // Only the first generated object for a spawnId is kept; later duplicates are
                // ignored.
                if (!objectMap.ContainsKey(so.spawnId)) {
                    objectMap.Add(so.spawnId, so);
                }
            }

            foreach (KeyValuePair<int, List<global::PlacementObject.SaveData>> pair in saveObjectsMap) {
                int id = pair.Key;
                // A map object id with no generated entry adds every object in the group with null
                // generated data, and none of them is main.
                if (!objectMap.ContainsKey(id)) {
                    foreach (global::PlacementObject.SaveData st in pair.Value) {
                        this.AddPlacemetObject(st, null, false);
                    }
                    continue;
                }
                List<global::PlacementObject.SaveData> listData = pair.Value;
                // list.count==1
                switch (listData.Count) {
                    case 1:
                        // A single map object for a generated id is always the main one.
                        this.AddPlacemetObject(listData[0], objectMap[id], true);
                        break;
                    case 0:
                        break;
                    default: 
                        // The int overload of Random.Range excludes its max, so main falls in
                        // 0..Count-1. For example, with Count 3 and main 2, the third object is
                        // main and the first two are not, so exactly one object per group is main.
                        int main = UnityEngine.Random.Range(0, listData.Count);
                        int count = 0;
                        // list.count>1
                        foreach (global::PlacementObject.SaveData mainObject in listData) {
                            if (count == main) {
                                this.AddPlacemetObject(mainObject, objectMap[id], true);
                            }
                            else {
                                this.AddPlacemetObject(mainObject, objectMap[id], false);
                            }
                            ++count;
                        }
                        break;
                }
            }

            // door
            foreach (global::Door.SaveData door in map.Doors) {
                // Find returns null when no generated door has this doorId, and the Door is then
                // stored with null generateData.
                QuestGenerateModel.Stage.Door doorData = this.data.stageDoors.Find(d => d.spawnId == door.doorId);
                this.doors.Add(new Door(door, doorData));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Looks up the object type's script name and adds the object to the first typed list whose
        /// name it contains. Contains is case-sensitive and ordinal. The order of the checks
        /// matters: "PuzzleSwitch" contains "Switch", so testing Switch first would put puzzle
        /// switches into switchs.
        /// </summary>
        private void AddPlacemetObject(global::PlacementObject.SaveData place, QuestGenerateModel.Stage.PlacementObject generate,
            bool isMain)
        {
            GlobalDataManager.PlacementObjectData objectData =
                Singleton<GlobalDataManager>.I.GetPlacementObjectData(place.GetTypeId());
            if (objectData != null && !string.IsNullOrEmpty(objectData.script)) {
                if (objectData.script.Contains("PuzzleSwitch")) {
                    this.puzzleswitchs.Add(new PuzzleSwitch(place, generate, isMain));
                    return;
                }

                if (objectData.script.Contains("Switch")) {
                    this.switchs.Add(new Switch(place, generate, isMain));
                    return;
                }

                if (objectData.script.Contains("FlowerSpRecovery")) {
                    this.flowerSpRecoveries.Add(new FlowerSpRecoveryData(place, generate, isMain));
                    return;
                }

                // Scripts named with either MonitoringCameraObject or EnemyTube share the
                // monitoring camera data type and list.
                if (objectData.script.Contains("MonitoringCameraObject") || objectData.script.Contains("EnemyTube")) {
                    this.monitoringCameraObjects.Add(new MonitoringCameraObjectData(place, generate, isMain));
                    return;
                }

                if (objectData.script.Contains("QuickSand")) {
                    this.quickSands.Add(new QuickSandData(place, generate, isMain));
                    return;
                }

                if (objectData.script.Contains("MoveObject")) {
                    this.moveObjects.Add(new MoveObjectData(place, generate, isMain));
                    return;
                }

                if (objectData.script.Contains("RecoverCapsule")) {
                    this.recoverCapsules.Add(new RecoverCapsuleData(place, generate, isMain));
                    return;
                }

                if (objectData.script.Contains("AttackableObjRoulette")) {
                    this.attackableObjRoulettes.Add(new AttackableObjRouletteData(place, generate, isMain));
                    return;
                }

                if (objectData.script.Contains("RotatingObject")) {
                    this.rotatingObjects.Add(new RotatingObjectData(place, generate, isMain));
                    return;
                }
            }

            // Fallback used when the type has no data, an empty script, or a script matching none
            // of the names above.
            this.placementObjects.Add(new PlacementObject(place, generate, isMain));
        }

        /// <summary>
        /// Returns true when every counted enemy's data.id appears in destroyedEnemyIds. An empty
        /// enemy list returns true. A null array makes the LINQ Contains call throw once a counted
        /// enemy is reached.
        /// </summary>
        public bool IsAllEnemyDestroyed(int[] destroyedEnemyIds)
        {
            for (int i = 0; i < this.enemies.Count; i++) {
                // Enemies with excludeType 1 never count toward the result.
                if (this.enemies[i].data.excludeType == 1) {
                    continue;
                }

                // Only enemies that pass IsValidAddDestroyedEnemy are checked. For example,
                // counted ids 5 and 7 against destroyed [5] returns false at id 7.
                if (InGameUtility.IsValidAddDestroyedEnemy(this.enemies[i].data)
                    && !destroyedEnemyIds.Contains(this.enemies[i].data.id)) {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Fields

        public QuestGenerateModel.Stage data;

        public List<Enemy> enemies = new List<Enemy>();
        public List<TreasureBox> treasureBoxs = new List<TreasureBox>();
        public List<PlacementObject> placementObjects = new List<PlacementObject>();
        public List<Door> doors = new List<Door>();
        public List<Switch> switchs = new List<Switch>();
        public List<PuzzleSwitch> puzzleswitchs = new List<PuzzleSwitch>();
        public List<FlowerSpRecoveryData> flowerSpRecoveries = new List<FlowerSpRecoveryData>();
        public List<MonitoringCameraObjectData> monitoringCameraObjects = new List<MonitoringCameraObjectData>();
        public List<QuickSandData> quickSands = new List<QuickSandData>();
        public List<MoveObjectData> moveObjects = new List<MoveObjectData>();
        public List<RecoverCapsuleData> recoverCapsules = new List<RecoverCapsuleData>();
        public List<AttackableObjRouletteData> attackableObjRoulettes = new List<AttackableObjRouletteData>();
        public List<RotatingObjectData> rotatingObjects = new List<RotatingObjectData>();
        public StageData map;
        public List<int> appearedWarpIds = new List<int>();

        /// <summary>
        /// Starts true for a freshly built stage.
        /// </summary>
        public bool neverEnter = true;
        public bool isStartTalkCalled;

        #endregion

        #region Properties

        /// <summary>
        /// Set to false by the constructor.
        /// </summary>
        public bool IsSkipBossAppearCamera { get; set; }

        /// <summary>
        /// Reads false when no generated stage data is attached, and otherwise mirrors notSkipFlag.
        /// </summary>
        public bool CantSkipBossAppear {
            get { return this.data != null && this.data.notSkipFlag; }
        }

        /// <summary>
        /// Also false when data is null, and otherwise mirrors notBossAppearFlag.
        /// </summary>
        public bool HideBossAppear {
            get { return this.data != null && this.data.notBossAppearFlag; }
        }

        #endregion

    }

    #endregion

}
