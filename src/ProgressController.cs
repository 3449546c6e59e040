/*
 * Drives one circular progress indicator made of a radial fill image, a level number, a "new best"
 * label and a background circle. The circle's gray tint tells in-game apart from after-menu
 * states. Callers move it between states with _Start, ToStart, ToGame and ToAfterMenu, and report
 * progress with SetProgressPerc. Pops play through one shared Animation component. Showing and
 * hiding switch the whole GameObject on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressController : MonoBehaviour
{
	[SerializeField]
	Image progSectorImage;
	[SerializeField]
	Image backgroundImage;

	[SerializeField]
	Text levelText;
	[SerializeField]
	Text newBestText;

	[SerializeField]
	Animation levelPopAnim;

	[SerializeField]
	Color grayCircleGameColor;
	[SerializeField]
	Color grayCircleAfterMenuColor;

	public void _Start(int currentLevel, Color color)
	{
		ToAfterMenu ();
		SetProgressBarEnabled (false);
		SetProgressLevel (currentLevel, color);
	}

	public void Revive()
	{
		backgroundImage.color = grayCircleGameColor;
	}

	public void ToStart(bool animateSlider, int currentLevel, Color color)
	{
		backgroundImage.color = grayCircleGameColor;
		SetProgressBarEnabled(true);
		// The button can be clicked only on the start screen; ToGame turns it off again.
		GetComponent<Button>().interactable = true;
		newBestText.gameObject.SetActive(false);
		newBestText.color = color;

		// With animation, the level text and colours stay as they were and the level-reset clip
		// plays; without it, the new level and colour are applied directly.
		if (animateSlider) {
			progSectorImage.fillAmount = 0;
			levelPopAnim.Play("level-reset", PlayMode.StopAll);
		} else {
			SetProgressLevel(currentLevel, color);
			progSectorImage.fillAmount = 0;
		}
	}

	public void SetProgressColor(Color color)
	{
		levelText.color = color;
		newBestText.color = color;
        progSectorImage.color = color;
	}

	public void ToGame()
	{
		backgroundImage.color = grayCircleGameColor;
		SetProgressBarEnabled(true);
		GetComponent<Button>().interactable = false;
	}

	public void Hide()
	{
		SetProgressBarEnabled(false);
	}

	public void Show()
	{
		SetProgressBarEnabled(true);
	}

	public void PopLevel(int index)
	{
        levelPopAnim.Play("level-pop-radial", PlayMode.StopAll);
	}

	public void ToAfterMenu()
	{
		backgroundImage.color = grayCircleAfterMenuColor;
	}

	public void SetProgressPerc(float perc)
	{
		// Snaps progress down to steps of 1/50: perc 0.537 gives 26.85, which truncates to 26, so
		// the fill shows 0.52.
		float percAdjusted = ((int)(50 * perc)) / 50f;
		progSectorImage.fillAmount = percAdjusted;
	}

	public void ShowNewBest()
	{
		// Returning early stops repeated calls from restarting the new-best clip; ToStart hides
		// the label again.
		if (newBestText.gameObject.active)
			return;

		newBestText.gameObject.SetActive(true);
		levelPopAnim.Play("new-best-anim", PlayMode.StopAll);
	}

	public void ShowLevelComplete(Color nextLevelColor)
	{
        levelPopAnim.Play("level-pop-radial", PlayMode.StopAll);
	}

	private void SetProgressBarEnabled(bool value)
	{
        // Turns this component's whole GameObject on or off, not single images.
        gameObject.SetActive(value);
	}

	private void SetProgressLevel(int level, Color color)
	{
		levelText.text = "" + level;
		SetProgressColor(color);
	}

	IEnumerator ResetSlider()
	{
		float start = progSectorImage.fillAmount;
		float stop = 0f;
		float time = 0f;
		float dur = 0.25f;

		while(time < dur) {
			time += Time.deltaTime;
			var perc = Tools.Juice (time / dur, Tools.Flavor.SMOOTHER);
			var value = Mathf.Lerp (start, stop, perc);
			progSectorImage.fillAmount = value;
			yield return new WaitForEndOfFrame ();
		}

		progSectorImage.fillAmount = 0;
	}
}
