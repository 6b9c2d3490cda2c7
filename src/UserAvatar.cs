/*
 * Asset holding the selectable avatars, each an id paired with its sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserAvatar : ScriptableObject
{
	public List<AvatarImages> lst_avatarImages = new List<AvatarImages>();
}

[System.Serializable]
public class AvatarImages
{
	public int avatarId;
	public Sprite avatarImage;
}
