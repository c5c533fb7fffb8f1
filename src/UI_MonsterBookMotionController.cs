/*
 * Slides three menu roots in or out with iTween and shows or hides the top and bottom menus
 * through OutGameManager. MoveIn tweens root 0's local x and roots 1 and 2's local y to 0 over
 * half a second. MoveOut sends them to x 1000 and y -1000 over one second. Disabling stops the
 * tweens and puts every root back at local zero.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// モーションコントローラクラス
/// </summary>
public class UI_MonsterBookMotionController : MonoBehaviour 
{
	/// <summary>
	/// メニューの配列
	/// </summary>
	[SerializeField]
	private List<GameObject>                    m_MotionRoots                   = null;

	/// <summary>
	/// モーションを再生
	/// </summary>
	/// <param name="motionType">モーションの種類</param>
	public void Motion(MotionType motionType)
	{
		// Needs at least three entries in m_MotionRoots, since indices 0 to 2 are read directly.
		switch(motionType)
		{
			case MotionType.MoveIn:
				iTween.MoveTo(m_MotionRoots[0] , iTween.Hash("x",    0 , "islocal" , true , "time" , 0.5f));
                iTween.MoveTo(m_MotionRoots[1] , iTween.Hash("y",    0 , "islocal" , true , "time" , 0.5f));
                iTween.MoveTo(m_MotionRoots[2] , iTween.Hash("y",    0 , "islocal" , true , "time" , 0.5f));
				Singleton<OutGameManager>.I.Menu.ScreenInTopMenu(1.0f);
                Singleton<OutGameManager>.I.Menu.ScreenInBottomMenu(1.0f);
			break;

			case MotionType.MoveOut:
				iTween.MoveTo(m_MotionRoots[0] , iTween.Hash("x", 1000 , "islocal" , true , "time" , 1.0f));
				iTween.MoveTo(m_MotionRoots[1] , iTween.Hash("y", -1000 , "islocal" , true , "time" , 1.0f));
                iTween.MoveTo(m_MotionRoots[2] , iTween.Hash("y", -1000 , "islocal" , true , "time" , 1.0f));
				Singleton<OutGameManager>.I.Menu.ScreenOutTopMenu(0f);
                Singleton<OutGameManager>.I.Menu.ScreenOutBottomMenu(0f);
			break;
		}

	}

	private void OnDisable()
	{
		// Resetting to zero leaves the roots at the MoveIn end position, so after being disabled
		// they sit in the shown layout, not slid out.
		for(int i = 0 , size = Util.Size(m_MotionRoots) ; i < size ; i++)
		{
			iTween.Stop(m_MotionRoots[i]);
			m_MotionRoots[i].transform.localPosition = Vector3.zero;
		}
	}

	#region innerClass
	public enum MotionType
	{
		/// <summary>
        /// 開始状態
        /// </summary>
		MoveIn       ,

		/// <summary>
        /// 終了状態
        /// </summary>
		MoveOut        ,

	}
	#endregion
}
