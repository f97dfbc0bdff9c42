using UnityEngine;

public class FriendPanel : MonoBehaviour
{

	public FriendPanel ()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
