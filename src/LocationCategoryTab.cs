/*
 * Sets up one category tab. Setup hides both badges, then shows either a badge loaded
 * asynchronously from the path the category data gives, or a new-item count. It then applies the
 * selected state to the toggle. Clicks pass the serialized category id to the callback stored by
 * Setup. OnDestroy hands this component to the resource manager's Unload, the same object given to
 * LoadAsyncRequest.
 */
using System;
using UnityEngine;

public class LocationCategoryTab : MonoBehaviour
{
	[SerializeField] private UI_Toggle		m_toggle;

	[SerializeField] private GameObject		m_newCountBadgeObj;
	[SerializeField] private GameObject		m_notifyBadgeRootObj;

	[SerializeField] private UILabel		m_newCountLabel;

	[SerializeField] private int			m_categoryId;

	private Action<int> m_onClick;

	public int Category
	{
		get
		{
			return m_categoryId;
		}
	}

	public void Setup( LocationCategoryData missionCategoryData, int newLocationCount, bool selected, Action<int> onClick )
	{
		m_onClick = onClick;

		// Both badges are hidden first so that a repeated Setup never leaves a badge from an
		// earlier call visible.
		m_newCountBadgeObj.SetActive( false );

		m_notifyBadgeRootObj.SetActive( false );
		if( missionCategoryData != null &&
			missionCategoryData.IsNeedAssetBadge() )
		{
			SetupAssetBadge( missionCategoryData.GetBadgeAssetPath() );
		}
		else
			SetupNewCountBadge( newLocationCount );

		SetValid(selected);
	}

	private void SetupAssetBadge( string path )
	{
		Singleton<ResourceManager>.I.LoadAsyncRequest( path, this, ( asset )=>
		{
			// Unity's overloaded == makes this true when the tab was destroyed before the load
			// finished, so the callback stops instead of touching destroyed objects.
			if( this == null )
				return;

			if( asset.Error == ResourceManager.NO_ERROR )
			{
				GameObject prefab = UnityEngine.Object.Instantiate( asset.asset ) as GameObject;

				prefab.transform.SetParentAndReset( m_notifyBadgeRootObj );

				m_notifyBadgeRootObj.SetActive( true );
			}
		}, true, false, true );
	}

	private void SetupNewCountBadge( int newCount )
	{
		// A count of zero or less leaves the count badge hidden.
		if( newCount > 0 && m_newCountLabel != null )
		{
			m_newCountLabel.text = newCount.ToString();
			m_newCountBadgeObj.SetActive( true );
		}
	}

	private void OnClick( GameObject obj )
	{
		// Sends the serialized m_categoryId, not anything taken from the data passed to Setup.
		Util.SafeInvoke( m_onClick, m_categoryId );
	}

	public void SetValid( bool selected )
	{
		m_toggle.SetValid(selected);
	}

	private void OnDestroy()
	{
		// Unload is called only while the manager singleton still exists.
		if( Singleton<ResourceManager>.IsValid() )
			Singleton<ResourceManager>.I.Unload( this );
	}
}
