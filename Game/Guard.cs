using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines all the common guard logic
/// </summary>
public class Guard : GameTriggerOnce
{
    /// <summary>
    /// Animation's name.
    /// </summary>
    protected string Idle = "idle";

    /// <summary>
    /// Animation's name.
    /// </summary>
    protected string Confused = "confused";

    /// <summary>
    /// Animation's name.
    /// </summary>
    protected string Die = "die";

    /// <summary>
    /// True if the Guard is defeated, false otherwise.
    /// </summary>
    [HideInInspector]
    public bool Defeated = false;

    /// <summary>
    /// True if the Guard is Landed, false otherwise.
    /// </summary>
    [HideInInspector]
    public bool Landed = true;

    /// <summary>
    /// Defines how many units Guard will walk in one second.
    /// </summary>
    public float Speed;

    /// <summary>
    /// Defines for how many seconds the guard will stay confused.
    /// </summary>
    public float ConfusedTime;

    /// <summary>
    /// Defines how far guard will be knocked back when Momo hits him.
    /// </summary>
    public float RecoilDistance;

    /// <summary>
    /// Defines how much time animation for the person take after it is hit.
    /// </summary>
    public float RecoilTime;

    /// <summary>
    /// If the guard can loot, this is the maximum number of loots that it will drop when defeated.
    /// </summary>
    public int MaxLoot = 8;

    /// <summary>
    /// Defines destination in Vector3 coordinates for the recoil.
    /// </summary>
    protected Vector3 recoilPosition;

    /// <summary>
    /// True if guard is recoiling, false otherwise.
    /// </summary>
    protected bool recoiling = false;

    /// <summary>
    /// True if guard is walking, false otherwise.
    /// </summary>
    protected bool walking = false;

    /// <summary>
    /// True if guard is walking back from somewhere.
    /// </summary>
    protected bool walkingBack = false;

    /// <summary>
    /// Time.DeltaTime alternative for recoil.
    /// </summary>
    protected float timer = 0;

    /// <summary>
    /// True if guard is turning.
    /// </summary>
    protected bool turning = false;

    /// <summary>
    /// True while a turn has paused walking that it will restore.
    /// </summary>
    private bool turnPausedWalking = false;

    /// <summary>
    /// Animation component.
    /// </summary>
    public Animation anim = null;

    /// <summary>
    /// Last animation time that is seen before doing other animations.
    /// </summary>
    private float prevAnimTime = 0;

    /// <summary>
    /// Sound Clip for walking.
    /// </summary>
    public AudioClip WalkSound = null;
    /// <summary>
    /// Delay for walk audio to be played out.
    /// </summary>
    public float WalkSoundDelay;

    /// <summary>
    /// Momos gameobject.
    /// </summary>
    protected GameObject momo = null;

    /// <summary>
    /// True if guard is vulnerable, false otherwise.
    /// </summary>
    [HideInInspector]
    public bool IsVulnerable = false;

    /// <summary>
    /// Guards heading. Used for lookat functionality.
    /// </summary>
    protected float heading;

    /// <summary>
    /// Guards initial position in world.
    /// </summary>
    [HideInInspector]
    public Vector3 InitPosition;

    /// <summary>
    /// Last known position of Momo, that is saved when recoil starts.
    /// </summary>
    protected Vector3 lastKnownPositionOfMomo;

    /// <summary>
    /// Guards rotation of his head.
    /// </summary>
    private Vector3 oldRotation;

    /// <summary>
    /// Guards focus, where his head is pointing.
    /// </summary>
    private Vector3 previousFocus;

    // Guards head.
    protected GameObject hip;

    // Guards shadow.
    private GameObject shadow;

    /// <summary>
    /// Loot setup: MaxLoot pieces are created up front in Awake, and ExplodeStars uses each of them
    /// once.
    /// </summary>
    public LootType LootType;

    /// <summary>
    /// Lootprefab that guard will drop when defeated.
    /// </summary>
    public GameObject LootPrefab;

    /// <summary>
    /// How high will the loot fly in the air.
    /// </summary>
    public float LootHeight;

    #region Loot Generation Parameters

    /// <summary>
    /// How long will Loots stay alive. Setting this to zero will leave the Loot alive forever.
    /// </summary>
    public float LootLifetime = 8;

    /// <summary>
    /// How much force will push loot downwards.
    /// </summary>
    public float LootGravity = 350;

    /// <summary>
    /// How much force will push loot outwards when dropped.
    /// </summary>
    public float ExplosionForce = 380;

    /// <summary>
    /// The duration of the interval between consecutive Loot drops.
    /// </summary>
    public float TimeBetweenLoot = 0.0001f;

    #endregion

    /// <summary>
    /// Guard lootsound that plays when all the loot drops.
    /// </summary>
    public AudioClip DieSound = null;

    /// <summary>
    /// Guards loot pool, from which loot is taken when guard is defeated.
    /// </summary>
    private GameObject[] lootPool;

    /// <summary>
    /// Loot components.
    /// </summary>
    private Loot[] loot;

    /// <summary>
    /// Cached transform for optimization.
    /// </summary>
    private Transform _localTransform;

    /// <summary>
    /// Cached gameobject for optimization.
    /// </summary>
    private GameObject _localGameObject;

    /// <summary>
    /// Transform of walking path for walking forward.
    /// </summary>
    private Transform _walkTransform;

    /// <summary>
    /// Number of loot guard has to drop.
    /// </summary>
    private int _numberOfLoot;

    /// <summary>
    /// Amount of loots that have been picked up from this guard.
    /// </summary>
    private int _numberOfLootPickedUp;

    /// <summary>
    /// True if all loot from this guard has been picked up.
    /// </summary>
    private bool _allLootPickedUp;

    /// <summary>
    /// Animation curve that defines gameobjects dying fades.
    /// </summary>
    public AnimationCurve DieCurve;

    /// <summary>
    /// Raised both for stars collected through a loot trigger and for stars reported through
    /// OnStarPickedUp.
    /// </summary>
    public virtual event LootStarCollectedEvent LootStarCollected;
    public virtual event TimeOutEventHandler LootStarTimeOut;


    protected virtual void Awake()
    {
        _localTransform = transform;
        _localGameObject = gameObject;
        // init Loot
        lootPool = new GameObject[MaxLoot];
        loot = new Loot[MaxLoot];
        _numberOfLoot = MaxLoot;
        _numberOfLootPickedUp = 0;
        for (int i = 0; i < lootPool.Length; i++)
        {
            GameObject go = (GameObject)Instantiate(LootPrefab, _localTransform.position, Quaternion.identity);
            // The loot is parented to the guard and starts inactive with its collider off, so it
            // stays hidden until dropped.
            go.transform.parent = _localTransform; // attach it to Guard
            go.collider.enabled = false;

            go.SetRecursivelyActive(false);
            lootPool[i] = go;
            loot[i] = go.GetComponent<Loot>();
            loot[i].Triggered += new TriggerEvent(onLootstarCollected);
            loot[i].TimeOut += new TimeOutEventHandler(OnStarTimeOut);
        }
        // These children are found by name, including inactive ones. A missing name returns null.
        _walkTransform = FindChild("walking_path").transform;
        hip = FindChild("Bone_Hip");
        shadow = FindChild("Shadow");
        oldRotation = getRotation();
        InitPosition = transform.position;
        anim.CrossFade(Idle);
    }

    private void OnStarTimeOut() {
        if (LootStarTimeOut != null)
        {
            LootStarTimeOut();
        }
    }

    private void onLootstarCollected(GameTrigger trigger, System.EventArgs args)
    {
        // Only LootStar triggers are passed on. Other loot types are ignored.
        if (LootStarCollected != null && trigger is LootStar)
        {
            LootStarCollected((LootStar)trigger);
        }
    }

    protected virtual void Start()
    {
        momo = ((BallInAirControl)FindObjectOfType(typeof(BallInAirControl))).gameObject;
        heading = getRotation().y;
        GameEventManager.Instance.MomoHitEvent += OnMomoHit;
        GameEventManager.Instance.EnterDrainCannonEvent += OnEnterDrainCannon;
        GameEventManager.Instance.ExitDrainCannonEvent += OnExitDrainCannon;
    }

    public GameObject FindChild(string name)
    {
        Transform[] children = GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children) {
            if (child.name == name) {
                return child.gameObject;
            }
        }
        return null;
    }

    public void OnStarPickedUp(LootStar star) {
        // Only stars reported here are counted, and AllStarsPickedUp compares this count with
        // MaxLoot.
        _numberOfLootPickedUp++;
        if (LootStarCollected != null) {
            LootStarCollected(star);
        }
    }

    public int NumberOfStarsPickedUp {
        get { return _numberOfLootPickedUp; }
    }

    public bool AllStarsPickedUp {
        get { return _numberOfLoot == _numberOfLootPickedUp; }
    }

    /// <summary>
    /// Walking and its sound run only while landed, alive, not recoiling and not confused.
    /// </summary>
    void FixedUpdate()
    {
        if (walking && Landed && !Defeated)
        {
            if (!recoiling && !IsVulnerable)
            {
                if (!anim.IsPlaying("walk"))
                {
                    AudioManager.Instance.Stop(WalkSound, this);
                    AudioManager.Instance.Play(WalkSound,true, this);
                    anim.CrossFade("walk", 0.2f);
                }
                walkForward();
            }

            // The height is pinned to the start height so physics can't lift or sink a walking
            // guard.
            Vector3 pos = rigidbody.position;
            pos.y = InitPosition.y;
            rigidbody.position = pos;
        }
        
        // Stops the walk sound whenever any other animation takes over.
        if (!anim.IsPlaying("walk")) {
            AudioManager.Instance.Stop(WalkSound, this);
        }
    }

    void Update()
    {
        if (!Defeated)
        {
            // Recoil is handled before AI. A landed guard that is not recoiling but is vulnerable
            // does nothing here.
            if (Landed && !recoiling && !IsVulnerable)
                UpdateGuard();
            else if (recoiling)
                recoil();
        }
        // The shadow follows the hip horizontally and keeps its own height.
        if (shadow)
        {
            Vector3 shadowpos = shadow.transform.position;
            shadowpos.x = hip.transform.position.x;
            shadowpos.z = hip.transform.position.z;
            shadow.transform.position = shadowpos;
        }
    }

    protected virtual void UpdateGuard() { }

    /// <summary>
    /// Calculates rounded LookAt from local objecttransform to given Vector3 position. Default dampening is 2.
    /// </summary>
    /// <param name="focus">Position that guard will be following.</param>
    protected virtual void lookAt(Vector3 focus)
    {
        lookAt(focus, 2f);
    }

    /// <summary>
    /// Calculates rounded LookAt from local objecttransform to given Vector3 position and float dampening.
    /// </summary>
    /// <param name="focus">Position that guard will be following.</param>
    /// <param name="dampening">Float. Determine how fast the heading follows the focus.</param>
    protected virtual void lookAt(Vector3 focus, float dampening)
    {
        _localTransform.LookAt(focus);
        Vector3 currRotation = _localTransform.localEulerAngles;

        float currHeading = currRotation.y;
        
        // Keeps the turn short across the 0/360 wrap. Example: heading 350 and target 10 make the
        // target 370, so the guard turns 20 degrees instead of 340.
        if (Mathf.Abs(currHeading - heading) > 180)
        {
            if (heading > 180f)
                currHeading += 360f;
            else
                currHeading -= 360f;
        }

        // Only eases toward the target. Dampening 2 covers about 2 * deltaTime of the remaining
        // angle per frame.
        heading = Mathf.Lerp(heading, currHeading, Time.deltaTime * dampening);

        _localTransform.localEulerAngles = new Vector3(0, heading, 0);
    }

    /// <summary>
    /// Wraps lookAt(), where parameter is gameobject instead of Vector3.
    /// </summary>
    /// <param name="focus">GameObject that this gameobject will lookAt</param>
    protected virtual void lookAt(GameObject focus)
    {
        lookAt(focus.transform.position);
    }
    /// <summary>
    /// Reacts when Guard gets hit by Momo.
    /// Bases on if guard is Vulnerable or if he is just recoiling from the hit.
    /// </summary>
    protected void recoil() {
        // Timed recoil: the first frame starts the recoil animation, and later frames slide toward
        // recoilPosition until RecoilTime runs out.
        if (timer < RecoilTime)
        {
            if (timer > 0)
            {
                if (!anim.IsPlaying("recoil") && !anim.IsPlaying("confused") && !anim.IsPlaying(Idle))
                {
                    // Resumes the idle animation where it was when the recoil began, so it does
                    // not jump back to its start.
                    anim.animation[Idle].time = prevAnimTime;
                    anim.CrossFade(Idle, 0.2f);
                }
                rigidbody.MovePosition(Vector3.Lerp(rigidbody.position, recoilPosition, Time.deltaTime * 10));
            }
            else if (!anim.IsPlaying("recoil") && !anim.IsPlaying("confused"))
            {
                prevAnimTime = anim.animation[Idle].time;
                anim.CrossFade("recoil");
                AudioManager.Instance.Stop(WalkSound, this);
            }
            timer += Time.deltaTime;
        }
        else
        {
            // With RecoilTime 0 the guard blocks instead: it stores its rotation and Momo's
            // position, then waits for the block animation to end.
            if (RecoilTime == 0 && (timer == 0 || anim.IsPlaying("block")))
            {
                if (timer == 0)
                {
                    prevAnimTime = anim.animation[Idle].time;
                    anim.CrossFade("block", 0.2f);
                    oldRotation = _localTransform.localEulerAngles;
                    lastKnownPositionOfMomo = momo.transform.position;
                }
                timer += Time.deltaTime;
            }
            else
            {
                if (RecoilTime == 0)
                {
                    // Undoes any turning done while blocking.
                    resetRotation();
                }
                StopRecoil();
            }
        }
    }

    /// <summary>
    /// Stops guards recoil animation and gets it back to normal state.
    /// </summary>
    protected void StopRecoil()
    {
        // Clearing timer lets the next hit start a fresh recoil.
        recoiling = false;
        timer = 0;
        if (!anim.IsPlaying(Idle) && !anim.IsPlaying(Confused))
        {
            anim.CrossFade(Idle, 0.2f);
            anim.animation[Idle].time = prevAnimTime;
        }
    }

    /// <summary>
    /// Resets rotation of guard to old coordinates.
    /// </summary>
    private void resetRotation()
    {
        _localTransform.localEulerAngles = oldRotation;
    }

    /// <summary>
    /// Guards rotation.
    /// </summary>
    /// <returns>Vector3</returns>
    protected Vector3 getRotation()
    {
        return _localTransform.localEulerAngles;
    }

    /// <summary>
    /// Guards hip rotation
    /// </summary>
    /// <returns>Vector3</returns>
    protected Vector3 getHipRotation()
    {
        return hip.transform.localEulerAngles;
    }

    /// <summary>
    /// Guards walking forward logic and velocity.
    /// </summary>
    protected void walkForward()
    {
        // Walks along the negative up axis of the walking_path child at Speed units per second.
        rigidbody.MovePosition(rigidbody.position - _walkTransform.up * Speed * Time.deltaTime);
    }

    /// <summary>
    /// This is called when momo hits Swiss Mountain Guards special.
    /// Guard will walk to the wrong way and stops when Momo getss off the 
    /// Swiss Mountain Guards cannon.
    /// </summary>
    public void BeginConfusion()
    {
        if (!Defeated)
        {
            stopAttacksAndCoroutines();
            if (walking) {
                AudioManager.Instance.Stop(WalkSound, this);
            }
            // Being vulnerable stops both walking and AI updates until StopConfusion. A hit in
            // this state defeats the guard.
            IsVulnerable = true;
            prevAnimTime = anim.animation[Idle].time;
            anim.CrossFade(Confused, 0.2f);
        }
    }

    /// <summary>
    /// Stops confusion state and goes back walking forward.
    /// </summary>
    public void StopConfusion()
    {
        if (!Defeated)
        {
            IsVulnerable = false;
            anim.CrossFade(Idle, 0.2f);
            anim.animation[Idle].time = prevAnimTime;
        }
    }

    /// <summary>
    /// This is called if momo enters Swiss Mountain Guards cannon.
    /// Stops attacks and coroutines to avoid conflicts.
    /// </summary>
    /// <param name="rb"></param>
    protected virtual void OnEnterDrainCannon(Rigidbody rb)
    {
        if (!Defeated)
        {
            OnMomoHit();
            // A guard already recoiling or confused is returned to normal right away.
            walkingBack = true;
            if (recoiling) {
                StopRecoil();
            }
            if (IsVulnerable) {
                StopConfusion();
            }
        }
    }
    /// <summary>
    /// This is called when momo exits Swiss Mountain Guards cannon.
    /// Starts turnToMomo coroutnie.
    /// </summary>
    /// <param name="rb"></param>
    protected virtual void OnExitDrainCannon(Rigidbody rb)
    {
        // Skipped while a turn is already running, so turns never overlap.
        if (gameObject.activeInHierarchy && !Defeated && !turning)
        {
            StartCoroutine(turnToMomo());
        }
    }


    protected virtual void OnMomoHit() { }

    protected virtual void OnCollisionEnter(Collision c)
    {
        // momo hits guard: (normalball & sleepyball) layer
        if (c.collider.gameObject.layer == 8 || c.collider.gameObject.layer == 24 && Landed) {
            recoiling = true;
            stopAttacksAndCoroutines();
            Vector3 n = c.contacts[0].normal;
            n.y = 0;
            n.Normalize();
            // The recoil target is RecoilDistance away along the horizontal contact normal. A
            // RecoilDistance of 0 keeps the guard in place.
            recoilPosition = rigidbody.position + (n) * RecoilDistance;
        }

        if (c.collider.gameObject.layer == 8 || c.collider.gameObject.layer == 24){
            if (IsVulnerable) {
                GetHit();
            }
        }
        // A defeated guard is frozen so the ball can't push it around.
        if (Defeated) {
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
        }
    }

    /// <summary>
    /// Stops attacks and coroutines so there won't be conflicts.
    /// </summary>
    protected virtual void stopAttacksAndCoroutines()
    {
        StopAllCoroutines();
        if (turnPausedWalking) {
            walking = true;
        }
        turnPausedWalking = false;
        turning = false;
    }

    public void GetHit()
    {
        // The Defeated guard makes a second hit do nothing, so loot and stats are given only once.
        if (!Defeated)
        {
           
            stopAttacksAndCoroutines();
            if (walking)
            {
                AudioManager.Instance.Stop(WalkSound, this);
            }
            AudioManager.Instance.Play(DieSound);
            // Runs before Defeated is set, but nothing in the rest of this method yields, so the
            // order has no effect here.
            StartCoroutine(ExplodeStars());
            trigger();
            AchievementManager.Instance.OnOwlSlain();
            StatsManager.Instance.OnOwlSlain();
            Defeated = true;
            anim.CrossFade(Die, 0.2f);
            // The fade only starts if the guard has a collider. Without one the body stays
            // visible.
            Collider col = GetComponentInChildren<Collider>();
            if (col)
            {
                col.enabled = false;
                StartCoroutine(fadeAway());
            }
        }
    }

    /// <summary>
    /// Coroutine for death fades.
    /// </summary>
    /// <returns></returns>
    private IEnumerator fadeAway()
    {
        // The body stays in place for 4 seconds, then blinks by DieCurve. Curve values above 0.5
        // hide it.
        yield return new WaitForSeconds(4f);
        Renderer renderer = GetComponentInChildren<Renderer>();
        float timer = 0;
        while (timer < DieCurve[DieCurve.length - 1].time)
        {
            timer += Time.deltaTime;
            if (DieCurve.Evaluate(timer) > 0.5f)
            {
                if (shadow)
                {
                    shadow.SetActive(false);
                }
                renderer.enabled = false;
            }
            else
            {
                if (shadow)
                {
                    shadow.SetActive(true);
                }
                renderer.enabled = true;
            }
            yield return new WaitForEndOfFrame();
        }
        _localGameObject.SetRecursivelyActive(false);
    }

    private IEnumerator ExplodeStars()
    {
        // randomly select loot destination indexs for searching purposes
        List<int> indexs = new List<int>();
        for (int i = 0; i < MaxLoot; i++)
        {
            indexs.Add(i);
        }
        float pieAngle = 360f/MaxLoot;
        Vector3 position = GetComponentInChildren<Collider>().transform.position;
        // start dropping using the following algorithm
        for (int i = 0; i < MaxLoot; i++) {
            
            // Each index is drawn once in random order. The angle comes from the index, so the
            // spread is even while the drop order is random.
            int index = indexs[UnityEngine.Random.Range(0, indexs.Count)];
            indexs.Remove(index);
            Loot lootObject = loot[index];

			lootObject.Height = LootHeight;
            lootObject.gameObject.SetRecursivelyActive(true);
            float angle = pieAngle * index;
            float x = Mathf.Cos(angle * Mathf.Deg2Rad);
            float y = Mathf.Sin(angle * Mathf.Deg2Rad);
            // determine where to drop the coins - vectors are chosen to give a pretty explosion effect
            Vector3 gravity = new Vector3(0f, -LootGravity, 0f);
            // Example: ExplosionForce 380 gives about 21.1 outward and 456 upward.
            Vector3 direction = new Vector3(x*(ExplosionForce/18), ExplosionForce*1.2f, y*(ExplosionForce/18));
            lootObject.transform.position = position;
            lootObject.Drop(LootLifetime, direction, gravity, null);
			yield return new WaitForSeconds(TimeBetweenLoot);
		}
    }

    /// <summary>
    /// Plays a turning animtion when Momo leaves the Cannon and Guard turns right way to walk towards momo.
    /// </summary>
    protected virtual IEnumerator turnToMomo()
    {
        turning = true;
        yield return new WaitForSeconds(1f);
        // Walking is paused for the second half of the turn and then restored.
        bool wasWalking = walking;
        bool wasPlayingIdle = anim.IsPlaying(Idle);

        if (wasPlayingIdle) {
            prevAnimTime = anim.animation[Idle].time;
        }
        // Uses the literal "idle", which matches Idle unless a subclass changes it.
        anim.CrossFade("idle");
        walkingBack = false;
        walking = false;
        turnPausedWalking = wasWalking;
        if (wasWalking) {
            AudioManager.Instance.Stop(WalkSound, this);
        }
        yield return new WaitForSeconds(1f);
        anim.CrossFade(Idle, 0.2f);
        if (wasPlayingIdle) {
            anim.animation[Idle].time = prevAnimTime;
        }
        walking = wasWalking;
        turnPausedWalking = false;
        turning = false;
    }

    internal void DeactivateStars()
    {
        for (int i = 0; i < lootPool.Length; i++)
        {
            lootPool[i].SetRecursivelyActive(false);
        }
    }

    public void OnDestroy()
    {
    	// Releases the clip references when the guard is destroyed.
    	WalkSound = null;
    	DieSound = null;
    }
}
