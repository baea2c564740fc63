/*
 * Runs a soldier zombie's melee attack. MeleeAttack reads the range, the attack rate and the
 * damage from string parameters, then turns on a per-frame loop. Each frame, Update reads the
 * player position from the ZombieVision triggers and turns the zombie toward it. While the player
 * stays in range, it fires the Damage and DamageWithPosition signals at the set rate. The attack
 * ends with EndAnimation once no vision sees the player or the player moves out of range. For the
 * whole attack the zombie is held at the position it had when the attack began.
 */
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
public class SoldierAttack : UniversalAttack
{
    [Inject] private Damage _damage;
    [Inject] private DamageWithPosition _damageWithPosition;
    [SerializeField] private ZombieVision[] _visions;
    [SerializeField] private AudioClip _attackSound;

    private CharacterController _character;
    private bool _isNowAttack;
        
    private Vector3 _moveDirection = Vector3.zero;
    private float _attackDistance;
    private float _attackTimeDelay;
    private int _attackDamage;
    private float _timeForNextAttack;
    private Vector3 _startPositionZombie;
        
    /// <summary>
    /// parameters[0] is the range, [1] is attacks per second (inverted into a delay), and [2] is
    /// the damage, floored to an int. For example, "2", "0.5", "7.9" gives range 2, a delay of 2 s
    /// and damage 7. The first hit comes no sooner than one delay after this call.
    /// </summary>
    public override void MeleeAttack(string[] parameters)
    {
        if (_isStop)
            return;
            
        // Called directly so the CharacterController is cached even if Unity has not yet run
        // Start.
        Start();
        _startPositionZombie = transform.position;
        _attackDistance = float.Parse(parameters[0]);
        _attackTimeDelay = 1f / float.Parse(parameters[1]);
        _attackDamage = (int) Mathf.Floor(float.Parse(parameters[2]));
        _isNowAttack = true;
        _timeForNextAttack = Time.time + _attackTimeDelay;
    }

    private void Update()
    {
        if (_isPause || !_isNowAttack || _isStop)
            return;
            
        var isPlayerFound = CheckForPlayer(out _moveDirection);
        if (isPlayerFound)
            LookAtPlayer();
            
        var distance = (_moveDirection - transform.position).magnitude;

        // Adds a 0.15 tolerance to the range, so with range 2 the attack ends only once the player
        // is more than 2.15 away.
        if (!isPlayerFound|| distance > _attackDistance + 0.15f && isPlayerFound)
        {
            Debug.Log("end attack");
            _isNowAttack = false;
            EndAnimation();
            return;
        }

        // A hit fires only after the scheduled time has passed, and the next hit is then scheduled
        // one delay ahead. With rate 0.5 that is one hit every 2 seconds.
        if (Time.time > _timeForNextAttack)
        {
            _damage.Fire("Spider", _attackDamage);
            _damageWithPosition.Fire("Spider", _attackDamage, this.transform.position);
            PlaySound(_attackSound);
            _timeForNextAttack = Time.time + _attackTimeDelay;
        }
    }

    private void LookAtPlayer()
    {
        transform.LookAt(new Vector3(_moveDirection.x, transform.position.y, _moveDirection.z));
        // Resets the position after rotating, which pins the zombie in place for the whole attack.
        transform.position = _startPositionZombie;
    }

    /// <summary>
    /// Returns the first vision in array order whose flag is set. When none is, it returns false
    /// with negativeInfinity as the position.
    /// </summary>
    private bool CheckForPlayer(out Vector3 position)
    {
        for (int i = 0; i < _visions.Length; i++)
        {
            if (_visions[i].PlayerPos.IsPlayerFound)
            {
                position = _visions[i].PlayerPos.Coords;
                return true;
            }
        }

        position = Vector3.negativeInfinity;
        return false;
    }
        
    private void Start()
    {
        if (_character == null)
        {
            _character = GetComponent<CharacterController>();
        }
    }
}
}
