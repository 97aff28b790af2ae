/*
 * Slides a text in from off-screen each time it is enabled. It is first placed just past the left
 * or right edge of the canvas, then tweened to x = 0 after the set delay.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using System.Collections;

public class SurpriseText : MonoBehaviour
{
	public enum txtDirection
	{
		left,
		right
	}

	[SerializeField]
	private txtDirection direction;

	[SerializeField]
	private float delay;

	[SerializeField]
	private float duration = 0.65f;
	
	private RectTransform rect;

	void Awake()
	{
		rect = transform as RectTransform;
	}

	void OnEnable()
	{
		StartCoroutine(Enable());
	}

	IEnumerator Enable()
	{
		Vector2 pos = rect.anchoredPosition;
		
		float txtWidth = GetComponentInChildren<Text>().preferredWidth / 2;
		Vector2 canvasSize = (transform.root as RectTransform).sizeDelta;
		// The offset is half the text width plus half the canvas width: a text 200 wide on a 1080
		// canvas gives 100 + 540 = 640. The left direction makes it negative.
		pos.x = txtWidth + canvasSize.x / 2;

		switch(direction)
		{
		case txtDirection.left:	
			pos.x *= -1;
			break;
		}
		rect.anchoredPosition = pos;

		yield return 0;

		pos.x = 0;
		HOTween.To(rect, duration, new TweenParms().Prop("anchoredPosition", pos).Ease(EaseType.EaseOutBack).Delay(delay));
	}
}
