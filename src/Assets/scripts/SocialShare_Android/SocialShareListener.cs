/*
 * Declares a constructor and Shared and NotShared methods, all with empty bodies.
 */
using UnityEngine;

public class SocialShareListener : MonoBehaviour
{
    public SocialShareListener()
    {

    }

    public void Shared()
    {

    }

    public void NotShared()
    {

    }
}
