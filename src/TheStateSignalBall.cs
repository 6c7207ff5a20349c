/// <summary>
/// Record holding a prompt description and the x and y coordinates it refers to.
/// </summary>
public class TheStateSignalBall
{
    public int m_id;
    public string m_describe;
    public int m_ix;
    public int m_iy;

}
