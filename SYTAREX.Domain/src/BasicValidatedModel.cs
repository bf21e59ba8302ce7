/*
 * Minimal IValidatedModel: GetId returns the settable Id, and Validation always reads null and
 * ignores writes.
 */
namespace SYTAREX.Domain
{
    public class BasicValidatedModel : IValidatedModel
    {
        public int Id { get; set; }

        public int GetId()
        {
            return Id;
        }

        public IValidation Validation { get => null; set { } }
    }

}
