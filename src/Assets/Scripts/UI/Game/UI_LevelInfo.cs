/*
 * Level-info component holding an array of star Image references, with entry points that take a
 * level's clearance data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelInfo : MonoBehaviour {
    public Image[] star;

    public static UI_LevelInfo Create(GameArchiveData.ClearanceData cd, Vector2 pos) {
        return null;
    }

    void SetClearanceData(GameArchiveData.ClearanceData cd) {
        for (int i = 0; i < cd.star; i++) {
            
        }
    }


}
