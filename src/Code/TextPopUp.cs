/*
 * Floats the text 100 units upward over 1.5 seconds, then destroys this whole object when the
 * tween completes.
 */
using UnityEngine;
using DG.Tweening;

public class TextPopUp : MonoBehaviour {

    public UnityEngine.UI.Text txt;
    float startTime;

	void Start () {
        txt.transform.DOMove(txt.transform.position + new Vector3(0, 100, 0), 1.5f).OnComplete(finished);
	}

    public void finished()
    {
        Destroy(gameObject);
    }

   
}
