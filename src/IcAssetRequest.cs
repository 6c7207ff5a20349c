/// <summary>
/// A pending asset load: its status and, once loaded, the resource it resolved to.
/// </summary>
public class IcAssetRequest
{
    public AssetStatus status = AssetStatus.Initial;
    public stResourcePath asset;
}
