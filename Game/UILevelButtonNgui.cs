using UnityEngine;

/// <summary>
/// One entry of the level-select carousel: shows its Level and starts it when clicked. Index is
/// the entry's place in the carousel; the selectable button is the entry's first child.
/// </summary>
public class UILevelButtonNgui : MonoBehaviour {
	public Level Level;
	public int Index;

	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public GameObject LockSprite;

	void Start ()
	{
		FillOut();
	}

	public virtual void FillOut ()
	{
		if(NameLabel != null)
			NameLabel.text = Level.FormattedName;
		if(DescriptionLabel != null)
			DescriptionLabel.text = Level.FormattedDescription;
		if(LockSprite != null)
			LockSprite.SetRecursivelyActive(Level.Locked);
	}

	public void OnClickStartLevel()
	{
		if(Level.Locked)
			return;
		SingletonMonoBehaviour<GameManager>.Instance.StartLevel(Level);
	}
}
