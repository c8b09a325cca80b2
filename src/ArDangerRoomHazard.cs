/*
 * Drives a hazard that chases a target across the floor plane and drops meteor attacks at its own
 * position. Awake builds a meteor weapon module and picks the target, preferring an object tagged
 * TimeWhale over the Player. Update finds the target again if it is lost, moves while not firing,
 * and starts a volley whenever firing is allowed. Each volley is a coroutine that holds the hazard
 * still for one second, attacks, and then blocks the next volley for another 2.5 seconds through
 * the two shared flags.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(ArHazard))]
public class ArDangerRoomHazard : MonoBehaviour {
    private const float TIME_BETWEEN_STOPS = 1f;
    private const float COOL_BETWEEN_METEORS = 2.5f;
    private const float SPEED = .25f;
    private const float TOP_SPEED = 1.15f;

    private ArPosition _target;
    private ArPosition _position;
    private ArModule _weapon;
    private bool _canFire;
    private bool _isFiring;
    private ArAttacker _attackGenerator;

    #region MonoBehaviour

    private void FindTarget() {
        GameObject timeWhale = GameObject.FindGameObjectWithTag("TimeWhale");
        if (timeWhale != null) {
            _target = timeWhale.GetComponent<ArPosition>();
        }
        else {
            _target = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>();
        }
    }

    private void Awake() {
        _weapon = new ArModule(true);
        _position = GetComponent<ArPosition>();
        _attackGenerator = GetComponent<ArAttacker>();
        FindTarget();
        _weapon.moduleType = ArModule.Type.METEOR;
        _canFire = true;
        _isFiring = false;
    }

    private void Fire(Vector3 targetPosition) {
        // The flags are toggled, not set. Fire is only reached while _canFire is true and
        // _isFiring is false, so these toggles make them false and true, and AttackSequence
        // toggles each back in turn.
        _canFire = !_canFire;
        _isFiring = !_isFiring;

        StartCoroutine(AttackSequence());
    }

    private IEnumerator AttackSequence() {
        yield return new WaitForSeconds(TIME_BETWEEN_STOPS);
        
        _attackGenerator.Attack(_position.position, _position.position, _weapon, ArTypes.Layers.ATTACK_TARGET_ALL, 1, true, 1, false);

        _isFiring = !_isFiring;

        yield return new WaitForSeconds(COOL_BETWEEN_METEORS);

        _canFire = !_canFire;
    }


    private void Move() {
        Vector3 toTarget = _target.position - _position.position;
        toTarget.y = 0f;
        toTarget = Vector3.Normalize(toTarget);
        // Speed is proportional to distance: at 8 units away with deltaTime 0.02, the step is 8 ×
        // 0.25 × 0.02 = 0.04 units. The clamp limits a single step to 1.15 units.
        _position.position += Vector3.ClampMagnitude(Vector3.Distance(_target.position, _position.position) * SPEED * toTarget * Time.deltaTime, TOP_SPEED);
    }

    #endregion

    private void Update() {
        if(_target == null) {
            FindTarget();
        }
        if(!_isFiring) {
            Move();
        }
        if (_canFire) {
            Fire(_target.position);
        }
    }
}
