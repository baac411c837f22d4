/*
 * Describes one enemy wave: a message, which AI prefabs to spawn and how many of each, the spawn
 * points and a sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Wave
{
    public string msg;
    public List<WaveAi> Ai;
    public List<Transform> spawnPoints;
    public AudioClip sound;

    /// <summary>
    /// Each string is JSON for an XmlWaveAi naming a Resources path and a count. Entries that load
    /// the same prefab are merged, so two entries for one path with 3 and 2 give a single WaveAi of
    /// 5. Sound and spawn points stay unset.
    /// </summary>
    public Wave(string msg, string[] ai)
    {
        this.msg = msg;
        List<WaveAi> wa = new List<WaveAi>();
        foreach (string a in ai)
        {
            bool contains = false;
            foreach(WaveAi waveAi in wa)
            {
                if (waveAi.prefab == Resources.Load<GameObject>(JsonUtility.FromJson<XmlWaveAi>(a).prefab))
                {
                    waveAi.numberToSpawn += JsonUtility.FromJson<XmlWaveAi>(a).numberToSpawn;
                    contains = true;
                    break;
                }
            }
            if (!contains)
            {
                wa.Add(new WaveAi(Resources.Load<GameObject>(JsonUtility.FromJson<XmlWaveAi>(a).prefab), JsonUtility.FromJson<XmlWaveAi>(a).numberToSpawn));
            }
        }
        Ai = wa;
    }

    public Wave(string msg, List<WaveAi> ai, AudioClip s, List<Transform> spawns)
    {
        List<WaveAi> wa = new List<WaveAi>();
        foreach (WaveAi waveAi in ai)
        {
            wa.Add(new WaveAi((GameObject)Resources.Load(waveAi.prefab.name), waveAi.numberToSpawn));
        }
        sound = s;
        spawnPoints = spawns;
        Ai = wa;
        this.msg = msg;
    }
}
