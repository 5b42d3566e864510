using UnityEngine;

/// <summary>
/// Sprite in the slot by local order.
/// </summary>
public class GiftBoxAnimController : MonoBehaviour
{
  [SerializeField] Animator m_animator;
  [SerializeField] private UI2DSprite m_boxBody;
  [SerializeField] private UI2DSprite m_boxCover;
  [SerializeField] GiftSlot[] m_GiftSlots;
  [SerializeField] GiftBoxIdleSprites[] m_boxIdleSprites;

  /// <summary>
  /// Store reference to the reward sprite and amount label of a slot.
  /// </summary>
  [System.Serializable]
  struct GiftSlot
  {
    public UISprite rewardSprite;
    public UILabel rewardAmount;
  }

  /// <summary>
  /// Store idle sprite of each color.
  /// </summary>
  [System.Serializable]
  struct GiftBoxIdleSprites
  {
    public Sprite boxBody;
    public Sprite boxCover;
    public GiftBoxColor color;
  }

  static readonly int trigger_Open = Animator.StringToHash("trigger_Open");
  static readonly int trigger_Switch = Animator.StringToHash("trigger_Switch");
  static readonly int trigger_End = Animator.StringToHash("trigger_End");
  static readonly int int_BoxColorEnum = Animator.StringToHash("int_BoxColorEnum");

  static readonly int state_End = Animator.StringToHash("Base Layer.End");

  public void Action_OpenBox()
  {
    m_animator.SetTrigger(trigger_Open);
  }

  public void Action_SwitchBox(GiftBoxColor color)
  {
    m_animator.SetInteger(int_BoxColorEnum, (int)color);
    m_animator.SetTrigger(trigger_Switch);
  }

  public void Action_ClearBoxContents()
  {
    m_animator.SetTrigger(trigger_End);
  }


  // - Set ----------------------------------------------------
  /// <summary>
  /// For Idle Mode.
  /// </summary>
  /// <param name="color"></param>
  public void SetIdleBoxSprite(GiftBoxColor color)
  {
    // The animator colour is set even when no idle sprite entry matches; in that case the sprites
    // stay as they were.
    SetBoxColor((int)color);

    for (int i = 0; i < m_boxIdleSprites.Length; i++)
    {
      var s = m_boxIdleSprites[i];
      // The first entry with a matching colour wins.
      if (s.color == color)
      {
        m_boxBody.sprite2D = s.boxBody; // cannot take sprite in GameObject, use UI2DSprite to bring atlas sprite
        m_boxCover.sprite2D = s.boxCover;
        break;
      }
    }
  }

  /// <summary>
  /// Position the box to the last frame.
  /// </summary>
  public void SetEmptyBox()
  {
    // Normalized time 1 jumps to the end of the End state, on any layer, with no playback.
    m_animator.Play(state_End, -1, 1);
  }

  /// <summary>
  /// Store array by local order index.
  /// </summary>
  /// <param name="reward"></param>
  /// <param name="slotIndex"></param>
  public void SetGiftInSlot(RewardData reward, int slotIndex = 0)
  {
    // Out-of-range indices go to the nearest slot, so 7 with three slots fills slot 2. An empty
    // slot array is not handled.
    slotIndex = Mathf.Clamp(slotIndex, 0, m_GiftSlots.Length - 1);
    // GiftSlot is a struct, but its fields are references, so editing the copy still changes the
    // real sprite and label.
    GiftSlot slot = m_GiftSlots[slotIndex];

    slot.rewardSprite.spriteName = reward.productID;
    // Amounts of 0 or 1 show no label.
    slot.rewardAmount.text = reward.amount <= 1 ? string.Empty : "×" + reward.amount.ToString();
  }

  void SetBoxColor(int colorEnum)
  {
    m_animator.SetInteger(int_BoxColorEnum, colorEnum);
  }
}
