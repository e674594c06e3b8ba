/*
 * Holds one relay's address, name and player count. Both the field initializer and the constructor
 * stamp LastResponse with the local clock, so a new instance reads as just heard from.
 */
using System;

namespace QuabeVio.Shared.Data.Servers
{
    public class RelayServerInfo
    {
        public int PlayersConnected;
        public string ServerAddress = "";
        public string ServerName = "";
        public DateTime LastResponse = DateTime.Now;

        public RelayServerInfo(string serverAddress, string serverName, int playersConnected)
        {
            this.ServerAddress = serverAddress;
            this.ServerName = serverName;
            this.PlayersConnected = playersConnected;
            this.LastResponse = DateTime.Now;
        }
    }
}
