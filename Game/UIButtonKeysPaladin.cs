/*
 * Lets each button link to neighbouring buttons for each direction and moves the NGUI selection
 * along those links. OnKey handles arrow keys and OnClick handles clicks; each picks the neighbour
 * for its direction and passes it to SelectGameObject. SelectGameObject selects the target through
 * UICamera when it is active in the hierarchy; when it is not, it follows that target's own link
 * in the same direction. Start gives the first selection to a button flagged startsSelected if no
 * active object already holds it.
 */
using UnityEngine;

/// <summary>
/// Moves the NGUI selection between linked buttons on arrow keys and on click.
/// </summary>
public class UIButtonKeysPaladin : MonoBehaviour
{
    public bool startsSelected = false;

    public UIButtonKeysPaladin selectOnClick;
    public UIButtonKeysPaladin selectOnUp;
    public UIButtonKeysPaladin selectOnDown;
    public UIButtonKeysPaladin selectOnLeft;
    public UIButtonKeysPaladin selectOnRight;

    public bool overrideOnDemo = false;
    public bool startsSelectedDemo = false;

    public UIButtonKeysPaladin selectOnClickDemo;
    public UIButtonKeysPaladin selectOnUpDemo;
    public UIButtonKeysPaladin selectOnDownDemo;
    public UIButtonKeysPaladin selectOnLeftDemo;
    public UIButtonKeysPaladin selectOnRightDemo;

    /// <summary>
    /// Returns the linked neighbour for a direction, or null when none is set.
    /// </summary>
    public UIButtonKeysPaladin GetObject(MenuDirection direction)
    {
        // Starting at null means a direction with no matching case, or a link left unset, gives
        // null.
        UIButtonKeysPaladin neighbour = null;

        switch(direction)
        {
            case MenuDirection.left: neighbour = selectOnLeft; break;
            case MenuDirection.right: neighbour = selectOnRight; break;
            case MenuDirection.up: neighbour = selectOnUp; break;
            case MenuDirection.down: neighbour = selectOnDown; break;
            case MenuDirection.click: neighbour = selectOnClick; break;
        }

        return neighbour;
    }

    void Start()
    {
        if (startsSelected)
        {
            // Takes the selection only when nothing active is selected, so an existing selection
            // is kept.
            if (UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject))
            {
                SelectGameObject(gameObject, MenuDirection.click);
            }
        }
    }

    /// <summary>
    /// Without a direction the move counts as a click, so an inactive target falls through to its
    /// selectOnClick link.
    /// </summary>
    protected virtual void SelectGameObject(GameObject go)
    {
        SelectGameObject(go, MenuDirection.click);
    }

    public virtual void SelectGameObject(GameObject go, MenuDirection dir)
    {
        if (go != null && go.activeInHierarchy)
        {
            UICamera.SetSelectedObjectAndStartObject(go);
        }
        else
        {
            // An inactive target is skipped by following its own link in the same direction. This
            // repeats until an active button is reached, or until a button has no link, in which
            // case the selection stays where it was.
            UIButtonKeysPaladin comp = go.GetComponent<UIButtonKeysPaladin>();
			
            if (comp.GetObject(dir) != null)
            {
                // For example, Down from A to an inactive B whose selectOnDown is an active C ends
                // with C selected.
                comp.SelectGameObject(comp.GetObject(dir).gameObject, dir);
            }
        }
    }

    public virtual void OnKey(KeyCode key)
    {
        if (enabled && NGUITools.GetActive(gameObject))
        {
            // Keys other than the four arrows are ignored.
            switch (key)
            {
                case KeyCode.LeftArrow:
                    if (selectOnLeft != null)
                    {
                        // The direction goes along with the move, so skipping past an inactive
                        // left neighbour keeps heading left.
                        SelectGameObject(selectOnLeft.gameObject, MenuDirection.left);
                    }
                    break;

                case KeyCode.RightArrow:
                    if (selectOnRight != null)
                    {
                        SelectGameObject(selectOnRight.gameObject, MenuDirection.right);
                    }
                    break;

                case KeyCode.UpArrow:
                    if (selectOnUp != null)
                    {
                        SelectGameObject(selectOnUp.gameObject, MenuDirection.up);
                    }
                    break;

                case KeyCode.DownArrow:
                    if (selectOnDown != null)
                    {
                        SelectGameObject(selectOnDown.gameObject, MenuDirection.down);
                    }
                    break;
            }
        }
    }

    void OnClick()
    {
        // A click can move the selection to selectOnClick as well as pressing this button.
        if (enabled && selectOnClick != null)
        {
            SelectGameObject(selectOnClick.gameObject, MenuDirection.click);
        }
    }
}
