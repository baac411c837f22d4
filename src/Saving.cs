/*
 * Holds single-player save state. Save is a scene component that exposes the live values through
 * Instance and removes itself when the single-player menu scene loads. XmlSaveData mirrors those
 * fields in an XML-serializable form, where loadout becomes ints and the waves become a string.
 * XmlSaveWavesContainer, XmlSaveWaves and XmlWaveAi describe waves as plain messages, strings and
 * counts.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Save : MonoBehaviour
{
    public static Save Instance;

    public string levelName;
    public string spGameMode;
    public string enemyType;
    public DateTime saveTime;
    public double spanTime;

    //Settings/Extra
    public int maxAi;
    public int kills;

    //Weapons
    public List<Weapon> loadout;

    //Nade count
    public int nadeCount;

    //Gun ones ammo count
    public int gunOneBullets;
    public int gunOneClips;

    //Gun two ammo count
    public int gunTwoBullets;
    public int gunTwoClips;

    public Vector3 playerPos;
    public int playerHealth;
    public int upgradePoints;

    public int currentWave;
    public XmlSaveWavesContainer waves;

    //Collectible objects
    public int numberOfCollectibleObjectsToSpawn;
    public int remainingObjects;

    //Time match
    public int matchTimeInSeconds;

    //Kill the ai
    public int aiToKill;
    public int killRemain;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Destroys only this component, not its GameObject, when the scene named "Singleplayer menu"
    /// is the active one.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        if (SceneManager.GetActiveScene().name == "Singleplayer menu")
        {
            Destroy(this);
        }
    }
}

[Serializable]
public class XmlSaveData
{
    [XmlAttribute("Level name")]
    public string levelName;

    [XmlAttribute("Game mode")]
    public string spGameMode;

    [XmlAttribute("Enemy type")]
    public string enemyType;

    [XmlAttribute("Save time")]
    public DateTime saveTime;

    [XmlAttribute("Span time")]
    public double spanTime;

    [XmlAttribute("Max ai")]
    public int maxAi;

    [XmlAttribute("Kills")]
    public int kills;

    [XmlAttribute("Loadout")]
    public int[] loadout;

    [XmlAttribute("Nade count")]
    public int nadeCount;

    [XmlAttribute("Gun one bullets")]
    public int gunOneBullets;

    [XmlAttribute("Gun one clips")]
    public int gunOneClips;

    [XmlAttribute("Gun two bullets")]
    public int gunTwoBullets;

    [XmlAttribute("Gun two clips")]
    public int gunTwoClips;

    /// <summary>
    /// pos carries the position as a float array attribute. playerPos has no XmlAttribute, so an
    /// XmlSerializer writes it as an element instead.
    /// </summary>
    [XmlAttribute("Player pos")]
    public float[] pos;
    public Vector3 playerPos;

    [XmlAttribute("Player health")]
    public int playerHealth;

    [XmlAttribute("Upgrade points")]
    public int upgradePoints;

    [XmlAttribute("Current wave")]
    public int currentWave;

    [XmlAttribute("Waves")]
    public string waves;

    //Collectible objects
    [XmlAttribute("Number of collectible objects to spawn")]
    public int numberOfCollectibleObjectsToSpawn;

    [XmlAttribute("Remaining objects")]
    public int remainingObjects;

    //Time match
    [XmlAttribute("Match time in seconds")]
    public int matchTimeInSeconds;

    //Kill the ai
    [XmlAttribute("Ai to kill")]
    public int aiToKill;

    [XmlAttribute("Kills remaining")]
    public int killRemain;
}

[Serializable]
public class XmlSaveWavesContainer
{
    public XmlSaveWaves[] xsw;

    /// <summary>
    /// Parameterless constructors here and below are what XmlSerializer needs to create these types
    /// when reading.
    /// </summary>
    public XmlSaveWavesContainer()
    {
    }

    public XmlSaveWavesContainer(XmlSaveWaves[] xsw)
    {
        this.xsw = xsw;
    }
}

[Serializable]
public class XmlSaveWaves
{
    public string msg;

    public string[] Ai;


    public XmlSaveWaves()
    {
    }

    public XmlSaveWaves(string msg, string[] ai)
    {
        this.msg = msg;
        Ai = ai;
    }
}

[Serializable]
public class XmlWaveAi
{
    /// <summary>
    /// Prefab name and remaining spawn count of one zombie type, the same pair the live waves
    /// track.
    /// </summary>
    public string prefab;
    public int numberToSpawn;

    public XmlWaveAi()
    {
    }

    public XmlWaveAi(string prefab, int numberToSpawn)
    {
        this.prefab = prefab;
        this.numberToSpawn = numberToSpawn;
    }
}
