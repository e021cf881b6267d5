/*
 * Plays a floating headshot label effect. Awake gives each label three NGUI tweens (fade in, fade
 * out, rise), stored in lists that share the labels' indexes. StartEffect places the effect, picks
 * a pivot from its side of the screen and restarts every tween.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeadshotLabelEffect : MonoBehaviour
{
	public UIWidget[] labels;
	List<TweenAlpha> startAlphaTweens = new List<TweenAlpha>();
	List<TweenAlpha> endAlphaTweens = new List<TweenAlpha>();
	List<TweenPosition> positionTweens = new List<TweenPosition>();

	void Awake()
	{
		for (int i = 0; i < labels.Length; i ++) {
			
			startAlphaTweens.Add(labels[i].gameObject.AddComponent<TweenAlpha>());
			endAlphaTweens.Add(labels[i].gameObject.AddComponent<TweenAlpha>());
			positionTweens.Add(labels[i].gameObject.AddComponent<TweenPosition>());
			
			labels[i].alpha = 0;
			
			startAlphaTweens[i].from = 0;
			startAlphaTweens[i].to = 1;
			startAlphaTweens[i].duration = 0.2f;
			startAlphaTweens[i].enabled = false;
			
			endAlphaTweens[i].from = 1;
			endAlphaTweens[i].to = 0;
			// The fade-out waits 0.5 s and lasts 1 s, so it ends at 1.5 s, together with the
			// 100-unit rise.
			endAlphaTweens[i].delay = 0.5f;
			endAlphaTweens[i].duration = 1;
			endAlphaTweens[i].enabled = false;
			
			positionTweens[i].from = labels[i].transform.localPosition;
			positionTweens[i].to = labels[i].transform.localPosition + new Vector3(0, 100, 0);
			positionTweens[i].duration = 1.5f;
			positionTweens[i].enabled = false;
			
		}
	}
	
	public void StartEffect(Vector3 position)
	{		
		// Caps the height at 150, so a label that then rises 100 ends no higher than 250.
		if (position.y > 150) {
			position.y = 150;
		}
		
		transform.position = position;
		
		// Near the sides the pivot moves so the text extends inward. Beyond x 340 it is anchored
		// at its right edge, below -340 at its left edge.
		if (position.x > 340) {
			for (int i = 0; i < labels.Length; i ++) {
				labels[i].pivot = UIWidget.Pivot.TopRight;
			}
		} else if (position.x < -340) {
			for (int i = 0; i < labels.Length; i ++) {
				labels[i].pivot = UIWidget.Pivot.TopLeft;
			}
		} else {
			for (int i = 0; i < labels.Length; i ++) {
				labels[i].pivot = UIWidget.Pivot.Top;
			}
		}
		
		// Reset rewinds each tween, so a new headshot restarts the effect even while it is still
		// playing.
		for (int i = 0; i < labels.Length; i ++) {
			startAlphaTweens[i].Reset();	
			endAlphaTweens[i].Reset();	
			positionTweens[i].Reset();	
			
			startAlphaTweens[i].Play(true);
			endAlphaTweens[i].Play(true);
			positionTweens[i].Play(true);
		}
	}	
}
