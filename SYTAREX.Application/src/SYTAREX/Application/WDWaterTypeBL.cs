/*
 * Static metadata for water types, plus a fixed currency table built once on first use and offered
 * both as a list and as a dictionary keyed by Id.
 */
using System.Collections.Generic;
using System.Linq;

namespace SYTAREX.Application
{
    public class WDWaterTypeBL
    {
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            WDWaterAssocId = 4,
            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = { "LastUpdate" };

        /// <summary>
        /// Stays null until the first GetCoinsList call; after that, every caller gets this same
        /// list.
        /// </summary>
        private static List<LookupData> coinsList;

        /// <summary>
        /// Holds eleven entries, each with a currency symbol as Name and a code and name as
        /// Description. Ids run 1101 to 1111 except the shekel at 1205, so an Id is not 1100 plus
        /// its position.
        /// </summary>
        public static List<LookupData> GetCoinsList()
        {
            if (coinsList == null)
            {
                coinsList = new List<LookupData>();

                coinsList.Add(new LookupData { Id = 1101, Name = "€", Description = "EUR Euro ", Zoom = 2 });
                coinsList.Add(new LookupData { Id = 1102, Name = "$", Description = "USD United States dollar[H] ", Zoom = 2 });
                coinsList.Add(new LookupData { Id = 1103, Name = "£", Description = "GBP British pound[F] ", Zoom = 2 });
                coinsList.Add(new LookupData { Id = 1104, Name = "$", Description = "AUD Australian dollar ", Zoom = 2 });
                coinsList.Add(new LookupData { Id = 1205, Name = "₪", Description = "ILS Israeli new shekel", Zoom = 2 });
                coinsList.Add(new LookupData { Id = 1106, Name = "₽", Description = "RUB Russian ruble ", Zoom = 1 });
                coinsList.Add(new LookupData { Id = 1107, Name = "¥", Description = "CNY Chinese yuan ", Zoom = 2 });
                coinsList.Add(new LookupData { Id = 1108, Name = "₹", Description = "INR Indian rupee ", Zoom = 1 });
                coinsList.Add(new LookupData { Id = 1109, Name = "¥", Description = "JPY Japanese yen ", Zoom = 1 });
                coinsList.Add(new LookupData { Id = 1110, Name = "L ", Description = "ALL Albanian lek ", Zoom = 1 });
                coinsList.Add(new LookupData { Id = 1111, Name = "ƒ", Description = "AWG Aruban florin ", Zoom = 2 });
            }

            return coinsList;
        }

        /// <summary>
        /// Built from GetCoinsList on the first read of CoinsDic and never rebuilt, so later
        /// changes to the list do not reach it.
        /// </summary>
        private static Dictionary<int, LookupData> coinsDic;

        public static Dictionary<int, LookupData> CoinsDic
        {
            get
            {
                if(coinsDic == null)
                {
                    // Keyed by Id because symbols repeat ("$" and "¥" each appear twice). The Ids
                    // are distinct, so ToDictionary does not throw, and the values are the same
                    // objects as in the list.
                    coinsDic = GetCoinsList().ToDictionary(x => x.Id, x => x);
                }
                return coinsDic;
            }
        }

    }

}
