using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SYTAREX.Domain;
using SYTAREX.UI.Controls.Design;
using SYTAREX.UI.Presentation.Views.Fix;

namespace SYTAREX.UI.Presentation.Views.UserView
{
    /// <summary>
    /// A user view as its users see it: a designer canvas (not in design mode) holding the view's
    /// items. The designer data (ViewDetails.ViewItems) is a DesignerCanvas.SerializedList whose
    /// CanvasData is the surface size; without it the surface ends at the items' far edges.
    /// </summary>
    public class UserViewForm : UserControl
    {
        private readonly DesignerCanvas canvas = new DesignerCanvas();
        private string viewItems;

        static UserViewForm()
        {
            DesignerCanvas.RegisterType(typeof(BaseElementUserData));
            DesignerCanvas.RegisterType(typeof(ButtonUserData));
            DesignerCanvas.RegisterType(typeof(Size));
        }

        public UserViewForm()
        {
            Content = canvas;
        }

        public Size SurfaceSize { get; private set; }

        public void Load(ViewDetails details)
        {
            viewItems = details?.ViewItems;
            object canvasData = canvas.FillFromSerializedData(viewItems);
            SurfaceSize = canvasData is Size size
                ? size
                : new Size(canvas.Elements.Select(e => e.Left + e.Width).DefaultIfEmpty(0).Max(),
                           canvas.Elements.Select(e => e.Top + e.Height).DefaultIfEmpty(0).Max());
        }

        /// <summary>
        /// The view's items as stored (a new copy each call); null when the view has none.
        /// </summary>
        public DesignerCanvas.SerializedList GetViewItems()
        {
            return canvas.GetViewItems(viewItems);
        }
    }
}
