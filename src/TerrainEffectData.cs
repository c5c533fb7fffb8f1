/// <summary>
/// Holds one active terrain effect at a time: the character that activated it, its effect id, one
/// element whose damage is raised and one whose damage is cut, each with a rate.
/// SetTerrainEffectData fills these in from a hit entry. EndStatus clears them, but only for the
/// character that activated the effect. Both paths refresh the stage environment effect for the
/// current map. GetElementUpRate and GetElementCutRate return the stored rate only for the matching
/// element, and 0 otherwise.
/// </summary>
public class TerrainEffectData
{
    public int PriorityId;

    private Character activateCharacter;
    private int terrainEffectId = -1;
    public int TerrainEffectId
    {
        get { return terrainEffectId; }
    }

    private Refer.ElementType damageUpElement;
    private float elementUpRate;

    private Refer.ElementType damageCutElement;
    private float elementCutRate;

    public bool IsActive;

    /// <summary>
    /// 地形効果データを設定する
    /// </summary>
    public void SetTerrainEffectData(Character owner, AttackTable.HitData hit)
    {
        // A different activator first ends the current effect, including its environment refresh;
        // the same owner just overwrites the stored values.
        if(activateCharacter != null && activateCharacter != owner)
        {
            EndTerrainEffect();
        }
        activateCharacter = owner;
        terrainEffectId = hit.num0;
        damageUpElement = (Refer.ElementType)hit.num1;
        // Converts a percentage to a fraction; for example, a Num2 of 30 gives 0.3, and statVal2
        // below is converted the same way.
        elementUpRate = (float)hit.Num2 / 100;
        damageCutElement = (Refer.ElementType)hit.statVal1;
        elementCutRate = (float)hit.statVal2 / 100;

        IsActive = true;
        // The environment is refreshed after IsActive is set, so that refresh sees the new state.
        Singleton<StageManager>.I.SetEnvironmentEffect(StageManager.GetEnvironment(Singleton<StageManager>.I.CurrentStage.map));
    }

    /// <summary>
    /// ステータスがかかっている場合のバフ消去
    /// </summary>
    /// <param name="chara">対象キャラクター</param>
    public void EndStatus(Character chara)
    {
        // Calls for any other character are ignored, so one character's ending status cannot clear
        // an effect someone else set.
        if(activateCharacter != chara)
        {
            return;
        }
        EndTerrainEffect();
    }

    /// <summary>
    /// 地形効果を解除する
    /// </summary>
    private void EndTerrainEffect()
    {
        // Every value returns to its unset state: id -1, element None and rate 0.
        activateCharacter = null;
        terrainEffectId = -1;
        damageUpElement = Refer.ElementType.None;
        elementUpRate = 0f;
        damageCutElement = Refer.ElementType.None;
        elementCutRate = 0f;

        IsActive = false;
        Singleton<StageManager>.I.SetEnvironmentEffect(StageManager.GetEnvironment(Singleton<StageManager>.I.CurrentStage.map));
    }

    public float GetElementUpRate(Refer.ElementType type)
    {
        // None always gives 0, even though None is the element stored after the effect ends.
        if (type == Refer.ElementType.None)
        {
            return 0;
        }
        if(damageUpElement == type)
        {
            return elementUpRate;
        }
        return 0;
    }

    public float GetElementCutRate(Refer.ElementType type)
    {
        if (type == Refer.ElementType.None)
        {
            return 0;
        }
        if (damageCutElement == type)
        {
            return elementCutRate;
        }
        return 0;
    }
}
