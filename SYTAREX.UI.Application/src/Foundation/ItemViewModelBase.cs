/*
 * Base view model that holds one entity for an item view and keeps a PropertyChanged subscription
 * on whichever entity is current. Assigning Entity calls BeforeEntityChange while the old entity
 * is still in place, swaps it and calls EntityChanged. It then raises changes for Entity and
 * IsEnabled and forwards the new entity's property changes to OnEntityPropertyChanged; derived
 * classes override these three hooks.
 */
using SYTAREX.Domain;
using SYTAREX.UI.Application.Views;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Xml.Serialization;
using TrackableEntities;

namespace SYTAREX.UI.Application.Foundation;

/// <summary>
/// The base for all of an item view models.
/// </summary>
public class ItemViewModelBase<TView, TEntity> : System.Waf.Applications.ViewModel<TView>
    where TView : IItemViewBase
    where TEntity : class, ITrackable, IValidatedModel
{
    private TEntity? entity;

    /// <summary>
    /// MEF creates the view model through this constructor with the view injected.
    /// </summary>
    [ImportingConstructor]
    public ItemViewModelBase(TView view)
        : base(view)
    {
    }


    /// <summary>
    /// Raises a change for Entity without replacing it, so bindings re-read the same instance; no
    /// hook runs and the subscription stays as it is.
    /// </summary>
    internal virtual void RefreshEntity()
    {
        this.RaisePropertyChanged(nameof(Entity));
    }

    public TEntity? Entity
    {
        get { return entity; }
        set
        {
            // With the class constraint this compares references, so assigning the current
            // instance again does nothing; BeforeEntityChange runs only when an old entity exists.
            if (entity != value)
            {
                if (entity != null)
                {
                    BeforeEntityChange();

                    // The check is needed because the constraints do not require
                    // INotifyPropertyChanged; entities without it get no forwarding.
                    if (entity is INotifyPropertyChanged npc2)
                    {
                        npc2.PropertyChanged -= Entity_PropertyChanged;
                    }
                }

                entity = value;
                EntityChanged();

                this.RaisePropertyChanged(nameof(Entity));
                this.RaisePropertyChanged(nameof(IsEnabled));

                if (entity != null)
                {
                    if (entity is INotifyPropertyChanged npc2)
                    {
                        npc2.PropertyChanged += Entity_PropertyChanged;
                    }
                }
            }
        }
    }

    private void Entity_PropertyChanged(object? sender, PropertyChangedEventArgs e) =>
        OnEntityPropertyChanged(e.PropertyName);

    protected virtual void OnEntityPropertyChanged(string? propertyName)
    {
    }

    protected virtual void BeforeEntityChange()
    {
    }

    protected virtual void EntityChanged()
    {
    }

    /// <summary>
    /// False while no entity is set; the setter raises its change on every swap.
    /// </summary>
    public virtual bool IsEnabled => Entity != null;

    public void Focus()
    {
        // Give the view the input focus
        ViewCore.FocusFirstControl();
    }

}
