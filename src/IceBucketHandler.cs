/*
 * Turns fully charged ice buckets into popsicles placed on the board. damageBlocker queues buckets
 * that report full charge, and the next chanceToRequestUnstableBoard holds the board unstable,
 * picks targets for the queued batch and lights their fuses. tick then waits out the tuned delay,
 * replaces each target with a popsicle of its bucket's colour, resets that batch and raises the
 * withdraw flag. The following withdraw chance then releases the board. Buckets charged during the
 * wait stay queued for a later batch.
 */
using System.Collections.Generic;
using UnityEngine;

public class IceBucketHandler : BoardListenerAdapter, IBoardUnstabilityClient, ITickable
{
    /// <summary>
    /// Set when queued buckets wait for the next request chance; cleared as soon as that chance is
    /// taken.
    /// </summary>
    private bool m_readyToRequest;
	private bool m_readyToWithdraw;
	/// <summary>
	/// True from lighting the fuses until the replacement runs, while tick accumulates time.
	/// </summary>
	private bool m_canCountingDown;
    private List<IceBucket> m_listFullChargedBucket;
    // How many buckets of the list took part in the last target pick; buckets charged after it wait for
    // the next batch.
    private int m_batchSize;
    /// <summary>
    /// Maps each target to the popsicle colour it becomes; filled by ConfirmTargets and cleared
    /// after replacement.
    /// </summary>
    private Dictionary<Item, int> m_dictItemToReplace;
	/// <summary>
	/// Gives, for each popsicle colour, how many targets one bucket of that colour claims.
	/// </summary>
	private Dictionary<int, int> r_dictAmmoUnit;

	private float m_elapsedTime;

    private TypeComparer m_comparer;
    private List<Item> m_allItems;
    /// <summary>
    /// A lower value is picked first; the keys also define which item types may be replaced.
    /// </summary>
    private static Dictionary<int, int> s_typePriority;
    private static HashSet<int> s_setTypeAllowed;

    public IceBucketHandler(MtRandom rnd, Dictionary<int, int> dictAmmoUnit)
    {
		m_readyToRequest = false;
		m_readyToWithdraw = false;
		m_canCountingDown = false;
        m_listFullChargedBucket = new List<IceBucket>();
        m_dictItemToReplace = new Dictionary<Item, int>();
		r_dictAmmoUnit = dictAmmoUnit;
		m_elapsedTime = 0f;
        m_comparer = new TypeComparer(rnd);
        m_allItems = new List<Item>();
        Board.inst.addListener(this);
        Logic.inst.addTickable( this );
    }

	static IceBucketHandler()
	{
		s_typePriority = new Dictionary<int, int>()
		{
			{ ItemType.NOT_SPECIAL, 1 },
			{ ItemType.STRIPER_2, 2 },
			{ ItemType.STRIPER_1, 2 },
			{ ItemType.BUBBLE_1, 3 },
			{ ItemType.COLOR_FRUIT_1, 4 },
			{ ItemType.BUTTERFLY, 5 },
			{ ItemType.POPSICLE_LIFE, 6 }
		};
        s_setTypeAllowed = new HashSet<int>(s_typePriority.Keys);
	}

    public override void damageBlocker(IBlocker blocker, int damage)
    {
        var bucket = blocker as IceBucket;
        if (bucket == null)
            return;

        if (bucket.isFullCharged && !m_listFullChargedBucket.Contains(bucket))
        {
            m_listFullChargedBucket.Add(bucket);
            // Only reaching a count of one raises the flag. Buckets added while a batch is in
            // flight leave it as it is, and ExecuteReplacement raises it for them.
            m_readyToRequest = m_readyToRequest || (m_listFullChargedBucket.Count == 1);
        }
    }

    /// <summary>
    /// Shuffling first gives pieces of equal priority a random order, and the priority sort then
    /// brings plain pieces to the front.
    /// </summary>
    void ConfirmTargets()
    {
        SequentiallyGetBoardItems(m_allItems);
        m_comparer.SetMode(TypeComparer.CompareMode.Shuffle);
        m_allItems.Sort(m_comparer);
        m_comparer.SetMode(TypeComparer.CompareMode.Sort);
        m_allItems.Sort(m_comparer);

        // prefer to hit normal pop, less combo one will eliminate first
        for(int i = 0; i < m_listFullChargedBucket.Count; ++i)
        {
            var currentBucket = m_listFullChargedBucket[i];
            // Each bucket claims up to its colour's ammo count and stops early once the candidates
            // run out.
            int toReplace = r_dictAmmoUnit[currentBucket.popsicleColor] ;
            for (int replaceCounter = 0; replaceCounter < toReplace && m_allItems.Count > 0; ++replaceCounter)
            {
                Item tempNextTarget = null;
                // Takes the first candidate in priority order that is not already a popsicle of
                // this colour. If every remaining one is, no target is added for this unit.
                for (int itemIdx = 0; itemIdx < m_allItems.Count; ++itemIdx)
                {
                    tempNextTarget = m_allItems[itemIdx];
                    if ( ItemType.isPopsicle(tempNextTarget.special) && tempNextTarget.color == currentBucket.popsicleColor)
                    {
                        tempNextTarget = null;
                        continue;
                    }
                    break;
                }

                if( null != tempNextTarget )
                {
                    currentBucket.bucketView.AddMissileTarget( tempNextTarget.column, tempNextTarget.row );
                    m_dictItemToReplace.Add( tempNextTarget, currentBucket.popsicleColor );
                    // Removing the piece keeps a second bucket from claiming it; a duplicate key
                    // would make the dictionary Add throw.
                    m_allItems.Remove( tempNextTarget );
                }
 
            }
        }

    } // end of ConfirmTargets()

    /// <summary>
    /// Swaps each target for a popsicle of the mapped colour, then retires the batch that was
    /// picked.
    /// </summary>
    void ExecuteReplacement(Dictionary<Item, int> dictReplacingPair)
    {
        if (null == dictReplacingPair) return;
        foreach( var eachPair in dictReplacingPair)
        {
            Item targetItem = eachPair.Key;
            int newSubType = eachPair.Value;

			BoardElementDefinition.ItemElementDef newItemDef = ElementDefFactory.CreateDefaultItemDef();
			newItemDef.elementType = (int)BoardEnum.POPSICLE;
			newItemDef.subType = newSubType;
			Board.inst.ReplaceItem( targetItem.column, targetItem.row, newItemDef);
        }

        // Only the first m_batchSize buckets took part in the pick; any after them were queued
        // later.
        for(int itemIdx = 0; itemIdx < m_batchSize; ++itemIdx)
        {
            var eachBucket = m_listFullChargedBucket[itemIdx];
            eachBucket.Reset();
            eachBucket.bucketView.ClearAllTargets();
        }
        m_dictItemToReplace.Clear();
        m_listFullChargedBucket.RemoveRange(0, m_batchSize);
        // Buckets charged while the fuse burned raise the next batch.
        m_readyToRequest = m_listFullChargedBucket.Count > 0;
    }

    void SequentiallyGetBoardItems(List<Item> outList)
    {
        if (null == outList) return;
        outList.Clear();
        // Walks a 9 by 9 grid row by row and keeps only the pieces IsItemReplaceable accepts.
        for(int row = 0; row < 9; ++row)
        {
            for(int col = 0; col < 9; ++col)
            {
                var tempItem = Board.inst.getGridItem(col, row);
                if (false == IsItemReplaceable(tempItem))
                    continue;

                outList.Add(tempItem);
            }
        }
    } // end of SequentiallyGetBoardItems()

	void LightAllFuse()
	{
		for(int idx = 0; idx < m_listFullChargedBucket.Count; ++idx)
		{
			var eachIceBucket = m_listFullChargedBucket[ idx ];
			eachIceBucket.bucketView.LightFuse();
		}
	}

    /// <summary>
    /// A piece qualifies only if it exists, is idle, intact and unlocked, and has a type listed in
    /// the priority table.
    /// </summary>
    bool IsItemReplaceable(Item item)
    {
        return item != null
            && !item.isBusy()
            && !item.isDestroyed()
            && !item.hasLock()
            && s_setTypeAllowed.Contains(item.special);
    }

	///////////////////////////////////////////////////////////////
	/// interface ITickable

	public void tick( float deltaTime )
	{
		if( false == m_canCountingDown )
			return;

		m_elapsedTime += Time.deltaTime;
		// Once the tuned delay is reached, the replacement runs a single time and the countdown
		// stops until the next batch.
		if( m_elapsedTime >= TuningMgr.inst.IceBucketTuning.m_durationBeforeReplace )
		{
			m_elapsedTime = 0f;
			ExecuteReplacement( m_dictItemToReplace );
			m_canCountingDown = false;
			m_readyToWithdraw = true;
		}
	}

	/// <summary>
	/// Returning false keeps the handler in the tickable list.
	/// </summary>
	public bool isDone()
	{
		return false;
	}

	///////////////////////////////////////////////////////////////
	/// interface IBoardUnstabilityClient
	
	public void chanceToRequestUnstableBoard(IBoardUnstabilityRequester request)
	{
		if( m_readyToRequest )
		{
			m_readyToRequest = false;
			request.requestUnstableBoard();
			// Recorded before the targets are picked, so ExecuteReplacement resets and removes
			// only this batch.
			m_batchSize = m_listFullChargedBucket.Count;
			ConfirmTargets();
			LightAllFuse();
			m_canCountingDown = true;
		}
	}

	public void chanceToWithdrawRequestForUnstableBoard(IBoardUnstabilityRequestWithdrawer withdrawReq)
	{
		if( m_readyToWithdraw )
		{
			m_readyToWithdraw = false;
			withdrawReq.withdrawRequestForUnstableBoard();
		}
	}

    /// <summary>
    /// Orders pieces either by replace priority or by a random key per piece, depending on the
    /// current mode.
    /// </summary>
    private class TypeComparer : IComparer<Item>
    {
        public enum CompareMode { Sort, Shuffle }
        MtRandom r_rnd;
        CompareMode m_cMode;
        Dictionary<Item, uint> m_shuffleKeys;
        public TypeComparer(MtRandom rnd)
        {
            r_rnd = rnd;
            m_cMode = CompareMode.Sort;
            m_shuffleKeys = new Dictionary<Item, uint>();
        }

        public void SetMode(CompareMode mode)
        {
            m_cMode = mode;
            // Clearing the keys makes every shuffle pass draw fresh random keys.
            m_shuffleKeys.Clear();
        }

        public int Compare(Item l, Item r)
        {
            switch (m_cMode)
            {
                case CompareMode.Sort:
                    return CompareForSort(l, r);
                case CompareMode.Shuffle:
                    return CompareForShuffle(l, r);
                default:
                    return 0;
            }
        }

        int CompareForSort(Item l, Item r)
        {
            // Types missing from the table get int.MaxValue and sort last.
            int lPri = s_setTypeAllowed.Contains(l.special) ? s_typePriority[l.special] : int.MaxValue;
            int rPri = s_setTypeAllowed.Contains(r.special) ? s_typePriority[r.special] : int.MaxValue;
            if ( lPri == rPri )
                return 0;
            return lPri <= rPri ? -1 : 1;
        }

        int CompareForShuffle(Item l, Item r)
        {
            // Each piece draws one random key per shuffle pass and the pieces are ordered by it, so
            // the order is random yet consistent for the sort; the priority sort follows.
            return ShuffleKey(l).CompareTo(ShuffleKey(r));
        }

        /// <summary>
        /// Draws a key the first time a piece is seen in a pass and reuses it afterwards, so
        /// repeated comparisons agree.
        /// </summary>
        uint ShuffleKey(Item item)
        {
            uint key;
            if (!m_shuffleKeys.TryGetValue(item, out key))
                m_shuffleKeys[item] = key = r_rnd.nextInt(2147483647u);
            return key;
        }
    }
}
