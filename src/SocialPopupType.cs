public enum SocialPopupType
{
	None,
	InstagramFirst,
	InstagramSecond,
	Invite
}
