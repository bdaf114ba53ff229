/*
 * Lazily creates one PhysicsMaterial2DManager from "Tool/PhysicsMaterial2DManager" and hands out
 * its two inspector-assigned 2D physics materials.
 */
using UnityEngine;

public class PhysicsMaterial2DManager : MonoBehaviour
{
    private static PhysicsMaterial2DManager instance;

    public PhysicsMaterial2D roleUnit;
    public PhysicsMaterial2D friction;

    public static PhysicsMaterial2DManager GetInstance()
    {
        if (!instance)
        {
            instance = OBJ.Create("Tool/PhysicsMaterial2DManager").GetComponent<PhysicsMaterial2DManager>();
            // Kept across scene loads so later calls reuse this same object.
            DontDestroyOnLoad(instance.gameObject);
        }

        return instance;
    }
}
