/*
 * Holds the settings for one request as plain get/set properties over private fields: a server
 * address, a latitude and longitude, a user id and password, a preview string, and two integer
 * values. No property checks or converts what it is given.
 */
namespace SYTAREX.External.WS.AgrarMeteorologie
{
  using SYTAREX.Application;
  using SYTAREX.Domain;
  
  public class DriverParameters
  {
    /// <summary>
    /// Starts as a fixed HTTPS endpoint. Setting ServerAddress replaces it.
    /// </summary>
    string serverAddress = "https://datagem.service24.rlp.de/cgi-bin/gethydrobalance.pl";
    /// <summary>
    /// Both coordinates start at 0, so a pair that is never set reads as 0,0 rather than as
    /// missing.
    /// </summary>
    double latitude = 0;
    double longitude = 0;
    string preview = string.Empty;
    string userId = string.Empty;
    string password = string.Empty;
    
    int rain = 0;
    int et = 0;

    public string ServerAddress { get { return serverAddress; } set { serverAddress = value; } }
    
    public double Latitude { get { return latitude; } set { latitude = value; } }
    public double Longitude { get { return longitude; } set { longitude = value; } }
    
    public string Preview { get { return preview; } set { preview = value; } }
    
    public string UserId { get { return userId; } set { userId = value; } }
    
    public string Password { get { return password; } set { password = value; } }
    
    public int Rain { get { return rain; } set { rain = value; } }
    public int ET { get { return et; } set { et = value; } }
    

  }
}
