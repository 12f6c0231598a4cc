/*
 * Drives the player. Update polls attack, kunai and skill keys and latches the jump key, and
 * FixedUpdate applies movement and jump forces from that latch. Two jump flags allow one ground
 * jump and one air jump, and both reset on touching a Floor-tagged collider. Power-tagged pickups
 * raise numberPower, which lights icons and unlocks skills 1 to 3. Each skill raises attackPoint
 * for 3 s through a coroutine that compares nextPower to learn whether it is still the latest
 * skill. Other objects reach TakeDamage and Heal by SendMessage, and both keep the health
 * scrollbar in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerControl : MonoBehaviour
{
    // SPEED VALUES
    private bool canJump = true;
    /// <summary>
    /// MoveController multiplies forces by Time.deltaTime, which is the physics step inside
    /// FixedUpdate; at a 0.02 s step, 500 becomes 10 per step and the jump's 3000 becomes 60.
    /// </summary>
    public int forceSideMovement = 500;
    public int forceJump = 3000;

    // BASE STATS VALUES
    private int maximumHealth = 100;
    /// <summary>
    /// TakeDamage and Heal keep healthBar at health/100, and Heal caps health at maximumHealth.
    /// </summary>
    public int health = 100;
    private int maximumMana = 100;
    private int mana = 100;
    //Attack Values
    private int attackPoint = 10;
    private int defensePoint = 6;
    /// <summary>
    /// Length of the melee raycast, which starts 1.5 units ahead of the player, so it reaches 2.5
    /// units out.
    /// </summary>
    private int hitRange = 1;
    public GameObject kunaiGO;
    public int speedKunai = 15;
  
    private float powerCooldown = 2f;
    /// <summary>
    /// Kunai left to throw: the K key spends one, and KunaiItem pickups add one up to maxKunai.
    /// </summary>
    public int kunai = 5;
    private int maxKunai = 10;
    private float kunaiCooldown = 1.5f;
    /// <summary>
    /// True means facing right; it picks the side for melee rays and kunai spawns, and whether
    /// SpriteAnimationController turns the sprite.
    /// </summary>
    private bool lookingSide = true;
    public Rigidbody2D rb;
    public Animator anim;
    public TextMesh tm;
    public Scrollbar healthBar;
    public Image power1;
    public Image power2;
    public Image power3;
    public Image power4;
    public Image power5;
    private SpriteRenderer spriteRender;
    private bool isJumping1;
    private bool isJumping2;
    public bool isDefending;
    /// <summary>
    /// Count of Power pickups; skill n needs at least n of them.
    /// </summary>
    private int numberPower;
    /// <summary>
    /// Shared cooldown end for all three skills, also read by WaitForDisablePower to tell whether a
    /// newer skill was used.
    /// </summary>
    private float nextPower;
    private float nextKunai;
    public Transform sword;
    private bool getSword = false;
    /// <summary>
    /// Set in Update and consumed in FixedUpdate.
    /// </summary>
    private bool jumpPressed;

    // Start is called before the first frame update
    void Start()
    {
        isJumping1 = false;
        isJumping2 = false;
        // These replace any inspector-assigned rb and anim with this object's own components.
        rb = GetComponent<Rigidbody2D>();
        // Needs a child named LifeText; if none exists, Find returns null and this line throws.
        tm = transform.Find("LifeText").gameObject.GetComponent<TextMesh>();
        spriteRender = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
       // Attack input is polled in Update because key-down events are reset every frame.
       // So are the skill and jump keys; the jump waits for the next physics step.
       jumpPressed |= Input.GetKeyDown("w");
       AttackController();
       SkillsController();
    }

    void FixedUpdate()
    {
        MoveController();
    }

    void Die()
    {
        Destroy(this.gameObject);
    }


    void MoveController()
    {
        if (Input.GetKey("d"))
        {
            rb.AddForce(new Vector2(forceSideMovement * Time.deltaTime, 0));
            SpriteAnimationController("right");
            lookingSide = true;
        }
        if (Input.GetKey("a"))
        {
            rb.AddForce(new Vector2(-forceSideMovement * Time.deltaTime, 0));
            SpriteAnimationController("left");
            lookingSide = false;
        }
        if (Input.GetKeyDown("a") || Input.GetKeyDown("d"))
        {
            anim.SetTrigger("MakoIdleToWalk");
        }
        if (Input.GetKeyUp("d") || Input.GetKeyUp("a"))
        {
            anim.SetTrigger("WalkToMakoIdle");
        }
        if (Input.GetKeyUp("w"))
        {
            anim.SetTrigger("IdleToJump");
            anim.SetTrigger("WalkToJump");
        }
       
        // The latch is cleared on every physics step even when no jump happens, so a press made
        // while jumping is blocked or both jumps are used is dropped, not kept for later.
        if (jumpPressed)
        {
            jumpPressed = false;
            Debug.Log("canjump" + canJump);
            if (canJump)
            {
                // For example: jump, press again in mid-air for the second jump, then a third
                // press does nothing until a Floor contact resets both flags.
                if (!isJumping1)
                {
                    Debug.Log("First Jump");
                    rb.AddForce(new Vector2(0, forceJump * Time.deltaTime));
                    isJumping1 = true;
                }
                else
                {
                    if (!isJumping2)
                    {
                        Debug.Log("Second Jump");
                        rb.AddForce(new Vector2(0, forceJump * Time.deltaTime));
                        isJumping2 = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Supplies the spawn rotation for kunai thrown to the left.
    /// </summary>
    Quaternion flipY(Quaternion q)
    {
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }

    void SkillsController()
    {
        if (Input.GetKeyDown("1"))
            SetSkill(1);
        if (Input.GetKeyDown("2"))
            SetSkill(2);
        if (Input.GetKeyDown("3"))
            SetSkill(3);
    }

    void AttackController()
    {

        if (Input.GetKeyDown("j"))
        {
            Attack();
            
        }

        // A throw needs the K press, the 1.5 s cooldown over and at least one kunai; a throw at
        // t=4 blocks further throws until t=5.5.
        if (Input.GetKeyDown("k") && Time.time > nextKunai && kunai > 0)
        {
            nextKunai = Time.time + kunaiCooldown;

            kunai--;
            if (lookingSide == true)
            {
                // Spawns 2 units ahead and 0.75 up on the facing side, moving at speedKunai toward
                // that side.
                GameObject newKunai = Instantiate(kunaiGO, new Vector2(transform.position.x + 2f, transform.position.y + 0.75f), this.transform.rotation);
                Rigidbody2D rbKunai = newKunai.GetComponent<Rigidbody2D>();
                rbKunai.velocity = new Vector2(1f * speedKunai, 0f);
            }
            else
            {
                GameObject newKunai = Instantiate(kunaiGO, new Vector2(transform.position.x - 2f, transform.position.y + 0.75f), flipY(this.transform.rotation));
                Rigidbody2D rbKunai = newKunai.GetComponent<Rigidbody2D>();
                rbKunai.velocity = new Vector2(-1f * speedKunai, 0f);

            }


        }
    }

    void Attack()
    {
        Debug.Log("ATTACK VALUE " + attackPoint);
        Vector2 direction;
        Vector2 position;
        if (lookingSide == true)
        {
            direction = this.transform.TransformDirection(Vector2.right);
            position = this.transform.position + new Vector3(1.5f, 0.75f, 0);
        }
        else
        {
            direction = this.transform.TransformDirection(Vector2.left);
            position = this.transform.position + new Vector3(-1.5f, 0.75f, 0);
        }
        // Only the first collider along the ray is checked; if it is not tagged Enemy, the attack
        // does nothing.
        RaycastHit2D hit = Physics2D.Raycast(position, direction, hitRange);
        // With no hit the transform is null, so returning here keeps the code from reading its
        // tag.
        if (hit.transform == null)
        {
            return;
        }
        Debug.Log(hit.transform.tag);
        if (hit.transform.tag == "Enemy")
        {
            Debug.Log("Me encontre al enemigo");
            // The target's TakeDamage receives attackPoint, which skills raise to 20, 30 or 40.
            hit.transform.gameObject.SendMessage("TakeDamage", attackPoint);
        }
    }

    void TakeDamage(int damage)
    {
        // Holding L when hit halves damage by integer division, so 7 becomes 3; 100 health minus
        // 10 then sets the bar to 0.9.
        if (Input.GetKey("l"))
        {
            health -= (damage / 2);
        }
        else
        {
            health -= damage;

        }
        this.healthBar.size = health / 100f;
        Debug.Log("After health = " + health);
        if (health <= 0)
        {
            Destroy(this.gameObject);
            Debug.Log("I'm death my dear");
        }
    }

    void Heal(int healPoints)
    {
        this.health += healPoints;
        Debug.Log("Me voy a curar");
        // Heal caps health, so 90 + 20 = 110 is cut to 100 and the bar is set to 1.
        if (health > maximumHealth)
        {
            health = maximumHealth;
        }
        this.healthBar.size = health / 100f;

    }

    void SetSkill(int skill)
    {
        switch (skill)
        {
            case 1:
                // Skill 1 needs one Power pickup and the shared cooldown over; it lights the icon,
                // sets attack to 20 and allows jumping.
                if (numberPower > 0 && Time.time > nextPower)
                {
                    Debug.Log("SET KILL 1");
                    power1.color = new Color32(255, 255, 255, 255);
                    // The 2 s cooldown is shorter than the 3 s boost, so boosts can overlap; only the
                    // latest boost's coroutine resets attackPoint.
                    nextPower = Time.time + powerCooldown;
                    attackPoint = 20;
                    canJump = true;
                    StartCoroutine(WaitForDisablePower(power1));
                    
                }
                break;

            case 2:
                // Skill 2 needs two pickups and sets attack to 30.
                if (numberPower > 1 && Time.time > nextPower)
                {
                    Debug.Log("SET KILL 2");

                    power2.color = new Color32(255, 255, 255, 255);
                    nextPower = Time.time + powerCooldown;
                    attackPoint = 30;
                    canJump = true;
                    StartCoroutine(WaitForDisablePower(power2));

                }
                break;

            case 3:
                // Skill 3 needs three pickups and sets attack to 40.
                if (numberPower > 2 && Time.time > nextPower)
                {
                    Debug.Log("SET KILL 3");

                    power3.color = new Color32(255, 255, 255, 255);
                    nextPower = Time.time + powerCooldown;
                    attackPoint = 40;
                    // Skill 3 disables jumping until its boost ends or skill 1 or 2 is used.
                    canJump = false;
                    StartCoroutine(WaitForDisablePower(power3));

                }
                break;

            // Any other number resets attack to 10 and allows jumping at once, with no cooldown.
            default:
                attackPoint = 10;
                canJump = true;
                break;
        }
    }

    void SpriteAnimationController(string move)
    {
        switch (move)
        {
            case "left":
                if (lookingSide == true)
                {
                    // This RotateAround overload takes radians, so 180 degrees is passed as π.
                    // Because lookingSide still holds the old facing here, the sprite turns only
                    // on a change of direction.
                    this.transform.RotateAround(Vector2.up, 180 * Mathf.Deg2Rad);
                }
                break;

            case "right":
                if (lookingSide == false)
                {
                    this.transform.RotateAround(Vector2.up, 180 * Mathf.Deg2Rad);
                }
                break;
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Floor"))
        {
            // Landing on a Floor-tagged collider restores both jumps.
            isJumping1 = false;
            isJumping2 = false;
        }

    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Sword"))
        {
            // A Sword pickup is removed, and the player's own sword object is shown.
            getSword = true;
            Destroy(collision.gameObject);
            this.sword.gameObject.SetActive(true);
        }

        if (collision.gameObject.tag == "KunaiItem")
        {
            // At maxKunai the item stays in place and can be collected later.
            if (kunai < maxKunai) {
                kunai++;
                Destroy(collision.gameObject);
            }
           
        }


        if (collision.gameObject.CompareTag("Power"))
        {
            // The third pickup, for example, makes numberPower 3, lights power3 and unlocks skill
            // 3.
            numberPower++;
            ActivatePower(numberPower);

            Destroy(collision.gameObject);
        }
    }

    void ActivatePower(int power)
    {
        // Counts above 5 light no icon.
        switch (power)
        {
            case 1:
                power1.color = new Color32(255, 255, 255, 255);
                break;

            case 2:
                power2.color = new Color32(255, 255, 255, 255);
                break;

            case 3:
                power3.color = new Color32(255, 255, 255, 255);
                break;

            case 4:
                power4.color = new Color32(255, 255, 255, 255);
                break;

            case 5:
                power5.color = new Color32(255, 255, 255, 255);
                break;

            default:
                break;
        }
    }
    /// <summary>
    /// After 3 s, dims the icon to alpha 140 and, unless a later skill was used, restores base
    /// attack 10 and jumping.
    /// </summary>
    IEnumerator WaitForDisablePower(Image power)
    {
        // nextPower is set just before the coroutine starts, so it marks this activation. A skill
        // at t=10 sets 12, and another at t=12.5 sets 14.5. At t=13 the first coroutine sees 14.5
        // ≠ 12 and stops after dimming, which leaves the newer boost in place.
        float nextPowerAtStart = nextPower;
        yield return new WaitForSeconds(3f);
        power.color = new Color32(255, 255, 255, 140);
        if (nextPower != nextPowerAtStart)
            yield break;
        attackPoint = 10;
        canJump = true;
    }



}
