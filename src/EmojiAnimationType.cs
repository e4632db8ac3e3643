/// <summary>
/// Emoji animation kinds; None is 0, the default for unset fields.
/// </summary>
public enum EmojiAnimationType
{
    None = 0,
    Evil = 1,
    Lol = 2,
    Smile = 3,
    Gloat = 4
}
