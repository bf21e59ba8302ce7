/*
 * Creates WDMessage instances. SetDefault sets StartTime to the moment of creation, converted to
 * UTC, and sets no other field.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDMessageFactory
    {
        public DefaultsId DefaultId
        {
            get;
            set;
        }

        public WDMessage CreateWDMessage()
        {
            WDMessage wdMessage = new WDMessage();

            this.SetDefault(wdMessage);

            return wdMessage;
        }

        public void SetDefault(WDMessage msg)
        {
            msg.StartTime = DateTime.Now.ToUniversalTime();
        }
    }
}
