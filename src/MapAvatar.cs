/*
 * Copies the player's avatar and fb_id fields. A non-null avatar becomes the URL of this object's
 * dfWebSprite; otherwise the default avatar sprite is shown.
 */
using UnityEngine;

public class MapAvatar : MonoBehaviour
{
		public string avatar;
		public string fbId;
		public dfSlicedSprite defualAvatar;

		public MapAvatar ()
		{

		}	

		public void setAvatar (Player player)
		{
				avatar = player.avatar;
				fbId = player.fb_id;
				if(player.avatar != null)
				{
					dfWebSprite webSprite = GetComponent<dfWebSprite> ();
					webSprite.URL = player.avatar;
				}

				else
				{
					defualAvatar.Show();
				}
		}
}
