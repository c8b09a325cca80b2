/// <summary>
/// Holds prefabs assigned in the inspector for health rings, error markers, shadows, death and
/// healing particles and laser nodes. In Awake it registers itself as
/// ArManagerReferences.miscPrefabs so other code can reach them. Any instance that wakes later
/// replaces the one registered before it.
/// </summary>
public class ArMiscPrefabs : UnityEngine.MonoBehaviour {
    #region PUBLIC_MEMBERS
    public ArHealthRing healthRingPrefab;
    public UnityEngine.GameObject errorCrossPrefab;
    public UnityEngine.GameObject errorClockPrefab;
    public UnityEngine.GameObject shadowPrefab;
    public UnityEngine.ParticleSystem deathParticlePrefab;
    public UnityEngine.ParticleSystem deathstructibleParticlePrefab;
    public UnityEngine.ParticleSystem bossDeathParticlePrefab;
    public UnityEngine.ParticleSystem playerDeathParticlePrefab;
    public UnityEngine.ParticleSystem healingParticlePrefab;
    public UnityEngine.GameObject laserNode;
    #endregion PUBLIC_MEMBERS

    #region UNITY_CALLBACKS
    private void Awake() {
        ArManagerReferences.miscPrefabs = this;
    }
    #endregion UNITY_CALLBACKS
}
