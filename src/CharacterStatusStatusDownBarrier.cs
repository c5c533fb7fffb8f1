/*
 * Works like StatusBarrier but uses the StatusDownBarrier id and SetupStatusDownBarrier.
 * SetupMethod copies the buff to valid characters, and SetupReserveStatus is overridden so
 * reserved party copies are of this type.
 */
using UnityEngine;

public class CharacterStatusStatusDownBarrier : CharacterStatusStatusBarrierBase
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
            return Refer.Status.StatusDownBarrier;
        }
    }

    protected override void SetupMethod(Character character)
    {
        if (!CheckValid(character))
        {
            return;
        }

        // Set up without partyFlag, so the copy does not reserve further.
        CharacterStatusStatusDownBarrier s = character.SetupStatusDownBarrier(hit, false);
        if (character.BlockGoodStatus(s))
        {
            return;
        }

        character.SetStatusList(s);
    }

    protected override CharacterStatus SetupReserveStatus(Character character)
    {
        return character.SetupStatusDownBarrier(hit, false);
    }
}
