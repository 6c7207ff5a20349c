/// <summary>
/// The head of a height map file (see IcHeightMapUtil): where the grid begins on x and z, how far
/// it reaches, the spacing of its samples and how many there are along x and z.
/// </summary>
public struct IcHeightMapHeader
{
	public float beginx;
	public float beginz;
	public float boundx;
	public float boundz;
	public float resScale;
	public int xRes;
	public int zRes;
}
