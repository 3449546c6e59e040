/*
 * Drives a two-circle progress bar: the left circle shows the current level, the right circle
 * shows the next, and a Slider between them shows progress. To mark game or after-menu states, it
 * tints the right circle and the bar background gray. _Start must run before PopLevel or
 * ShowLevelComplete, because it fills the Animation pair those methods use. ToStart with animation
 * eases the slider back to zero through ResetSlider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressController_Old : MonoBehaviour
{
	[SerializeField]
	Image[] leftRightImages;
	[SerializeField]
	Text[] leftRightTexts;

	[SerializeField]
	Image sliderFillImage;
	[SerializeField]
	Slider slider;
	[SerializeField]
	GameObject[] progressParts;
	[SerializeField]
	Image sliderBackgroundImage;

	Animation[] levelPopAnims;

	[SerializeField]
	Color grayCircleGameColor;
	[SerializeField]
	Color grayCircleAfterMenuColor;

	[SerializeField]
	Color grayBarGameColor;
	[SerializeField]
	Color grayBarAfterMenuColor;

	public void _Start(int currentLevel, Color color)
	{
		ToAfterMenu ();
		SetProgressBarEnabled (false);
		SetProgressLevel (currentLevel, color);

		// Index 0 is the left circle and index 1 the right; both images need an Animation
		// component.
		levelPopAnims = new Animation[2];
		levelPopAnims [0] = leftRightImages [0].gameObject.GetComponent<Animation> ();
		levelPopAnims [1] = leftRightImages [1].gameObject.GetComponent<Animation> ();
	}

	public void ToStart(bool animateSlider, int currentLevel, Color color)
	{
		leftRightImages[1].color = grayCircleGameColor;
		sliderBackgroundImage.color = grayBarGameColor;
		SetProgressBarEnabled(true);

		if (animateSlider)
		{
			StartCoroutine(ResetSlider());
		}
		else
		{
			SetProgressLevel(currentLevel, color);
			slider.value = 0;
		}
	}

	public void ToGame()
	{
		leftRightImages[1].color = grayCircleGameColor;
		sliderBackgroundImage.color = grayBarGameColor;
		SetProgressBarEnabled(true);
	}

	public void PopLevel(int index)
	{
		levelPopAnims[index].Play("level-pop", PlayMode.StopAll);
	}

	public void ToAfterMenu()
	{
		leftRightImages[1].color = grayCircleAfterMenuColor;
		sliderBackgroundImage.color = grayBarAfterMenuColor;
	}

	public void SetProgressPerc(float perc)
	{
		// The value is truncated to a whole number: with maxValue 100 and perc 0.537, the slider
		// gets 53.
		int sliderValue = (int)(slider.maxValue * perc);
		slider.value = sliderValue;
	}

	public void ShowLevelComplete(Color nextLevelColor)
	{
		// The right circle takes the next level's colour before its pop clip plays.
		leftRightImages[1].color = nextLevelColor;
		Debug.Log("pop right");
		levelPopAnims[1].Play("level-pop-right", PlayMode.StopAll);
	}

	private void SetProgressBarEnabled(bool value)
	{
		leftRightImages[0].gameObject.SetActive(value);
		leftRightImages[1].gameObject.SetActive(value);
		progressParts[0].SetActive(value);
		progressParts[1].SetActive(value);
	}

	private void SetProgressLevel(int level, Color color)
	{
		leftRightTexts[0].text = "" + level;
		// The right label always shows the next level, level + 1.
		leftRightTexts[1].text = "" + (level + 1);
		leftRightImages[0].color = color;
		sliderFillImage.color = color;
	}

	IEnumerator ResetSlider()
	{
		float start = slider.value;
		float stop = 0f;
		float time = 0f;
		float dur = 0.25f;

		while(time < dur)
		{
			// Time can pass dur on the last frame; Mathf.Lerp clamps its factor, and the line
			// after the loop sets exactly zero.
			time += Time.deltaTime;
			var perc = Tools.Juice (time / dur, Tools.Flavor.COS);
			var value = Mathf.Lerp (start, stop, perc);
			slider.value = value;
			yield return new WaitForEndOfFrame ();
		}

		slider.value = 0;
	}
}
