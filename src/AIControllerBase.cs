/*
 * Runs a character's AI. It attaches an AIRuntimeController to the owner's game object, loading
 * the AI asset first through ResourceManager and then through Unity's Resources, and passes idle
 * and reset calls on to it. While the owner is idle or moving, each sensor update refreshes the
 * list of other-team characters in range. UpdateHate turns that list into hate entries before the
 * base update runs.
 */
using UnityEngine;
using AISystem;

public class AIControllerBase : ControllerBase
{
    public AIRuntimeController aiRuntimeController = null;
    protected bool isActive = true;


    public bool IsActive
    {
        get { return isActive; }
        set { this.isActive = value; }
    }

    #region Sample
    /// <summary>
    /// Works only once: if a runtime controller is already set, later calls change nothing, even
    /// with a different asset. A null aic is still assigned to the new controller.
    /// </summary>
    public void SetupAIController(AIController aic = null)
    {
        if (null == aiRuntimeController)
        {
            aiRuntimeController = owner.gameObject.GetComponent<AIRuntimeController>();
            if (null == aiRuntimeController)
            {
                aiRuntimeController = owner.gameObject.AddComponent<AIRuntimeController>();
            }
            aiRuntimeController.originalController = aic;

            ((AIRuntimeController)aiRuntimeController).SetAIController();
        }
    }

    public void SetupAIController(string path)
    {
        var aic = GetAIController(path);
        // When neither source can load the asset, nothing is set up and aiRuntimeController stays
        // as it was.
        if(null == aic)
        {
            return;
        }

        SetupAIController(aic);
    }

    protected AIController GetAIController(string path)
    {
        AIController aic = ResourceManager.I.Load(path) as AIController;
        if (null != aic)
        {
            return aic;
        }

        aic = (AIController)Resources.Load(path);
        if(null != aic)
        {
            return aic;
        }

        return (AIController)null;
    }

    protected override void UpdateSensorInside()
    {
        if (null == owner.SensorArea)
        {
            return;
        }

        IState state = owner.StateContext.CurrentState;
        Character.StateID sid = (Character.StateID)state.GetID();

        // In any other state insideCharacters keeps its previous value, so UpdateHate reuses the
        // last list gathered while idle or moving.
        switch(sid)
        {
            case Character.StateID.Idle:
            case Character.StateID.Move:
            case Character.StateID.MoveToPos:
            case Character.StateID.MoveAction:
            case Character.StateID.MoveSync:
                {
                    this.insideCharacters = owner.SensorArea.GetCharactersInside(owner.SensorArea.FilterOtherTeamId);
                    break;
                }
        }

    }

    protected override void UpdateHate()
    {
        // The count is taken before new hate is added and before the base update. If it was 0
        // before and is 2 after, the mark is shown; if it was 1 before, the mark never shows.
        int hateCount = owner.HateMap.Count;

        // 비활성화 상태에서는 새 hate를 추가하지 않는다.
        if (isActive && insideCharacters.Count > 0)
        {
            foreach (Character chr in insideCharacters)
            {
                if (null == chr)
                {
                    continue;
                }

                if (chr.IsDead())
                {
                    continue;
                }

                if (chr == owner)
                {
                    continue;
                }

                // 이미 hate에 충분히 포함되어 있다.
                if (owner.ContainsHateMap(chr))
                {
                    continue;
                }

                // stealth 캐릭터 제외
                if (null != chr.GetStatus(Refer.Status.Stealth))
                {
                    continue;
                }

                // Auto Support Skill이 활성화되어 있다면 무시
                if (chr.IsAutoSupportSkillActive)
                {
                    continue;
                }

                // 오너와 타겟의 관계가 enemy관계일 경우에만 hate리스트에 추가
                if (!owner.IsMatchedRerationShip(chr, Relationship.Type.Enemy))
                {
                    continue;
                }

                owner.AddHate(chr);
            }
        }

        // Runs even when inactive, so existing hate is still processed.
        base.UpdateHate();

        // hate 리스트가 비어있었는데 hate가 생성되었다면.
        if (0 == hateCount && owner.HateMap.Count > 0 && owner.TeamID != InGameManager.I.UserTeamId)
        {
            owner.ShowExplamationMark();
        }
    }

    public override void OnIdle()
    {
        if (null != aiRuntimeController)
        {
            ((AIRuntimeController)aiRuntimeController).InvokeIdle();
        }        
    }

    public void SetDefault()
    {
        if (null != aiRuntimeController)
        {
            ((AIRuntimeController)aiRuntimeController).SetDefaultState();
        }
    }
    #endregion
}
