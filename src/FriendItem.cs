using UnityEngine;

/// <summary>
/// A friend's row in the friend selector: name, picture and a check mark; a tap toggles the
/// friend's selection.
/// </summary>
public class FriendItem : TableItem
{
	[SerializeField]
	private UILabel m_nameLabel;

	[SerializeField]
	private NGUITextureLoader m_picture;

	[SerializeField]
	private GameObject m_checkMark;

	public FriendVO _vo;

	public override void InitData(object vo)
	{
		_vo = vo as FriendVO;
		m_nameLabel.text = _vo.name;
		m_picture.Load(_vo.pic, true);
		setItemSelect(_vo.isSelected);
	}

	public override object data
	{
		get { return _vo; }
	}

	public void setItemSelect(bool isSelected)
	{
		m_checkMark.SetActive(isSelected);
	}

	void OnClick()
	{
		_vo.isSelected = !_vo.isSelected;
		setItemSelect(_vo.isSelected);
	}
}
