/*
 * Enemy legs that drive diagonally across the room. After each randomized delay, SetTargetPosition
 * picks an x sign and a z sign, biased by where the tank stands relative to the room mesh's
 * shortWidth and length, and sets a far target along that diagonal. Update turns the sprite and
 * chooses forward or backward walking from those signs. MoveTowardsTarget translates toward the
 * target on the floor plane.
 */
using UnityEngine;
using System.Collections;

public class ArTankLegs : ArEnemyLegs {
    private const float TARGET_LOOKAHEAD_RATIO = 100f;
    
    [HideInInspector] public ArRoomMesh mesh;

    private Vector3 face;
    private bool reverse;

    #region MonoBehaviour

    protected override void OnEnable() {
        mesh = FindObjectOfType(typeof(ArRoomMesh)) as ArRoomMesh;
        StartCoroutine(SetTargetPosition());
        reverse = false;
        base.OnEnable();
    }
    #endregion

    #region ArLegsAdvanced

    public override IEnumerator SetTargetPosition() {
        // Without a controller the coroutine ends and no new cycle is scheduled.
        if (controller != null) {
            float time = controller.retargetTimer + controller.retargetVariance * ArMath.NormalDistribution();
            yield return new WaitForSeconds(time);

            _startedMoving = true;
            Vector3 dir = Vector3.zero;

            if(controller.character.position.position.x < mesh.shortWidth) {
                // Left of -shortWidth the tank always heads +x. Otherwise it heads +x with a
                // chance equal to how far left it stands: with shortWidth 10 at x = 5, it needs
                // Random.value > 0.75, a 25% chance. At or right of shortWidth it always heads -x.
                if(controller.character.position.position.x < -mesh.shortWidth || Random.value > (controller.character.position.position.x+mesh.shortWidth)/(2*mesh.shortWidth)) { 
                    dir.x = 1;
                }
                else {
                    dir.x = -1;
                }
            }
            else {
                dir.x = -1;
            }

            // The same bias applies in z using length. Heading +z also multiplies x by
            // ArMath.backXDir.
            if(Random.value > (controller.character.position.position.z+mesh.length)/(2*mesh.length)) { 
                dir.z = 1;
                dir.x *= ArMath.backXDir;
            }
            else {
                dir.z = -1;
            }

            face = dir;

            // The 100-unit lookahead keeps the tank moving until the next retarget.
            target = controller.character.position.position + dir * TARGET_LOOKAHEAD_RATIO;

            StartCoroutine(SetTargetPosition());
        }
    }
        #endregion ArLegsAdvanced
    /// <summary>
    /// reverse is true when heading +z, which selects MOVE_BACKWARDS. Before the first retarget,
    /// face is zero and matches no branch.
    /// </summary>
    protected override void Update() {
        if (face.x > 0 && face.z > 0) {
            boneAnimation.FaceDirection(new Vector3(-1, 0, 0));
            reverse = true;
        }
        else if (face.x > 0 && face.z < 0) {
            boneAnimation.FaceDirection(new Vector3(1, 0, 0));
            reverse = false;
        }
        else if (face.x < 0 && face.z > 0) {
            boneAnimation.FaceDirection(new Vector3(1, 0, 0));
            reverse = true;
        }
        else if (face.x < 0 && face.z < 0) {
            boneAnimation.FaceDirection(new Vector3(-1, 0, 0));
            reverse = false;
        }
    }

    public override void MoveTowardsTarget(Vector3 targetPos) {
        if (_startedMoving && Vector3.Distance(controller.character.position.position, targetPos) > controller.closeEnough) {
            if (!boneAnimation.AnimationPlaying(MOVE_REGULAR) && !reverse) {
                boneAnimation.PlayAnimation(MOVE_REGULAR, false);
            }
            else if (!boneAnimation.AnimationPlaying(MOVE_BACKWARDS) && reverse) {
                boneAnimation.PlayAnimation(MOVE_BACKWARDS, false);
            }

            _direction = (targetPos - controller.character.position.position).normalized;
            _direction.y = 0f;
            _direction.Normalize();
            controller.character.position.Translate(_direction * controller.speed * controller.character.GetSpeedModifier() * Time.deltaTime);
        }
    }
}
