/*
 * Drives one enemy. It wakes once the player comes within 10 units, then chases while the player
 * is within 20 units and idles beyond that; ghosts chase on both axes and the others only
 * horizontally. Attack and WalkSound run on InvokeRepeating timers set in Start, not every frame.
 * PlayerMovement calls TakeDamage to lower health until Die turns off physics, the capsule
 * collider and this script. Sounds go through AudioManager by name, chosen by the object's tag.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    Rigidbody2D rb;
    /// <summary>
    /// Transform of the object tagged Player; it is looked up again every frame once reborn is set.
    /// </summary>
    Transform Player;
    public Animator animation;
    public CircleCollider2D attackTrigger;
    /// <summary>
    /// The player's box collider. While attackTrigger touches it, the chase stops and Attack may
    /// strike.
    /// </summary>
    BoxCollider2D player;
    public LayerMask playerLayer;
    public Transform attackPoint;

    public int Health = 150;
    public float speed = 4.5f;
    public float attackRange = 0.5f;
    public int attackDamage = 50;
    /// <summary>
    /// Seconds between Attack calls; it is read only in Start, so changing it later has no effect.
    /// </summary>
    public float attackSpeed = 1f;

    int currentHealth;
    /// <summary>
    /// reborn latches after the first wake-up so the trigger and sound happen once; walk gates the
    /// footstep sound; dead silences it after death.
    /// </summary>
    bool reborn, walk, dead;
    bool isFlipped = false;

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").transform;

        player = GameObject.FindGameObjectWithTag("Player").GetComponent<BoxCollider2D>();

        currentHealth = Health;

        // Starts at once and repeats every attackSpeed seconds; Attack checks contact itself, so
        // the calls do nothing while the player is away.
        InvokeRepeating("Attack", 0f, attackSpeed);

        InvokeRepeating("WalkSound", 0f, 0.5f);
    }

    void Update()
    {
        //  Enable the enemy to attack the player while the player is in range
        if (Vector2.Distance(Player.position, transform.position) < 10 && !reborn)
        {
            // Runs only once, because reborn is set below and later frames go straight to the
            // chase logic.
            animation.SetTrigger("Reborn");
            FindObjectOfType<AudioManager>().Play("SkeletonReborn");

            animation.SetBool("InRange", true);
            reborn = true;
        }

        if(reborn)
        {
            Player = GameObject.FindGameObjectWithTag("Player").transform;
            rb = GetComponent<Rigidbody2D>();

            Flip();

            // While attackTrigger touches the player, or the distance is exactly 20, neither
            // branch runs and walk keeps its last value.
            if (Vector2.Distance(Player.position, transform.position) < 20 && !attackTrigger.IsTouching(player))
            {
                //  Ghost follows the player on both axes
                if (this.gameObject.tag == "Ghost")
                {
                    walk = true;

                    Vector2 target = new Vector2(Player.position.x, Player.position.y);
                    // MoveTowards caps each step at speed * deltaTime and never overshoots. For
                    // example, 4.5 * 0.02 gives 0.09 units in a 50 fps frame.
                    Vector2 newPosition = Vector2.MoveTowards(rb.position, target, speed * Time.deltaTime);
                    rb.MovePosition(newPosition);
                }
                else
                {
                    walk = true;

                    //used to follow the player horizontally
                    Vector2 target = new Vector2(Player.position.x, rb.position.y);
                    Vector2 newPosition = Vector2.MoveTowards(rb.position, target, speed * Time.deltaTime);
                    rb.MovePosition(newPosition);
                }

                //  Animation
                animation.SetTrigger("Run");
            }

            //  stop enemy and make it idle when player is too far away
            else if (Vector2.Distance(Player.position, transform.position) > 20)
            {
                walk = false;
                animation.SetTrigger("Idle");
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        if (attackPoint == null)
            return;

        Gizmos.DrawWireSphere(attackPoint.position, attackRange);
    }

    public void TakeDamage(int damage)
    {
        // Damage past zero leaves health negative, which still counts as dead below.
        currentHealth -= damage;

        animation.SetTrigger("Hit");

        FindObjectOfType<AudioManager>().Play("SkeletonHit");

        //Dies
        if (currentHealth <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        animation.SetBool("Dead", true);

        FindObjectOfType<AudioManager>().Play("SkeletonDeath");
        // Removes the body from physics and the capsule from hit tests. Disabling the script stops
        // Update, but the InvokeRepeating timers keep firing.
        GetComponent<Rigidbody2D>().simulated = false;
        GetComponent<CapsuleCollider2D>().enabled = false;
        this.enabled = false;
        dead = true;
    }

    void Attack()
    {
        //  Enable the enemy to attack the player when the player is in attackRange of the enemy
        if (attackTrigger.IsTouching(player))
        {
            // Each playerLayer collider inside the circle gets the animation, a tag-specific sound
            // and attackDamage.
            Collider2D[] hitPlayers = Physics2D.OverlapCircleAll(attackPoint.position, attackRange, playerLayer);

            foreach (Collider2D player in hitPlayers)
            {
                animation.SetTrigger("Attack");

                if (this.gameObject.tag == "Shield")
                {
                    FindObjectOfType<AudioManager>().Play("SkeletonSword");
                }
                else if (this.gameObject.tag == "Mage")
                {
                    FindObjectOfType<AudioManager>().Play("SkeletonMagic");
                }
                else if (this.gameObject.tag == "Ghost")
                {
                    FindObjectOfType<AudioManager>().Play("SkeletonScythe");
                }

                player.GetComponent<PlayerMovement>().TakeDamage(attackDamage);
            }
        }
    }

    void WalkSound()
    {
        // dead is checked because repeating invokes continue after Die disables this script;
        // footsteps are also skipped within 5 units of the player.
        if (walk && !dead && this.gameObject.tag != "Ghost" && Vector2.Distance(Player.position, transform.position) > 5)
        {
            FindObjectOfType<AudioManager>().Play("SkeletonWalk");
        }
        else if (walk && !dead && this.gameObject.tag == "Ghost" && Vector2.Distance(Player.position, transform.position) > 5)
        {
            FindObjectOfType<AudioManager>().Play("SkeletonGhost");
        }
    }

    //  flip enemy when the player is on the opposite direction.
    void Flip()
    {
        Vector3 localScale = transform.localScale;

        // The negated x is applied only when the player has crossed sides, and isFlipped records
        // the facing so each crossing flips once; at equal x nothing changes.
        localScale.x *= -1;

        //flip
        if (transform.position.x < Player.transform.position.x && !isFlipped)
        {
            transform.localScale = localScale;
            isFlipped = true;
        }
        //flip
        if (transform.position.x > Player.transform.position.x && isFlipped)
        {
            transform.localScale = localScale;
            isFlipped = false;
        }
    }
}
