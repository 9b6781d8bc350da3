/*
 * Counts down the hours, minutes and seconds to the end of the current day, slides the clock in
 * and out, and starts an availability animation when the count reaches zero. Start fixes the
 * target at 23:59:59 of the day given by Globals.getCurrentTime. Update recomputes the remaining
 * time each frame and calls Finish once. The down flag makes Show tween only when the requested
 * position differs from the current one.
 */
using UnityEngine;
using DG.Tweening;

public class NewLevelClock : MonoBehaviour
{
    public NumberComponent hours;
    public NumberComponent minutes;
    public NumberComponent seconds;

    public AnimatedElement transition;
    public AnimatedElement availableLoop;

    public GameObject checkpointShare;
    public ShareScreenButton shareButton;
    public Sprite appleShare;
    public Sprite googleShare;
    public SpriteRenderer shareIcon;

    public GameObject selfieButton;

    private System.DateTime time;
    private System.DateTime midnight;

    public bool Down
    {
        get { return down; }
        set { down = value; }
    }
    private bool down = false;
    private bool finished = false;

    // Use this for initialization
    void Start()
    {
        time = Globals.getCurrentTime();
        // The target is fixed here, so a clock read at 22:30:00 shows 1h 29m 59s.
        midnight = new System.DateTime(time.Year, time.Month, time.Day, 23, 59, 59);
        shareIcon.sprite = googleShare;

    }

    // Update is called once per frame
    void Update()
    {
        time = Globals.getCurrentTime();
        System.TimeSpan timespan = midnight - time;
        int h = timespan.Hours;
        int m = timespan.Minutes;
        int s = timespan.Seconds;
        hours.SetNumber(h);
        minutes.SetNumber(m);
        seconds.SetNumber(s);

        // The finished flag makes Finish run only once, even though the span stays at or below
        // zero on later frames.
        if (timespan.TotalSeconds <= 0 && !finished)
        {
            Finish();
            finished = true;
        }
    }

    public void Show(bool show)
    {
        if (show)
        {
            if (!down)
            {
                SoundManager.instance.playSound("clock_in", 0.8f);
                // Shown sits at local y orthographicSize+10 and hidden at orthographicSize+280.
                transform.DOLocalMoveY(Camera.main.orthographicSize + 10, 0.8f).SetEase(Ease.InBounce);
                down = true;
            }
        }
        else
        {
            if (down)
            {
                SoundManager.instance.playSound("clock_out", 0.8f);
                transform.DOLocalMoveY(Camera.main.orthographicSize + 280, 0.8f).SetEase(Ease.OutCubic);
                down = false;
            }
        }
    }

    public void ShowSharing(bool show, string message = "")
    {
        checkpointShare.SetActive(show);
        shareButton.SetShareMessage(message);
    }

    void Finish()
    {
        transition.start();
        // availableLoop starts 0.333 seconds after the transition; the true argument makes the
        // delay ignore Time.timeScale.
        DOVirtual.DelayedCall(0.333f, () =>
        {
            availableLoop.start();
        }, true);
    }
    
}
