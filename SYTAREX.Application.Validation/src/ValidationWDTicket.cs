/*
 * Checks a WDTicket: its name, through the three-argument CheckName overload, and then that the
 * element type, element id and opener id are not zero. Error keys are plain strings that match the
 * ValidationProperty member names, and GetSpecificPropertyName maps those names to display labels.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Validation
{
    public class ValidationWDTicket : ValidationBase
    {
        public async override Task CheckValidity()
        {
            WDTicket ticket = Model as WDTicket;

            if (ticket == null)
                return;

            await CheckName(ticket.Name, 50, false);

            // Zero counts as not set for each of these three fields, and only zero fails; other
            // values pass.
            if (ticket.ElementType == 0)
                SetErrorValidation("ElementType", SytarexDictionary.Messages_ErrorEmptyValue);

            if (ticket.ElementId == 0)
                SetErrorValidation("ElementId", SytarexDictionary.Messages_ErrorEmptyValue);

            if (ticket.OpenById == 0)
                SetErrorValidation("OpenById", SytarexDictionary.Messages_ErrorEmptyValue);

        }

        public enum ValidationProperty
        {
            ElementType,
            ElementId,
            OpenById
        }
        /// <summary>
        /// Text that fails to parse, or a parsed value with no case below, returns an empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationWDTicket.ValidationProperty vp;
            if (!Enum.TryParse(property, out vp))
                return string.Empty;

            switch (vp)
            {
                case ValidationWDTicket.ValidationProperty.OpenById:
                    return SytarexDictionary.WDTicketDef_OpenById;
                case ValidationWDTicket.ValidationProperty.ElementId:
                    return SytarexDictionary.WDTicketDef_ElementId;
                case ValidationWDTicket.ValidationProperty.ElementType:
                    return SytarexDictionary.WDTicketDef_ElementType;
                default:
                    return string.Empty;
            }
        }

    }
}
