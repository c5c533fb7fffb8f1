using UnityEngine;

/// <summary> 街テーマカラー </summary>
public class TownThemeColor {
    /// <summary> 建物のカラー設定色 </summary>
	public Color building = Color.white;
    /// <summary> 空のカラー設定色 </summary>
	public Color sky = Color.white;
    /// <summary> 船のカラー設定色 </summary>
	public Color ship = Color.white;
    /// <summary> フィールドのカラー設定色 </summary>
	public Color field = Color.white;
    /// <summary> キャラのカラー設定色 </summary>
	public Color character = Color.white;
	/// <summary> 水（冒険マップから移る用に残してる）のカラー設定色 </summary>
	public Color waterMul = Color.white;
	/// <summary> 水のカラー設定色 </summary>
	public Color waterHrzn = Color.white;

	/// <summary> カラー設定色のインデックス </summary>
	public enum ColorIndex {
		Building = 0,
		Sky,
		Ship,
		Field,
		Character,
		WaterMul,
		WaterHrzn,
        Max,
    }

	/// <summary>
	/// Index with ColorIndex values cast to int, 0 to 6; Max or any other value throws
	/// IndexOutOfRangeException.
	/// </summary>
	public Color this[int colorIndex] {
		get {
			// The array is built on first access and never rebuilt, so field changes made after
			// that are not seen by this indexer.
			if (m_cache == null) {
				// Order must match ColorIndex; adding a colour means updating the enum, this array
				// and Max together.
				m_cache = new Color[] {
					building, sky, ship, field, character,
					waterMul, waterHrzn,
					};
			}
			return m_cache[colorIndex];
		}
	}
	private Color[] m_cache = null;
}
