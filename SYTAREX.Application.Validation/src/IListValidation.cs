/*
 * Declares the contracts used for uniqueness checks across a collection of entities.
 * IListValidation holds values keyed by integer id, reports changes through two event delegates,
 * and answers uniqueness and next-value queries. IValidationListBase checks one model against a
 * named key and has an asynchronous InitData step for loading its data.
 */
using SYTAREX.Domain;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// The delegate signatures carry only an int id or an untyped object, so handlers must look up
    /// or cast the entity themselves.
    /// </summary>
    public delegate void EntityIdValidHandle(int id);

    public delegate void EntityValidHandle(object entity);

    public interface IListValidation
    {
        #region Events

        event EntityIdValidHandle EntityIdValidChanged;

        event EntityValidHandle EntityValidChanged;

        #endregion Events

        #region Public Methods

        void SetData(Dictionary<int, object> entities);

        void OnPropertyChanged(IValidatedModel model, string PropertyName, object value);

        List<string> PropertyNameList { get; set; }

        IValidationListBase ValidationList { get; set; }

        Task AddEntity(IValidatedModel entity, object value);

        Task DeleteEntity(IValidatedModel entity);

        Task<bool> IsUnique(IValidatedModel entity);

        Task<string> GetNextEmptyValue(string startWith);

        Task<int> GetNextValue();

        #endregion Public Methods
    }

    public interface IValidationListBase
    {
        #region Public Methods

        Task<bool> IsUnique(IValidatedModel model, string key);

        Task InitData();

        #endregion Public Methods
    }
}
