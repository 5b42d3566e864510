/*
 * Keeps pending item-spawn requests, the spawners keyed by board cell, and one stock per ammo
 * type, and turns them into items when gaps open below spawners. Stocks react to board events and
 * push requests in through AddRequest. They reach the manager through the static
 * SpawnStock.RefMgr, which is set during construction. FillGapsBelowSpawnerBySpawningNewItems
 * measures each spawner's gap and HandlePendingRequest fills it: pending requests in random order
 * within each stock's space limit, then default requests, then sorting. Spawners must be added
 * before SpawnInitialItems, since initial shipping looks them up by type.
 */
using System;
using System.Collections.Generic;
using BoardDef = BoardElementDefinition.Def;



#region INTERNAL USAGE DATA STRUCTURE
using BoardEleDef = BoardElementDefinition.ItemElementDef;
#endregion



public class ItemSpawnerManager
{
	#region Private Member
	/// <summary>
	/// Stocks keyed by the ammo definition's unique ID; HandlePendingRequest finds each request's
	/// stock by the same key.
	/// </summary>
	private Dictionary<String, SpawnStock> m_mapStocks;
	/// <summary>
	/// Spawners keyed by their cell encoded with Board.WIDTH, so each cell holds at most one
	/// spawner.
	/// </summary>
	private Dictionary<int, ItemSpawner> m_mapSpawners;
	/// <summary>
	/// Requests not yet placed on the board; HandlePendingRequest removes each one it uses.
	/// </summary>
	private List<ItemSpawnRequest> m_listRequests;
	/// <summary>
	/// Applied in order to each batch; each does a full sort, so a later sorter decides the order
	/// wherever it tells two requests apart.
	/// </summary>
	private List<IComparer<ItemSpawnRequest>> m_listSorter;
	private Board r_board;
	#endregion



	#region Spawn Sorter
	/// <summary>
	/// A fresh instance is made for each sort, so keys are redrawn every call. Equal keys compare
	/// equal and leave that pair in whatever order the sort produces.
	/// </summary>
	private class BasicShuffler : IComparer<ItemSpawnRequest>
	{
		private Dictionary<ItemSpawnRequest, int> m_mapKeys = new Dictionary<ItemSpawnRequest, int>();
		public BasicShuffler() {}
		/// <summary>
		/// Each request draws one random key and the requests are ordered by it, so List.Sort yields
		/// a random order that stays consistent within the sort.
		/// </summary>
		public int Compare(ItemSpawnRequest l, ItemSpawnRequest r)
		{
			/// Shuffle item-spawn-request without any specific pattern.
			return GetKey(l).CompareTo(GetKey(r));
		}
		private int GetKey(ItemSpawnRequest request)
		{
			int key;
			if (!m_mapKeys.TryGetValue(request, out key)) {
				// The integer overload of Random.Range excludes its upper bound, so keys lie in 0
				// to int.MaxValue - 1.
				m_mapKeys[request] = key = UnityEngine.Random.Range(0, int.MaxValue);
			}
			return key;
		}
	}
	/// <summary>
	/// Places jam-jar requests after all others; two requests of the same kind compare equal, and
	/// List.Sort is unstable, so order within each group can change.
	/// </summary>
	private class JamJarRequestSorter : IComparer<ItemSpawnRequest>
	{
		public JamJarRequestSorter() {}
		public int Compare(ItemSpawnRequest l, ItemSpawnRequest r)
		{
			int oltype = BoardElementDefinition.DefUtility.ToOldItemType(l.itemDef);
			int ortype = BoardElementDefinition.DefUtility.ToOldItemType(r.itemDef);
			if (ItemType.isJamJar(oltype) && !ItemType.isJamJar(ortype)) {
				return 1;
			}
			else if (!ItemType.isJamJar(oltype) && ItemType.isJamJar(ortype)) {
				return -1;
			}
			else {
				return 0;
			}
		}
	}
	#endregion



	#region Constructor
	public ItemSpawnerManager(Board refBoard, List<StockInitData> listInitData)
	{
		m_mapStocks = new Dictionary<String, SpawnStock>();
        m_mapSpawners = new Dictionary<int, ItemSpawner>();
		m_listRequests = new List<ItemSpawnRequest>();
		m_listSorter = new List<IComparer<ItemSpawnRequest>>();
		r_board = refBoard;

		InitializeSorter();
		InitializeStocks(listInitData);
	}
	private void InitializeSorter()
	{
		m_listSorter.Add(new JamJarRequestSorter());
	}
	/// <summary>
	/// Null init data leaves the manager with no stocks; two entries whose ammo definitions share a
	/// unique ID make Dictionary.Add throw.
	/// </summary>
	private void InitializeStocks(List<StockInitData> listInitData)
	{
		if (listInitData == null) return;
		for (int i = 0; i < listInitData.Count; ++i) {
			StockInitData data = listInitData[i];
			SpawnStock stock = new SpawnStock(data);
			String uniq = BoardElementDefinition.DefUtility.GetUniqueID(data.ammoDef);
			m_mapStocks.Add(uniq, stock);
		}
		// Subscribed only after every stock is built; UnsubscibeEventForStocks removes exactly
		// these three handlers.
		foreach (SpawnStock stock in m_mapStocks.Values) {
			BoardListener.inst.switchMadeEvent += stock.OnSwitchMade;
			BoardListener.inst.addItemEvent += stock.OnAddItem;
			BoardListener.inst.removeItemEvent += stock.OnRemoveItem;
		}
		// Static, so every stock sends requests to the most recently built manager.
		SpawnStock.RefMgr = this;
	}
    /// <summary>
    /// After this, stocks must not ship or query pending requests until a new manager sets RefMgr
    /// again.
    /// </summary>
    public void UnsubscibeEventForStocks()
    {
        SpawnStock.RefMgr = null;
        foreach (SpawnStock stock in m_mapStocks.Values) {
            BoardListener.inst.switchMadeEvent -= stock.OnSwitchMade;
            BoardListener.inst.addItemEvent -= stock.OnAddItem;
            BoardListener.inst.removeItemEvent -= stock.OnRemoveItem;
        }
    }
	#endregion



	#region Manage Spawn-Request Interfaces
	/// <summary>
	/// A request the list already holds, as judged by List.Contains, is ignored.
	/// </summary>
	public void AddRequest(ItemSpawnRequest request)
	{
		if (m_listRequests.Contains(request)) {
			return;
		}
		m_listRequests.Add(request);
	}
	public void RemoveRequest(ItemSpawnRequest request)
	{
		m_listRequests.Remove(request);
	}
	/// <summary>
	/// Matches by unique ID and returns how many were removed, 0 if none.
	/// </summary>
	public int RemoveAllRequestOfType(BoardEleDef def)
	{
        String uniq = BoardElementDefinition.DefUtility.GetUniqueID(def);
		int count = m_listRequests.RemoveAll((ItemSpawnRequest req) => {
            return BoardElementDefinition.DefUtility.GetUniqueID(req.itemDef) == uniq;
        });
		return count;
	}
	#endregion



	#region Manage Spawner Interfaces
	public void AddSpawner(ItemSpawner spawner)
	{
		// Coordinates are encoded with a width of Board.WIDTH; the same width must be used in GetSpawner or
		// lookups miss.
		int pos = Utils.EncodeCoord(
			spawner.column,
			spawner.row,
			Board.WIDTH
		);
		// A second spawner on the same cell makes Dictionary.Add throw.
		m_mapSpawners.Add(pos, spawner);
	}
	public void ClearSpawners()
	{
		m_mapSpawners.Clear();
	}
	public ItemSpawner GetSpawner(int col, int row)
	{
		int pos = Utils.EncodeCoord(col, row, Board.WIDTH);
		ItemSpawner spawner;
		m_mapSpawners.TryGetValue(pos, out spawner);
		return spawner;
	}
    public List<ItemSpawner> GetSpawnersOfType(BoardEleDef def)
    {
        List<ItemSpawner> lstResult = new List<ItemSpawner>();
        foreach (ItemSpawner spawner in m_mapSpawners.Values) {
            if (spawner.CanSpawnItemOfType(def)) {
                lstResult.Add(spawner);
            }
        }
        return lstResult;
    }
	#endregion



	#region Query Pending-Request Interface
	/// <summary>
	/// Linear scan using IsSameType; strategies call this on each counted move and hold shipping
	/// while a request of their type waits.
	/// </summary>
	public bool HasPendingRequestOfType(BoardEleDef def)
	{
		for (int i = 0; i < m_listRequests.Count; ++i) {
			if (BoardElementDefinition.DefUtility.IsSameType(m_listRequests[i].itemDef, def)) {
				return true;
			}
		}
		return false;
	}
	#endregion



	#region Public Fill-Gaps-With-Item Interface
	public void SpawnInitialItems()
	{
		foreach (SpawnStock stock in m_mapStocks.Values) {
			stock.InitialShipping(r_board, this);
		}
	}
	public void FillGapsBelowSpawnerBySpawningNewItems()
	{
		foreach (var i in m_mapSpawners) {
			var spawner = i.Value;
			/// If spawner-position has teleporter, then we skip spawning on that position
			if (r_board.IsTeleporterPrior(spawner)) {
				continue;
			}
            int column = spawner.column;
            int startRow = spawner.row;
			FallingColumn fc = r_board.getFallingColumnByCoordinate(column, startRow);
			if (fc == null) {
				continue;
			}
			/// <Detecting gap amount.>
			int spaceAmount = 0;
			// A static or fall-blocked cell ends the scan without being counted; an edge below or
			// a sticky tile ends it after the cell is counted. Example: rows 0 to 2 empty and row
			// 3 static gives 3; a falling column of size 1 leaves 2 to request.
			for (int row = startRow; row < r_board.height; ++row) /// Below the spawner
			{
				if (r_board.isStaticTile(column, row) ||
					r_board._fallBlocking.IsPositionBlocked(column, row))
				{
					break;
				}
				if (r_board.getGridItem(column, row) == null) {
					spaceAmount++;
				}
				if (r_board.edgeModel.HasEdge(column, row, new IntCoord(0, 1))) {
					break;
				}
				if (r_board.isStickyTile(column, row)) {
					break;
				}
			}
			/// Minus the falling gap size, then we can got gap amount that's exact requesting from board
			spaceAmount -= fc.getSize();
			/// </Detecting gap amount.>
			if (spaceAmount > 0) {
				var request = HandlePendingRequest(spawner, spaceAmount);
				r_board.CreateItemFromSpawnerRequests(fc, request);
				// The batch is cleared once the board has used it; its pending requests were
				// already dropped from the pending list.
				request.Clear();
			}
		}
	}
	#endregion



	#region Private Helper
	/// <summary>
	/// Returns exactly gapAmountToHandle requests for one spawner: pending ones first, default ones
	/// for the rest.
	/// </summary>
	private List<ItemSpawnRequest> HandlePendingRequest(ItemSpawner handler, int gapAmountToHandle)
	{
		List<ItemSpawnRequest> listRequestsToHandle = new List<ItemSpawnRequest>();

		/// <Retrieve Random Request From Pending Pool To Fill With Gap>
		Dictionary<String, int> map = new Dictionary<string, int>();
		// Shuffles the pending list in place so the same requests are not always taken first; map
		// counts how many of each type this call has taken.
		m_listRequests.Sort(new BasicShuffler());
		for (int i = 0; i < m_listRequests.Count && gapAmountToHandle > 0; ++i) {
			ItemSpawnRequest request = m_listRequests[i];
			String uniq = BoardElementDefinition.DefUtility.GetUniqueID(request.itemDef);
			// Every pending request needs a stock for its type, since the indexer throws for a
			// missing key.
			SpawnStock stock = m_mapStocks[uniq];
			if (!map.ContainsKey(uniq)) {
				map.Add(uniq, 0);
			}
			bool shouldStillHandle = true;
			shouldStillHandle &= handler.CanSpawnItemOfType(request.itemDef);
			// A type stops being taken once this call's count reaches its space left. Example:
			// space left 2 with three pending takes two and leaves the third pending, as are
			// requests this spawner cannot spawn.
			shouldStillHandle &= !stock.ShouldDelayShipping(map[uniq]);
			if (shouldStillHandle) {
				listRequestsToHandle.Add(request); // Should Handle
				request.isHandled = true; // Mark
				map[uniq]++;
				gapAmountToHandle--;
			}
		}
		// Only requests marked above leave the pending list; skipped ones wait for a later gap.
		m_listRequests.RemoveAll((ItemSpawnRequest req) => {
			return req.isHandled; // Return Handled Item
		});
		/// </Retrieve Random Request From Pending Pool To Fill With Gap>



		/// <Fill Gaps With Normal Request>
		for (int i = 0; i < gapAmountToHandle; ++i) {
			// Default requests cover the rest, so the batch size always equals the gap passed in.
			ItemSpawnRequest r = ItemSpawnRequest.CreateDefaultRequest();
			listRequestsToHandle.Add(r);
		}
		/// </Fill Gaps With Normal Request>



		/// <Sort in order>
		for (int i = 0; i < m_listSorter.Count; ++i) {
			var sorter = m_listSorter[i];
			if (sorter == null) continue;
			listRequestsToHandle.Sort(sorter);
		}
		/// </Sort in order>
		return listRequestsToHandle;
	}
    #endregion
}
