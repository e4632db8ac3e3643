using UnityEngine;

public class SocialManager : SingletonMonoBehaviour<SocialManager>
{
	public bool IsAuthenticated
	{
		get
		{
			return Social.localUser != null && Social.localUser.authenticated;
		}
	}
}
