/*
 * Scrolls a horizontal strip of items by drag, snapping to the nearest item or flicking past it,
 * and scales each item by its distance from the center. Drag and Release change currentPosition;
 * the snapToPosition and animateToItem coroutines ease it to a multiple of -SnapSize; and Update
 * passes it through clampCurve for elastic ends before moving the transform. SetItems must be
 * called before positioning, scaling or selection work. The dragging, animating and dragClick
 * flags let each coroutine stop when other input takes over, and selection changes are saved to
 * PlayerPrefs and handed to NGUI's selected object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICarousel : MonoBehaviour {
	/// <summary>
	/// Spacing between items and the distance one snap moves: item i sits at x = i * SnapSize, and
	/// the strip offset that shows it is -i * SnapSize.
	/// </summary>
	public float SnapSize = 500;
	public float EndingLenght = 1000;
	public float MinScale = 0.5f;
	public float MaxScale = 1;
	public float DragClickTresholdH = 40;
	public float DragClickTresholdV = 80;
	
	public float unlockMovementMultiplier = 1.5f;
	
	private GameObject BackSelectedObject;
	
	private bool interactive = true;
	private int selectedIndex = 0;
	private int previousSelectedIndex;
	private bool selectionChanged;
	private int numberOfSnaps = 5;
	private List<GameObject> itemGOs;
	private float carouselLength;
	
	private bool dragging = false;
	private Vector2 dragDistance = Vector2.zero;
    private bool dragClick = true;
	private float previousDelta = 0f;
	
	private float currentPosition = 0;
	private float clampedCurrentPosition;
	private Vector3 originalPosition;
	private bool animating = false;
	private AnimationCurve easeInOut;
	private AnimationCurve easeOut;
	private AnimationCurve clampCurve;
	private AnimationCurve scaleCurve;
	
	#region Properties
	public bool Interactive{
		get{
			return interactive;
		}
		set{
			interactive = value;
		}
	}
	public int SelectedIndex{
		get{
			return selectedIndex;
		}
		set{
			SetSelectedIndex(value, false, false);
		}
	}
	public bool SelectionChanged
	{
		get{
			return selectionChanged;
		}
	}
	
	public float normalizedPosition{
		get{
			// Maps the full travel, including both overshoots, to 0..1. With EndingLenght 1000 and
			// carouselLength 2000 the span is 4000: an offset of 0 gives 0.25, -2000 gives 0.75
			// and 1000 gives 0.
			return Mathf.Abs((clampedCurrentPosition - EndingLenght) / (2 * EndingLenght + carouselLength));
		}
	}
	#endregion
	
	void Awake () {
		originalPosition = transform.localPosition;
		easeInOut = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
		scaleCurve = new AnimationCurve(new Keyframe(0, MaxScale, 0, 0), new Keyframe(SnapSize, MinScale, 0, 0));
		easeOut = new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 1, 0, 0));
	}
	
	void Update(){		
		clampedCurrentPosition = ClampPosition();
		transform.localPosition = new Vector3(originalPosition.x + clampedCurrentPosition, originalPosition.y, originalPosition.z);
		if(itemGOs != null)
		{
			setItemScale();
		}
		// SelectionChanged stays true for exactly one frame after selectedIndex changes, including
		// a change to -1 during a drag.
		selectionChanged = previousSelectedIndex != selectedIndex;
		previousSelectedIndex = selectedIndex;		

        if (selectionChanged)
        {
            PlayerPrefs.SetInt("selectedlevel", selectedIndex);
            if (selectedIndex > -1)
            {
                UICamera.selectedObject = itemGOs[selectedIndex].transform.GetChild(0).gameObject;
            }
        }
	}
	
	
	// ON DRAG
	void OnDrag(Vector2 delta){
		Drag(delta);
	}
	
	// ON PRESS
	void OnPress(bool isPressed){
		if(!isPressed){
			Release();
		}
	}
	
	public void SetItems(List<GameObject> goList)
	{
		deleteItems();
		
		itemGOs = goList;
		for(int x=0; x<goList.Count; x++)
        {
			itemGOs[x].transform.parent = transform;
			itemGOs[x].transform.localScale = Vector3.one;
			itemGOs[x].transform.localPosition = new Vector3(x * SnapSize, 0, 0);
		}
		
		numberOfSnaps = goList.Count;
		carouselLength = SnapSize * (numberOfSnaps-1);
		
		// Identity between 0 and -carouselLength. Beyond either end, movement eases off and
		// reaches EndingLenght only after 3 * EndingLenght of drag; with EndingLenght 1000, a raw
		// offset of 3000 shows at 1000.
		clampCurve = new AnimationCurve(new Keyframe(EndingLenght * 3, EndingLenght, 0, 0), new Keyframe(0, 0, 1, 1), new Keyframe(-carouselLength, -carouselLength, 1, 1), new Keyframe(-carouselLength - EndingLenght * 3, -carouselLength - EndingLenght, 0,0));
	}
	
	private void deleteItems()
	{
		if(itemGOs != null)
		{
			for(int x=0; x<itemGOs.Count; x++)
			{
				Destroy(itemGOs[x]);
			}
		}
		itemGOs = null;
	}
	
	public float SetSelectedIndex(int index, bool animated, bool unlockAnimation)
	{
		if(selectedIndex == index)
		{
			return 0;
		}
		
		index = index == -1 ? 0 : index;
		
		if(animated)
		{
            // From item 0 to item 3 this gives 0.2 + 3 * 0.1 = 0.5 s, or 0.75 s with the default
            // unlock multiplier.
            float length = 0.2f + Mathf.Abs(index - selectedIndex) * 0.1f;

            if (unlockAnimation)
            {
			    StartCoroutine(animateToItem(index, length * unlockMovementMultiplier));	
            }
            else
            {
               StartCoroutine(animateToItem(index, length));
            }

            return length;
		}
		else
		{
			currentPosition = index * -SnapSize;
			selectedIndex = index;
            return 0;
		}
	}
	
	public void Release(){
		if(interactive)
		{
			dragging = false;
			StartCoroutine(snapToPosition());
            dragDistance = Vector2.zero;
            dragClick = true;
		}
	}
	
	
	public void Drag(Vector2 delta){
        if (interactive)
        {
            dragging = true;
            delta *= CameraAdjusterNGUI.GameHeight / Screen.height;
            currentPosition += delta.x;
            previousDelta = delta.x;
            dragDistance += delta;

            if (Mathf.Abs(dragDistance.x) < DragClickTresholdH && Mathf.Abs(dragDistance.y) < DragClickTresholdV)
            {
                dragClick = true;
            }
            else
            {
                dragClick = false;
                // Past the click limits, the drag no longer counts as a click, which also stops
                // animateToItem, and the selection is cleared until a snap picks one.
                selectedIndex = -1;
            }
        }
	}
	
	
	private IEnumerator snapToPosition(){
		if(!dragging && !animating)
		{
			float time = 0;
			float speed = Mathf.Abs(previousDelta / Time.deltaTime);
			float originalPosition = currentPosition;
			float snapPosition;
			
			// Slow releases round to the nearest item; fast ones go to the next item boundary in
			// the direction of the last frame's movement.
			if(speed < 500)
			{
				snapPosition = Mathf.RoundToInt(currentPosition / SnapSize) * SnapSize;
			}
			else
			{
				int direction;
				if(previousDelta > 0)
				{
					snapPosition = Mathf.CeilToInt(currentPosition / SnapSize) * SnapSize;
					direction = 1;
				}
				else
				{
					snapPosition = Mathf.FloorToInt(currentPosition / SnapSize) * SnapSize;
					direction = -1;
				}
				
				// Only a positive dragDistance.x is tested; a net rightward drag longer than one
				// SnapSize adds one more snap in the flick direction.
				if(dragDistance.x > 1 * SnapSize)
				{
					snapPosition += SnapSize*direction;
				}
				else if(dragDistance.x > 1.5f * SnapSize)
				{
					snapPosition += SnapSize*direction*3;
				}
				else if(dragDistance.x > 2f * SnapSize)
				{
					snapPosition += SnapSize*direction*4;
				}
				else if(dragDistance.x > 2.5f * SnapSize)
				{
					snapPosition += SnapSize*direction*5;
				}
			}
			
			snapPosition = Mathf.Clamp(snapPosition,-carouselLength,0);
				
			selectedIndex = Mathf.Abs(Mathf.RoundToInt(snapPosition / SnapSize));
			
			// Takes 0.3 s per item of travel, with a 0.2 s floor: moving 1000 with SnapSize 500
			// takes 0.6 s.
			float length = Mathf.Abs(snapPosition - originalPosition) / SnapSize * 0.3f;
			length = length < 0.2f ? 0.2f : length;
			
			while(time < length && !dragging && !animating){
				currentPosition = Mathf.Lerp(originalPosition, snapPosition, easeOut.Evaluate(time/length));
				time += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			currentPosition = snapPosition;
		}
	}
	
	private IEnumerator animateToItem(int itemIndex, float length){
		animating = true;
		float time = 0;
		float originalPosition = currentPosition;
		float snapPosition = itemIndex * -SnapSize;
		
		selectedIndex = itemIndex;
		
		// Continues only while dragClick holds, so a drag past the click limits stops it.
		while(time < length && dragClick){
			currentPosition = Mathf.Lerp(originalPosition, snapPosition, easeInOut.Evaluate(time/length));
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		currentPosition = snapPosition;
		
		animating = false;
	}
	
	private void setItemScale()
	{
		foreach(GameObject go in itemGOs)
		{
			// Scale follows the item's distance from the view center: with the defaults, an item
			// 250 from the center gets 0.75 and one 500 away gets 0.5.
			float scale = scaleCurve.Evaluate(Mathf.Abs((-clampedCurrentPosition) - go.transform.localPosition.x));
			
			go.transform.localScale = Vector3.one * scale;
		}
	}
	
	private float ClampPosition(){
		if(clampCurve != null)
		{
			return clampCurve.Evaluate(currentPosition);
		}
		return 0f;
	}
	
	public void EnableButtons(bool Enable)
	{
		foreach(GameObject go in itemGOs)
		{
			GameObject button = go.transform.GetChild(0).gameObject;
			Collider collider = button.GetComponent<Collider>();
		}
	}
	
	public GameObject SelectedObject()
	{
		return itemGOs[selectedIndex];	
	}
	
	public GameObject LeftOfSelectedObject()
	{
		int clampIndex = selectedIndex-1;
		// Clamped into the list, so at either end the neighbor is the end item itself.
		clampIndex = Mathf.Clamp(clampIndex,0,itemGOs.Count-1);
		return itemGOs[clampIndex];	
	}
	
	public GameObject RightOfSelectedObject()
	{
		int clampIndex = selectedIndex+1;
		clampIndex = Mathf.Clamp(clampIndex,0,itemGOs.Count-1);
		return itemGOs[clampIndex];	
	}
	
	void OnSelect(bool b){
		if(b){
			UICamera.selectedObject = itemGOs[selectedIndex].gameObject.transform.GetChild(0).gameObject;
		}
	}
}
