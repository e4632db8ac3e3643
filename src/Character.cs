using System;
using UnityEngine;

[Serializable]
public class Character
{
    [SerializeField]
    private TankType tankType;
    [SerializeField]
    private Tank tank;
    [SerializeField]
    private string[] emojiButtonsSprites = new string[0];

    public TankType TankType { get { return tankType; } }
    public Tank Tank { get { return tank; } }
    public string[] EmojiButtonsSprites { get { return emojiButtonsSprites; } }
}
