/*
 * Each frame shows frame 5 of the current character's running animation, so the button follows
 * character changes.
 */
using UnityEngine;

public class CharSelectButton : MonoBehaviour
{
    public SpriteRenderer characterRenderer;

    void Update () 
	{
        UpdateCharacter();
    }

    public void UpdateCharacter()
    {
        Sprite currentSprite = CharacterManager.instance.GetCurrentCharacter().runningAnim[5];
       
        characterRenderer.sprite = currentSprite;
    }
}
