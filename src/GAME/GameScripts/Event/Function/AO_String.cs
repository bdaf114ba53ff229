/*
 * Joins two strings by the chosen value: "+" appends str2, "-" puts it in front, and any other
 * value returns str unchanged.
 */
using UnityEngine;

public class AO_String : EnumValue
{
    public AO_String()
    {
        valueArray = new string[] { "+", "-" };
        value = "+";
    }

    public string Get(string str, string str2)
    {
        if (this.value == "+")
        {
            return str + str2;
        }
        else if (this.value == "-")
        {
            return str2 + str;
        }
        return str;
    }
}
