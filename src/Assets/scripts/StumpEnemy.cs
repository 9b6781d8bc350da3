using UnityEngine;

public class StumpEnemy : MovingEnemy  {

    public GameObject skullPrefab;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	override protected void Update () {
        base.Update();
	}

    public void Stumped()
    {
        // An inactive stump is skipped, so repeated calls spawn only one skull.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);


            GameObject skull = Instantiate(skullPrefab);
            skull.transform.position = transform.position;
        }
    }
}
