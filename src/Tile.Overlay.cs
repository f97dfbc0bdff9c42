/*
 * Draws a translucent marker over a tile for a countdown of turns. Setting Lifetime stores the age
 * and refreshes the sprite at once. decreaseAge lowers the age and refreshes the sprite after
 * Actuator.moveTime. At age 0 the sprite, the number text and any child particle renderer are
 * hidden; otherwise the sprite frame is picked from type and age.
 */
using UnityEngine;
using System.Collections;

public class TileOverlay: MonoBehaviour {

	static public float tileOverlayScale = 0.42f;

	void Awake(){
		sr = GetComponent<SpriteRenderer> ();
		sr.sortingOrder = 1;
		// glitter starts at 1 and rises by one with each decreaseAge that lowers the age; it picks
		// the star frame.
		this.glitter = 1;
		this.transform.localScale = new Vector3 (tileOverlayScale, tileOverlayScale);
		this.numberText.renderer.enabled = false;
	}
	public int Lifetime{
		set{
			this.age = value;
			StartCoroutine(setSprite(0F));
		}
	}

    public enum Type{
        STAR = 1,
        MERGE = 2, 
        VALUE = 3,
        VALUEPOINT = 4
    };

	private int age = 0;
    private int glitter = 0;
    public int type;

	private SpriteRenderer sr;

    private SpriteRenderer[] glitterEffect; 

    public TextMesh numberText;
    public int tileValue;

	public void decreaseAge(){
		if (this.age > 0) {
			this.age -= 1;
            this.glitter += 1;
		}
		// Runs even when age is already 0, so the hidden state is reapplied after each move.
		StartCoroutine (setSprite (Actuator.moveTime));
	}

	private IEnumerator setSprite(float delay = 0f) {
		yield return new WaitForSeconds(delay);	
		if (this.age == 0) {
            ParticleSystem _particle =this.gameObject.GetComponentInChildren<ParticleSystem>();
            if(_particle){
                this.gameObject.GetComponentInChildren<ParticleSystem>().renderer.enabled = false;
            }
			sr.enabled = false;
            this.numberText.renderer.enabled = false;
		} else {
			string spriteName = string.Empty;
			switch(type){
                case (int) Type.STAR:   
                    spriteName = "bg_star";
                    break;
                case (int) Type.MERGE:
                    spriteName = "bg_moveto";
                    break;
                case (int) Type.VALUE:
                    spriteName = "bg_moveto";
                    break;
                case (int) Type.VALUEPOINT:
                    spriteName = "bg_numberto";
                    this.numberText.renderer.enabled = true;
                    this.numberText.text = this.tileValue.ToString();
                    break;
            }
            if (type == (int)Type.VALUEPOINT)
            {
                // VALUEPOINT uses a single sprite and shows tileValue as text.
                sr.sprite = Resources.Load<Sprite>("Image/TileOverlay/" + spriteName);
                sr.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
            else if(type != (int)Type.STAR)
            {
                // The frame number rises as age falls: age 5 loads bg_moveto1 and age 1 loads
                // bg_moveto5.
                sr.sprite = Resources.Load<Sprite>("Image/TileOverlay/" + spriteName + (6 - this.age)); 
                sr.color = new Color(1.0f, 1.0f, 1.0f, 0.5f); 
            }
            else
            {
                // Star frames follow glitter, so after two decrements from the start this loads
                // bg_star3.
                sr.sprite = Resources.Load<Sprite>("Image/TileOverlay/" + spriteName + this.glitter);
                sr.color = new Color(1.0f, 1.0f, 1.0f, 0.3f); 
            }
		}
	}
}
