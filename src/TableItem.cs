using UnityEngine;

/// <summary>
/// Table 清單用的內容物件基底
/// </summary>
public class TableItem : MonoBehaviour
{
    public TableItem() { }

    /// <summary>
    /// 綁定 vo.
    /// </summary>
    /// <param name="vo"></param>
    virtual public void InitData(object vo) { }

    /// <summary>
    /// 返回綁定的 vo.
    /// </summary>
    virtual public object data { get { return null; } }

    /// <summary>
    /// 立即更新(可能跳過自身 RENDER 需求)
    /// </summary>
    virtual public void forceUpdate() { }
}
