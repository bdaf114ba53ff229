/*
 * Ring of buttons that follows a placed unit and pops in one button after another. Start builds an
 * overshooting scale curve and spreads rtArray evenly on a circle of radius dis. Open binds the
 * follower to the unit and plays the buttons in from first to last. Close unbinds it and plays
 * them out from last to first. Update drives the animation and gives each button aniTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UI_FollowTransform))]
public class UI_SelectPlaceUnit_New : MonoBehaviour
{
    public RectTransform[] rtArray;
    public float dis=1;
    public float aniTime=0.25f;
    UI_FollowTransform ft;

    public PlaceUnit pu;
    void Start()
    {
        ac = new AnimationCurve();
        ac.AddKey(0,0);
        ac.AddKey(0.8f, 1.2f);
        ac.AddKey(1,1);

        ft = GetComponent<UI_FollowTransform>();
        if (rtArray.Length <= 0) { return; }
        // This is integer division. Four buttons get 90 degrees each and sit at 90, 180, 270 and
        // 360, so the first is straight up; seven buttons get 51 degrees, not 51.43.
        float degree = 360 / rtArray.Length;
        for (int i = 0; i < rtArray.Length; i++)
        {
            rtArray[i].anchoredPosition = Vector2.zero;
            rtArray[i].localScale = Vector3.zero;
            // Rotates, steps dis along the turned x axis, then resets the rotation, so the button
            // lands on the circle but is drawn upright.
            rtArray[i].Rotate(0, 0, i*degree + 90);
            rtArray[i].Translate(dis, 0, 0);
            rtArray[i].rotation= Quaternion.Euler(0, 0, 0);
        }
    }
    public void Open(PlaceUnit pu) {
        this.pu = pu;
        // A null unit closes the ring instead.
        if (!pu) {
            Close();
            return;
        }
		for (int i = 0; i < rtArray.Length; i++)
		{
			rtArray[i].localScale = Vector3.zero;
		}
		ft.target = pu.transform;
        OpenAnimation();
    }
    public void Close()
	{
        ft.target = null;
		for (int i = 0; i < rtArray.Length; i++)
        {
            // Buttons start at full scale so the reverse play shrinks them.
            rtArray[i].localScale = Vector3.one;
        }
        OpenAnimation(1);
    }

	int aniIndex;
	bool aniOpen;
	int aniState;
	private void OpenAnimation(int state =0)
	{
		aniState = state;
		if (state == 1)
		{
			aniIndex = rtArray.Length-1;
		}
		else
		{
			aniIndex = 0;
		}
        aniTime_ = 0;
		aniOpen = true;
	}

	private void CloseAnimation()
    {
        aniOpen = false;
    }


    float aniTime_ = 0;
    AnimationCurve ac;
    /// <summary>
    /// Each frame adds deltaTime/aniTime, so one button takes aniTime seconds; once the value
    /// passes 1, the next button starts, and the run stops when the index leaves the array. Four
    /// buttons at 0.25 take about one second. Closing evaluates the curve at 1 - t, so the scale
    /// rises from 1 to 1.2 near the start and then falls to 0.
    /// </summary>
    private void Update()
	{
        if (aniOpen)
		{
			if (aniIndex >= rtArray.Length || aniIndex < 0)
			{
				CloseAnimation();
				return;
			}
			aniTime_ += Time.deltaTime / aniTime;

            float value;
			if (aniState == 1)
			{
				value = ac.Evaluate(1 - aniTime_);
			}
			else
			{
				value = ac.Evaluate(aniTime_);
			}


			rtArray[aniIndex].localScale = new Vector3(value, value, value);
			if (aniTime_ > 1)
			{
				aniTime_ = 0;
				if (aniState == 1)
				{
					aniIndex--;
				}
				else
				{
					aniIndex++;
				}
			}
		}
	}
}
