/*
 * Turns explore sound events into SoundManager calls. PlaySE maps each SEType to its matching
 * SoundManager.SE entry, and StopBgm stops background music through the same singleton.
 */
using UnityEngine;

public class ExploreSoundEvent : MonoBehaviour
{
    /// <summary>
    /// Each value is numbered explicitly so it keeps its integer when stored or passed as a number.
    /// Changing a number changes which sound any stored value maps to.
    /// </summary>
    public enum SEType
    {
        ResultMonster = 0,
        ResultSuccess = 1,
        ResultFail = 2,
        ExploreSE1 = 3,
        ExploreSE2 = 4,
        ExploreSE3 = 5,
        ExploreSE4 = 6,
        ExploreSE5 = 7,
        ExploreSE6 = 8,
        ExploreSE7 = 9,
        ExploreSE8 = 10,
        ExploreSE9 = 11,
        ExploreSE10 = 12,
    }

	public void PlaySE(ExploreSoundEvent.SEType type)
    {
        // Every declared member has a case. An integer cast to SEType outside 0 to 12 matches no
        // case and plays nothing.
        switch (type)
        {
            // The three result members map to the cut-scene monster, success and fail sounds,
            // while ExploreSE1 to ExploreSE10 map to the entries of the same names.
            case ExploreSoundEvent.SEType.ResultMonster:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreCutMonster, false);
                break;
            case ExploreSoundEvent.SEType.ResultSuccess:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreCutSuccess, false);
                break;
            case ExploreSoundEvent.SEType.ResultFail:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreCutFail, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE1:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE1, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE2:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE2, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE3:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE3, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE4:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE4, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE5:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE5, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE6:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE6, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE7:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE7, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE8:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE8, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE9:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE9, false);
                break;
            case ExploreSoundEvent.SEType.ExploreSE10:
                Singleton<SoundManager>.I.Play(SoundManager.SE.ExploreSE10, false);
                break;
        }
    }
	
	public void StopBgm()
	{
		Singleton<SoundManager>.I.StopBGM(0f);
	}
}
