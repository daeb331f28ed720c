/*
 * Base for units with BigInteger HP and attack. Damage that brings HP to zero or below calls the
 * overridable Die.
 */
using UnityEngine;
using BigIntegerLibrary;
public class Unit : MonoBehaviour
{
    public BigInteger _maxHp;
    public BigInteger _hp;

    public BigInteger _attackDamage;
    
    public UnitMonitor _monitor;

    public virtual BigInteger GetNormalAttackDamage()
    {
        return _attackDamage;
    }

    public virtual void TakeNormalDamange(BigInteger damange)
    {
        // A dead unit ignores further hits, so Die runs once per death.
        if (_hp <= 0) return;

        _hp -= damange;
        if (_hp <= 0)
        {
            Die();
        }
    }

    public virtual void Die()
    {

    }
}
