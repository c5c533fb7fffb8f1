/// <summary>
/// Tracks a monster's anger, with an optional countdown and an effect. Angry sets IsAngry and the
/// AI bool "isAngry", and runs the timer only for a positive time; with 0 or less the monster stays
/// angry until OnCoolDownAngry is called. Update calls the owner's UpdateAngry every frame. While
/// IsUpdateTimer is on, Update also subtracts the 3D delta time, and at zero it calls the owner's
/// OnCoolDownAngry and sends that message. This class's OnCoolDownAngry clears the timer, flag,
/// effect and AI bool. PlayEffect destroys any existing effect before making a new one.
/// </summary>
public class MonsterBehaviourAngry : MonsterBehaviour
{
	private float timer;
	protected EffectController effect;
	protected const string ANGRY_KEY_NAME = "isAngry";
	public float AngryTime {get{ return timer;}}
	public EffectController AngryEffect {get{ return effect;}}
	public bool IsAngry { get; private set; }
	public bool IsUpdateTimer { get; set; }
	public MonsterBehaviourAngry(Monster owner)
			: base(owner)
	{
	}

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.Angry;
	}
	public override void OnDestroy()
	{
		DestroyEffect();
		base.OnDestroy();
	}
	public override void Update()
	{
		owner.UpdateAngry();
		if(IsUpdateTimer && 0f < timer)
		{
			timer -= Singleton<TimeManager>.I.DeltaTime3D;
			if(timer <= 0f) {
				owner.OnCoolDownAngry();
				owner.OnMessageTrriger("OnCoolDownAngry");
            }
        }
    }
	public void Angry(float time)
	{
		timer = time;
		IsUpdateTimer = 0 < timer;
		IsAngry = true;
		// でおんコン対応
		var ctrl = owner.controller as EnemyAIController;
		if ( ctrl != null ) {
			ctrl.aiRuntimeController.SetBool(ANGRY_KEY_NAME, true);
		}
	}
	public void OnCoolDownAngry()
	{
		timer = 0f;
		IsAngry = false;
		DestroyEffect();
		// でおんコン対応
		var ctrl = owner.controller as EnemyAIController;
		if ( ctrl != null ) {
			ctrl.aiRuntimeController.SetBool(ANGRY_KEY_NAME, false);
		}
	}
	public EffectController PlayEffect()
	{
		DestroyEffect();
		effect = Singleton<EffectManager>.I.Create(owner.AngryEffectId, owner.AngryEffectParent);
		if(effect != null) {
			effect.Parent = owner.AngryEffectParent;
		}
		return effect;
	}
	protected void DestroyEffect()
	{
		if(effect != null) {
			Singleton<EffectManager>.I.Destroy(effect, true);
			effect = null;
		}
	}
}
