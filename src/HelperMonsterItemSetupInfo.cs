/// <summary>What a helper monster row of the list shows: the monster and the atlas of its badge.</summary>
public class HelperMonsterItemSetupInfo
{
	public HelperMonsterInfo helperMonsterInfo;
	public UIAtlas atlas;

	public HelperMonsterItemSetupInfo(HelperMonsterInfo info, UIAtlas atlas)
	{
		helperMonsterInfo = info;
		this.atlas = atlas;
	}
}
