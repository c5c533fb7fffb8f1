/*
 * Ties a part monster to a parent monster and copies the parent's GameObject into the AI's
 * "Parent" parameter. SetParentMonster subscribes to the parent's death and destruction: the
 * parent's death forces this part to die, and its destruction clears the reference. The parameter
 * is fetched in Setup and tried again in Update until the runtime controller is found, so the
 * parent can be set before or after the AI is ready.
 */
using UnityEngine;

public class MonsterBehaviourPartial : MonsterBehaviour
{
	private Monster parentMonster;
	private AIRuntimeController aiRuntimeController;
	private AISystem.GameObjectParameter aiParamParent;
	public Monster ParentMonster { get { return parentMonster;}}

	public MonsterBehaviourPartial(Monster owner)
			: base(owner)
	{
    }

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.Partial;
	}

	public override void Setup()
	{
		FetchAIParam();
	}

	public void SetParentMonster(Monster monster)
	{
		parentMonster = monster;
		if(parentMonster != null) {
			parentMonster.OnDestroyed += OnDestroyedParent;
			parentMonster.OnDead += OnDeadParent;
			if(aiParamParent != null) {
				aiParamParent.Value = parentMonster.gameObject;
			}
		}
	}

	public override void Update()
	{
		// Retries only while the runtime controller is missing. Once it is found, a missing Parent
		// parameter is not looked up again.
		if(aiRuntimeController == null) {
			FetchAIParam();
        }
	}

	private void FetchAIParam()
	{
		EnemyAIController controller = owner.controller as EnemyAIController;
		if(controller == null) {
			return;
		}
		aiRuntimeController = controller.aiRuntimeController;
		if(aiRuntimeController == null) {
			return;
		}
		aiParamParent = aiRuntimeController.controller.GetParameter("Parent") as AISystem.GameObjectParameter;
		if(aiParamParent != null && parentMonster != null) {
			aiParamParent.Value = parentMonster.gameObject;
		}
	}

	public override void OnDead()
	{
		if(parentMonster != null) {
			parentMonster.OnMessageTrriger("OnDeadPartial");
		}
	}

	public override void OnDestroy()
	{
		if(parentMonster != null) {
			// The parent is told about this part before the unsubscribe, so a destroyed part no
			// longer receives the parent's events.
			parentMonster.OnDestroyPartialMonster(owner);
			parentMonster.OnMessageTrriger("OnDestroyPartial");
			parentMonster.OnDestroyed -= OnDestroyedParent;
			parentMonster.OnDead -= OnDeadParent;
		}
	}
	private void OnDestroyedParent()
	{
		parentMonster = null;
	}

	private void OnDeadParent()
	{
		owner.ForceDeath();
	}
}
