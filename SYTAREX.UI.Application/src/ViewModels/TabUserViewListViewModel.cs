using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using System.Waf.Applications;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.UI.Application.ViewModels
{
    /// <summary>
    /// The user views tab: the user views of the server (Views) and the one shown, CurrentView
    /// with CurrentViewDetails, whose ViewItems hold the view's designer items.
    /// </summary>
    public class TabUserViewListViewModel : ViewModel
    {
        private readonly UserViewSAL userViewSAL = new UserViewSAL();

        public TabUserViewListViewModel(CompositionContainer container, BackgroundWorker worker, IView view) : base(view)
        {
        }

        public List<UserViewLookupData> Views { get; private set; }

        public View CurrentView { get; private set; }

        public ViewDetails CurrentViewDetails { get; private set; }

        public async Task Initilize()
        {
            Views = await userViewSAL.GetLookup() ?? new List<UserViewLookupData>();
        }

        /// <summary>
        /// Reads the view and its details from the server; both stay null when the server has no
        /// such view.
        /// </summary>
        public async Task LoadSpecificView(int viewId)
        {
            CurrentView = await userViewSAL.Get(viewId);
            await userViewSAL.LoadViewData(viewId, true, false);
            CurrentViewDetails = userViewSAL.ViewsDetails?.FirstOrDefault(d => d.ViewId == viewId);
        }
    }
}
