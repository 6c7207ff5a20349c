/// <summary>
/// Teleport point ids that IcCommonUIManager.RunSprite sends to the map server.
/// </summary>
public enum SfuncType
{
    Guild_Contest = 9,  // 公会争夺战
}
