/// <summary>
/// InitAll does no work and always reports success.
/// </summary>
public class IcAnimatorManager
{
    public bool InitAll()
    {
        return true;
    }
}
