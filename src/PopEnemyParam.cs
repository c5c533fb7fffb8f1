/*
 * Spawns underling enemies for an owner monster from the current stage's enemy entries. Setup
 * clears earlier state, SetTransform registers spawn points and raises OncePopCount, and
 * SetPopEnemyData collects the entries that pass Filter. PopEnemy then picks entries that are
 * below their cap, spawns them per spawnId through StageManager, places them, aims them at the
 * owner's target and links them to the owner as parent. Living underlings are cached once per
 * frame in _enemies, and LateUpdate clears that cache. In co-op only the room owner spawns, and
 * positions and parent links are broadcast to the other players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 配下ポップパラメータ
/// </summary>
public class PopEnemyParam : MonoBehaviour
{
    /// <summary>オーナー</summary>
    public Monster Owner {get;set;}
    /// <summary>キー</summary>
    [SerializeField]
    private int _key;
    /// <summary>キー</summary>
    public int Key
    {
        get { return _key; }
        set { _key = value; }
    }

    /// <summary>クラスターID</summary>
    [SerializeField]
    private int _clusterId;
    /// <summary>クラスターID</summary>
    public int ClusterId
    {
        get { return _clusterId; }
        set { _clusterId = value; }
    }

    /// <summary>一度にポップする数</summary>
    [SerializeField]
    private int _oncePopCount;
    /// <summary>一度にポップする数</summary>
    public int OncePopCount
    {
        get { return _oncePopCount; }
        set { _oncePopCount = value; }
    }

    /// <summary>指定のTransformのリスト</summary>
    [SerializeField]
    private List<Transform> _transforms = new List<Transform>();

    /// <summary>敵指定のデータリスト</summary>
    [SerializeField]
    private List<InGameManager.Enemy> _datas = new List<InGameManager.Enemy>();

    /// <summary> HPをオーナーと同期する </summary>
    [SerializeField]
    private bool _isSyncOwnerHp = false;

    /// <summary>
    /// When true, positions taken from registered transforms skip position correction and the stage
    /// raycast checks.
    /// </summary>
    private bool _isIgnoreCheckLayer = false;

    /// <summary> フィルタ </summary>
    public FilterDelegate Filter { protected get; set; }

    /// <summary>八クラ取得したポップした配下キャッシュ</summary>
    private List<Character> _enemies = new List<Character>();

    public delegate bool FilterDelegate(InGameManager.Enemy enemyData);

    public void Awake()
    {
        Filter = FilterPopEnemyData;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="clusterId"></param>
    public void Setup(Monster owner,int clusterId)
    {
        // Only the owner, the cluster offset, the transforms and the collected entries are reset;
        // OncePopCount and the enemy cache keep their values.
        Owner = owner;
        ClusterId = clusterId;
        _transforms.Clear();
        _datas.Clear();
    }

    /// <summary>
    /// Transform指定
    /// </summary>
    /// <param name="transformName"></param>
    public void SetTransform(string transformName)
    {
        Transform t = Owner.SearchTransform(transformName);
        SetTransform(t);
    }

    /// <summary>
    /// Transform指定
    /// </summary>
    /// <param name="transform"></param>
    public void SetTransform(Transform transform)
    {
        // 被ってたらスルー
        if (_transforms.Contains(transform))
            return;
        _transforms.Add(transform);
        // Each distinct transform raises the per-call cap, so three registered points allow up to
        // three spawns per PopEnemy call. ClearTransform does not lower it again.
        OncePopCount = _transforms.Count;
    }

    /// <summary>
    /// Transform指定したものをクリア
    /// </summary>
    public void ClearTransform()
    {
        _transforms.Clear();
    }

    public void SetSyncOwnerHp(bool isSync)
    {
        _isSyncOwnerHp = isSync;
    }

    public void SetIgnoreCheckLayer(bool ignore)
    {
        _isIgnoreCheckLayer = ignore;
    }

    /// <summary>
    /// 指定の敵リストのセット
    /// </summary>
    public void SetPopEnemyData()
    {
        if (!InGameManager.IsValid())
            return;
        if (!InGameManager.I.stages.ContainsKey(InGameManager.I.currentStageId))
            return;

        InGameManager.Stage stage = InGameManager.I.stages[InGameManager.I.currentStageId];
        if (null == stage)
            return;

        // Entries are appended, so calling this again without Setup adds the same entries a second
        // time. Each added entry raises GetPopEnemyCountMax by its val1.
        _datas.AddRange(stage.enemies.FindAll(o => Filter(o)));
    }

    /// <summary>
    /// 指定の敵かフィルター
    /// </summary>
    /// <param name="enemyData"></param>
    /// <returns></returns>
    private bool FilterPopEnemyData(InGameManager.Enemy enemyData)
    {
        if (null == enemyData)
            return false;
        if (enemyData.data.group != Owner.stageEnemyData.data.group)
            return false;
        // Only entries whose appear value equals 6 qualify as underlings here.
        if (enemyData.data.appear != 6)
            return false;
        // The entry must sit at the owner's cluster id plus ClusterId: with an owner at 10 and
        // ClusterId 2, only entries at 12 pass.
        if (enemyData.data.clusterId != Owner.stageEnemyData.data.clusterId + ClusterId)
            return false;

        return true;
    }

    /// <summary>
    /// 八クラ取得したポップした配下を取得する
    /// </summary>
    /// <returns></returns>
    public List<Character> GetPopEnemy()
    {
        // A non-empty cache is returned as is. An empty result is recomputed on every call, and
        // the returned list is the same instance that PopEnemy adds to.
        if (0 < _enemies.Count)
            return _enemies;

        _enemies = CharacterManager.I.GetEnemies(false).FindAll(chara => chara != null && !chara.IsDead() && Filter(chara.stageEnemyData));
        return _enemies;
    }

    /// <summary>
    /// ポップした配下の数を取得する
    /// </summary>
    /// <returns></returns>
    public int GetPopedEnemyCount(bool isClearCache = false)
    {
        // Clearing forces a fresh count from CharacterManager instead of this frame's cached list.
        if (isClearCache)
            _enemies.Clear();
        return GetPopEnemy().Count;
    }

    /// <summary>
    /// 現在ポップできる最大数
    /// </summary>
    /// <returns></returns>
    public int GetPopEnemyCountMax()
    {
        int count = 0;
        for (int i = 0; i < _datas.Count; ++i)
        {
            InGameManager.Enemy data = _datas[i];
            // The maximum is the sum of val1 over the collected entries: two entries with val1 3
            // and 2 allow 5.
            count += data.data.val1;
        }

        return count;
    }

    /// <summary>
    /// 最大ほポップできる数と現在の数の差分を取得し、指定したpopしたい数と比較して小さい方を返します。
    /// </summary>
    /// <param name="popCount"></param>
    /// <returns></returns>
    public int GetPopEnemyCountMaxClamp(int popCount)
    {
        // The result is the smaller of the request and the remaining room: a max of 5 with 3 alive
        // and a request of 4 gives 2. It goes negative when more are alive than the maximum.
        int popCountMax = GetPopEnemyCountMax() - GetPopedEnemyCount();
        return (popCount < popCountMax) ? popCount : popCountMax;
    }

    /// <summary>
    /// 毎フレーム終了時にキャッシュをクリアする。
    /// </summary>
    public void LateUpdate()
    {
        _enemies.Clear();
    }

    /// <summary>
    /// 指定の数分取得する
    /// </summary>
    /// <returns></returns>
    private InGameManager.Enemy[] GetPopEnemyDatas()
    {
        List<Character> enemyList = GetPopEnemy();
        List<InGameManager.Enemy> enemyDataList = new List<InGameManager.Enemy>();

        for (int idx=0; idx<_datas.Count; ++idx)
        {
            InGameManager.Enemy data = _datas[idx];
            // val1 caps how many of this entry may be alive at once, and val2 is how many
            // candidate copies it adds to the draw.
            int popCountMax = data.data.val1;
            int popCountOnce = data.data.val2;
            int popCountCurrent = enemyList.FindAll(enemy =>
            {
                if (enemy == null) 
                    return false;
                if (enemy.stageEnemyData.data.id != data.data.id) 
                    return false;
                if (enemy.IsDead())
                    return false;
                return true;
            }).Count;
            
            // Example: val1 3, val2 2 and one alive adds two copies. An entry already at its cap
            // adds nothing.
            int popCount = Mathf.Max(0, popCountMax - popCountCurrent);
            if (0 == popCount)
                continue;

            for (int i = 0; i < popCountOnce; ++i)
            {
                enemyDataList.Add(data);
            }
        }
        // Ordering by fresh Guids shuffles the candidates before Take keeps OncePopCount of them;
        // with OncePopCount 0 nothing spawns.
        return enemyDataList.OrderBy(i => {return Guid.NewGuid();}).Take(OncePopCount).ToArray();
    }


    /// <summary>
    /// 配下をポップさせる
    /// </summary>
    /// <returns>ポップさせた配下のリスト</returns>
    public List<Character> PopEnemy(Transform trans = null, bool isPopRandomPosition = false, int randomPositionRange = 0,int popEffectId = 0)
    {
        List<Character> popedListPreInit = new List<Character>(4);
        // コープの場合、ホストじゃない場合はスルー
        bool isCoop = CoopManager.IsValid() && CoopManager.I.IsCoop;
        // Outside co-op isCoop is false, so the single player always spawns; in co-op only the
        // room owner does.
        bool isRoomOwner = isCoop && CoopManager.I.IsRoomOwner();
        if (isCoop && !isRoomOwner)
            return popedListPreInit;

        InGameManager.Enemy[] enemyDatas = GetPopEnemyDatas();

        //スポーンIDごとにEnemyをまとめる
        Dictionary<int, List<InGameManager.Enemy>> enemyDataSpawnIdSgroup = new Dictionary<int, List<InGameManager.Enemy>>();

        for (int i = 0; i < enemyDatas.Length; i++)
        {
            // A new Enemy is built from each chosen entry and marked as having dropped its item.
            // Its hp is set to the owner's current Hp when syncing.
            InGameManager.Enemy popEnemy = new InGameManager.Enemy(enemyDatas[i]);
            popEnemy.isItemDroped = true;
            if (_isSyncOwnerHp)
                popEnemy.questData.hp = Owner.Hp;

            if (!enemyDataSpawnIdSgroup.ContainsKey(popEnemy.data.spawnId))
                enemyDataSpawnIdSgroup.Add(popEnemy.data.spawnId, new List<InGameManager.Enemy>());

            enemyDataSpawnIdSgroup[popEnemy.data.spawnId].Add(popEnemy);
        }

        foreach (KeyValuePair<int, List<InGameManager.Enemy>> popGroup in enemyDataSpawnIdSgroup)
        {
            // スポーンIDごとに敵をスポーン
            int[] ids = StageManager.I.SpawnEnemies(popGroup,false, _isSyncOwnerHp);
            if (null == ids)
                continue;

            for (int i = 0; i < ids.Length; ++i)
            {
                int id = ids[i];
                // キャラクター取得
                Character chara = StageManager.I.GetStageObject(id) as Character;
                if (chara == null)
                    continue;

                // Adding to the list that GetPopEnemy returns keeps this frame's counts and
                // callbacks in step with the new spawn until LateUpdate clears it.
                GetPopEnemy().Add(chara);
                popedListPreInit.Add(chara);
                // ポップ位置調整
                Transform t = trans;
                // 指定がなければ配下指定とランダム
                if (null == t)
                {
                    if (isPopRandomPosition)
                    {
                        // Random placement enables the Monster-layer check, so the spawn is pulled
                        // back in front of any monster between it and the owner.
                        SetPopEnemyPosition(chara, GetRandomPopPosition(randomPositionRange), false, true);
                    }
                    else
                    {
                        // The index counts spawns within this spawnId group, so each group starts
                        // again at the first transform. Past the end, t stays null and the enemy
                        // is left where it spawned.
                        if (0 <= i && i < _transforms.Count)
                            t = _transforms[i];
                        SetPopEnemyPosition(chara, t, _isIgnoreCheckLayer);
                    }
                }
                // 指定があればそれにスポーンさせる
                else
                {
                    // An explicit transform is used directly: y is forced to 0.1 and the layer
                    // checks are skipped.
                    Vector3 pos = t.position;
                    // 地面と押し出されないように指定
                    pos.y = 0.1f;
                    SetPopEnemyPosition(chara, pos, true);
                }

                //　モンスターの場合はポップの親子付けを行う
                if (chara is Monster)
                {
                    Monster monster = chara as Monster;
                    // t may be null here, for example after random placement or when no transform
                    // matched the index.
                    monster.OnPopedEnemyAtPosition(t);
                }


                // ターゲット指定
                if (Owner.TargetObject != null)
                    chara.AddHate(Owner.TargetObject);

                // Linking to the owner runs last, after position and hate are set, and receives
                // the same transform that was used for placement.
                SetParentMonster(chara, t, popEffectId);

            }

        }
        return popedListPreInit;
    }

    /// <summary>
    /// 配下をポップさせる座標の設定
    /// </summary>
    /// <param name="enemy"></param>
    /// <param name="transform"></param>
    private void SetPopEnemyPosition(Character enemy, Transform transform, bool isIgnoreCheckLayer=false)
    {
        if (null == transform)
            return;

        Vector3 pos = transform.position;
        // This sets a fixed world height, so the transform's own height is discarded.
        pos.y = 0.1f; //地面に埋もれないようにちょっと嵩上げ
        SetPopEnemyPosition(enemy, pos, isIgnoreCheckLayer);
    }

    /// <summary>
    /// 配下をポップさせる座標の設定
    /// </summary>
    /// <param name="enemy"></param>
    /// <param name="position"></param>
    private void SetPopEnemyPosition(Character enemy, Vector3 position, bool isIgnoreCheckLayer=false, bool isCheckMonsterLayer=false)
    {
        Vector3 pos = position;
        // 移動制限座標で修正
        if(!isIgnoreCheckLayer)
        {
            if(null != enemy.characterController)
            {
                // Position correction only applies to enemies that have a CharacterController;
                // PartsMonster, for example, builds none.
                pos = CharacterUtility.CorrectPosition(pos, Owner.myTransform.position, enemy);
                if(isCheckMonsterLayer)
                {
                    Vector3 dirTest = (pos - Owner.myTransform.position);
                    float posCurrentY = dirTest.y;
                    LayerMask mask = 1 << LayerMask.NameToLayer("Monster");
                    // The owner's controller is switched off during the ray so the owner's own
                    // collider cannot block it, and it is switched back on right after. The owner
                    // must therefore have a controller.
                    Owner.characterController.enabled = false;
                    dirTest.y = Owner.characterController.center.y;
                    Ray rayTestMonsterLayer = new Ray(Owner.myTransform.position, dirTest);
                    RaycastHit hitTestMonsterLayer = new RaycastHit();
                    if(Physics.Raycast(rayTestMonsterLayer, out hitTestMonsterLayer, dirTest.magnitude, (int)mask))
                    {
                        dirTest.y = posCurrentY;
                        // The spawn is backed off from the hit point along the ray by two radii
                        // plus 0.1: a radius of 0.5 gives 1.1. It is kept no lower than y 0.
                        Vector3 posCheckMonsterLayer = hitTestMonsterLayer.point - dirTest.normalized * (enemy.characterController.radius * 2f + 0.1f);
                        posCheckMonsterLayer.y = Mathf.Max(0f, posCheckMonsterLayer.y);
                        pos = posCheckMonsterLayer;
                    }
                    Owner.characterController.enabled = true;
                }
            }
            int stageLayer = 0;
            // Masking with 0x1f keeps each shift count within the 32 layers.
            stageLayer |= 1 << (LayerMask.NameToLayer("Stage") & 0x1f);
            stageLayer |= 1 << (LayerMask.NameToLayer("StageCharaHit") & 0x1f);

            // A point must have stage geometry below it and in each of the four horizontal
            // directions. If any ray misses, the enemy keeps its spawned position.
            if(!Physics.Raycast(new Ray(pos, Vector3.down), Mathf.Infinity, stageLayer) ||
               !Physics.Raycast(new Ray(pos, Vector3.forward), Mathf.Infinity, stageLayer) ||
               !Physics.Raycast(new Ray(pos, Vector3.back), Mathf.Infinity, stageLayer) ||
               !Physics.Raycast(new Ray(pos, Vector3.right), Mathf.Infinity, stageLayer) ||
               !Physics.Raycast(new Ray(pos, Vector3.left), Mathf.Infinity, stageLayer))
            {
                pos = enemy.myTransform.position;
            }
        }

        enemy.myTransform.position = pos;
        // The spawn always faces the same way as the owner, whichever branch chose the position.
        enemy.myTransform.rotation = Owner.myTransform.rotation;
        
        // ゲストモードなら座標同期
        if (CoopManager.IsSynchronize)
        {
            // The final position and yaw are broadcast so that other co-op players place the enemy
            // identically.
            Coop_Model_Position sendData = new Coop_Model_Position();
            sendData.position = enemy.myTransform.position;
            sendData.direction = enemy.myTransform.rotation.eulerAngles.y;
            sendData.dest_object_id = StageManager.I.GetStageObjectId(enemy);
            CoopManager.I.SendInGameEventPacketBroadcast<Coop_Model_Position>(sendData);
        }
    }

    private void SetParentMonster(Character chara, Transform t, int popEffectId = 0)
    {
        Monster monster = chara as Monster;
        if (monster == null)
            return;
        // Only Monster spawns get a parent link. The broadcast happens only when the link reports
        // success and co-op synchronisation is on.
        bool isRes = monster.SetParentMonster(Owner, t);
        if (isRes && CoopManager.IsSynchronize)
        {
            Coop_Model_SetParentMonster sendData = new Coop_Model_SetParentMonster();
            sendData.ParentMonsterObjectId = StageManager.I.GetStageObjectId(Owner);
            sendData.ParentMonsterTransformName = (t != null) ? t.name : string.Empty;
            // An effect id is sent only when it is positive; otherwise the packet keeps its
            // default.
            if (popEffectId > 0)
                sendData.PopEffectId = popEffectId;
            sendData.dest_object_id = StageManager.I.GetStageObjectId(chara);
            CoopManager.I.SendInGameEventPacketBroadcast<Coop_Model_SetParentMonster>(sendData);
        }
    }

    /// <summary>
    /// ポップした配下に対してコールバックを投げる
    /// </summary>
    /// <param name="callBack"></param>
    public void GetPopEnemyCallBack(Action<Character> callBack)
    {
        List<Character> characters = GetPopEnemy();
        for (int i = 0; i < characters.Count; ++i)
        {
            // Runs over the per-frame cache, so the set reflects the first count taken this frame
            // plus spawns added since.
            callBack(characters[i]);
        }
    }

    public List<Character> PopEnemyRandomPosition(int range, int effectId)
    {
        return PopEnemy(null, true, range, effectId);
    }

    /// <summary>
    /// ランダムのポップする座標を取得
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    private Vector3 GetRandomPopPosition(int range)
    {
        // Each axis offset has a magnitude between the owner's radius (truncated to an int) and
        // range - 1, and the sign is random. X and Z offsets are added to the owner's position.
        int xMin = (int)Owner.GetRadius();
        int zMin = (int)Owner.GetRadius();
        int xRange = UnityEngine.Random.Range(xMin, range);
        int zRange = UnityEngine.Random.Range(zMin, range);

        int xSign = UnityEngine.Random.Range(1, 3);
        int zSign = UnityEngine.Random.Range(1, 3);

        for (int i = 0; i < xSign; ++i)
            xRange *= -1;

        for (int i = 0; i < zSign; ++i)
            zRange *= -1;

        // Height stays at the owner's y. The vertical correction happens later in
        // SetPopEnemyPosition.
        return new Vector3(Owner.myTransform.position.x + xRange,
            Owner.myTransform.position.y,
            Owner.myTransform.position.z + zRange);
    }
}
