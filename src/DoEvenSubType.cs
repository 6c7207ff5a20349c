/// <summary>
/// Digit of a day-counter save attribute (IcPlayer.GetDoEven's index, 0 to 9) for the guild
/// tavern game.
/// </summary>
public enum DoEvenSubType
{
    DOEVEN_TODAY_PLAY_TIMES = 0,    // 今日已玩次数
    DOEVEN_TODAY_CHANGE_TIMES = 1,  // 今日换牌次数
}
