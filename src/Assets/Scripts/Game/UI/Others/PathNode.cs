/*
 * A point on a path placed as a scene object; nodes link to neighbours through Last and Next,
 * which are serialized fields, and Create spawns one at a 2D position.
 */
using UnityEngine;

public class PathNode : MonoBehaviour
{
    public GameObject arrow;
    public TextMesh text;

    [SerializeField] private PathNode last;
    [SerializeField] private PathNode next;

    public bool canControl = true;
    public PathNode Last
    {
        get => last;
        set => last = value;
    }
    public PathNode Next
    {
        get => next;
        set => next = value;
    }



    private void Awake()
    {

    }

    public Vector2 GetPos()
    {
        return new Vector2(transform.position.x, transform.position.y);
    }


    /// <summary>
    /// The node keeps the z value its object was created with, so only x and y come from pos.
    /// </summary>
    public static PathNode Create(Vector2 pos)
    {
        PathNode pn = OBJ.Create("Tool/PathNode").GetComponent<PathNode>();
        pn.transform.position = new Vector3(pos.x, pos.y, pn.transform.position.z);
        return pn;
    }
}
