/*
 * Sets this sprite's texture at start to the gameplay background that CommonConfig lists for the
 * current StageEngine zone, loaded from Resources.
 */
using UnityEngine;
using System;

public class BGSagaEvents : MonoBehaviour {

		dfTextureSprite _textureSprite;

		public void Start(){
			_textureSprite = this.GetComponent<dfTextureSprite> ();
			String background = CommonConfig.ZONE_BACKGROUND [(int)StageEngine.zone];
			
			_textureSprite.Texture = (Texture2D) Resources.Load("Image/BG_Gameplay/BG-" + background,typeof(Texture2D));
		}

}
