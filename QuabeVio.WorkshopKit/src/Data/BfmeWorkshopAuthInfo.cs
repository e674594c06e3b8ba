namespace QuabeVio.WorkshopKit.Data;

/// <summary>The signed-in account, sent with the calls that need one as the program's other calls send it.</summary>
public readonly struct BfmeWorkshopAuthInfo(string uuid, string password)
{
    public readonly string Uuid = uuid;
    public readonly string Password = password;
}
