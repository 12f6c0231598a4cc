/*
 * Drives a 2D enemy that scans for the player with horizontal raycasts, pushes itself toward them,
 * strikes at short range, and spawns random drops when its health runs out. Each frame Update
 * either searches with FindPlayer, switching sides on a miss, or re-checks the sighting with
 * DetectPlayer and steers with FollowPlayer. The found, player, reached and canAttack fields carry
 * state between these steps. Attack is tried at most once per whole second and clears found on a
 * hit, so the next frame starts searching again.
 */
using UnityEngine;

public class EnemyControl : MonoBehaviour
{
    public Rigidbody2D rb;
    public GameObject kunaiGO;
    public GameObject healthPotionGO;

    public int forceSideMovement = 500;
    public int forceJump = 3000;
    public float delayMove = 0.2f;

    private int attackPoint = 10;
    private int defensePoint = 6;
    private int maximumHealth = 100;
    public int health = 100;

    private int maximumMana = 100;
    private int mana = 100;

    private int detectionRange = 4;
    private int hitRange = 1;

    private bool isJumping1 = false;
    private bool isJumping2 = false;
    /// <summary>
    /// True sends every ray to the right from an origin offset to the right; false mirrors both to
    /// the left.
    /// </summary>
    private bool lookingSide = false;

    public float coolDownAttack = 1f;

    public bool reachable = true;
    private RaycastHit2D player;
    public bool found = false;
    public bool canAttack = true;

    public float lastTimeAttack = 0;
    public float lastTimeMove = 0;

    public int nextUpdate = 1;

    public bool following = false;

    public bool reached = false;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!found) //Not found player
        {
            Debug.Log("Finding");
            FindPlayer();
            if (!found)
            {
                // Flipping after each failed search makes successive frames alternate between
                // scanning left and scanning right.
                lookingSide = !lookingSide;
            }
        }
        else
        {
            Debug.Log("Detecting");
            DetectPlayer();
            if(!following)
            {
                FollowPlayer(player);
            }

        }        
        if (Time.time >= nextUpdate)
        {
            // At Time.time 3.4 this becomes 4, so the next attack check waits until 4.0, giving
            // about one check per second.
            nextUpdate = Mathf.FloorToInt(Time.time) + 1;
            if (reached && canAttack)
            {
                Attack();
            }
                        
        }
    }
    void FixedUpdate()
    {

    }

    /// <summary>
    /// Health can go below zero. At zero or below, the two independent 10% rolls mean both, one or
    /// neither of the kunai and the potion may spawn before the enemy is destroyed.
    /// </summary>
    void TakeDamage(int damage)
    {
        Debug.Log("Previous health = " + health);
        this.health -= damage;
        Debug.Log("After health = " + health);

        if (health <= 0)
        {
            if (Random.value < 0.1f)
            {
                Instantiate(kunaiGO, transform.position, transform.rotation);
            }
            if (Random.value < 0.1f)
            {
                Instantiate(healthPotionGO, transform.position, transform.rotation);
            }
            Destroy(this.gameObject);
        }
    }

    void DetectPlayer()
    {
        

        if (found)
        {
            Vector2 direction;
            Vector2 position;
            if (lookingSide)
            {
                direction = transform.TransformDirection(Vector2.right);
                // The ray starts 2.5 units ahead and 0.75 up, and reaches detectionRange (4) units
                // from there.
                position = transform.position + new Vector3(2.5f, 0.75f);
            }
            else
            {
                direction = transform.TransformDirection(Vector2.left);
                position = transform.position + new Vector3(-2.5f, 0.75f);
            }
            RaycastHit2D hit = Physics2D.Raycast(position, direction, detectionRange);
            if (hit.transform != null)
            {
                Debug.Log(hit.transform.tag);
            }
            // When the ray hits nothing, hit.transform is null and reading its tag throws, so the
            // catch treats that case as losing the player.
            try
            {
                if (hit.transform.tag == "Player")
                {
                    found = true;
                    player = hit;
                }
                else
                {
                    found = false;
                }
            }
            catch
            {
                found = false;
            }
            
        }
    }

    void FindPlayer()
    {
        if (!found)
        {

            Vector2 direction;
            Vector2 position;
            if (lookingSide)
            {
                direction = transform.TransformDirection(Vector2.right);
                position = transform.position + new Vector3(2.5f, 0.75f);
            }
            else
            {
                direction = transform.TransformDirection(Vector2.left);
                position = transform.position + new Vector3(-2.5f, 0.75f);
            }
            RaycastHit2D hit = Physics2D.Raycast(position, direction, detectionRange);
            if (hit.transform != null)
            {
                Debug.Log(hit.transform.tag);
            }
            // Unlike DetectPlayer, a miss or a non-player hit leaves found false and player
            // unchanged.
            try
            {
                if (hit.transform.tag == "Player")
                {
                    found = true;
                    player = hit;
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// lastTimeMove is stamped on every call, so movement needs only two calls less than delayMove
    /// (0.2 s) apart; at 60 fps the gap is about 0.017 s. Outside a one-unit band around the
    /// player's x the enemy is pushed toward them; inside the band it sets reached.
    /// </summary>
    void FollowPlayer(RaycastHit2D hit)
    {
        Vector2 pos = transform.position;
        Vector2 playerPos = hit.transform.position;
        if (Time.time - lastTimeMove < delayMove)
        {
            if (pos.x < playerPos.x - 1f)
            {
                // The force is scaled by frame time; for example 500 × 0.016 gives 8 per frame.
                rb.AddForce(new Vector2(forceSideMovement * Time.deltaTime, 0));
                reached = false;
            }
            else if (pos.x > playerPos.x + 1f)
            {
                rb.AddForce(new Vector2(-forceSideMovement * Time.deltaTime, 0));
                reached = false;
            }
            else 
            {
                reached = true;
                // The check compares against the previous in-band time before it is overwritten.
                // Reaching at 5.0 after 4.98 gives 0.02 < 1, so canAttack becomes true.
                if (Time.time - lastTimeAttack < coolDownAttack)
                {
                    canAttack = true;
                }
                else
                {
                    canAttack = false;
                }
                lastTimeAttack = Time.time;
            }
        }

        lastTimeMove = Time.time;
    }

    /// <summary>
    /// Casts a one-unit ray from two units ahead. Only a Player-tagged hit gets TakeDamage with
    /// attackPoint (10) and clears found; empty hits are swallowed by the catch.
    /// </summary>
    void Attack()
    {        
        Vector2 direction;
        Vector2 position;
        if (lookingSide)
        {
            direction = transform.TransformDirection(Vector2.right);
            position = transform.position + new Vector3(2f, 0.75f);
        }
        else
        {
            direction = transform.TransformDirection(Vector2.left);
            position = transform.position + new Vector3(-2f, 0.75f);
        }
        RaycastHit2D hit = Physics2D.Raycast(position, direction, hitRange);
        try
        {
            if (hit.transform.tag == "Player")
            {
                Debug.Log("Player detected");
                found = false;
                hit.transform.gameObject.SendMessage("TakeDamage", attackPoint);

            }
        }
        catch
        {

        }        
    }

}
