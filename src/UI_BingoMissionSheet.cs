/*
 * Builds and drives a bingo sheet view. SetAssets must run before Apply, because the background
 * and logo textures are taken from the asset set it stores. Apply then rebuilds one prefab item
 * per square and the line and sheet counters. The squares, the next button and the complete button
 * share one enable flag, m_IsButtonEnabled: SetButtonEnabled changes it, and the click handlers
 * check it before raising onOpenConfirm, onNextButton or onCompleteButton. In result mode the
 * squares stay disabled whatever that flag says.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bingo sheet: background and logo textures, one item per square laid out in a grid, the
/// line count and the buttons for the next line reward and the completion reward.
/// </summary>
public class UI_BingoMissionSheet : MonoBehaviour
{
	private const string ITEM_PREFAB_PATH = "UI/Prefabs/UI_BingoMissionSheetItem";
	/// <summary>
	/// Grid pitch in local units. With 3 columns, position 4 lands at (150, -150).
	/// </summary>
	private const float SQUARE_SIZE = 150f;

	[SerializeField]
	private UITexture m_TextureBG;
	[SerializeField]
	private UITexture m_TextureLogo;
	[SerializeField]
	private Transform m_SquareRoot;
	[SerializeField]
	private UILabel m_LabelLine;
	[SerializeField]
	private UILabel m_LabelSheet;
	[SerializeField]
	private UIButton m_ButtonNext;
	[SerializeField]
	private UIButton m_ButtonComplete;
	/// <summary>
	/// Apply divides and takes the remainder by this, so it must not be zero.
	/// </summary>
	[SerializeField]
	private int m_ColumnNum = 3;

	public event Action<TownMissionModel.Param> onOpenConfirm;
	public event Action onNextButton;
	public event Action onCompleteButton;

	private AssetsModel m_Assets;
	/// <summary>
	/// Set by SetAssets. When true, squares are never clickable, either in Apply or in
	/// SetButtonEnabled.
	/// </summary>
	private bool m_IsResult;
	private bool m_IsButtonEnabled = true;
	private List<UI_BingoMissionSheetItem> m_Items = new List<UI_BingoMissionSheetItem>();

	public List<UI_BingoMissionSheetItem> Items { get { return m_Items; } }

	/// <summary>
	/// Keeps the loaded assets and puts the sheet's background and logo textures in place.
	/// </summary>
	public void SetAssets(AssetsModel assets, BingoInfoModel.SheetInfo sheetInfo, bool isResult)
	{
		m_Assets = assets;
		m_IsResult = isResult;
		m_TextureBG.mainTexture = GetTexture(UI_BingoUtil.GetBingoTexturePath(sheetInfo.bgAsset));
		m_TextureLogo.mainTexture = GetTexture(UI_BingoUtil.GetBingoTexturePath(sheetInfo.logoAsset));
	}

	private Texture GetTexture(string path)
	{
		AssetModel asset;
		// Returns null when no assets were given, the path was not loaded, or the asset is not a
		// Texture.
		if (m_Assets != null && m_Assets.results.TryGetValue(path, out asset) && asset != null)
		{
			return asset.asset as Texture;
		}
		return null;
	}

	/// <summary>
	/// Builds one item per square, ordered by position, and shows the line and sheet counters.
	/// </summary>
	public void Apply(BingoInfoModel.SheetInfo sheetInfo)
	{
		// Old items are destroyed first, so Apply can be called again to redraw the same sheet.
		foreach (var item in m_Items)
		{
			Destroy(item.gameObject);
		}
		m_Items.Clear();

		// Sorting a copy leaves the order of sheetInfo's own list untouched. Comparing by
		// subtraction puts lower positions first.
		var squares = new List<BingoInfoModel.SquareInfo>(sheetInfo.squareInfo);
		squares.Sort((a, b) => a.position - b.position);
		for (int i = 0; i < squares.Count; i++)
		{
			var squareObject = Instantiate(Resources.Load(ITEM_PREFAB_PATH)) as GameObject;
			squareObject.transform.parent = m_SquareRoot;
			squareObject.transform.localScale = Vector3.one;
			int pos = squares[i].position;
			// Positions run row by row from the top left. With 3 columns, pos 5 gives column 2 and
			// row 1, so x = 300 and y = -150.
			squareObject.transform.localPosition = new Vector3((pos % m_ColumnNum) * SQUARE_SIZE, -(pos / m_ColumnNum) * SQUARE_SIZE, 0f);

			var item = squareObject.GetComponent<UI_BingoMissionSheetItem>();
			item.Apply(squares[i]);
			item.m_OnClick = OnClickSquare;
			// New items take the current enable state, so a sheet disabled before Apply stays
			// disabled.
			item.SetButtonEnabled(m_IsButtonEnabled && !m_IsResult);
			m_Items.Add(item);
		}

		m_LabelLine.text = sheetInfo.lineCurrentNum.ToString();
		m_LabelSheet.text = string.Format("{0}/{1}", sheetInfo.sheetCurrentNum, sheetInfo.sheetMaxNum);
		m_ButtonNext.gameObject.SetActive(!sheetInfo.IsComplete());
		m_ButtonComplete.gameObject.SetActive(sheetInfo.sheetReward != null);
	}

	public void SetButtonEnabled(bool isEnabled)
	{
		m_IsButtonEnabled = isEnabled;
		foreach (var item in m_Items)
		{
			item.SetButtonEnabled(isEnabled && !m_IsResult);
		}
		m_ButtonNext.isEnabled = isEnabled;
		m_ButtonComplete.isEnabled = isEnabled;
	}

	private void OnClickSquare(TownMissionModel.Param mission)
	{
		// Square taps are dropped while buttons are disabled, even if the item forwarded the
		// click.
		if (m_IsButtonEnabled && onOpenConfirm != null)
		{
			onOpenConfirm(mission);
		}
	}

	void OnButton(GameObject buttonObj)
	{
		// Buttons are told apart by their GameObject name, so the prefab names must match the
		// cases below.
		if (!m_IsButtonEnabled)
		{
			return;
		}
		switch (buttonObj.name)
		{
		case "NextButton":
			if (onNextButton != null) onNextButton();
			break;
		case "CompleteButton":
			if (onCompleteButton != null) onCompleteButton();
			break;
		}
	}
}
