/*
 * Exposes one serializable Level.ELEMENT_NEEDED_SET, created empty, on a component.
 */
using UnityEngine;

public class NewThemeFilter : MonoBehaviour {
    public Level.ELEMENT_NEEDED_SET whatWeWantSet = new Level.ELEMENT_NEEDED_SET();
}
