/*
 * Zeroes the alpha of us's colour at init, keeping its RGB, when us exists.
 */
using UnityEngine;

[Info(Name = "隐藏")]
public class SK_Hide : Skill
{
    protected override void OnInit()
    {
        base.OnInit();
        if (us)
        {
            Color color = us.GetColor();
            color.a = 0;
            us.SetColor(color);
        }
    }
}
