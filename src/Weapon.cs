/*
 * Holds one weapon's name, rank, damage, speed, cooldown and three modifier values as public
 * fields, set by the constructor with no validation.
 */
using UnityEngine;

public class Weapon {
    public string name;
    public int rank;
    public int dmg;
    public int spd;
    public int cdn;
    public int mod1;
    public int mod2;
    public int mod3;

    public Weapon(string name, int rank, int dmg, int spd, int cdn, int mod1, int mod2, int mod3)
    {
        this.name = name;
        this.rank = rank;
        this.dmg = dmg;
        this.spd = spd;
        this.cdn = cdn;
        this.mod1 = mod1;
        this.mod2 = mod2;
        this.mod3 = mod3;
    }
}
