/*
 * Runs a guard enemy as a state machine. Update calls the hook for the current GuardState, and
 * SetState calls the old state's leave hook and then the new state's enter hook. All hooks are
 * virtual so subclasses can fill them in. Hitting the player object (the BallInAirControl owner)
 * makes the guard recoil, or defeats it while it is Vulnerable. Defeat plays DieSound, calls
 * trigger() and launches a pooled ring of loot stars whose pickups are counted and passed on
 * through LootStarCollected. Awake must find walking_path before building the stars, because they
 * are parented to it and it also carries the facing rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuardCleanedUp : GameTriggerOnce {

    protected const string Idle = "idle"; 
    protected const string Confused = "confused"; 
    protected const string Die = "die";
    protected const string Recoil = "recoil"; 
    
    public GuardState DefaultState;
    /// <summary>
    /// Starts at the enum's default value; Start moves it to DefaultState, and afterwards only
    /// SetState assigns it.
    /// </summary>
    private GuardState state;

    public float ConfusedTime;
    public float Speed;

    public float RecoilDistance;
    public float RecoilTime;
    protected Vector3 recoilPosition;
    protected float recoilTimer;

    public string DefaultAnimation = Idle;
    public Animation anim;
    /// <summary>
    /// Playback time of DefaultAnimation, saved when leaving DefaultState and written back on
    /// re-entering it; it is 0 until the first save.
    /// </summary>
    private float prevTimeDefaultAnim;

    public AnimationCurve DieCurve;
    public AudioClip WalkSound;
    public float WalkSoundDelay;
    
    [HideInInspector]
    public Vector3 InitPosition;
    protected GameObject momo;
    protected float heading;

    Vector3 oldRotation;
    Vector3 currentFocus;
    Vector3 previousFocus;
    protected GameObject hip;
    GameObject shadow;
    
    public GameObject StarPrefab;
    GameObject[] starsPool;
    LootStar[] lootStars;
    public int MaxStars = 8;
    public float StarLifetime = 8;
    public float StarGravity = 350;
    public float ExplosionForce = 380;
    public float StarHeight;
    public float TimeBetweenStars = 0.0001f;
    Transform _localTransform;

    int _numberOfStars;
    int _numberOfStarsPickedUp;
    bool _allStarsPickedUp;
    
    public UnityEngine.AudioClip DieSound;

    public virtual event LootStarCollectedEvent LootStarCollected;

    /// <summary>
    /// Builds MaxStars hidden star instances at the walking_path position, parented to it, with
    /// colliders off, and resets the pickup count; ExplodeStars reuses them by index.
    /// </summary>
    void initializeStars() {
        starsPool = new GameObject[MaxStars];
        lootStars = new LootStar[MaxStars];
        _numberOfStars = MaxStars;
        _numberOfStarsPickedUp = 0;
        for( int i = 0; i < starsPool.Length; i++ ) {
            GameObject go = (GameObject) Instantiate(StarPrefab,_localTransform.position, Quaternion.identity);
            go.transform.parent = _localTransform;
            go.collider.enabled = false;
            go.SetRecursivelyActive(false);
            starsPool[i] = go;
            lootStars[i] = go.GetComponent<LootStar>();
        }
    }

    public void OnStarPickedUp( LootStar star ) {
        _numberOfStarsPickedUp++;
        if( LootStarCollected != null ) {
            LootStarCollected(star);
        }
    }

    public int NumberOfStarsPickedUp {
        get {
            return _numberOfStarsPickedUp;
        }
    }

    public bool AllStarsPickedUp {
        get {
            // True only when the pickup count exactly equals the number of stars made in
            // initializeStars.
            return _numberOfStars == _numberOfStarsPickedUp;
        }
    }

    /// <summary>
    /// Launches each pooled star once, in random order, one per wait; a star's direction comes from
    /// its own index, so the directions stay evenly spread whatever the launch order.
    /// </summary>
    IEnumerator ExplodeStars() {
        List<int> indexs = new List<int>();
        for(int i = 0; i < MaxStars; i++) {
            indexs.Add(i);
        }
        // Example: MaxStars 8 gives 45° slices, so star index 3 flies out at 135°.
        float pieAngle = 360f/MaxStars;

        // StartCoroutine runs this first step at once, so the position is read before
        // OnEnterStateDefeated disables this collider.
        Vector3 position = base.GetComponentInChildren<Collider>().transform.position;
        for(int i = 0; i < MaxStars; i++) {
            // Random.Range with ints excludes the upper bound, so this picks a still-unused index
            // and removes it, drawing each index exactly once.
            int index = indexs[Random.Range(0,indexs.Count)];
            indexs.Remove(index);

            LootStar star = lootStars[index];
            star.Height = StarHeight;
            star.gameObject.SetRecursivelyActive(true);

            float angle = pieAngle * index;
            float x = Mathf.Cos(angle * Mathf.Deg2Rad);
            float y = Mathf.Sin(angle * Mathf.Deg2Rad);
            Vector3 gravity = new Vector3(0f,-StarGravity,0f);
            // Mostly upward: with the default ExplosionForce of 380, the vertical part is 456 and
            // each horizontal part is at most about 21.1.
            Vector3 direction = new Vector3( x * (ExplosionForce/18), ExplosionForce * 1.2f, y * (ExplosionForce/18));

            star.transform.position = position;
            star.Drop(StarLifetime, direction, gravity, null);

            // With the default delay of 0.0001 s, this yields roughly one star per frame.
            yield return new WaitForSeconds(TimeBetweenStars);
        }
    }


    protected virtual void Awake() {
        // Overrides any inspector value, so the default animation is always Idle for this class.
        DefaultAnimation = Idle;
        _localTransform = FindChild("walking_path").transform;
        initializeStars();
        hip = FindChild("Bone_Hip");
        shadow = FindChild("Shadow");

        // Kept for resetRotation.
        oldRotation = getRotation();
        InitPosition = transform.position;
        anim.CrossFade(Idle); 
    }
    
    protected virtual void Start () {

        // Throws if the scene has no BallInAirControl, because the cast result is dereferenced.
        momo = (FindObjectOfType(typeof(BallInAirControl)) as BallInAirControl).gameObject;
        // Seeds the heading that lookAt damps from.
        heading = getRotation().y;
        SingletonMonoBehaviour<GameEventManager>.Instance.MomoHitEvent += OnMomoHit;
        SingletonMonoBehaviour<GameEventManager>.Instance.EnterDrainCannonEvent += OnMomoEntersDrainCannon;
        SingletonMonoBehaviour<GameEventManager>.Instance.ExitDrainCannonEvent += OnMomoExitsDrainCannon;
        
        // If DefaultState equals the starting state value, no leave hook runs, but its enter hook
        // still does.
        SetState(DefaultState);
    }
    
    void FixedUpdate() {

        //Keep the guard's height in check unless he is flying
        if(state != GuardState.Flying) {
            Vector3 pos = rigidbody.position;
            pos.y = InitPosition.y;
            rigidbody.position = pos;
        }
    }

    void Update() {

        // States without a case here get no per-frame update.
        switch (state) {
        case (GuardState.Defeated)     :   UpdateDefeated();       break;
        case (GuardState.Flying)       :   UpdateFlying();         break;
        case (GuardState.Idle)         :   UpdateIdle();           break;
        case (GuardState.Recoiling)    :   UpdateRecoil();         break;
        case (GuardState.Vulnerable)   :   UpdateVulnerable();     break;
        case (GuardState.Walking)      :   UpdateWalking();        break;
        }

        if(shadow) {

            //Make the shadow stays right under the guard
            Vector3 shadowPos = shadow.transform.position;
            shadowPos.x = hip.transform.position.x;
            shadowPos.z = hip.transform.position.z;
            shadow.transform.position = shadowPos;

        }      
    }

    #region GuardStuff
    protected virtual void OnEnterStateDefeated() {
        SingletonMonoBehaviour<AudioManager>.Instance.Play(DieSound);

        StartCoroutine(ExplodeStars());

        trigger();
        anim.CrossFade(Die,0.2f);
        GetComponentInChildren<Collider>().enabled = false;
    }

    protected virtual void UpdateDefeated() {
    }

    protected virtual void OnLeaveStateDefeated() {
    }

    protected virtual void OnEnterStateFlying() {
    }

    protected virtual void UpdateFlying() {
    }

    protected virtual void OnLeaveStateFlying() {
    }

    protected virtual void OnEnterStateIdle() {
    }

    protected virtual void UpdateIdle() {
    }

    protected virtual void OnLeaveStateIdle() {
    }
    
    /// <summary>
    /// Also runs when the guard is hit again while already recoiling, because SetState always calls
    /// the enter hook, which restarts the timer.
    /// </summary>
    protected virtual void OnEnterStateRecoil() {
        anim.CrossFade(Recoil,0.2f);
        recoilTimer = 0f;
    }

    protected virtual void UpdateRecoil() {
        // Each frame this covers a deltaTime×10 fraction of the remaining gap, about 0.17 at 60
        // fps, so the guard eases toward recoilPosition.
        rigidbody.position = Vector3.Lerp(rigidbody.position,recoilPosition,Time.deltaTime * 10);
        recoilTimer += Time.deltaTime;
        if(recoilTimer > RecoilTime) {
            SetState(DefaultState);
        }
    }

    protected virtual void OnLeaveStateRecoil() {
    }

    protected virtual void OnEnterStateVulnerable() {
        // Stops every coroutine on this behaviour, including a star launch still in progress.
        StopAllCoroutines();
    }

    protected virtual void UpdateVulnerable() {
    }

    protected virtual void OnLeaveStateVulnerable() {
    }

    protected virtual void OnEnterStateWalking() {
        // The IsPlaying check stops a repeated entry into Walking from starting a second WalkSound
        // loop for this guard.
        if (!SingletonMonoBehaviour<AudioManager>.Instance.IsPlaying(WalkSound,this))
            SingletonMonoBehaviour<AudioManager>.Instance.Play(WalkSound,true,this);
    }

    protected virtual void UpdateWalking() {

        // Once lookAt has set walking_path to (-90, heading, 0), its negative up axis points along
        // the heading, so this advances Speed units per second that way.
        rigidbody.position += -_localTransform.up * Speed * Time.deltaTime;
    }

    protected virtual void OnLeaveStateWalking() {
        SingletonMonoBehaviour<AudioManager>.Instance.Stop(WalkSound,this);
    }
    #endregion

    //Switch between the states of the guard
    public void SetState(GuardState newState) {

        // The animation-time save and the leave hooks run only on a real change; the time restore
        // and the enter hook below run even when newState equals the current state.
        if(newState != state) {
            
            //Store animation time so we can recover its state after exiting the default state.
            if(state == DefaultState) {
                prevTimeDefaultAnim = anim[DefaultAnimation].time;
            }

            //First, check what we're leaving.
            switch(state) {
            case (GuardState.Defeated)   :   OnLeaveStateDefeated();       break;
            case (GuardState.Flying)     :   OnLeaveStateFlying();         break;
            case (GuardState.Idle)       :   OnLeaveStateIdle();           break;
            case (GuardState.Recoiling)  :   OnLeaveStateRecoil();         break;
            case (GuardState.Vulnerable) :   OnLeaveStateVulnerable();     break;
            case (GuardState.Walking)    :   OnLeaveStateWalking();        break;
            }
        }

        //Restore stored settings
        if(newState == DefaultState) {
            // On the first entry this writes 0, because nothing has been saved yet.
            anim[DefaultAnimation].time = prevTimeDefaultAnim;
        }

        //Now check out where we're going.
        switch(newState) {
        case (GuardState.Defeated)   :   OnEnterStateDefeated();       break;
        case (GuardState.Flying)     :   OnEnterStateFlying();         break;
        case (GuardState.Idle)       :   OnEnterStateIdle();           break;
        case (GuardState.Recoiling)  :   OnEnterStateRecoil();         break;
        case (GuardState.Vulnerable) :   OnEnterStateVulnerable();     break;
        case (GuardState.Walking)    :   OnEnterStateWalking();        break;
        }
       
        // Assigned last, so enter hooks still see the old state, and this overwrites any state an
        // enter hook set by calling SetState.
        state = newState;
    }


    #region Handleling rotation
    protected virtual void lookAt(Vector3 focus) {
        // Default damping factor of 2.
        lookAt(focus,2f);
    }

    /// <summary>
    /// Turns walking_path toward focus about the vertical axis only, and each frame moves heading
    /// by deltaTime×dampening of the gap to the target yaw.
    /// </summary>
    protected virtual void lookAt(Vector3 focus, float dampening) {

        //Make the mesh look at the focus in the X-Z plane
        _localTransform.LookAt(focus);
        Vector3 oldRot = _localTransform.localEulerAngles;
        
        //Save the rotation
        float toRot = oldRot.y;
        // Keeps heading in 0–360 so the wrap test below compares values in the same range.
        heading = Mathf.Repeat(heading, 360f);
        
        // Takes the short way round. With heading 350 and target 10 the gap is 340, so the target
        // becomes 370 and heading rises through 360. With heading 10 and target 350, the target
        // becomes -10.
        if (Mathf.Abs(toRot - heading) > 180f) {
            if (heading > 180f) {
                toRot += 360f;
            } else {
                toRot -= 360f;
            }
        }

        heading = Mathf.Lerp(heading, toRot, Time.deltaTime * dampening);
        // Replaces LookAt's pitch with a fixed -90 on X and zero roll, keeping only the damped
        // yaw.
        _localTransform.localEulerAngles = new Vector3(-90, heading, 0);
    }
    
    //Mechanism to look at game objects (Circumventes the Vector3 papo)
    protected virtual void lookAt(GameObject focus) {
        lookAt(focus.transform.position);
    }

    private void resetRotation() {
        _localTransform.localEulerAngles = oldRotation;
    }
    
    protected Vector3 getRotation() {

        return _localTransform.localEulerAngles;
    }
    
    protected Vector3 getHipRotation() {
        return hip.transform.localEulerAngles;
    }

    #endregion


    #region Trigger/Colliders/Event handlers

    protected virtual void OnMomoEntersDrainCannon(Rigidbody rb) {
        // A Vulnerable guard goes back to DefaultState when the player enters a drain cannon.
        if (state == GuardState.Vulnerable) {
            SetState(DefaultState);
        }
    }

    protected virtual void OnMomoExitsDrainCannon(Rigidbody rb) {

    }

    protected virtual void OnCollisionEnter(Collision c) {
        // Only contact with the player object counts, and a Flying guard ignores it.
        if(c.collider.gameObject == momo && state != GuardState.Flying) {
            if(state == GuardState.Vulnerable) {
                SetState(GuardState.Defeated);
            }
            else {
                SetState(GuardState.Recoiling);
                // The first contact normal, flattened onto the ground plane, sets the recoil
                // direction. For example, (0.6, 0.8, 0) becomes (1, 0, 0), so with RecoilDistance
                // 5 the target lies 5 units along x. A purely vertical normal normalizes to zero,
                // so the guard stays in place.
                Vector3 normal = c.contacts[0].normal;
                normal.y = 0;
                normal.Normalize();
                recoilPosition = rigidbody.position + normal * RecoilDistance;
            }
        }
    }

    #endregion
    
    #region Attacks

    //Stop all coroutines
    protected virtual void stopAttacksAndCoroutines() {

        StopAllCoroutines();
    }
    
    protected virtual void OnMomoHit() {
    }
    #endregion
        
    #region Properties
    public bool IsVulnerable {
        get { return (state == GuardState.Vulnerable); }
    }
    
    public bool IsDefeated {
        get { return (state == GuardState.Defeated); }
    }
    
    public bool IsFlying {
        get { return (state == GuardState.Flying); }
    }
    #endregion
    
    public GameObject FindChild(string name)
    {
        // Searches this object and all descendants, inactive ones included, and returns the first
        // one whose name matches exactly, or null if none does.
        Component[] transforms = GetComponentsInChildren<Transform>(true);
        
        foreach (Transform current in transforms)
        {   
            if (current.name == name)
                return current.gameObject;
        }
        
        return null;
    }
}
