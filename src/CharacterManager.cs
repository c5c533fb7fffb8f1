using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every character on the stage (players, helpers, monsters) and answers who is a friend
/// or an enemy of whom; pops player characters from unit data and monsters from stage enemy data,
/// and loads the actions, motions and models characters use.
/// </summary>
public class CharacterManager : Singleton<CharacterManager>
{
	/// <summary>Every character alive on the stage, in the order it appeared.</summary>
	public List<Character> characters = new List<Character>();

	/// <summary>The user's own character.</summary>
	public Character myChara;

	/// <summary>The friend brought along as helper, if any.</summary>
	public Character helper;

	/// <summary>Helper slots of the party.</summary>
	public Character[] helpers = new Character[5];

	/// <summary>A party member called in for a skill, while it is on the stage.</summary>
	public Character SummonPlayer;

	public Shader outlineShader;

	private GameObject friendRoot;
	private GameObject enemyRoot;
	private readonly Dictionary<string, UnityEngine.Object> actionCache = new Dictionary<string, UnityEngine.Object>();
	/// <summary>The ordering actions the events of every action table name (one table, shared).</summary>
	private readonly OrderingActionTable orderingActions = new OrderingActionTable();

	/// <summary>Parent of the friendly characters on the stage.</summary>
	public GameObject FriendRoot
	{
		get
		{
			if (friendRoot == null)
			{
				friendRoot = CreateRoot("FriendRoot");
			}
			return friendRoot;
		}
	}

	private GameObject EnemyRoot
	{
		get
		{
			if (enemyRoot == null)
			{
				enemyRoot = CreateRoot("EnemyRoot");
			}
			return enemyRoot;
		}
	}

	/// <summary>A parent of characters made in the current scene (under its root), so that it goes with the scene, as the engine's scene objects do.</summary>
	private static GameObject CreateRoot(string name)
	{
		GameObject root = new GameObject(name);
		if (Singleton<SceneManager>.IsValid())
		{
			root.transform.parent = Singleton<SceneManager>.I.SceneRoot;
		}
		return root;
	}

	public void AddCharacter(Character chara)
	{
		if (chara != null && !characters.Contains(chara))
		{
			characters.Add(chara);
			// A character has its stage id from when it appears, so the members of a co-op room,
			// whose characters appear in the same order, give each one the same id.
			if (Singleton<StageManager>.IsValid())
			{
				Singleton<StageManager>.I.AddStageObject(chara);
			}
		}
	}

	public void RemoveCharacter(Character chara)
	{
		characters.Remove(chara);
		if (myChara == chara)
		{
			myChara = null;
		}
		if (helper == chara)
		{
			helper = null;
		}
		for (int i = 0; i < helpers.Length; i++)
		{
			if (helpers[i] == chara)
			{
				helpers[i] = null;
			}
		}
	}

	private int UserTeamId
	{
		get { return myChara != null ? myChara.TeamID : 0; }
	}

	private static bool IsAlive(Character c)
	{
		return c != null && c.gameObject.activeInHierarchy;
	}

	public List<Character> GetCharas()
	{
		characters.RemoveAll(c => c == null);
		return new List<Character>(characters);
	}

	/// <summary>Characters on the stage that can take part: active and not dead.</summary>
	public List<Character> GetValidCharas()
	{
		return GetCharas().FindAll(c => IsAlive(c) && !c.IsDead());
	}

	/// <summary>Characters of another team than the user's; the dead too unless told otherwise.</summary>
	public List<Character> GetEnemies(bool isIncludeDead = true)
	{
		int team = UserTeamId;
		return GetCharas().FindAll(c => c.TeamID != team && c.TeamID >= 0 && (isIncludeDead || !c.IsDead()));
	}

	public List<Character> GetEnemiesFromGroup(int groupId)
	{
		return GetEnemies(false).FindAll(c => c.stageEnemyData != null && c.stageEnemyData.data.group == groupId);
	}

	/// <summary>Characters of the user's team (or of the given character's team).</summary>
	public List<Character> GetFriends(Character chara = null)
	{
		int team = chara != null ? chara.TeamID : UserTeamId;
		return GetCharas().FindAll(c => c.TeamID == team);
	}

	public List<Character> GetActiveFriends()
	{
		return GetFriends().FindAll(c => IsAlive(c) && !c.IsDead());
	}

	/// <summary>Active friends in use on the stage, less the given one.</summary>
	public List<Character> GetActiveUsingCharas(Character except = null)
	{
		return GetActiveFriends().FindAll(c => c != except && !c.IsUsing);
	}

	/// <summary>The players the users control (the own character and the other members' puppets).</summary>
	public List<Character> GetUserPlayers()
	{
		return GetCharas().FindAll(c => c is Player && (c == myChara || c.IsPuppet || c.IsOriginal));
	}

	public bool IsHelper(Character chara)
	{
		if (chara == null)
		{
			return false;
		}
		if (chara == helper)
		{
			return true;
		}
		return Array.IndexOf(helpers, chara) >= 0;
	}

	/// <summary>Whether the character is a helper that statuses and heals of the party skip.</summary>
	public bool CheckHelper(Character chara)
	{
		return chara != myChara && IsHelper(chara);
	}

	/// <summary>
	/// Whether target may receive what owner spreads to its party: it must be of owner's team and
	/// on the stage (a party member standing by counts only when isIncludeReserve).
	/// </summary>
	public bool CheckReserve(Character owner, Character target, bool isIncludeReserve = false)
	{
		if (owner == null || target == null || owner == target)
		{
			return false;
		}
		if (owner.TeamID != target.TeamID)
		{
			return false;
		}
		return target.gameObject.activeInHierarchy || isIncludeReserve;
	}

	/// <summary>Loads the ordering actions the action tables' events name, from Data/ordering_action.json.</summary>
	protected override void Awake()
	{
		base.Awake();
		TextAsset text = Resources.Load<TextAsset>("Data/ordering_action");
		if (text != null)
		{
			orderingActions.actionList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<OrderingAction>>(text.text);
		}
	}

	/// <summary>The action table of an attack, loaded from Data/Action/&lt;id&gt;.json once.</summary>
	public UnityEngine.Object LoadAction(string actionId)
	{
		if (string.IsNullOrEmpty(actionId))
		{
			return null;
		}
		UnityEngine.Object action;
		if (actionCache.TryGetValue(actionId, out action))
		{
			return action;
		}
		ActionObjectTable table = null;
		TextAsset text = Resources.Load<TextAsset>("Data/Action/" + actionId);
		if (text != null)
		{
			table = ScriptableObject.CreateInstance<ActionObjectTable>();
			Newtonsoft.Json.JsonConvert.PopulateObject(text.text, table);
			table.name = actionId;
			table.orderingActionTable = orderingActions;
		}
		actionCache[actionId] = table;
		return table;
	}

	public AnimationClip LoadCharacterAnimation(string motionName)
	{
		AnimationClip clip = Resources.Load("Character/Motion/" + motionName) as AnimationClip;
		if (clip == null)
		{
			clip = new AnimationClip();
			clip.name = motionName;
		}
		return clip;
	}

	public UnityEngine.Object LoadPlayerPrefab(int modelId, CardModel.Param.JobStyleScene scene)
	{
		return Resources.Load(CardModel.Param.GetModelPath(modelId, scene));
	}

	public IEnumerator LoadEvolCardModels(List<CardModel.Param> cards)
	{
		foreach (CardModel.Param card in cards)
		{
			LoadPlayerPrefab(card.GetModelId(), CardModel.Param.JobStyleScene.Evolu);
			yield return null;
		}
	}

	public IEnumerator LoadJoinCardModels(List<CardModel.Param> cards, Action onComplete)
	{
		foreach (CardModel.Param card in cards)
		{
			LoadPlayerPrefab(card.GetModelId(), CardModel.Param.JobStyleScene.None);
			yield return null;
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}

	public IEnumerator LoadSecondEvolvMotion(CardModel.Param card)
	{
		yield return null;
	}

	public void RequestLoadGachaChara(GachaMaster.CardAd cardAd, Action<bool> onComplete)
	{
		StartCoroutine(RequestLoadGachaCharaImpl(cardAd, onComplete));
	}

	private IEnumerator RequestLoadGachaCharaImpl(GachaMaster.CardAd cardAd, Action<bool> onComplete)
	{
		yield return null;
		if (onComplete != null)
		{
			onComplete(cardAd != null);
		}
	}

	/// <summary>Builds a player body from a unit: model, the controller T and the unit's parameters.</summary>
	private Player CreatePlayer(UnitModel.Param unit, Vector3 pos, Quaternion rot, Type controllerType)
	{
		GameObject prefab = unit != null && unit.Card != null ? LoadPlayerPrefab(unit.Card.GetModelId(), CardModel.Param.JobStyleScene.None) as GameObject : null;
		GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("Player");
		go.name = "Player";
		if (go.GetComponent<Animation>() == null)
		{
			go.AddComponent<Animation>();
		}
		go.transform.SetParent(FriendRoot.transform, false);
		go.transform.position = pos;
		go.transform.rotation = rot;
		Player player = go.GetComponent<Player>();
		if (player == null)
		{
			player = go.AddComponent<Player>();
		}
		if (controllerType != null)
		{
			player.controller = go.AddComponent(controllerType) as ControllerBase;
		}
		player.stageObjectType = StageObject.StageObjectType.Player;
		player.TeamID = InGameDefines.USER_TEAM_ID;
		player.Setup(unit);
		AddCharacter(player);
		return player;
	}

	public Player PopUserPlayer<T>(UnitModel.Param unit, Vector3 pos, Quaternion rot) where T : ControllerBase
	{
		return CreatePlayer(unit, pos, rot, typeof(T));
	}

	public Player PopAIPlayer(UnitModel.Param unit, Vector3 pos, Quaternion rot)
	{
		Player player = CreatePlayer(unit, pos, rot, typeof(FriendAIController));
		player.IsPlayableAI = true;
		player.CoopMode = StageObject.CoopModeType.STANDALONE;
		return player;
	}

	/// <summary>The ghost copy of a player that joins its friendship combo, when it has one.</summary>
	public Player PopFriendshipPlayer(Player owner)
	{
		if (owner == null || owner.unit == null || !owner.HasFriendshipCombo())
		{
			return null;
		}
		Player player = CreatePlayer(owner.unit, owner.myTransform.position, owner.myTransform.rotation, typeof(FriendAIController));
		player.IsGhost = true;
		player.IsFriendshipGhost = true;
		player.SummonsOwner = owner;
		return player;
	}

	public Player PopGachaCharacter(UnitModel.Param unit, Vector3 pos, Quaternion rot, int layer)
	{
		Player player = CreatePlayer(unit, pos, rot, null);
		foreach (Transform t in player.GetComponentsInChildren<Transform>())
		{
			t.gameObject.layer = layer;
		}
		return player;
	}

	public Player PopGachaPreviewPlayer(CardModel.Param card)
	{
		UnitModel.Param unit = new UnitModel.Param();
		unit.Card = card;
		unit.Weapon = WeaponModel.GetDefaultWeapon(card.WeaponType);
		return CreatePlayer(unit, Vector3.zero, Quaternion.identity, null);
	}

	/// <summary>A monster fighting on the players' side, summoned by owner (or the quest's helper monster).</summary>
	public Monster PopSummonsMonster(Player owner, InGameManager.Enemy enemy, bool isHelperMonster)
	{
		Vector3 pos = owner != null ? owner.myTransform.position : Vector3.zero;
		Quaternion rot = owner != null ? owner.myTransform.rotation : Quaternion.identity;
		Monster monster = PopEnemy(enemy, pos, rot);
		monster.TeamID = InGameDefines.USER_TEAM_ID;
		monster.stageObjectType = StageObject.StageObjectType.Player;
		monster.SummonsOwner = owner;
		monster.transform.SetParent(FriendRoot.transform, true);
		return monster;
	}

	/// <summary>Pops a stage enemy: the monster class its id names (Monster_&lt;id&gt;), or a part or a plain Monster, with the enemy AI of its data when it has one.</summary>
	public Monster PopEnemy(InGameManager.Enemy enemy, Vector3 pos, Quaternion rot)
	{
		int monsterId = (int)enemy.param.monsterId;
		// the monster's model plays its motions
		GameObject go = new GameObject("Monster_" + monsterId, typeof(Animation));
		go.transform.SetParent(EnemyRoot.transform, false);
		go.transform.position = pos;
		go.transform.rotation = rot;
		Type type = Type.GetType("Monster_" + monsterId);
		if (type == null || !typeof(Monster).IsAssignableFrom(type))
		{
			type = Monster.IsPartsMonster(monsterId) ? typeof(PartsMonster) : typeof(Monster);
		}
		Monster monster = go.AddComponent(type) as Monster;
		EnemyAIController ai = monster.HasAI() ? go.AddComponent<EnemyAIController>() : null;
		monster.controller = ai;
		monster.stageObjectType = StageObject.StageObjectType.Enemy;
		monster.TeamID = InGameDefines.ENEMY_TEAM_ID;
		monster.Setup(enemy);
		if (ai != null)
		{
			ai.SetupAIController(AssetModel.Monster.GetAiAssetPath(monster));
		}
		AddCharacter(monster);
		return monster;
	}

	/// <summary>Takes a character off the stage; destroys it unless it is only hidden.</summary>
	public void DePopCharacter(Character chara, bool isDestroy)
	{
		if (chara == null)
		{
			return;
		}
		RemoveCharacter(chara);
		if (isDestroy)
		{
			Destroy(chara.gameObject);
		}
		else
		{
			chara.gameObject.SetActive(false);
		}
	}

	public void CleanupAllCharacter()
	{
		foreach (Character chara in GetCharas())
		{
			Destroy(chara.gameObject);
		}
		characters.Clear();
		myChara = null;
		helper = null;
		Array.Clear(helpers, 0, helpers.Length);
		SummonPlayer = null;
	}

	/// <summary>Gives a menu copy of a character the motions it idles with.</summary>
	public void AttachPlayerAnimationForSoulBoard(Character chara)
	{
		Player player = chara as Player;
		if (player == null)
		{
			return;
		}
		Animation anim = player.animation;
		if (anim == null)
		{
			anim = player.gameObject.AddComponent<Animation>();
		}
		foreach (string name in player.animationNames)
		{
			anim.AddClip(LoadCharacterAnimation(name), name);
		}
	}
}
