using UnityEngine;

public class HitCollider : MonoBehaviour
{
    public string attack_name;
    public float damage;
    public float charge;
    public Fighter owner;

    private void OnTriggerEnter(Collider other)
    {
        Fighter oppennt = other.gameObject.GetComponentInParent<Fighter>();
        if ( oppennt!= null && oppennt!= owner && owner.isAttacking())
        {
            oppennt.hurt(damage);
            owner.charge(charge);
            Debug.Log("hit" + oppennt);
        }
    }
}
