/// <summary>
/// The two camps, counted from 0 (the stored camp minus one): red is the imperial court, green the
/// kingdom.
/// </summary>
public enum EColor
{
    EColor_Red = 0,
    EColor_Green = 1,
}
