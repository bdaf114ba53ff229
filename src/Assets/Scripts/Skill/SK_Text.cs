/*
 * Shows a description panel with this unit's name and text when a unit enters, for one unit at a
 * time, and destroys it when that same unit leaves.
 */
using System;
using UnityEngine;

public class SK_Text : Skill {
    public string text;

    public string labelText;
    public int labelFontSize = 30;

    public int textFontSize = 20;

    private UI_Describe describe;
    private Unit collideUnit;

    protected override void OnInit() {
        if (unit.us.GetComponent<Collider2D>()) {
            unit.us.GetComponent<Collider2D>().isTrigger = true;
        }
    }

    public override void OnEnter_Unit(Unit unit) {
        // While one unit is tracked, other entering units are ignored.
        if (collideUnit) {
            return;
        }

        // An empty text shows nothing and leaves no unit tracked.
        if (text.Equals(string.Empty)) {
            return;
        }

        if (!describe) {
            describe = UI_Describe.Create(this.unit.UD.name, text);
        }
        // Raises the panel by 2.5 units each time it is shown on entry.
        describe.transform.position += new Vector3(0, 2.5f, 0);
        describe.SetSize(new Vector2(450, 250));
        describe.SetLabelFontSize(labelFontSize);
        describe.SetTextFontSize(textFontSize);

        // The value @Name keeps the label given at creation, this unit's name; any other value
        // replaces it.
        if (!labelText.Equals("@Name")) {
            describe.SetText(labelText, text);
        }

        collideUnit = unit;
    }

    public override void OnExit_Unit(Unit unit) {
        // Exits by units other than the tracked one are ignored.
        if (collideUnit != unit) {
            return;
        }

        if (describe) {
            Destroy(describe.gameObject);
        }

        collideUnit = null;
    }
}
