/*
 * A status barrier with default effect 3151 and the StatusBarrier id. SetupMethod gives another
 * character its own copy only when CheckValid passes and that character does not block good
 * statuses. The copy is then added to the character's status list.
 */
using UnityEngine;

public class CharacterStatusStatusBarrier : CharacterStatusStatusBarrierBase
{
    protected override int EffectId
    {
        get
        {
            return 3151;
        }
    }

    protected override Refer.Status StatusId
    {
        get
        {
            return Refer.Status.StatusBarrier;
        }
    }

    protected override void SetupMethod(Character character)
    {
        if (!CheckValid(character))
        {
            return;
        }

        // Set up without partyFlag, so the copy does not reserve further copies.
        CharacterStatusStatusBarrier s = character.SetupStatusBarrier(hit, false);
        if (character.BlockGoodStatus(s))
        {
            return;
        }

        character.SetStatusList(s);
    }
}
