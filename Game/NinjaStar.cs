/*
 * Thrown knife that flies across the x-z plane until its life runs out or it hits the ball. The
 * coroutine Throw aims along an angle in radians, hides the knife and its collider for
 * TimeBeforeThrow, then starts it moving. The other Throw launches at once and keeps steering
 * toward a target. Update applies the movement and the life countdown, and a hit goes to Kuton
 * when that singleton exists or to the ball controller otherwise.
 */
using System.Collections;
using UnityEngine;

public class NinjaStar : MonoBehaviour {

    public GameObject Preview;
    public GameObject Knife;
    private float life;
    public float LifeInSeconds = 5;
    public float Speed = 100;
    public AudioClip KnifeThrow;
    private Vector3 direction;
    private float force;
    private Vector3 _normal;
    private GameObject _pinball;
    private bool homing;
    private GameObject target;

    private float TimeBeforeThrow = 1.5f;
    private bool moving = false;
	// Use this for initialization
	void Start () {
	
	}

    void OnEnable() {
        life = LifeInSeconds;
        homing = false;
    }
    // Update is called once per frame
	void Update () {
        if(homing) {
            Vector3 newDirection = calculateDirection(target.transform.position);
            // Lerping by deltaTime and renormalizing turns the heading gradually, so the knife
            // curves toward a moving target instead of snapping onto it.
            direction = Vector3.Lerp(direction, newDirection,Time.deltaTime).normalized;
        }
        if (moving) {
            // Set by either Throw once the knife is in flight.
            transform.position += direction * force * Time.deltaTime;
            life -= Time.deltaTime;
            if(life <= 0) {
                gameObject.SetRecursivelyActive(false);
            }

        }
	}

    public IEnumerator Throw(float angle, float force) {
        moving = false;
        direction = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)).normalized;
        this.force = force;
	    // Starts the knife one unit out along its path.
	    transform.position += direction;
        // Converts radians to degrees, negated so the yaw around y lines up with the cos/sin
        // direction in x and z.
        transform.localEulerAngles = new Vector3(0,-57.29578f*angle,0);
        Knife.renderer.enabled = false;
        collider.enabled = false;
        yield return new WaitForSeconds(TimeBeforeThrow);
        Knife.renderer.enabled = true;
        collider.enabled = true;
        moving = true;
        Preview.SetRecursivelyActive(false);
        SingletonMonoBehaviour<AudioManager>.Instance.Play(KnifeThrow);
    }

    public void Throw(GameObject target, float force) {
        this.target = target;
        this.force = force;
        direction = calculateDirection(target.transform.position);
        transform.position += direction;
        homing = true;
        moving = true;
    }

    Vector3 calculateDirection(Vector3 target) {
        float angle = Mathf.Atan2(target.z - transform.position.z, target.x - transform.position.x);
        return new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)).normalized;
    }

    protected void OnTriggerEnter(Collider c) {
        // Only objects on layer 8 count as hits.
        if (c.gameObject.layer == 8) {
            _pinball = c.gameObject;
            // The ball-to-knife direction is flattened onto the x-z plane.
            _normal = (transform.position - _pinball.rigidbody.position).normalized;
            _normal = new Vector3(_normal.x, 0, _normal.z).normalized;
            var kuton = SingletonMonoBehaviour<Kuton>.Instance;
            if (kuton != null) {
                //kuton hit    
                kuton.OnCollisionWithMomo(gameObject);
            } else {
                //default ball hit
                var ball = FindObjectOfType(typeof(BallController)) as BallController;
                ball.StartCoroutine(ball.GetHit(KnifeThrow, "Enemy", true));
            }
        }
    }
}
