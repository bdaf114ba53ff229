/*
 * Holds plain x, y and z floats that can be serialized in place of Unity vectors. Create and Set
 * copy from a Vector3, and ToVector2 drops z.
 */
using UnityEngine;

/// <summary>
/// 可以序列化的向量
/// </summary>
public class VectorData
{
    public float x;
    public float y;
    public float z;

    public VectorData()
    {
    }

    /// <summary>
    /// z defaults to 0, so two-argument calls describe 2D values.
    /// </summary>
    public VectorData(float x, float y, float z = 0)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static VectorData Create(Vector3 v)
    {
        VectorData vd = new VectorData();
        vd.Set(v);
        return vd;
    }

    public void Set(Vector3 v)
    {
        x = v.x;
        y = v.y;
        z = v.z;
    }

    public Vector2 ToVector2()
    {
        return new Vector2(x, y);
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }
}
