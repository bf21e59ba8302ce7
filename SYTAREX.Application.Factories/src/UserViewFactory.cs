/*
 * Creates user views. SetDefault only replaces a null description with an empty string and leaves
 * any other value. The validation-list overloads also set the name straight to the dictionary's
 * auto-name prefix.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
	[System.ComponentModel.Composition.Export]
	public class UserViewFactory
	{
		public View CreateView()
		{
			View view = new View();

			SetDefault(view);

			return view;
		}
		public void SetDefault(View view)
		{
			if (view.Description == null)
				view.Description = String.Empty;
		}
		public async Task<View> CreateView(ValidationUserViews validationList)
		{
			View view = new View();
			SetDefault(view, validationList);

			return view;
		}
		public void SetDefault(View view, ValidationUserViews validationList)
		{
			SetDefault(view);

			view.Name = SytarexDictionary.UserView_UserViewAutoNameStart;
		}
	}
}
