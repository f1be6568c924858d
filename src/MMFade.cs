/*
 * These are coroutines, meant for StartCoroutine, that fade a sprite, UI graphic, text or canvas
 * group toward a target over duration seconds. Each frame they advance a normalized t by
 * deltaTime/duration, ease alpha with SmoothStep, and yield. They end quietly if the target is
 * destroyed mid-fade. RGB jumps straight to the target and only alpha is interpolated.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;



public static class MMFade
{

	public static IEnumerator FadeImage(UI2DSprite target, float duration,Color color)
	{

		if (target==null)
		{
			yield break;
		}

		float alpha = target.color.a;
		// For example, duration 0.5 with deltaTime 0.02 adds 0.04 per frame, so the fade takes
		// about 25 frames. A duration of 0 makes the step infinite and ends the loop after one
		// frame.
		for (var t = 0f; t < 1; t += Time.deltaTime / duration)
		{
			// Destroyed Unity objects compare equal to null, which stops the fade.
			if (target==null)
			{
				yield break;
			}
			Color newColor = new Color(color.r, color.g, color.b, Mathf.SmoothStep(alpha, color.a, t));
			target.color = newColor;
			yield return null;
		}

		// Snaps to the exact target, since t usually stops short of 1 on the last frame.
		target.color=color;
	}


	public static IEnumerator FadeImage(Image target, float duration,Color color)
	{
		if (target==null)
		{
			yield break;
		}
		float alpha = target.color.a;
		for (var t = 0f; t < 1; t += Time.deltaTime / duration)
		{
			if (target==null)
			{
				yield break;
			}
			Color newColor = new Color(color.r, color.g, color.b, Mathf.SmoothStep(alpha, color.a, t));
			target.color = newColor;
			yield return null;
		}
		target.color=color;
	}


	public static IEnumerator FadeText(Text target, float duration, Color color)
	{
		if (target==null)
		{
			yield break;
		}
		float alpha = target.color.a;
		for (var t = 0f; t < 1; t += Time.deltaTime / duration)
		{
			if (target==null)
			{
				yield break;
			}
			Color newColor = new Color(color.r, color.g, color.b, Mathf.SmoothStep(alpha, color.a, t));
			target.color = newColor;
			yield return null;
		}
		target.color=color;
	}



	public static IEnumerator FadeSprite(SpriteRenderer target,float duration,Color color)
	{
		if (target==null)
		{
			yield break;
		}
		// Reads and writes the material color, not SpriteRenderer.color.
		float alpha = target.material.color.a;
		var t=0f;
		for (t = 0f; t < 1; )
		{
			if (target==null)
			{
				yield break;
			}
			Color newColor = new Color(color.r, color.g, color.b, Mathf.SmoothStep(alpha, color.a, t));
			target.material.color = newColor;
			t += Time.deltaTime / duration;
			yield return null;
		}

		// t is past 1 here, and Mathf.SmoothStep clamps it, so this yields color.a.
		Color finalColor=new Color(color.r, color.g, color.b, Mathf.SmoothStep(alpha, color.a, t));
		target.material.color=finalColor;
	}


	/// <summary>
	/// Only the group's alpha is faded, from its current value.
	/// </summary>
	public static IEnumerator FadeCanvasGroup(CanvasGroup target,float duration,float targetAlpha)
	{
		if (target==null)
		{
			yield break;
		}
		float currentAlpha= target.alpha;
		for (float t = 0; t < 1; )
		{
			if (target==null)
			{
				yield break;
			}
			float newAlpha = Mathf.SmoothStep(currentAlpha, targetAlpha, t);
			target.alpha=newAlpha;
			t += Time.deltaTime / duration;
			yield return null;
		}

		target.alpha=targetAlpha;
	}

}
