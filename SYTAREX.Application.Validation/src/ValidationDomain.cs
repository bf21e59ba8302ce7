/*
 * Validates domain records. ValidationDomains loads reference names and access ids from DomainSAL,
 * keyed by record Id. ValidationDomain checks a domain's name, access id and GIS position.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationDomains : ValidationListBase<ValidationDomain>
    {
        #region Constructors
        public ValidationDomains(System.ComponentModel.Composition.Hosting.CompositionContainer container, System.Collections.ObjectModel.ObservableCollection<Domain.Domain> domainsList) : base(container, domainsList) {}
        #endregion //Constructors

        public override void GetListValidations()
        {
            // Keys registered here must match the cases in GetValidationValueFromModel; any other
            // key throws there.
            AddListValidation<string>("Name", new string[] { "Name" });
            AddListValidation<int>("AccessId", new string[] { "AccessId" });
        }

        public override object GetValidationValueFromModel(Domain.IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var domain = model as Domain.Domain;

            switch (listKey)
            {
                case "Name":
                    // The name is upper-cased to match the upper-cased reference names, so the
                    // comparison ignores case.
                    return domain.Name.ToUpper();
                case "AccessId":
                    return domain.AccessId;
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public async override Task SetListValidationData()
        {
            var dList = await new DomainSAL().GetValidationList();

            Dictionary<int, object> dicNames = new Dictionary<int, object>();
            Dictionary<int, object> dicIDs = new Dictionary<int, object>();

            foreach (var domain in dList)
            {
                // A duplicate Id from the service makes Dictionary.Add throw ArgumentException.
                dicNames.Add(domain.Id, domain.Name.ToUpper());
                // Every domain's AccessId is stored, including 0, unlike the condition lists,
                // which skip zero.
                dicIDs.Add(domain.Id, domain.AccessId);
            }

            SetListValidationData("Name", dicNames);
            SetListValidationData("AccessId", dicIDs);
        }
    }
    public class ValidationDomain : ValidationBase
    {
        public override async Task CheckValidity()
        {
            var domain = Model as Domain.Domain;
            // The three checks run one after another; ValidateGISData is synchronous and is not
            // awaited.
            await CheckName(domain.Name, true);
            await CheckAccessID(domain.AccessId);
            ValidateGISData(domain.Latitude, domain.Longitude, domain.Zoom);
        }

        public override void SetPropertiesToMonitor()
        {
            return;
        }
    }
}
