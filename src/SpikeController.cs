using UnityEngine;

public class SpikeController : MonoBehaviour
{
    public float attackRange = 2f;
    /// <summary>
    /// 100 damage is dealt every 0.5 seconds while the player stays in range.
    /// </summary>
    int attackDamage = 100;

    public BoxCollider2D player;
    public LayerMask playerLayer;
    public Transform attackPoint;

    void Start()
    {
        //  call the attack method after a spefied time and at a certain period
        InvokeRepeating("Attack", 0f, .5f);
    }

    void Attack()
    {
        Collider2D[] hitPlayers = Physics2D.OverlapCircleAll(attackPoint.position, attackRange, playerLayer);

        foreach (Collider2D player in hitPlayers)
        {
            //  Damage the player
            player.GetComponent<PlayerMovement>().TakeDamage(attackDamage);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (attackPoint == null)
            return;

        Gizmos.DrawWireSphere(attackPoint.position, attackRange);
    }
}
