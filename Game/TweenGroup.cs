/*
 * Shows and hides a set of objects together, sliding targets between initialPosition and their
 * placed positions and fading widgets between alpha 0 and 1. Awake adds disabled TweenPosition and
 * TweenAlpha components and turns off colliders, so the group starts hidden. Each StartTween call,
 * also made on click, plays every tween forward when hidden and backward otherwise, using the in
 * or out durations and delays, and then flips hidden.
 */
using UnityEngine;

public class TweenGroup : MonoBehaviour {
    public bool hidden = true;
    public bool tweenPosition = true;
    public Vector3 initialPosition;
    public bool useTransformAsInitialPosition = true;
    public GameObject[] targets;
    private TweenPosition[] tweenPositions;
    public float tweenPositionDurationIn = 0.3f;
    public float tweenPositionDurationOut = 0.3f;
    public float tweenPositionDelayIn = 0f;
    public float tweenPositionDelayOut = 0f;
    
    
    private TweenAlpha[] tweenAlphas;
    public UIWidget[] fadeTargets;
    public bool fadeAlpha = true;
    public float fadeDurationIn = 0.15f;
    public float fadeDurationOut = 0.15f;
    public float fadeDelayIn = 0f;
    public float fadeDelayOut = 0.15f;
	// Use this for initialization
	void Awake () {
        if(useTransformAsInitialPosition){
            initialPosition = transform.localPosition;
        }
        // The array is sized to targets even when tweenPosition is off, leaving null entries that
        // StartTween skips.
        tweenPositions = new TweenPosition[targets.Length];
        for(int i = 0;i < targets.Length; i++){
            if(tweenPosition && targets[i] != null){
                tweenPositions[i] = targets[i].AddComponent<TweenPosition>();
                    tweenPositions[i].from = initialPosition;
                    // The position the target was placed at becomes the shown end point; the from
                    // value is the hidden start.
                    tweenPositions[i].to = targets[i].transform.localPosition;
                    tweenPositions[i].enabled = false;
                if(targets[i].collider){
                    targets[i].collider.enabled = false;
                }
            }
        }
        if(fadeAlpha){
            tweenAlphas = new TweenAlpha[fadeTargets.Length];
            for(int i = 0;i < fadeTargets.Length; i++){
                if(fadeTargets[i] != null){
                    // Alpha is set to 0 at once so widgets are invisible before any tween runs.
                    fadeTargets[i].alpha = 0;
                    tweenAlphas[i] = fadeTargets[i].gameObject.AddComponent<TweenAlpha>();
                        tweenAlphas[i].from = 0;
                        tweenAlphas[i].to = 1;
                        tweenAlphas[i].enabled = false;
                    if(fadeTargets[i].collider){
                        fadeTargets[i].collider.enabled = false;
                    }
                }
            }
        }
        // To start shown, the group is marked hidden and the show tweens are played, so the flag
        // ends up matching what is on screen.
        if(!hidden)
        {
            hidden = true;
            StartTween();
        }
	}
    void OnClick(){
        StartTween();
    }
    public void StartTween()
    {

        for (int i = 0; i < targets.Length; i++)
        {
            if (tweenPositions[i] != null)
            {
                tweenPositions[i].duration = (this.hidden) ? tweenPositionDurationIn : tweenPositionDurationOut;
                tweenPositions[i].delay = (this.hidden) ? tweenPositionDelayIn : tweenPositionDelayOut;
                if (targets[i].collider)
                {
                    // Colliders come on while showing and go off while hiding, so hidden items
                    // can't be clicked.
                    targets[i].collider.enabled = this.hidden;
                }
                tweenPositions[i].Play(this.hidden);
            }
        }
        if (fadeAlpha)
        {
            for (int i = 0; i < tweenAlphas.Length; i++)
            {
                if (tweenAlphas[i] != null)
                {
                    tweenAlphas[i].duration = (this.hidden) ? fadeDurationIn : fadeDurationOut;
                    // With the defaults, the fade-out waits 0.15 s and lasts 0.15 s, so it ends
                    // together with the 0.3 s slide-out.
                    tweenAlphas[i].delay = (this.hidden) ? fadeDelayIn : fadeDelayOut;
                    if (tweenAlphas[i].collider)
                    {
                        tweenAlphas[i].collider.enabled = this.hidden;
                    }
                    tweenAlphas[i].Play(this.hidden);
                }

            }
        }
        // Flipped only after both loops, because each loop reads hidden to choose the direction.
        hidden = !hidden;

    }
}
