// Stand-in for the iTween animation kit: a plain replacement so the game's scripts run outside the
// engine. MoveTo with "path" and "time" moves the object through the path's points over that time.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3[] path;
    private float duration;
    private float elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.path = (Vector3[])args["path"];
        tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.transform.position = tween.path[0];
    }

    // Even time per leg of the path.
    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        int legs = path.Length - 1;
        if (legs <= 0)
        {
            Destroy(this);
            return;
        }
        float along = t * legs;
        int leg = Mathf.Min((int)along, legs - 1);
        transform.position = Vector3.Lerp(path[leg], path[leg + 1], along - leg);
        if (t >= 1f)
        {
            Destroy(this);
        }
    }
}

/// <summary>A named path of points, found by name.</summary>
public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    public static Vector3[] GetPath(string requestedName)
    {
        foreach (iTweenPath p in FindObjectsOfType<iTweenPath>())
        {
            if (p.pathName == requestedName)
            {
                return p.nodes.ToArray();
            }
        }
        Debug.Log("No path with that name exists! Are you sure you wrote it correctly?");
        return null;
    }
}
