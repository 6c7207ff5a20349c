/// <summary>
/// What a UI slot can hold (item, skill, role, ...), told apart by Type.
/// </summary>
public interface IcSlotObject
{
    eSlotType Type { get; }
}
