/*
 * Holds a 2D body type and a gravity value as editable unit data.
 */
using UnityEngine;

public class RigidbodyData
{
    [Info(Name = "类型")]
    public RigidbodyType2D type;
    [Info(Name = "重力")]
    public double gravity;
}
