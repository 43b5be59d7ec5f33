using UnityEngine;

public class BeePath : MonoBehaviour
{
    private float moveDelta;
    Vector3 lastPos = Vector3.zero;

    void Start()
    {
        // Moves along the iTween path named "Bee" over 25 seconds; the path must exist in the
        // scene.
        iTween.MoveTo(this.gameObject, iTween.Hash("path", iTweenPath.GetPath("Bee"), "time", 25f));
    }

    void Update()
    {
        Vector3 pos = transform.position - lastPos;
        // Dropping z keeps the heading in the x-y plane, so the bee turns only within that plane.
        pos = new Vector3(pos.x, pos.y, 0);

        // Slerp at six times deltaTime eases toward the travel direction instead of snapping each
        // frame; standing still keeps the heading.
        if (pos != Vector3.zero)
        {
            Quaternion rotation = Quaternion.Slerp(transform.rotation,
                Quaternion.LookRotation(pos.normalized, transform.up), Time.deltaTime * 6);

            transform.rotation = rotation;
        }
        lastPos = transform.position;
    }
}
