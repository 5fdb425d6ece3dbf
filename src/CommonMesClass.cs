/// <summary>
/// Holds one integer key and one integer value.
/// </summary>
public class CommonMesClass
{
    public int key;
    public int value;
}
