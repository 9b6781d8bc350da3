/*
 * Spawns one to maxFireflies fireflies as children at this position; integer Random.Range excludes
 * its upper bound, hence +1.
 */
using UnityEngine;

public class FireflyController : MonoBehaviour
{
	public int maxFireflies = 1;

	public GameObject fireflyPrefab;

	public int m = 1;
	void Start()
	{
		m = Random.Range(1, maxFireflies + 1);

		for (int i = 0; i < m; i++)
		{
			var firefly = Instantiate(fireflyPrefab, Vector3.zero, Quaternion.identity);
			firefly.transform.parent = transform;
			firefly.transform.localPosition = Vector3.zero;
		}
	}
}
