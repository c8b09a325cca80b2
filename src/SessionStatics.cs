/*
 * A static dictionary that maps long keys to records of an enemy prefab, a module and the damage
 * dealt.
 */
using System.Collections.Generic;

public static class SessionStatics
{
    /// <summary>
    /// Not created here; it stays null until some code assigns a dictionary.
    /// </summary>
    public static Dictionary<long, EnemyDefinition> enemyFavorDict;
    
    public class EnemyDefinition
    {
        public ArEnemyController enemyPrefab;
        public ArModule module;
        public float damageDealt;

        /// <summary>
        /// Gives a record with no prefab, no module and 0 damage.
        /// </summary>
        public EnemyDefinition()
        {
            enemyPrefab = null;
            module = null;
            damageDealt = 0;
        }

        public EnemyDefinition(ArEnemyController prefab, ArModule module, float damage)
        {
            this.enemyPrefab = prefab;
            this.module = module;
            this.damageDealt = damage;
        }
    }
}
