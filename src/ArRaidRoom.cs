/*
 * Runs a raid as repeated enemy waves in one combat room. When the last enemy leaves the list, the
 * room either starts another round, raising session depth on alternate rounds, or, after the set
 * number of rounds, raises room-cleared and spawns a reward chest scaled by depth and round count.
 * GenerateEnemies advances the round and sets the wave difficulty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ArRaidRoom : ArCombatRoom
{    
    public int rounds;
    private int _currRounds;
    public ArRaidChest chestPrefab;

    public int forceDepth;

    public override void Awake()
    {
        // Values outside 1 to 15 leave the session depth unchanged.
        if (forceDepth > 0 && forceDepth <= 15)
        {
            ArWhiteBoard.session.depth = forceDepth;
        }

        rounds = ArWhiteBoard.raidRounds;
        base.Awake();
    }

    public void Start()
    {
        _currRounds = 0;
    }

    public override void UpdateEnemyList(GameObject enemy)
    {
        // The loop walks backwards so that RemoveAt does not skip entries. Null entries are
        // dropped as well.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            if (enemies[i] == enemy || enemies[i] == null)
            {
                enemies.RemoveAt(i);
            }
        }
        if (enemies.Count == 0)
        {
            if (_currRounds < rounds)
            {
                // This check happens before GenerateEnemies increments the round, so depth rises
                // before rounds 1, 3, 5 and so on.
                if ((_currRounds % 2) == 0)
                {
                    ArWhiteBoard.session.depth++;
                }
                GenerateEnemies(gameRoom.contents);
            }
            else
            {
                ArEventManager.Combat.OnRoomCleared(this);
                ArRaidChest chest = Instantiate(chestPrefab) as ArRaidChest;
                chest.SetStats(ArWhiteBoard.session.depth, rounds);
            }
        }
    }

    public override void SpawnAmbush(List<GameObject> enemiesToSpawn)
    {
        // Rounds 0, 3, 6 and 9 add a miniboss. Round 10 is not a multiple of 3, so it reaches the
        // else branch, which sets superMiniboss only while that miniboss is generated.
        if ((_currRounds % 3) == 0)
        {
            addMiniboss(enemiesToSpawn);  
        }
        else if (_currRounds == 10)
        {
            gameRoom.data.superMiniboss = true;
            addMiniboss(enemiesToSpawn);
            gameRoom.data.superMiniboss = false;
        }
        base.SpawnAmbush(enemiesToSpawn);
    }

    private void addMiniboss(List<GameObject> enemiesToSpawn)
    {
        GameObject miniboss = GenerateMiniboss(gameRoom.contents);
        enemiesToSpawn.Add(miniboss);
    }

    public override void GenerateEnemies(List<ArPosition> contents)
    {
        _currRounds++;
        ArWhiteBoard.session.maxRaidRound = _currRounds;

        // Rounds 1 to 3 give difficulty 0, rounds 4 to 6 give 1, and round 7 onward gives 2.
        ArEventManager.Population.OnAmbushDifficulty((ArCombatDifficulty)Mathf.Min(((_currRounds - 1) / 3), 2));
        if (ArEventManager.Raid.OnRaidRoundChange != null)
        {
            ArEventManager.Raid.OnRaidRoundChange(_currRounds);
        }
    }


}
