/// <summary>ガチャ実施に使われるチケットの構造体.</summary>
public class GachaCostItem
{
	// アイテムIDリスト.
	public int[] iIds;

	/// <summary> アイテム数.</summary>
	public int num;
	/// <summary> アイテム名称.</summary>
	public string name;

	/// <summary>アイテム画像パスを返す.</summary>
	public string GetImagePath()
	{
		// Uses only the first id; a null or empty iIds throws.
		return ItemModel.GetImagePath( this.iIds[ 0 ] );
	}
}
