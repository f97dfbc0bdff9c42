/*
 * Mirrors the game countdown on a progress bar and a seconds label every frame, and plays the
 * colour tween while under 15 seconds.
 */
using UnityEngine;

public class ProgressBarTrack : MonoBehaviour
{
    private dfProgressBar _progressBar;
    private dfTweenColor32 _daggerTween;
    private dfRichTextLabel _textTime;
    private float _countDown;
    
    private void Awake()
    {
        _textTime = gameObject.transform.parent.GetComponentInChildren<dfRichTextLabel>();

    }

    public void Start()
    {
        _progressBar = GetComponent<dfProgressBar>();
        _daggerTween = GetComponent<dfTweenColor32>();
    }

    private void Update()
    {
        _progressBar.MaxValue = GamePlay.initialCountdown;
        _progressBar.Value = GamePlay.countdown;
        // CeilToInt rounds up, so 0.2 seconds left shows as 1.
        _textTime.Text = Mathf.CeilToInt(GamePlay.countdown).ToString();
        if (_progressBar.Value < 15f)
        {
            if (!_daggerTween.IsPlaying)
                _daggerTween.Play();
        }
        else if (_progressBar.Value <= 0f || _progressBar.Value >= 15f)
        {
            // Leaving the warning range resets and then stops the tween only if it is playing.
            if (_daggerTween.IsPlaying)
            {
                _daggerTween.Reset();
                _daggerTween.Stop();
            }
        }
    }
}
