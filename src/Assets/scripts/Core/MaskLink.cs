/*
 * Writes m_Layer into the "_Layer" integer of the sprite's material. Setting Layer pushes the new
 * value straight away. Using renderer.material gives this object its own material instance, so
 * other sprites are not affected.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class MaskLink : MonoBehaviour {

	[SerializeField]
	private int m_Layer = 1;
	public int Layer
	{
		get { return m_Layer; }
		set
		{
			m_Layer = value;
			UpdateMaterial();
		}
	}
	
	private Material m_Material;
	
	void Start () {
		if (m_Material == null)
		{
			m_Material = GetComponent<SpriteRenderer>().material;
		}
		
		UpdateMaterial();
	}
	
	void UpdateMaterial()
	{
		m_Material.SetInt("_Layer", m_Layer);
	}


}
