/*
 * Runs one drone ally. It spawns a body and legs from prefabs, hangs the body on the legs'
 * BodyAnchor bone, and adds the drone to the current room once one exists. Each frame, Update
 * keeps a target through FindTarget. When the character may act, the legs walk toward a point near
 * that target while the body acts at the target's position. setModule loads a weapon module and
 * derives uses, cooldown, damage and attack time from it. Die unregisters the drone and destroys
 * all three objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ArCharacter))]
[RequireComponent(typeof(ArPosition))]
[RequireComponent(typeof(ArShadow))]
public class ArDroneController : MonoBehaviour {

    private static readonly Vector3 BODY_OFFSET_FROM_LEGS = new Vector3(0, 0, -.100f);

    public ArDroneLegs legsPrefab;
    public ArShadow shadow;
    public ArDroneBody bodyPrefab;
    public ArPosition playerPos;

    [HideInInspector]
    public ArCharacter character; //the field containing drone's basic data.
    [HideInInspector]
    public ArPosition target; //the selected target to focus on
    [HideInInspector]
    public ArDroneLegs droneLegs; //this unit's legs
    [HideInInspector]
    public ArDroneBody droneBody; //this unit's body
    [HideInInspector]
    public int usesBeforeCoolDown = 1; //numnber of shots the drone gets before cooling down
    [HideInInspector]
    public float damage = 1; //the damage the drone does.
    [HideInInspector]
    public float coolDown = 1; //the time between attacks this drone does in seconds
    [HideInInspector]
    public float attackTimer = 1; //how long the base attack animation takes
    [HideInInspector]
    public float speed = 7;	//how fast the drone moves.
    [HideInInspector]
    public float retargetTimer = 1.75f;
    [HideInInspector]
    public float retargetVariance = 0.75f;

    const float DRONE_FIGHT_SPEED = 6;
    const float DRONE_FLEE_SPEED = 4;
    const float DRONE_USE_SPEED = 0.4f;

    private ArModule _module;
    public ArModule module { get { return _module; } set { _module = value; } }

    public float bodyOther1;
    public float bodyOther2;
    public float bodyOther3;
    public float legsOther1;
    public float legsOther2;
    public float legsOther3;
    public float legsOther4;

    /// <summary>
    /// Reads target directly, so callers check target for null first, as
    /// ArDroneLegs.SetTargetPosition does.
    /// </summary>
    public Vector3 targetPosition { get { return target.position; } }

    public float size = 0.25f;
    public float shadowScale;

    void Awake() {
        character = GetComponent<ArCharacter>();

        // The body is created before FindTarget runs, since FindTarget reads the body's weapon and
        // bone animation. At this point playerPos holds only its inspector value; Start replaces
        // it with the ArPosition of the Player-tagged object.
        droneBody = GameObject.Instantiate(bodyPrefab, transform.position, Quaternion.identity) as ArDroneBody;
        droneBody.SetParent(this);

        droneLegs = GameObject.Instantiate(legsPrefab, transform.position, Quaternion.identity) as ArDroneLegs;
        droneLegs.SetParent(this);

        shadow = GetComponent<ArShadow>();

        FindTarget();
    }

    void OnEnable() {
        // Runs after Awake, so both parts already exist. The shadow takes the larger of the two
        // parts' scales, and Start then overwrites it with size.
        if (droneBody.shadowBodyScale > droneLegs.shadowLegsScale) {
            shadowScale = droneBody.shadowBodyScale;
        }
        else {
            shadowScale = droneLegs.shadowLegsScale;
        }
        this.GetComponent<ArShadow>().SetScale(shadowScale);
    }

    void Start() {
        shadow.SetScale(size);
        var legsMech = droneLegs.GetComponent<global::SmoothMoves.BoneAnimation>();
        Transform t = legsMech.GetBoneTransform("BodyAnchor");

        Transform br = droneBody.transform;
        // Parenting the body to the legs' BodyAnchor bone makes it follow the legs' animation,
        // with BODY_OFFSET_FROM_LEGS as its local offset.
        br.parent = t;
        br.transform.localPosition = BODY_OFFSET_FROM_LEGS;

        var boneAnim = droneLegs.GetComponent<ArBoneAnimation>();
        boneAnim.childTransforms.Add(droneBody.transform);

        var brMech = droneBody.GetComponent<global::SmoothMoves.BoneAnimation>();
        character.StatusBoneInitialize(brMech);

        playerPos = GameObject.FindGameObjectWithTag("Player").GetComponent<ArPosition>();

        StartCoroutine(AddWhenReady());
    }

    /// <summary>
    /// Registration waits because the floor manager may have no current room yet when the drone
    /// starts. It checks at each frame end and adds the position once; it is not re-added when the
    /// room changes.
    /// </summary>
    IEnumerator AddWhenReady() {
        while (ArManagerReferences.floorManager.currRoom == null) {
            yield return new WaitForEndOfFrame();
        }
        ArManagerReferences.floorManager.currRoom.gameRoom.contents.Add(character.position);
    }

    public void Die() {
        
        if (ArManagerReferences.floorManager.currRoom!= null) {
            ArManagerReferences.floorManager.currRoom.gameRoom.contents.Remove(character.position);
        }
        
        GameObject.Destroy(droneBody.gameObject);
        GameObject.Destroy(droneLegs.gameObject);
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// While the body's weapon has uses left, this picks the nearest enemy at fight speed 6;
    /// otherwise it picks the player at flee speed 4. With no enemy found, or with playerOnly set,
    /// it falls back to the player. Whenever the chosen target is not null, the body turns toward
    /// the vector from the drone to it.
    /// </summary>
    public void FindTarget(bool playerOnly = false) {
        Vector3 direction;
        if (droneBody.weapon.usesRemaining > 0) {
            target = ArUtil.NearestEnemy(this.transform.position);
            if (target != null) {
                direction = target.position - character.position.position;
                Vector3.Normalize(direction);
                droneBody.boneAnimation.FaceDirection(direction);
            }
            speed = DRONE_FIGHT_SPEED;
        }
        else {
            target = playerPos;
            if (target != null) {
                direction = target.position - character.position.position;
                Vector3.Normalize(direction);
                droneBody.boneAnimation.FaceDirection(direction);
            }
            speed = DRONE_FLEE_SPEED;
        }
        if (target == null) {
            target = playerPos;
            if (target != null) {
                direction = target.position - character.position.position;
                Vector3.Normalize(direction);
                droneBody.boneAnimation.FaceDirection(direction);
            }
            speed = DRONE_FLEE_SPEED;
        }
        if (playerOnly) {
            target = playerPos;
            if (target != null) {
                direction = target.position - character.position.position;
                Vector3.Normalize(direction);
                droneBody.boneAnimation.FaceDirection(direction);
            }
            speed = DRONE_FLEE_SPEED;
        }
    }

    /// <summary>
    /// module and toSet are the same object, so a DRONE module is switched to BULLET in place.
    /// attackTimer always starts from the DRONE base attack time and drops 0.4 s per use: with 3
    /// uses it is that base time minus 1.2 s.
    /// </summary>
    public void setModule(ArModule toSet) {
        module = toSet;
        droneBody.weapon = toSet;
        usesBeforeCoolDown = (int)module.uses;
        coolDown = module.cooldown;
        damage = module.damage;
        if (toSet.moduleType == ArModule.Type.DRONE) {
            module.moduleType = ArModule.Type.BULLET;
        }
        attackTimer = ArModuleData.ModuleStats.getBaseAttackTime(ArModule.Type.DRONE) - DRONE_USE_SPEED * usesBeforeCoolDown;
    }

    void Update() {
        // While the drone follows the player, FindTarget runs every frame, so the drone switches
        // to an enemy as soon as one is found and it has uses left.
        if ( target == null || target == playerPos ) {
            FindTarget();
        }
        if(character.CanIAct()){
            droneLegs.Move();
            droneBody.Act(target.position);
        }
    }
}
