using UnityEngine;
using DG.Tweening;

public class UpdatePopup : MonoBehaviour {

    public GameObject backgroundPrefab;
    private GameObject bck;
    Sequence seq;

    public string appleURL;
    public string androidURL;

	// Use this for initialization
	void Start () {
        CalendarPopUp.popupBeingDisplayed = true;
        doSequence(false);
        bck = GameObject.Instantiate(backgroundPrefab);
        bck.transform.position = new Vector3(transform.position.x, transform.position.y, -3);

        CalendarPopUp.inGamePopupDisplayed = true;
        Globals.canPressCOG = false;

        AndroidBackButton.instance.showingPauseOverlay = true;
	}

    public void GoToUpdatePage()
    {
        string url = "http://www.ralnozo.com";
#if UNITY_IPHONE
        url = appleURL;
#elif UNITY_ANDROID
        url = androidURL;
#endif
        SoundManager.instance.playSound("menu_close");
        Application.OpenURL(url);
    }

    public void Cancel()
    {
        AndroidBackButton.instance.showingPauseOverlay = false;

        CalendarPopUp.inGamePopupDisplayed = false;
        Globals.canPressCOG = true;

        UpdateChecker.instance.ShowingPopupOnStart = false;
        doSequenceDisappear(true);

        SoundManager.instance.playSound("menu_close");

        Time.timeScale = 1;
    }

    public void doSequence(bool kill)
    {
        float sequenceTime = 0.1f;

        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.3f, 1.2f, 1), sequenceTime));
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.6f, 1), sequenceTime));
        seq.Append(transform.DOScale(new Vector3(0.6f, 1.1f, 1), sequenceTime));
        seq.Append(transform.DOScale(new Vector3(1, 1, 1), sequenceTime));

        if (kill)
        {
            seq.OnComplete(() => { killObject(false); });
        }
    }

    public void doSequenceDisappear(bool kill, bool fade = false)
    {
        float sequenceTime = 0.1f;

        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.5f, 1), sequenceTime));
        seq.Append(transform.DOScale(new Vector3(0.1f, 1.3f, 1), sequenceTime));
        seq.Append(transform.DOScale(new Vector3(0.1f, 0.1f, 1), sequenceTime * 0.5f));

        if (kill)
        {
            seq.OnComplete(() => { killObject(fade); });
        }
    }

    public void killObject(bool fade)
    {
        if (fade) CalendarController.fader.setFadeIn(CalendarController.instance.startLevel, true);
        CalendarPopUp.popupBeingDisplayed = false;
        bck.GetComponent<CalendarBackground>().makeDisappear();
        bck = null;
        Destroy(gameObject);
    }
}
