/*
 * Sets the object's local position every frame to its rest position, plus a vertical pan offset,
 * plus a fading shake. Shake restarts the shake timer. PanUp and PanDown each stop any running pan
 * and then ease the offset toward panDistance or 0 over panDuration, so the latest call wins.
 */
using System.Collections;
using UnityEngine;

public class CameraRig : MonoBehaviour
{
	[SerializeField] private float shakeDuration = 0.3f;
	[SerializeField] private float shakeStrength = 0.25f;
	[SerializeField] private float panDistance = 12f;
	[SerializeField] private float panDuration = 0.4f;

	private Vector3 restPosition;
	private float panOffset;
	private float shakeTimeLeft;

	void Awake()
	{
		restPosition = transform.localPosition;
	}

	void Update()
	{
		Vector3 shake = Vector3.zero;
		if (shakeTimeLeft > 0)
		{
			shakeTimeLeft -= Time.deltaTime;
			// The strength falls linearly as the timer runs out; with 0.15 of 0.3 seconds left it
			// is 0.25 × 0.5 = 0.125.
			float strength = shakeStrength * Mathf.Max(shakeTimeLeft, 0) / shakeDuration;
			shake = new Vector3(Mathf.Sin(shakeTimeLeft * 97f), Mathf.Cos(shakeTimeLeft * 71f), 0) * strength;
		}
		transform.localPosition = restPosition + Vector3.up * panOffset + shake;
	}

	public void Shake()
	{
		shakeTimeLeft = shakeDuration;
	}

	public void PanUp()
	{
		StopAllCoroutines();
		StartCoroutine(Pan(panDistance));
	}

	public void PanDown()
	{
		StopAllCoroutines();
		StartCoroutine(Pan(0));
	}

	IEnumerator Pan(float toOffset)
	{
		float fromOffset = panOffset;
		float time = 0;
		while (time < panDuration)
		{
			time += Time.deltaTime;
			panOffset = Mathf.Lerp(fromOffset, toOffset, Tools.Juice(time / panDuration, Tools.Flavor.SMOOTH));
			yield return null;
		}
		panOffset = toOffset;
	}
}
