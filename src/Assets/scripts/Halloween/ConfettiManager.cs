/*
 * Pools confetti pieces in a container and drops a burst from above the view on demand. Start
 * creates 50 inactive clones of random prefabs. explodeConfetti asks prewarm for 90, but only
 * inactive children are activated, so at most 50 appear, and fewer if some are still falling.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ConfettiManager : MonoBehaviour
{
    public static ConfettiManager instance;

	public GameObject[] confettiPrefabs;

	public GameObject container;

    void Start()
    {
        instance = this;
        init(50, 0.05f);

     
    }

	
	void Update ()
	{
        
     
    }





    public void init(int numberOfParticles, float spawningTime)
    {
        for (int i = 0; i < numberOfParticles; i++)
        {
            var clone = Instantiate(confettiPrefabs[Random.Range(0,confettiPrefabs.Length)]);
            clone.transform.SetParent(container.transform);
            clone.SetActive(false);
        }
     
    }

    public void prewarm(int howmany, bool ignoreOffscreen)
    {
        var playerY = Player.instance.transform.position.y;
      
        foreach (Transform child in container.transform)
        {
            if (!child.gameObject.activeSelf)
            {
                var child_ae = child.GetComponent<AnimatedElement>();
                Vector3 newPos;
                var camSize = Camera.main.orthographicSize;
                // x spans 0–640 and y starts 50 to 200 units above the top edge of the view.
                newPos = new Vector3(UnityEngine.Random.Range(0f, 640f), Camera.main.transform.position.y + UnityEngine.Random.Range((camSize + 50), (camSize + 200)), 0);
               


                child.position = newPos;
                // The AnimatedElement is reset before the recycled piece is shown again.
                child_ae.reset();
                child.gameObject.SetActive(true);
                howmany--;
            }
            if (howmany == 0)
            {
                break;
            }
        }
    }



    public void explodeConfetti()
    {
        prewarm(90,true);
    }
}
