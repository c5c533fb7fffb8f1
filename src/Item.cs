public class Item
{
    public Item()
    {
    }

    public Refer.ItemType type;

    /// <summary>
    ///  名前
    /// </summary>
    public string name;

    /// <summary>
    /// ID
    /// </summary>
    public int    id;

	/// <summary>
	/// 個数
	/// </summary>
	public int    num;
	/// <summary>
	/// The fields without comments are plain data that only the drop code reads.
	/// </summary>
	public int    spId;
	public int    treasureId;
    public int    target;

	/// <summary>
    /// 拡張ドロップキャラクターか
	/// </summary>
	public bool extDropEffect = false;
	
}
