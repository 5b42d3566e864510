using System.Collections;
using UnityEngine;

/// <summary>
/// - Create path that the jam jar will fly around the MessageDialog object.
/// </summary>
public class CollectionIconJamJar : MonoBehaviour
{
  [SerializeField] private Transform m_viewRoot;
  [SerializeField] private UISprite m_sprite;
  [SerializeField] private iTweenPath m_jarRoutePortrait;
  [SerializeField] private iTweenPath m_jarRouteLandscape;
  [Tooltip("Final scale"), SerializeField] private float m_targetScaleXY = 1.0f;

  [Tooltip("Interval before starting to fly"), SerializeField] private float m_delayBeforeLaunch;
  [Tooltip("Flying time, doesn't include the above one"), SerializeField] private float m_timeRoute;
  [SerializeField] private iTween.EaseType m_moveEaseType;
  [SerializeField] private iTween.EaseType m_scaleEaseType;

  /// <summary>
  /// Only use for unique path naming to avoid confusion.
  /// </summary>
  private static int s_pathNameSuffixCounter = 0;

  private System.Action<Vector3, ConditionItem> a_OnFinisHandler;

  private Item m_item;
  private ConditionItem m_orderIconOnUI;
  private Vector3 m_origin;
  private Vector3 m_destination;
  private iTweenPath m_jarCurrRoute;

  public void Awake()
  {
    // naming convention:
    // make all the (bee/jam) path name end with the number.
    // they will look like message dialog path is "MessageDialogPath - 0.", or "MessageDialogPath - 42."
    m_jarRoutePortrait.pathName += " - " + s_pathNameSuffixCounter;
    m_jarRouteLandscape.pathName += " - " + s_pathNameSuffixCounter;
    // One counter value is shared by both routes, so the portrait and landscape paths of one jar
    // end in the same number.
    s_pathNameSuffixCounter++;
  }

  public void OnSpawn()
  {
    SetVisible(false);
    m_sprite.depth += 1;
    StartCoroutine(FlyCo());
  }

  /// <summary>
  /// Save last exploded board item.
  /// </summary>
  /// <param name="boardItem"></param>
  public void CacheBoardItem(Item boardItem)
  {
    m_item = boardItem;
  }

  /// <summary>
  /// Only for spawn animation.
  /// </summary>
  /// <param name="worldBoardStartPos">World position of the board item.</param>
  /// <param name="orderIconOnUI"></param>
  /// <param name="onFinish"></param>
  public void Init(Vector3 worldBoardStartPos, ConditionItem orderIconOnUI, System.Action<Vector3, ConditionItem> onFinish)
  {
    m_orderIconOnUI = orderIconOnUI;
    a_OnFinisHandler = onFinish;

    // clamp to ngui camera
    m_origin = LayoutHelper.GetWorldPosInNGUICam(worldBoardStartPos);
    m_destination = orderIconOnUI.transform.position;
    // A square screen counts as landscape.
    m_jarCurrRoute = Screen.width >= Screen.height ? m_jarRouteLandscape : m_jarRoutePortrait;
    gameObject.transform.position = m_origin;

    // The type name is the default sprite; jam jars replace it with a colour-specific one below.
    m_sprite.spriteName = m_orderIconOnUI.Type;


    if (OrderCollectItemTypes.isOrderJamJar(m_orderIconOnUI.TypeId))
    {
      // m_item is read here, so CacheBoardItem must run before Init for jam jar orders. With
      // colours counted from 1, colour 1 maps to the start index itself, colour 2 to the one after
      // it.
      m_sprite.spriteName = "collectIcon_" + (OrderCollectItemTypes.startIndexOfJamJarColor + m_item.color - 1);
    }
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

    // Only the route picked in Init is edited, so the screen orientation is fixed at Init time.
    int lastIndex = m_jarCurrRoute.nodeCount - 1;
    m_jarCurrRoute.nodes[0] = m_origin;
    m_jarCurrRoute.nodes[lastIndex] = m_destination;

    System.Collections.Hashtable htMoveProperties = iTween.Hash(
      "time", m_timeRoute,
      "easeType", m_moveEaseType,
      "path", iTweenPath.GetPath(m_jarCurrRoute.pathName),
      "islocal", false,
      "orienttopath", false,
      "oncomplete", "OnFlyComplete",
      "oncompletetarget", gameObject);

    System.Collections.Hashtable htScaleProperties = iTween.Hash(
      "scale", new Vector3(m_targetScaleXY, m_targetScaleXY, 1.0f),
      "time", m_timeRoute,
      "easeType", m_scaleEaseType);

    iTween.MoveTo(gameObject, htMoveProperties);
    // Move and scale share m_timeRoute, so the jar reaches its final scale as it arrives; only the
    // move tween carries the completion callback.
    iTween.ScaleTo(gameObject, htScaleProperties);
  }

  private void OnFlyComplete()
  {
    if (Logic.inst.isStateGame())
    {
      SoundMgr.inst.audioPlayer.playOrderClickDown();
    }

    // Stops both the move and the scale tween, so a pooled jar starts its next flight clean.
    iTween.Stop(gameObject, true);

    // larger number up to 1
    m_orderIconOnUI.playCollectedAnim(1);

    if (m_orderIconOnUI.isComplete)
    {
      a_OnFinisHandler(m_origin, m_orderIconOnUI);
    }
    // Cleared even when the icon is not complete, so a reused jar cannot fire an earlier handler.
    a_OnFinisHandler = null;

    // unspawn (alloc) jam jar the object
    PoolsManager.inst.Unspawn(gameObject, 0, 0f);
  }
}
