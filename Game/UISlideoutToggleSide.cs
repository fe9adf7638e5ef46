/*
 * Works like UISlideoutToggle but lays its items out in a horizontal row. A press flips the
 * requested open state, fires Toggle, starts the staggered open or the reverse-order close and,
 * when enabled, closes every UISlideoutToggle found at Start. The animating flag makes a
 * transition ignore new requests, and each finished run starts the opposite one if open changed in
 * the meantime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISlideoutToggleSide : MonoBehaviour {
	public delegate void ToggleChangeHandler();
	public event ToggleChangeHandler Toggle;
	
	public GameObject[] slideoutObjects;
    public GameObject[] hiddenDemoSlideoutObjects;
	public AnimationClip outAnimation;
	public AnimationClip inAnimation;
	public float distanceBetweenObjects = 200;
	public UISprite Background;
	public bool closeOtherSlidoutGroups = true;
	public float timeBetweenItems = 0.1f;
	
	public string closedSpriteName;
    public string closedPressedSpriteName;
    public string openSpriteName;
    public string openPressedSpriteName;
	
	public bool toggled = false;
    private bool open = false;
	private bool isOpened = false;
    private bool animating = false;
	
	private List<GameObject> slideoutObjectsList;

    /// <summary>
    /// Holds UISlideoutToggle groups only, so other side groups are never closed from here.
    /// </summary>
    private List<UISlideoutToggle> slideoutGroups = new List<UISlideoutToggle>();
	
	/// <summary>
	/// Widths come from each item's child UISprite scale, read once at Start.
	/// </summary>
	private Dictionary <GameObject, Vector3> objectSize = new Dictionary<GameObject, Vector3>();
	
	void Start(){
		foreach(GameObject item in slideoutObjects){
			Vector3 theScale = item.GetComponentInChildren<UISprite>().transform.localScale;
			objectSize.Add(item, theScale);
		}
		
		if(closeOtherSlidoutGroups){
			UISlideoutToggle[] otherSlideouts = (UISlideoutToggle[])FindObjectsOfType(typeof(UISlideoutToggle));
	        foreach (UISlideoutToggle group in otherSlideouts)
	        {
	            if (group != this)
	            {
	                slideoutGroups.Add(group);
	            }
	        }
		}
		
		ResetItemList();		
	}
	
	void OnPress(bool isPressed){
		if(isPressed)
		{
			open = !open;
						
			if(Toggle != null){
				Toggle();
			}
			
			if(open){
				StartCoroutine(OpenGroup());
			}
			else{
				StartCoroutine(CloseGroup());
			}
			
			if(closeOtherSlidoutGroups){
	            foreach (UISlideoutToggle group in slideoutGroups)
	            {
	                group.Close();       
	            }
			}
			
			// toggled flips with each press and picks which sprite pair Background shows.
			toggled = !toggled;
		}
		
		UpdateSprite(isPressed);
	}
	
	//close the group from the outside!
	public void Close(){
		open = false;
		//animate if needed
		if(isOpened){
			StartCoroutine(CloseGroup());
		}
		toggled = false;
		UpdateSprite(false);
	}
	
	private IEnumerator OpenGroup(){
		// While a transition is running, new ones are ignored, and the items are left as they are.
		// The running one checks `open` at its end and reverses if needed.
		if(!animating){
			RefreshItemList();
			animating = true;
			
			foreach(GameObject go in slideoutObjectsList){
				StartCoroutine(OpenItem(go));
				yield return new WaitForSeconds(timeBetweenItems);
			}
			// With 4 items and 0.1 s spacing, the loop waits 0.4 s, then inAnimation.length - 0.1
			// more before isOpened is set.
			yield return new WaitForSeconds(inAnimation.length-timeBetweenItems);
			
			isOpened = true;
			animating = false;
			
			if(!open){
				StartCoroutine(CloseGroup());
			}
		}
	}
	
	private IEnumerator CloseGroup(){
		if(!animating){
			animating = true;

			// The last item in the list closes first, reversing the open order.
			for(int i=slideoutObjectsList.Count-1; i>=0; i--){
				StartCoroutine(CloseItem(slideoutObjectsList[i]));
				yield return new WaitForSeconds(timeBetweenItems);
			}
			yield return new WaitForSeconds(outAnimation.length-timeBetweenItems);
			
			isOpened = false;
			animating = false;
			
			if(open){
				StartCoroutine(OpenGroup());
			}
		}
	}
	
	private IEnumerator OpenItem(GameObject go){
		go.SetRecursivelyActive(true);
		
		// Adds an Animation component when one is missing so the clip has something to play on.
		if(go.animation == null){
			go.AddComponent<Animation>();
		}
		yield return StartCoroutine(go.animation.PlayRoutine(outAnimation));
		
		// The collider is enabled only after the slide-out completes.
		ActivateCollider(go, true);
	}
	
	private IEnumerator CloseItem(GameObject go){
		ActivateCollider(go, false);
		
		if(go.animation == null){
			go.AddComponent<Animation>();
		}
		yield return StartCoroutine(go.animation.PlayRoutine(inAnimation));
		
		// A reopen asked for while closing shows the item again, so it is not hidden after it.
		if(!open){
			go.SetRecursivelyActive(false);
		}
	}
	
	private static void ActivateCollider(GameObject go, bool active){
		var collider = go.GetComponentInChildren<Collider>();
		if(collider!=null){
			collider.enabled = active;
		}
	}
	
	private void UpdateSprite(bool isPressed)
    {
        if (isPressed)
        {
            Background.spriteName = toggled ? openPressedSpriteName : closedPressedSpriteName;
        }
        else
        {
            Background.spriteName = toggled ? openSpriteName : closedSpriteName;
        }
    }
	
	private void RefreshItemList(){
		ResetItemList();
	}
	
	public void ResetItemList(){
		slideoutObjectsList = new List<GameObject>();
	
		foreach(GameObject go in slideoutObjects){
			if(go!=null){
				slideoutObjectsList.Add(go);
			}
		}	
		
		// Items go left to right from local x 0 at y 0, each advanced by its width plus the gap:
		// widths 100 and 150 with a gap of 200 put them at 0 and 300.
		float tallest = 0f;
        
		for(int i=0; i<slideoutObjectsList.Count; i++){
			GameObject go = slideoutObjectsList[i];
			float len = objectSize[go].x;
			
            go.transform.localPosition = new Vector3(tallest, 0, go.transform.localPosition.z);
			tallest += len + distanceBetweenObjects;
			
			ActivateCollider(go, false);
			// Every item starts hidden and unclickable until OpenGroup shows it.
			go.SetRecursivelyActive(false);
		}
	}
}
