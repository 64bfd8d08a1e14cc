/*
 * Controls the player: each frame it reads input to move, jump and attack, keeps health and sword
 * charge in step with their UI bars, and starts the death sequence. Start restores health and
 * sword charge from DataSaver, and restores the saved position while the save's loaded flag is
 * false. Each enemy hit by a light attack adds one charge, and five charges allow a heavy attack
 * that empties the bar. Scene-specific hazards and dialogue depend on the Snow_Forest and Castle
 * scene names.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMovement : MonoBehaviour
{
    DataSaver data = new DataSaver();
    Vector3 m_Velocity = Vector3.zero;

    public Animator animation;
    Animator anim;
    public CircleCollider2D feet;
    CapsuleCollider2D enemy;
    public BoxCollider2D player;
    public LayerMask floor;
    public HealthBar healthbar;
    public SwordBar swordbar;
    Rigidbody2D m_Rigidbody2D;

    public float speed = 5f;
    public float horizontalwalk;

    bool m_FacingRight = true;
    /// <summary>
    /// SmoothDamp time in seconds that Move uses to ease the velocity toward its target.
    /// </summary>
    float m_MovementSmoothing = .05f;
    /// <summary>
    /// Upward force that Move adds once per jump.
    /// </summary>
    float m_JumpForce = 1500f;

    public bool jump;
    public int maxHealth = 300;
    public int currentHealth;
    public int sword;

    public Transform attackPoint;
    public float attackRange = 0.5f;
    public int attackDamage = 50;
    public int attackDamage2 = 250;
    /// <summary>
    /// attackTime and jumpTime hold the Time.time before which the light attack or the jump force
    /// is blocked; each use pushes its value 0.5 s ahead.
    /// </summary>
    float attackTime = 0;
    float jumpTime = 0;
    public LayerMask enemyLayer;
    public GameObject dialogue;

    void Start()
    {
        //  Load player data
        if (data.LoadPlayer().scene == SceneManager.GetActiveScene().name && !data.LoadPlayer().loaded)
        {
            // Applied only when the save names this scene and loaded is false. Setting loaded to
            // true stops later Start calls from moving the player back, until DeathScene or
            // Menu.PlayGame clears it.
            Vector2 position = new Vector2(data.LoadPlayer().x, data.LoadPlayer().y);
            transform.position = position;
            data.SavePlayer(data.LoadPlayer().health, data.LoadPlayer().sword, data.LoadPlayer().scene, data.LoadPlayer().x, data.LoadPlayer().y, true, data.LoadPlayer().start);
        }

        //  Load health
        currentHealth = data.LoadPlayer().health;

        //  Health Bar
        healthbar.MaxHealth(maxHealth);
        // The bar's maximum is maxHealth, but its value comes from the save, so a damaged player
        // starts with a partly empty bar.
        healthbar.SetHealth(data.LoadPlayer().health);

        //  Load sword
        sword = data.LoadPlayer().sword;

        //  Sword Bar
        swordbar.MaxSword();
        // MaxSword fixes the bar at 0 to 5, and the saved charge then refills it.
        swordbar.SetSword(data.LoadPlayer().sword);

        // The null-conditional leaves enemy null when the scene has no EnemyController.
        enemy = FindObjectOfType<EnemyController>()?.GetComponent<CapsuleCollider2D>();

        // Every 0.6 s, RunSound plays a footstep only while the player moves on the floor layer.
        InvokeRepeating("RunSound", 0f, 0.6f);
    }

    void Update()
    {
        //  For cutscene
        Scene scene = SceneManager.GetActiveScene();
        // Once the player passes x = 252 in Snow_Forest, the rockBall becomes a dynamic body and
        // physics starts moving it.
        if(scene.name == "Snow_Forest" && transform.position.x >= 252)
        {
            GameObject.FindGameObjectWithTag("rockBall").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        }

        scene = SceneManager.GetActiveScene();
        // Contact with the rock sets health straight to zero and calls Die, whatever damage it
        // would otherwise take.
        if(scene.name == "Snow_Forest" && GameObject.FindGameObjectWithTag("rockBall").GetComponent<CircleCollider2D>().IsTouching(player) && currentHealth > 0)
        {
            currentHealth = 0;
            healthbar.SetHealth(currentHealth);
            Die();
        }

        //  Disables player movement if player is in menu
        horizontalwalk = Input.GetAxisRaw("Horizontal") * speed;

        if (!Menu.GamePaused)
        {
            // Speed drives the run animation. The raw axis is -1, 0 or 1 for keys, so with speed 5
            // this is 0 or 5.
            animation.SetFloat("Speed", Mathf.Abs(horizontalwalk));
        }

        //  Jump 
        if (Input.GetButtonDown("Jump") && !Menu.GamePaused && feet.IsTouchingLayers(floor))
        {
            // jump stays true until the feet leave the floor layer, and Move's jumpTime gate
            // limits the jump force to once per 0.5 s.
            jump = true;
            JumpAnim();
        }
        else if(!Input.GetButtonDown("Jump") && !Menu.GamePaused && !feet.IsTouchingLayers(floor))
        {
            jump = false;
        }

        //  Kal attack 
        if (Input.GetButtonDown("Fire1") && !Menu.GamePaused)
        {
            //  Cooldown
            if(Time.time > attackTime)
            {
                animation.SetTrigger("Attack");

                FindObjectOfType<AudioManager>().Play("KalSwordSlash1");

                //  Damage the enemies in range
                Collider2D[] hitEnemies = Physics2D.OverlapCircleAll(attackPoint.position, attackRange, enemyLayer);

                // Each collider hit adds one charge, so a swing that hits two enemies adds two.
                // For example, 4 + 2 = 6, which the 0 to 5 slider shows as full.
                foreach (Collider2D enemy in hitEnemies)
                {
                    //  increment the sword bar when an enemy is hit and update the UI
                    sword++;
                    swordbar.SetSword(sword);

                    enemy.GetComponent<EnemyController>().TakeDamage(attackDamage);
                }
                
                //the cooldown
                attackTime = Time.time + .5f;
            }
        }

        //  Kal attack 2
        if (Input.GetButtonDown("Fire2") && !Menu.GamePaused && sword >= 5)
        {
            //  reset the sword bar to 0 and update the UI
            sword = 0;
            // This attack spends the whole charge even when no enemy is in range, and it has no
            // attackTime cooldown.
            swordbar.SetSword(sword);

            animation.SetTrigger("Attack2");

            FindObjectOfType<AudioManager>().Play("KalSwordSlash2");

            //  Damage the enemies in range
            Collider2D[] hitEnemies = Physics2D.OverlapCircleAll(attackPoint.position, attackRange, enemyLayer);

            foreach (Collider2D enemy in hitEnemies)
            {
                // enemy take damage 
                enemy.GetComponent<EnemyController>().TakeDamage(attackDamage2);
            }
        }

        // Move runs from Update, so SmoothDamp eases with the frame's deltaTime.
        if (!Menu.GamePaused)
        {
            //  move 
            Move(horizontalwalk, false, jump);
        }
    }

    public void TakeDamage(int damage)
    {
        // Health can drop below zero; Die runs on the first hit that reaches zero or less.
        currentHealth -= damage;

        healthbar.SetHealth(currentHealth);

        animation.SetTrigger("Hit");

        FindObjectOfType<AudioManager>().Play("KalHit");

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        // A separate Animator on the object tagged Finish receives the Load trigger below.
        anim = GameObject.FindGameObjectWithTag("Finish").GetComponent<Animator>();

        Death dead = new Death();

        animation.SetTrigger("Death");

        GetComponent<Rigidbody2D>().simulated = false;
        GetComponent<BoxCollider2D>().enabled = false;
        // Disabling this script stops Update, but a coroutine started here keeps running, so the
        // death screen still loads after three seconds.
        this.enabled = false;

        anim.SetTrigger("Load");
        
        StartCoroutine(dead.LoadScene());
    }

    //  Attack damage area
    void OnDrawGizmosSelected()
    {
        if (attackPoint == null)
            return;

        Gizmos.DrawWireSphere(attackPoint.position, attackRange);
    }

    public void JumpAnim()
    {
        if (jump)
        {
            animation.SetTrigger("Jump");
        }
    }

    //  http://wiki.unity3d.com/index.php?title=2dPlatformerTutorial
    void Move(float move, bool crouch, bool jump)
    {
        m_Rigidbody2D = GetComponent<Rigidbody2D>();

        //  Flip character
        if (move > 0 && !m_FacingRight)
        {
            Flip();
        }
        //  Flip character
        else if (move < 0 && m_FacingRight)
        {
            Flip();
        }

        // The target horizontal speed is move * 0.2, so 5 gives 1 unit/s. The vertical velocity is
        // kept, so gravity and jumps are unaffected.
        Vector3 targetVelocity = new Vector2(move * .2f , m_Rigidbody2D.velocity.y);
        // SmoothDamp eases toward the target over about 0.05 s and carries its rate of change in
        // m_Velocity between calls.
        m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, m_MovementSmoothing);

        //  Player can jump
        if (jump && Time.time > jumpTime)
        {
            m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
            jumpTime = Time.time + .5f;
        }
    }

    public void Flip()
    {
        // m_FacingRight and the sign of localScale.x change together, so the stored direction
        // always matches the sprite.
        m_FacingRight = !m_FacingRight;

        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    void RunSound()
    {
        // Plays only while horizontal input is held and the feet touch the floor layer.
        if (horizontalwalk != 0 && feet.IsTouchingLayers(floor))
        {
            FindObjectOfType<AudioManager>().Play("KalRunGrass");
        }
    }

    public void LoadData()
    {
        // Unlike Start, this ignores loaded and leaves the save unchanged; it moves the player
        // only when the save names the active scene.
        if (data.LoadPlayer().scene == SceneManager.GetActiveScene().name)
        {
            Vector2 position = new Vector2(data.LoadPlayer().x, data.LoadPlayer().y);
            transform.position = position;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        //  Life potion
        if (collision.gameObject.tag == "Heal")
        {
            // Adds 100 with no cap at maxHealth; the bar can show no more than its maximum.
            currentHealth += 100;
            healthbar.SetHealth(currentHealth);
            Destroy(collision.gameObject);
        }
    }

    //  Dialogue display
    void OnCollisionStay2D(Collision2D collision)
    {
        Scene scene = SceneManager.GetActiveScene();
        if(scene.name == "Castle")
        {
            if(collision.gameObject.tag == "Door")
            {
                // In Castle, staying in contact with the Door shows the dialogue.
                dialogue.SetActive(true);
            }
            // Other contacts hide the dialogue only once the player no longer touches the door.
            else if (!player.IsTouching(GameObject.FindGameObjectWithTag("Door").GetComponent<Collider2D>()))
            {
                dialogue.SetActive(false);  
            }
        }
    }
}
