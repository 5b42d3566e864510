/*
 * Shows a map marker for one zone: an Animator state tells whether the zone is locked, ready to
 * unlock, unlocking or unlocked, and icon slots show the friends and animals that contributed to
 * it. Awake builds one FriendItem per configured root and subscribes to the button. refresh then
 * checks the zone template and the player's zone data, fills the icons through refreshIcon and
 * picks a state through setState. A click opens the unlock dialog only for the player's current,
 * opened zone, and only once that zone's max level has a star.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoneLock : MonoBehaviour
{
	public enum ZoneLockState
	{
		Locked = 1,
		Unlockable,
		Unlocking,
		Unlocked
	}
	
	/// <summary>
	/// Gives the Animator state that setState plays for each lock state; Locked and Unlocked share
	/// one clip.
	/// </summary>
	public Dictionary< ZoneLockState, string > m_allAnimation = new Dictionary< ZoneLockState, string >()
	{
		{ ZoneLockState.Locked, "tech_test_zonelock" },
		{ ZoneLockState.Unlockable, "tech_test_zoneunlockable" },
		{ ZoneLockState.Unlocking, "tech_test_unlock" },
		{ ZoneLockState.Unlocked, "tech_test_zonelock" },
	};
	
	[SerializeField]
	protected Transform m_transformCarPosition;
	[SerializeField]
	protected tk2dButton m_button;
	
	[SerializeField]
	protected GameObject[] m_allFriendRoot;
	
	[SerializeField]
	protected Transform m_transformForceToScreenCenter;
	
	public class FriendItem
	{
		private tk2dSpriteFromTexture m_spriteFromTexture;
		private TK2dTextureLoader m_textureLoader;
		
		/// <summary>
		/// The root needs a child named Icon that carries both components. Loaded textures are
		/// sized to 60 by 60.
		/// </summary>
		public FriendItem( GameObject rootGameObject )
		{
			Transform currentTransform = rootGameObject.transform.FindChild( "Icon" );
			m_textureLoader = currentTransform.GetComponent< TK2dTextureLoader >();
			m_spriteFromTexture = currentTransform.GetComponent< tk2dSpriteFromTexture >();
			
			m_textureLoader.setTargetSize(
				60.0f,
				60.0f );
		}
		
		public void setAnimalIcon( int iconIndex )
		{
			m_spriteFromTexture.texture = Resources.Load< Texture2D >( MapUtil.getAnimalIconByIndex( iconIndex ) );
			m_spriteFromTexture.ForceBuild();
		}
		
		/// <summary>
		/// If the friend id has no entry, the icon is left as it was.
		/// </summary>
		public void setFriendData( string friendId )
		{
			FriendVO friendVO = FriendsProxy.inst.getFriendVo( friendId );
			if( friendVO != null )
			{
				m_textureLoader.Load( friendVO.pic, false );
			}
		}
	};
	
	protected FriendItem[] m_allFriendItem;
	protected static string[] m_animalIcon = {
	};
	
	protected int _zoneId;
	public int zoneId
	{
		get
		{
			return _zoneId;
		}
		
		set
		{
			_zoneId = value;
		}
	}
	
	protected void Awake()
	{
		if( m_allFriendRoot != null )
		{
			// Items match m_allFriendRoot index for index, which is how refreshIcon addresses its
			// slots.
			m_allFriendItem = new FriendItem[ m_allFriendRoot.Length ];
			for( int i = 0; i < m_allFriendItem.Length; ++i )
			{				
				m_allFriendItem[i] = new FriendItem( m_allFriendRoot[i] );
			}
		}
		
		if( m_button != null )
		{
			m_button.ButtonPressedEvent += onZoneLockClicked;
		}
	}
	
	public void setState( ZoneLockState state )
	{
		
		
		
		// When unlocking, the given transform moves to the world point at the centre of the
		// viewport. It keeps its own z, so its depth does not change.
		if( state == ZoneLockState.Unlocking &&
			Camera.main != null && m_transformForceToScreenCenter != null )
		{
			Vector3 centerPosition = Camera.main.ViewportToWorldPoint(
				new Vector3( 0.5f, 0.5f, 0.0f ) );
			
			centerPosition.z = m_transformForceToScreenCenter.position.z;
			m_transformForceToScreenCenter.position = centerPosition;
		}
		
		Animator currentAnimator = GetComponent< Animator >();
		if( currentAnimator != null )
		{
			currentAnimator.Play( m_allAnimation[ state ] );
		}
	}
	
	public void setVisible( bool visible )
	{
		gameObject.SetActive( visible );
	}
	
	public void setClickable( bool clickable )
	{
		if( m_button != null )
		{
			m_button.enabled = clickable;
		}
	}
	
	protected void onZoneLockClicked( tk2dButton source )
	{
		// Clicks on any zone other than the player's current one are ignored.
		if( zoneId != PlayerData.TheZoneDataModule.CurrentZone )
		{
			return;
		}
		
		ZoneTemplate zoneTemplate = LocalDataManager.getSingleton().AllZoneTemplate.Find(
			p => p.id == zoneId );
		if( zoneTemplate == null || !zoneTemplate.opened )
		{
			return;
		}
		
		int maxLevel = MapUtil.getMaxLevelInZone( zoneId );
		// The dialog opens only if this level has at least one star; otherwise the click only
		// writes the log line.
		if( PlayerData.getLevelStarNum( maxLevel ) > 0 )
		{
			DialogManager.inst.showUnlockZoneDialog();
		}
		
		Debug.Log( "on zone lock clicked : " + zoneId );
	}
	
	public void refreshIcon()
	{
		ZoneTemplate zoneTemplate = LocalDataManager.getSingleton().AllZoneTemplate.Find(
			p => p.id == zoneId );
		if( zoneTemplate == null || !zoneTemplate.opened )
		{
			return;
		}
		
		ZoneDataModule.ZoneData zoneData = PlayerData.TheZoneDataModule.getZoneData( zoneId );
		if( zoneData == null )
		{
			return;
		}
		
		// Friends fill the slots first, then animals. For example, with 5 slots, 2 friends and 2
		// animals, slots 0 and 1 get friends, slots 2 and 3 get animals 0 and 1, and slot 4 is
		// left unchanged.
		for( int i = 0; i < m_allFriendItem.Length; ++i )
		{
			if( i < zoneData.allContributeFriend.Count )
			{
				m_allFriendItem[i].setFriendData( zoneData.allContributeFriend[i] );
			}
			else
			{
				int animalIndex = i - zoneData.allContributeFriend.Count;
				if( animalIndex < zoneData.allContributeAnimal.Count )
				{					
					m_allFriendItem[i].setAnimalIcon( zoneData.allContributeAnimal[animalIndex] );
				}
			}
		}
	}
	
	public void refresh()
	{		
		ZoneTemplate zoneTemplate = LocalDataManager.getSingleton().AllZoneTemplate.Find(
			p => p.id == zoneId );
		if( zoneTemplate == null || !zoneTemplate.opened )
		{
			return;
		}
		
		int currentZoneId = PlayerData.TheZoneDataModule.CurrentZone;
		ZoneDataModule.ZoneData zoneData = PlayerData.TheZoneDataModule.getZoneData( zoneId );
		
		if( zoneData == null )
		{
			return;
		}
		
		refreshIcon();
		
		// Zones before the current one show Unlocked. The current zone shows Unlockable once it is
		// completed and isJustZoneCompleted is false. Every other zone shows Locked. refresh never
		// picks Unlocking; only a direct setState call does that.
		if( currentZoneId > zoneData.getZoneId() )
		{
			setState( ZoneLockState.Unlocked );
		}
		else if( currentZoneId == zoneData.getZoneId() && zoneData.isCompleted() &&
			(!CurrentStatus.isJustZoneCompleted) )
		{
			setState( ZoneLockState.Unlockable );
		}
		else
		{
			setState( ZoneLockState.Locked );
		}
	}
	
	public Vector3 getCarPosition()
	{
		if( m_transformCarPosition != null )
		{
			return m_transformCarPosition.position;
		}
		
		// If no car anchor is assigned, the lock's own position is returned.
		return transform.position;
	}
}
