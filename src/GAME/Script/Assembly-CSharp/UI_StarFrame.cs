/*
 * Editor row for one StarData with four goals (time, deaths, gold and a condition), each turned on
 * by its own toggle. SetStarData copies the data into the fields and toggles. Once Start has wired
 * the listeners, every edit writes straight back into sd. Toggle changes also enable or lock the
 * matching input, so only active goals can be edited. The condition is edited in a separate
 * UI_FunctionArrayEditor, and its text is shown on the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_StarFrame : MonoBehaviour
{
    public InputField timeIF;
    public InputField deathIF;
    public InputField goldIF;
    public Button conditionButton;

    public Toggle timeToggle;
    public Toggle deathToggle;
    public Toggle goldToggle;
    public Toggle conditionToggle;


    public StarData sd;

    private void Start()
    {
        timeIF.onValueChanged.AddListener(OnSetTime);
        deathIF.onValueChanged.AddListener(OnSetDeathNumber);
        goldIF.onValueChanged.AddListener(OnSetGoldNumber);
        conditionButton.onClick.AddListener(OnSelectCondition);


        conditionToggle.onValueChanged.AddListener(OnSetToggle);
        deathToggle.onValueChanged.AddListener(OnSetToggle);
        goldToggle.onValueChanged.AddListener(OnSetToggle);
        timeToggle.onValueChanged.AddListener(OnSetToggle);
    }

    public static UI_StarFrame Create(StarData sd, Transform parent)
    {
        // SetStarData runs here, before Start has added the listeners, so filling the fields does
        // not write back into sd.
        UI_StarFrame sf = OBJ.CreateUI("UI/GameEditor/StarFrame", parent).GetComponent<UI_StarFrame>();
        sf.SetStarData(sd);
        return sf;
    }

    public void SetStarData(StarData sd) {
        this.sd = sd;
        timeIF.text = sd.time.ToString();
        deathIF.text = sd.death.ToString();
        goldIF.text = sd.gold.ToString();

        if (sd.condition!=null) {
            conditionButton.GetComponentInChildren<Text>().text = sd.condition.GetValueText();
        }


        timeToggle.isOn =sd.useTime;
        deathToggle.isOn = sd.useDeath;
        goldToggle.isOn = sd.useGold;
        conditionToggle.isOn = sd.useCondition;

        // Called directly to sync the interactable state, since the toggle listeners may not exist
        // yet.
        OnSetToggle(false);
    }

    /// <summary>
    /// Ignores its argument and rereads all four toggles, so one handler serves each of them.
    /// </summary>
    public void OnSetToggle(bool be) {
        sd.useCondition = conditionToggle.isOn;
        conditionButton.interactable = conditionToggle.isOn;

        sd.useDeath = deathToggle.isOn;
        deathIF.interactable = deathToggle.isOn;

        sd.useGold= goldToggle.isOn;
        goldIF.interactable = goldToggle.isOn;

        sd.useTime = timeToggle.isOn;
        timeIF.interactable = timeToggle.isOn;


    }
    public void OnSetTime(string str) {
        int v;
        // Reads the field rather than str. Text that does not parse, such as an empty box
        // mid-edit, leaves sd.time unchanged; the two methods below work the same way.
        if (int.TryParse(timeIF.text, out v)) sd.time = v;
    }
    public void OnSetDeathNumber(string str)
    {
        int v;
        if (int.TryParse(deathIF.text, out v)) sd.death = v;
    }
    public void OnSetGoldNumber(string str)
    {
        int v;
        if (int.TryParse(goldIF.text, out v)) sd.gold = v;
    }
    public void OnSelectCondition() {
        // isCondition is set on the returned editor after Create, marking it as a condition
        // editor.
        UI_FunctionArrayEditor.Create(OnSelectConditionEnd, sd.condition).isCondition = true;
    }
    private void OnSelectConditionEnd(FunctionDataArray fda) {
        sd.condition = fda;
        conditionButton.GetComponentInChildren<Text>().text = sd.condition.GetValueText();
    }
}
