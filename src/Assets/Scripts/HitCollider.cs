/*
 * Damages a fighter the trigger touches while the owner is attacking, and charges the owner's
 * ultra counter.
 */
using UnityEngine;

public class HitCollider : MonoBehaviour
{
    public string attack_name;
    public float damage;
    public float charge;
    public Fighter owner;

    private void OnTriggerEnter(Collider other)
    {
        Fighter opponent = other.gameObject.GetComponentInParent<Fighter>();
        if ( opponent!= null && opponent!= owner && owner.isAttacking())
        {
            opponent.hurt(damage);
            // Charge is added even when an invulnerable target ignores the damage.
            owner.charge(charge);
            Debug.Log("hit" + opponent);
        }
    }
}
