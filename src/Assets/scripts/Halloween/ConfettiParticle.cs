/*
 * Spins and drops a confetti piece every frame with a random speed, spin direction and colour, and
 * deactivates it once it is more than 500 units below the player.
 */
using UnityEngine;

public class ConfettiParticle : MonoBehaviour
{
    public Vector3 v = Vector3.zero;
    private float spinSpeed = 1;
    private bool dirRight;
    private bool spinRight;
    private Vector3 fallVelocity = new Vector3(0, 0, 0);
   
    private Color[] colors = new Color[] { new Color(234/255f, 1, 0), new Color(255/255f, 0, 211/255f), new Color(89/255f, 245/255f, 246/255f), new Color(67/255f, 182/255f, 18/255f) };
    void Start ()
	{
        // Integer Range yields 0–4, so the spin is 3 to 7 degrees per frame.
        spinSpeed = 3 + Random.Range(0, 5);
        if (Random.Range(0, 50) > 25) spinRight = true;
        // Falls 0.20 to 0.49 units per frame, on top of v.
        fallVelocity.y = -1 * Random.Range(20, 50) / 100f;
       
        GetComponent<SpriteRenderer>().color = colors[Random.Range(0, colors.Length)];
    }

	void Update ()
	{
        if (spinRight)
        {
            transform.Rotate(0, 0, spinSpeed);
        }
        else
        {
            transform.Rotate(0, 0, -spinSpeed);
        }

        transform.localPosition = transform.localPosition + v + fallVelocity;

        if (Player.instance.transform.position.y - transform.position.y > 500)
        {
            gameObject.SetActive(false);
        }

       
    }

}
