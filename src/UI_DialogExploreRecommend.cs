/*
 * Recommend dialog for explore parties. The base class stores the units, this class shows a given
 * number of onpu sprites and relabels the point caption, and on Yes it passes the units to
 * OnPressOK.
 */
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 探索用推奨ダイアログ
/// </summary>
public class UI_DialogExploreRecommend : UI_PartyRecommedBase
{
	/// <summary>オンプの星表示</summary>
	[UnityEngine.SerializeField]
	private List<UISprite> m_OnpuList     = null;
	
	/// <summary>
	/// 情報を設定する
	/// </summary>
	/// <param name="units">ユニット一覧</param>
	/// <param name="onpuNum">オンプの表示数</param>
	public void SetRecommendInfo(List<UnitModel.Param> units, int onpuNum)
	{
		base.SetRecommendInfo(units);

		// オンプの表示
		m_OnpuList.Select((v,i) => new {v,i}).ToList().ForEach(p=>{
			// Sprites are taken in list order. With five sprites and onpuNum 3, the first three
			// show and the last two hide; zero or less hides them all.
			if(p.i < onpuNum){
				p.v.gameObject.SetActive(true);
			}else{
				p.v.gameObject.SetActive(false);
			}
		});

		// 広域用の表示。ポイント→成功率で変更する。
		transform.Find("Anchor/OnpuRoot/Label Point").gameObject.GetComponent< UILabel >().text = "성공률";
	}

	public override void Close(Dialog.Result result)
	{
		// 出撃
		if(result == Dialog.Result.Yes && OnPressOK != null)
		{
			// OnPressOK receives a new array built from m_Units before the base close runs.
			OnPressOK(m_Units.ToArray());
		}

		base.Close(result);
	}
}
