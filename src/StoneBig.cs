/// <summary>
/// The big stone that GameConfig names.
/// </summary>
public class StoneBig : Stone
{
}
