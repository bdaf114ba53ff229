/*
 * Acts as a base for UI roots: finds a child node manager if none is assigned and routes its close
 * event to the overridable RClose; subclasses extend OnAwake instead of Awake.
 */
using UnityEngine;

public class UI_Root : MonoBehaviour
{

    public UI_NodeManager nm;
    private void Awake()
    {
        if (nm == null)
        {
            nm = GetComponentInChildren<UI_NodeManager>();
        }
        if (nm)
        {
            nm.E_OnClose += RClose;
        }

        OnAwake();
    }

    public virtual void OnAwake()
    {

    }

    public virtual void RClose()
    {

    }
}
