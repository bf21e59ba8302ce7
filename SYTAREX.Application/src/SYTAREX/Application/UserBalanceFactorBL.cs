/*
 * Numbers the columns shown for a user balance factor: name, description and its value.
 */
using SYTAREX.Service.Interfaces;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    public class UserBalanceFactorBL
    {
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            UserBalanceFactorValue = 20
        }

    }
}
