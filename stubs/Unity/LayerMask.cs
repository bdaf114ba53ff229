// Unity 替身 (stand-in): not the real engine.
using System;

namespace UnityEngine
{
    /// <summary>层名是固定的一张表：Unity 自带的层，加上 src/ 用到的 Player、PlaceUnitSprite</summary>
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];
        static LayerMask()
        {
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water"; s_Names[5] = "UI"; s_Names[8] = "Player"; s_Names[9] = "PlaceUnitSprite";
        }

        int m_Mask;
        /// <summary>
        /// No value property or GetMask here; Unity's LayerMask has both.
        /// </summary>
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
    }
}
