using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jallara.Utilities;

/// <summary>
/// Builds the endless level: chunks stacked upward from this object, the tutorial chunk first when
/// asked, then the chunk prefabs in turn, over and over. The camera asks for the next chunk as it
/// rises.
/// </summary>
public class LevelGenManager : SingletonBehaviour<LevelGenManager>
{
    public LevelChunk tutorialChunk;
    public List<LevelChunk> chunkPrefabs = new List<LevelChunk>();
    public int startChunks = 3;
    /// <summary>
    /// The next chunk loads once the camera is within this distance of the top of the stack.
    /// </summary>
    public float loadDistance = 8f;

    List<LevelChunk> chunks = new List<LevelChunk>();
    int prefabsUsed;
    float nextChunkHeight;

    public static List<LevelChunk> AllLevelChunks
    {
        get { return Instance.chunks; }
    }

    /// <summary>
    /// One chunk a frame; the first chunk's goal becomes the start goal.
    /// </summary>
    public static IEnumerator iCreateNewLevel(bool _tutorial)
    {
        Instance.nextChunkHeight = Instance.transform.position.y;
        Instance.prefabsUsed = 0;
        for (int i = 0; i < Instance.startChunks; i++)
        {
            Instance.AddChunk(i == 0 && _tutorial ? Instance.tutorialChunk : Instance.NextChunk());
            yield return null;
        }
        GameManager.startGoal = Instance.chunks[0].goal;
    }

    public static void LoadNextChunk()
    {
        Instance.AddChunk(Instance.NextChunk());
    }

    /// <summary>
    /// The index of the newest chunk.
    /// </summary>
    public static int GetChunkIndex()
    {
        return Instance.chunks.Count - 1;
    }

    public static float GetNextLevelChunkOffset()
    {
        return Instance.nextChunkHeight - Instance.loadDistance;
    }

    public static void Reset()
    {
        foreach (LevelChunk lc in Instance.chunks)
        {
            if (lc != null)
            {
                Destroy(lc.gameObject);
            }
        }
        Instance.chunks.Clear();
    }

    LevelChunk NextChunk()
    {
        return chunkPrefabs[prefabsUsed++ % chunkPrefabs.Count];
    }

    void AddChunk(LevelChunk _prefab)
    {
        LevelChunk chunk = Instantiate(_prefab, new Vector3(transform.position.x, nextChunkHeight, 0f), Quaternion.identity);
        chunks.Add(chunk);
        nextChunkHeight += chunk.height;
    }
}
