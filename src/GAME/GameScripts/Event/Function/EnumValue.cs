/*
 * Holds the allowed option strings and the one currently chosen.
 */
using UnityEngine;

public class EnumValue
{
    public string[] valueArray;
    public string value;
}
