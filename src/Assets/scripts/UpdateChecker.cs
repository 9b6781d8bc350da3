/*
 * Persistent singleton that fetches a remote version XML on Start and compares it with the local
 * Globals.version. The remote code only changes after a successful download and parse, so without
 * one no update is ever reported. ShowUpdatePopup spawns the popup and pauses time, and
 * UpdatePopup.Cancel later resumes it.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class UpdateChecker : MonoBehaviour {

    public static UpdateChecker instance;

    public GameObject updatePopupPrefab;
    private int versionCode;
    private int remoteVersionCode;
    string leapdayVersionURL = "http://www.ralnozo.com/dev/leapday/version.xml";
    bool sucessfulRemoteLink = false;
    private bool showingPopupOnStart = false;
    
    public bool ShowingPopupOnStart
    {
        get { return showingPopupOnStart; }
        set { showingPopupOnStart = value; }
    }

    void Awake()
    {
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }

        // Both codes start equal, so IsThereVersionDiff stays false until a newer remote value is
        // parsed.
        remoteVersionCode = versionCode = Globals.version;
    }

	// Use this for initialization
	void Start () {
        CheckForUpdates();
	}

    public void CheckForUpdates()
    {
        WWW www = new WWW(leapdayVersionURL);

        StartCoroutine(WaitForWebrequest(www));
	}

    IEnumerator WaitForWebrequest(WWW www)
    {
        // Yielding the WWW object suspends the coroutine until the download completes or fails.
        yield return(www);

        if (www.error == null)
        {
            sucessfulRemoteLink = true;
            VersionComparison(www.text);
        }
        else
        {
            Debug.Log("Version check error");
        }
    }

    void VersionComparison(string data)
    {
        //This is where we compare our version to the server...

        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, the parser does not fetch external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(data);

        // The version is read as the text of the document's first node, so "<version>12</version>"
        // gives 12.
        XmlNode xmlNode = xmlDoc.FirstChild;

        remoteVersionCode = int.Parse(xmlNode.InnerText);

        Debug.Log("REMOTE VERSION:\t" + remoteVersionCode);
    }

    public bool IsThereVersionDiff()
    {
        // Only a strictly newer remote version counts; an equal or older one returns false.
        if (remoteVersionCode > versionCode)
        {
            return true;
        }

        return false;
    }

    public void ShowUpdatePopup()
    {
        
        if (remoteVersionCode > versionCode)
        {
            // No update popup is stacked over another popup that is already showing.
            if (CalendarPopUp.popupBeingDisplayed)
            {
                return;
            }
            Debug.Log("character select");
            GameObject go = GameObject.Instantiate(updatePopupPrefab);
            go.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);

            SoundManager.instance.playSound("menu_open", 0.8f, false);
            // Pausing time here is undone by UpdatePopup.Cancel, which sets timeScale back to 1.
            Time.timeScale = 0;
        }
    }
	
}
