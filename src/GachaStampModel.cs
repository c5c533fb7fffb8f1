/*
 * Holds a gacha stamp card whose stamps are split into sheets of countPerPage entries. Page and
 * sheet positions are derived from how many stamps at the front of the list are complete. Page
 * numbers start at 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaStampModel
{
	public int gachaStampId;
	public int gachaId;
	public string description;
	public string attention;
	public string startAt;
	public string endAt;
	public string newsUrl;
	public string newsUrl2;
	public int countPerPage = 10;
	public List<GachaStampSection> stamps = new List<GachaStampSection>(0);
	public List<GachaStampDescription> descs = new List<GachaStampDescription>(0);
	/// <summary>現在のページ値</summary>
	public int CurrentPage
	{
		get
		{
			// Counts the unbroken run of completed stamps from the start; for example, 23 done
			// with 10 per page gives 23/10+1 = page 3.
			int doneCnt = 0;
			for (int i = 0; i < this.stamps.Count; i++)
			{
				var st = this.stamps[i];
				if (st.isComp == 0) break;
				doneCnt++;
			}
			return (doneCnt / this.countPerPage) + 1;
		}
	}
	/// <summary>最大ページ値</summary>
	public int MaxPage
	{
		get
		{
			if (this.stamps.Count <= 0)
			{
				return 0;
			}
			// Ceiling division: 20 stamps give 2 pages, 25 give 3, and none gives 0.
			if (this.stamps.Count % this.countPerPage == 0)
			{
				return this.stamps.Count / this.countPerPage;
			}
			return (this.stamps.Count / this.countPerPage) + 1;
		}
	}
	/// <summary>1枚のスタンプシート上に現在獲得しているスタンプがいくつあるか</summary>
	public int CurrentGetStampPerSheet
	{
		get
		{
			for (int i = 0; i < this.stamps.Count; i++)
			{
				var st = this.stamps[i];
				// Takes the first incomplete index modulo the sheet size; for example, index 13
				// with 10 per page gives 3 stamps on the current sheet.
				if (!st.IsComplete) return (i % this.countPerPage);
			}
			return this.countPerPage;
		}
	}
	/// <summary>未クリアのページに到達するまでに何枚スタンプシートを突破したか</summary>
	public int LastCompleteStampSheet
	{
		get
		{
			int doneCnt = 0;
			for (int i = 0; i < this.stamps.Count; i++)
			{
				GachaStampSection st = this.stamps[i];
				// An incomplete first stamp does not end the loop, so completed stamps after it
				// are still counted.
				if (st.isComp == 0) {
					if (i != 0)
						break;
				}
				else {
					// 完了しているので、加算
					doneCnt++;
				}
			}
			// Subtracting one keeps a full sheet on its own page: 10 done gives 9/10+1 = 1, and 11
			// done gives 2. With 0 done the result is -1/10+1 = 1, since C# division truncates
			// toward zero.
			doneCnt--;
			return doneCnt / this.countPerPage + 1;
		}
	}
	public int LastGetStampPerSheet
	{
		get
		{
			for (int i = 0; i < this.stamps.Count; i++)
			{
				GachaStampSection st = this.stamps[i];
				if (!st.IsComplete) {
					// Returns the 0-based slot of the stamp just before the first incomplete one;
					// for example, a first incomplete stamp at index 13 gives 2.
					if (i != 0)
						return ((i-1) % this.countPerPage);
					else
						return 0;
				}
			}
			return this.countPerPage - 1;
		}
	}

	public GachaStampDescription GetStampDescription(GachaStampSection sec)
	{
		// Sections that are complete, blank or without a key get no description.
		if (sec == null || string.IsNullOrEmpty(sec.descKey) || sec.IsComplete || sec.IsBlank)
		{
			return null;
		}

		// Linear search, in which the first entry with a matching key wins.
		for (int i = 0; i < this.descs.Count; i++)
		{
			var desc = this.descs[i];
			if (this.descs[i].descKey == sec.descKey)
			{
				return desc;
			}
		}
		return null;
	}
}

public class GachaStampSection
{
	public int id;
	public int isComp;
	public int isNew;
	public string img;
	public string descKey;
	/// <summary>スタンプシートにはまだ空白領域があるか</summary>
	public bool IsBlank
	{
		get
		{
			return string.IsNullOrEmpty(this.img);
		}
	}
	/// <summary>スタンプを獲得しているかどうか</summary>
	public bool IsComplete
	{
		get {
			return this.isComp > 0;
		}
	}
}

/// <summary>ガチャスタンプの結果.</summary>
public class GachaStampResult
{
	public GachaStampModel gachaStamp;
	public List<PresentModel.Param> getPresent;
}
