using System.Collections;
using UnityEngine;

/// <summary>
/// - Create path that the bee will fly around the MessageDialog object.
/// </summary>
public class CollectionIconBee : MonoBehaviour
{
  [SerializeField] private Transform m_viewRoot;
  [SerializeField] private UI2DSprite m_2DSprite;
  [SerializeField] private iTweenPath m_beeRoute;

  [Tooltip("Interval before starting to fly"), SerializeField] private float m_delayBeforeLaunch;
  [Tooltip("Flying time, doesn't include the above one"), SerializeField] private float m_timeRoute;
  [SerializeField] private iTween.EaseType m_flyEaseType;

  /// <summary>
  /// Only use for unique path naming to avoid confusion.
  /// </summary>
  private static int s_pathNameSuffixCounter = 0;

  private System.Action<Vector3, ConditionItem> a_OnFinisHandler;

  private Item m_boardItem;
  private ConditionItem m_orderIconOnUI;
  private Vector3 m_origin;
  private Vector3 m_destination;

  public void Awake()
  {
    // naming convention:
    // make all the (bee/jam) path name end with the number.
    // they will look like message dialog path is "MessageDialogPath - 0.", or "MessageDialogPath - 42."
    m_beeRoute.pathName += " - " + s_pathNameSuffixCounter;
    s_pathNameSuffixCounter++;
  }

  public void OnSpawn()
  {
    SetVisible(false);
    // Depth grows by one on every spawn, so a pooled bee keeps drawing above items spawned before
    // it.
    m_2DSprite.depth += 1;
    // The bee stays hidden until FlyCo has waited a frame and the launch delay, so it never shows
    // at a stale position.
    StartCoroutine(FlyCo());
  }

  /// <summary>
  /// It is the same implentation for the collection icon jar prefab.
  /// </summary>
  /// <param name="worldBoardStartPos">World position of the board item.</param>
  /// <param name="orderIconOnUI"></param>
  /// <param name="onFinish"></param>
  public void Init(Vector3 worldBoardStartPos, ConditionItem orderIconOnUI, System.Action<Vector3, ConditionItem> onFinish)
  {
    // A cached item from an earlier spawn is dropped here, so CacheBoardItem must be called after
    // Init.
    m_boardItem = null;
    m_orderIconOnUI = orderIconOnUI;
    a_OnFinisHandler = onFinish;

    m_origin = LayoutHelper.GetWorldPosInNGUICam(worldBoardStartPos);
    m_destination = orderIconOnUI.transform.position;
    gameObject.transform.position = m_origin;
  }

  /// <summary>
  /// Save last exploded board item.
  /// </summary>
  /// <param name="boardItem"></param>
  public void CacheBoardItem(Item boardItem)
  {
    m_boardItem = boardItem;
  }

  private void SetVisible(bool val)
  {
    m_viewRoot.gameObject.SetActive(val);
  }

  private IEnumerator FlyCo()
  {
    // Why delay even 0 seconds here helps:
    // To let "TriggerOnSpawnEvents" method be called before init the positions.
    // It somehow reset the position set by INIT method.
    yield return null;

    yield return new WaitForSeconds(m_delayBeforeLaunch);
    SetVisible(true);

    // The first and last nodes are overwritten per flight, so the editor only shapes the middle of
    // the curve; a route needs at least two nodes.
    int lastIndex = m_beeRoute.nodeCount - 1;
    m_beeRoute.nodes[0] = m_origin;
    m_beeRoute.nodes[lastIndex] = m_destination;

    // The path is fetched by its suffixed name, so two pooled bees never share one registered
    // path.
    System.Collections.Hashtable htProperties = iTween.Hash(
      "time", m_timeRoute,
      "easeType", m_flyEaseType,
      "path", iTweenPath.GetPath(m_beeRoute.pathName),
      "islocal", false,
      "orienttopath", false,
      "oncomplete", "OnFlyComplete",
      "oncompletetarget", gameObject);

    iTween.MoveTo(gameObject, htProperties);
  }

  private void OnFlyComplete()
  {
    Debug.Log("<color=green>Bee Route Finished</color>");

    if (Logic.inst.isStateGame())
    {
      SoundMgr.inst.audioPlayer.playOrderClickDown();
    }

    // Stopping all tweens here, children included, keeps a reused bee from carrying old motion
    // into its next spawn.
    iTween.Stop(gameObject, true);

    // larger number up to 1
    m_orderIconOnUI.playCollectedAnim(1);

    // The finish handler runs only when this icon has just been completed; it is cleared either
    // way, so a pooled bee never calls an old handler.
    if (m_orderIconOnUI.isComplete)
    {
      a_OnFinisHandler(m_origin, m_orderIconOnUI);
    }
    a_OnFinisHandler = null;

    // unspawn (alloc) bee the object
    PoolsManager.inst.Unspawn(gameObject, 0, 0f);
  }
}
