// Stand-in for the asset streamer that loads a level's areas in the background: a plain replacement
// so the game's scripts run outside the engine. It loads one area a frame and, when all are in,
// sends AssetStreamerLoaded to the scene's objects.
using UnityEngine;

public class AssetStreamerManager : MonoBehaviour
{
    public int areas = 4;
    private int loaded;

    public float Progress()
    {
        return areas > 0 ? (float)loaded / areas : 1f;
    }

    private void Update()
    {
        if (loaded >= areas)
        {
            return;
        }
        loaded++;
        if (loaded == areas)
        {
            foreach (GameObject go in FindObjectsOfType<GameObject>())
            {
                go.SendMessage("AssetStreamerLoaded", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
