/*
 * Stores one login event: device id, time, IP address and country. The one-argument constructor
 * keeps only the device id and sets the date to 0. Both constructors leave the country fields
 * empty.
 */
namespace QuabeVio.Shared.Data.Accounts;

public struct PlayerAccountLoginRecord
{
    public string DeviceId;
    public long Date;
    public string IpAddress;
    public string CountryName;
    public string CountryIso;

    public PlayerAccountLoginRecord(string deviceId)
    {
        DeviceId = "";
        Date = 0L;
        IpAddress = "";
        CountryName = "";
        CountryIso = "";
        DeviceId = deviceId;
    }

    public PlayerAccountLoginRecord(string deviceId, long date, string ipAddress)
    {
        DeviceId = deviceId;
        Date = date;
        IpAddress = ipAddress;
        CountryName = "";
        CountryIso = "";
    }
}
