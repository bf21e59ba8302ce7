
namespace ElreLio.Models
{
    public interface IEntity
    {
        /// <summary>
        /// Read-only identity and status shared by every monitored object.
        /// </summary>
        int Id { get; }
        string Name { get; }
        string Desc { get; }
        int AccessId { get; }
        string StatusImage { get; }  //картинка, рисуемая в верхнем левом или нижнем правом углу
        string StatusText { get; } //текст, показываемый при длительном окне на групповом объекте
        UserModel User { get; }

        /// <summary>
        /// Settable so map position can be assigned; null means no position.
        /// </summary>
        double? Longitude { get; set;}
        double? Latitude { get; set; }

        ElementLinkModel GetEntityLink();

        bool CanSample { get; } //можно ли брать точки для графика, осциллограммы

        /// <summary>
        /// Existing comment says 1 means object and 2 means section.
        /// </summary>
        int EntityType { get; } //1-объект или 2-сечение
    }
}
