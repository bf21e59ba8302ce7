/*
 * Decides whether a bound control shows a validation adorner. HandleValidation picks a lookup key:
 * the Path property if it is set, otherwise the path of the binding on the given dependency
 * property. It looks that key up in the validation's error map, first as a whole and then by its
 * last dotted segment. If errors are found and the element is visible, it adds one
 * ValidationAdorner unless one is already there. Otherwise RemoveValidation disconnects and
 * removes the element's adorners. The list that was found stays readable through ValidationErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using SYTAREX.Domain;

namespace SYTAREX.UI.Controls.Validation
{
    public class ValidationHelper
    {
        private FrameworkElement element;
        private DependencyProperty property;
        /// <summary>
        /// Explicit lookup key. When it is null or whitespace, the binding path is used instead.
        /// </summary>
        private string path;

        public DependencyProperty Property
        {
            get { return property; }
            set { property = value; }
        }

        /// <summary>
        /// Replaced on each lookup by the list from the error map, or by null when no entry
        /// matches, so ValidationErrors can return null.
        /// </summary>
        private List<string> errors = new List<string>();
        public ValidationHelper(FrameworkElement element, DependencyProperty property)
        {
            this.element = element;
            this.property = property;
        }

        public void HandleValidation(IValidation validation)
        {
            // A null validation clears any errors already shown.
            if (validation == null)
            {
                this.RemoveValidation();
                return;
            }
            string bindingPath = this.path;
            if (string.IsNullOrWhiteSpace(bindingPath))
            {
                BindingExpression be = this.element.GetBindingExpression(this.property);
                // Without a binding there is no key to look up, so any adorner is removed.
                if (be == null)
                {
                    this.RemoveValidation();
                    return;
                }
                bindingPath = be.ParentBinding.Path.Path;
            }
            // Reset before the lookup so that a result from an earlier call doesn't survive a
            // miss.
            this.errors = null;
            if (!string.IsNullOrWhiteSpace(bindingPath))
            {
                if (validation.ErrorValidationList.ContainsKey(bindingPath))
                {
                    this.errors = validation.ErrorValidationList[bindingPath];
                }
                else
                {
                    // Falls back to the last segment, so "Customer.Address.City" is retried as
                    // "City".
                    if (bindingPath.Contains('.'))
                    {
                        string[] sections = bindingPath.Split('.');
                        bindingPath = sections[sections.Length - 1];
                    }
                    if (validation.ErrorValidationList.ContainsKey(bindingPath))
                    {
                        this.errors = validation.ErrorValidationList[bindingPath];
                    }
                }
            }
            // Hidden or collapsed elements and empty results lose the adorner.
            if (this.element.Visibility != Visibility.Visible || this.errors == null || this.errors.Count == 0)
            {
                RemoveValidation();
                return;
            }
            bool noadorner = true;
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this.element);
            // When no adorner layer is found for the element, nothing is added.
            if (adornerLayer == null) { return; }
            Adorner[] adorners = adornerLayer.GetAdorners(this.element);
            if (adorners != null && adorners.Length > 0)
            {
                foreach (Adorner adorner in adorners)
                {
                    // The exact type check stops repeated calls from adding a second
                    // ValidationAdorner. The existing adorner keeps the tooltip text it built when
                    // it was created.
                    if (adorner.GetType() == typeof(ValidationAdorner))
                    {
                        noadorner = false;
                        break;
                    }
                }
            }
            if (noadorner)
            {
                adornerLayer.Add(new ValidationAdorner(this.element));
            }

        }

        private void RemoveValidation()
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this.element);
            if (adornerLayer == null) { return; }
            Adorner[] adorners = adornerLayer.GetAdorners(this.element);
            if (adorners == null || adorners.Length == 0)
            {
                return;
            }
            // Removes every adorner on the element, not only validation ones. ValidationAdorners
            // are disconnected first so the original tooltip comes back.
            foreach (Adorner adorner in adorners)
            {
                ValidationAdorner valAdorner = adorner as ValidationAdorner;
                if (valAdorner != null)
                {
                    valAdorner.Disconnect();
                }
                adornerLayer.Remove(adorner);
            }
        }

        public IList<string> ValidationErrors
        {
            get { return this.errors; }
        }

        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }
    }
}
