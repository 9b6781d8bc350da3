/*
 * Shows the in-game score, the fruit counter and a moving marker at the best height. Start records
 * the player's starting height, places both counters near the top of the camera view, and puts the
 * best line at the height of the stored best score. Update turns each new maximum height into a
 * score in steps of 16 units and saves the current and best scores to PlayerPrefs. It also moves
 * the shown fruit count one unit every fourth frame toward the player's count, playing an icon
 * animation whenever the player's count changes. The shown count is static, so a new instance
 * starts from the last value shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameUI : MonoBehaviour
{
    public Level level;
    public Transition transition;
	public NumberComponent score;
	public NumberComponent fruit_count;
    public GameObject bestLine;
    public AnimatedElement fruitIcon;
    public FruitUpdateAnims[] fruitUpdateAnims;
	protected float startHeight;
	protected float maxHeight;
    /// <summary>
    /// Shown instead of the player's count itself, so the counter climbs or falls gradually toward
    /// it.
    /// </summary>
    public static int m_LocalFruitCount;
    private int lastPlayerFruitCount;
    private Sprite[] originalFruitEffectFrames;
    public static IngameUI instance = null;

    [System.Serializable]
    public class FruitUpdateAnims
    {
        public string name;
        public Sprite[] fruitAnim;
    }

	void Start () {
        instance = this;
        startHeight = level.player.transform.position.y;
        maxHeight = level.player.transform.position.y - Player.yFix;
		score.SetNumber(0);
		score.transform.localPosition = new Vector3(score.centered ? 0 : score.transform.localPosition.x, Camera.main.orthographicSize - 8, 1);
		fruit_count.SetNumber(IngameUI.m_LocalFruitCount);
        fruit_count.transform.localPosition = new Vector3(fruit_count.centered ? 0 : fruit_count.transform.localPosition.x, Camera.main.orthographicSize - 8, 1);

        //set best line
        int best = PlayerPrefs.GetInt("bestScore", 0);
        bestLine.transform.position = new Vector3(0,level.player.transform.position.y + (best * 16) + 16, -1);

        // Copied once here, so each collect animation is built from these frames and not from
        // frames added by an earlier animation.
        originalFruitEffectFrames = fruitIcon.animationSprites.ToArray();
	}

	void Update () {

		if(level.player.transform.position.y - Player.yFix > maxHeight){
			maxHeight = level.player.transform.position.y - Player.yFix;

			// Climbing 40 units past the start gives 40/16 = 2.5, which the int cast truncates to
			// 2.
			int score2show = (int)((maxHeight - startHeight) / 16);
			score.SetNumber(score2show);

			PlayerPrefs.SetInt("currentScore", score2show);
        
            // The key carrying the value from DateUtils.GetDayNumber is written only when a new
            // overall best is set.
            if(score2show > PlayerPrefs.GetInt("bestScore",0)){
                PlayerPrefs.SetInt("bestScore", score2show);
                PlayerPrefs.SetInt("bestScore" + DateUtils.GetDayNumber(),score2show);
                PlayerPrefs.Save();
            }
		}

        if (IngameUI.m_LocalFruitCount != level.player.FruitCount)
        {
            // This check restarts the animation only when the player's count changes, not on every
            // frame while the shown count catches up.
            if (lastPlayerFruitCount != level.player.FruitCount)
            {
                //show fruit collect animation
                lastPlayerFruitCount = level.player.FruitCount;
                // LastFruitID indexes fruitUpdateAnims, so it must lie within that array.
                Sprite[] animSprites = fruitUpdateAnims[level.player.LastFruitID].fruitAnim;
                List<Sprite> sprites = new List<Sprite>();
                sprites.AddRange(originalFruitEffectFrames);
                sprites.AddRange(animSprites);
                fruitIcon.init(sprites.ToArray(), 30, false);
                fruitIcon.start();
            }

            // The count moves at most one unit every 4 frames, so closing a gap of 5 takes about
            // 20 frames.
            if(Time.frameCount % 4 == 1)
            {
                if (IngameUI.m_LocalFruitCount < level.player.FruitCount)
                {
                    IngameUI.m_LocalFruitCount++;
                }
                else if (IngameUI.m_LocalFruitCount > level.player.FruitCount)
                {
                    IngameUI.m_LocalFruitCount--;
                }
            }
            
            fruit_count.SetNumber(IngameUI.m_LocalFruitCount);
        }

        //animate best line
        bestLine.transform.position = new Vector3((int)(bestLine.transform.position.x +1) % 11,bestLine.transform.position.y, -1);
	}
}
